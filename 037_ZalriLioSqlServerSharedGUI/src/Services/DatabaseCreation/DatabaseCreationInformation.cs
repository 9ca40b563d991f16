/*
 * Read-only carrier for the defaults proposed for a new database: its name, collation, file list,
 * and data and log folders, all set once in the constructor. The file list is the caller's own
 * List, so its contents can still change through the getter.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.Services.DatabaseCreation
{
    public class DatabaseCreationInformation
    {
        public DatabaseCreationInformation(string defaultDbName, string defaultCollation, List<DatabaseFile> defaultDbFiles, string defaultDataPath, string defaultLogPath)
        {
            DefaultDbName = defaultDbName;
            DefaultCollation = defaultCollation;
            DefaultDbFiles = defaultDbFiles;
            DefaultDataPath = defaultDataPath;
            DefaultLogPath = defaultLogPath;
        }

        public string DefaultDbName { get; }

        public string DefaultCollation { get; }

        public List<DatabaseFile> DefaultDbFiles { get; }

        public string DefaultDataPath { get; }

        public string DefaultLogPath { get; }
    }
}
