using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.SQLToolsCommandLine
{
    using Options = ZalriLio.DalbeBex.Engine.Options;

    /// <summary>
    /// Makes a tool's output source (a snapshot, a scripts folder) from a data source; the base
    /// registers the data source's schema.
    /// </summary>
    public abstract class DataSourceCreator
    {
        /// <summary>The schema of a scripts folder, live database or backup, read with the given options.</summary>
        protected virtual Database RegisterDatabase(IDataSource dataSource, Options options)
        {
            var database = new Database();
            if (dataSource is FolderDataSource folder)
                database.Register(folder.Path, folder.DatabaseInformation, options);
            else if (dataSource is LiveDatabaseSource live)
                database.Register(live.ToConnectionProperties(), options);
            else if (dataSource is BackupDatabaseSource backup)
                database.Register(backup.ToConnectionProperties(), options);
            else
                throw new ArgumentException(@"dataSource is not a recognised type", "dataSource");
            return database;
        }

        /// <summary>
        /// Writes the data source as a scripts folder (the /makescripts switch): its schema; a
        /// tool's creator adds its own content (074's, the data).
        /// </summary>
        public virtual void CreateScripts(string folderPath, IDataSource dataSource, ScriptDatabaseInformation dbInfo, Options options)
        {
            using (Database database = RegisterDatabase(dataSource, options))
                CreateScriptsFromDatabase(database, dataSource, folderPath, dbInfo);
        }

        /// <summary>The database's schema written into the folder, which is made when missing.</summary>
        protected void CreateScriptsFromDatabase(Database database, IDataSource dataSource, string folderPath, ScriptDatabaseInformation dbInfo)
        {
            System.IO.Directory.CreateDirectory(folderPath);
            database.SaveToFolder(folderPath, null, dbInfo);
        }
    }
}
