using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder {
	/// <summary>
	/// Writes SchemaInformation.xml inside the folder named after the sanitized schema owner.
	/// </summary>
	public class CreateSchemaInfoFileOperation : IExecutableScriptFileOperation {
		#region Properties

		/// <summary>
		/// Gets the relative path of the file.
        /// </summary>
		/// <value>The relative file path.</value>
        public string RelativeFilePath {
			get
			{
				return System.IO.Path.Combine(SchemaFolder, "SchemaInformation.xml");
			}
        }

		/// <summary>
		/// Gets the difference for this script file operation, or null if this file is independent of all differences.
		/// </summary>
		/// <value>The difference.</value>
		public ISchemaObjectDifference Difference {
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Sanitizeized version of schema owner.
		/// </summary>
	    public string SchemaFolder {
		    get {
			    // Sanitizing keeps schema owners that contain characters not allowed in file names
			    // usable as folder names.
			    return FileNameSanitizer.Sanitize(m_Schema);
		    }
	    }

        /// <summary>
        /// Gets the relative file paths in which we expect to output file(s).
        /// </summary>
        public IEnumerable<string> RelativeFilePaths
        {
            get
            {
                return new string[] { RelativeFilePath };
            }
        }
		#endregion

		readonly string m_Schema;
		public CreateSchemaInfoFileOperation(string schema) {
			m_Schema = schema;
		}
        
        public void Execute(string scriptsFolderPath)
		{
            // The sanitized schema folder must exist before the information file is saved into it.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(scriptsFolderPath, SchemaFolder));
			new SchemaInformationFile(m_Schema).SaveToFile(System.IO.Path.Combine(scriptsFolderPath, RelativeFilePath));
		}
	}
}
