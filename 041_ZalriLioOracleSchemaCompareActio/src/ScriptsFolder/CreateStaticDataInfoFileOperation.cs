using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Shared.Utils.IO;
using System.IO;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder {
	/// <summary>
	/// Names the static data file for one table inside the schema's Data folder, choosing the CSV
	/// or JSON extension.
	/// </summary>
	public class CreateStaticDataInfoFileOperation : IExecutableScriptFileOperation {
		#region Properties

		/// <summary>
		/// Gets the relative path of the file.
        /// </summary>
		/// <value>The relative file path.</value>
        public string RelativeFilePath {
			get
			{
				// The path is checked against the transient folder, not the scripts folder, so a
				// CSV there wins and JSON is the fallback even when neither file exists.
				var csv = Path.Combine(SchemaFolder, @"Data\" + m_Static + ".csv");
				var json = Path.Combine(SchemaFolder, @"Data\" + m_Static + ".json");

				// This touches the file system on every read, so RelativeFilePath and
				// RelativeFilePaths can change between calls if the transient folder changes.
				if (File.Exists(Path.Combine(m_TransientPath, csv)))
					return csv;

				return json;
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

		readonly string m_Static;
		readonly string m_Schema;
		readonly string m_TransientPath;

		public CreateStaticDataInfoFileOperation(string staticdata, string owner, string transientPath) {
			m_Static = staticdata;
			m_Schema = owner;
			m_TransientPath = transientPath;
		}

        /// <summary>
        /// Nothing is written here; the operation only reports the expected relative path of the
        /// static data file.
        /// </summary>
        public void Execute(string scriptsFolderPath) {
			// Not required.
		}
	}
}
