using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;


namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    /// <summary>
    /// Writes DatabaseInformation.xml at the root of the scripts folder, recording the database
    /// version.
    /// </summary>
    class CreateDatabaseInfoFileOperation : IExecutableScriptFileOperation
    {
        #region Properties

        /// <summary>
        /// Gets the relative path of the file.
        /// </summary>
        /// <value>The relative file path.</value>
        public string RelativeFilePath
        {
            get { return "DatabaseInformation.xml"; }
        }

        /// <summary>
        /// Gets the difference for this script file operation, or null if this file is independent of all differences.
        /// </summary>
        /// <value>The difference.</value>
        public ISchemaObjectDifference Difference
        {
            // A null difference marks this file as written regardless of which objects differ.
            get { return null; }
        }

        /// <summary>
        /// Gets the relative file paths in which we expect to output file(s).
        /// </summary>
        public IEnumerable<string> RelativeFilePaths
        {
            get { return new string[] { RelativeFilePath }; }
        }

        #endregion

        readonly DatabaseVersion m_DatabaseVersion;

        public CreateDatabaseInfoFileOperation(DatabaseVersion databaseVersion)
		{
			m_DatabaseVersion = databaseVersion;
		}

		public void Execute(string scriptsFolderPath)
		{
			// Creating the folder first lets saving succeed when the scripts folder does not exist
			// yet; an existing folder is left as is.
			System.IO.Directory.CreateDirectory(scriptsFolderPath);
			new DatabaseInformationFile(m_DatabaseVersion).SaveToFile(System.IO.Path.Combine(scriptsFolderPath, RelativeFilePath));
		}
	}
}
