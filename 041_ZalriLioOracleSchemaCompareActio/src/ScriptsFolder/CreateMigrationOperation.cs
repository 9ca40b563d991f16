using System.Collections.Generic;
using System.IO;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    /// <summary>
    /// Copies a migration script into the Migrations folder of the scripts folder.
    /// </summary>
    class CreateMigrationOperation : IExecutableScriptFileOperation
    {
        readonly string m_ScriptsFolderPath;
        readonly string m_MigrationFile;

        public CreateMigrationOperation(string scriptsFolderPath, string migrationFile)
        {
            m_ScriptsFolderPath = scriptsFolderPath;
            m_MigrationFile = migrationFile;
        }

        public string RelativeFilePath
        {
            get { return Path.Combine("Migrations", Path.GetFileName(m_MigrationFile)); }
        }

        public IEnumerable<string> RelativeFilePaths
        {
            get { return new[] { RelativeFilePath }; }
        }

        public ISchemaObjectDifference Difference
        {
            // Independent of every difference, like the database information file.
            get { return null; }
        }

        public void Execute(string scriptsFolderPath)
        {
            var target = Path.Combine(scriptsFolderPath ?? m_ScriptsFolderPath, RelativeFilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(m_MigrationFile, target, true);
        }
    }
}
