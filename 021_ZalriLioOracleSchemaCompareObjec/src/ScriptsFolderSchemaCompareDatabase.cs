using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The model read from a scripts folder (ScriptsFolderPopulator): identified by the folder's
    /// path, with the database version the folder's scripts are taken to be written for.
    /// </summary>
    public class ScriptsFolderSchemaCompareDatabase : SchemaCompareDatabase
    {
        public ScriptsFolderSchemaCompareDatabase(string scriptsFolderPath, DatabaseVersion defaultScriptsVersion)
            : base(new DatabaseIdentifierScriptsFolder(scriptsFolderPath, false))
        {
            ScriptsFolderPath = scriptsFolderPath;
            DatabaseVersion = defaultScriptsVersion;
        }

        public string ScriptsFolderPath { get; }
    }
}
