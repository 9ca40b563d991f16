using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// Reads the script files of a folder into a database: the objects every database has, then
    /// each file's parse result in path order, then the post-processing, whose parser messages
    /// (syntax errors, IF clauses taken as true) become the database's ParserMessages.
    /// </summary>
    internal sealed class DatabaseFromScriptFilesPopulator
    {
        /// <summary>
        /// The fixed database roles; each has a schema of its own name.
        /// </summary>
        private static readonly string[] s_FixedRoles =
        {
            "db_owner", "db_accessadmin", "db_securityadmin", "db_ddladmin", "db_backupoperator",
            "db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter"
        };

        private static readonly string[] s_SystemUsers = { "dbo", "guest", "INFORMATION_SCHEMA", "sys" };

        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly IReadFromFolderCache m_Cache;
        private readonly ScriptFiles m_ScriptFiles;
        private readonly DatabaseFromParseResultPopulator m_Importer;
        private readonly OrderedScriptFileParser m_ScriptParseResults;

        public DatabaseFromScriptFilesPopulator(Database database, ScriptDatabaseInformation dbInfo, IReadFromFolderCache cache,
            ScriptFiles scriptFiles, DatabaseFromParseResultPopulator importer, OrderedScriptFileParser scriptParseResults)
        {
            m_Database = database;
            m_DBInfo = dbInfo;
            m_Cache = cache;
            m_ScriptFiles = scriptFiles;
            m_Importer = importer;
            m_ScriptParseResults = scriptParseResults;
        }

        public bool DatabaseIsValidScriptsFolder()
        {
            return m_DBInfo != null && !string.IsNullOrEmpty(m_Database.ScriptFolderPath) && Directory.Exists(m_Database.ScriptFolderPath);
        }

        /// <summary>
        /// The principals and schemas SQL Server makes in every database, which scripts never
        /// create: the dbo, guest, INFORMATION_SCHEMA and sys users with their schemas, the public
        /// role and the fixed database roles with theirs.
        /// </summary>
        public void AddDefaultObjects()
        {
            bool caseSensitive = m_Database.CaseSensitive;
            foreach (var name in s_SystemUsers)
            {
                m_Database.Users.AddIfNotExists(new User(name, caseSensitive) { Database = m_Database, UserType = UserType.SqlUser, DefaultSchema = "dbo" });
                m_Database.Schemas.AddIfNotExists(new Schema(name, caseSensitive, m_Database) { Owner = name == "guest" ? "guest" : name });
            }
            m_Database.Roles.AddIfNotExists(new Role("public", caseSensitive) { Database = m_Database, Owner = "dbo" });
            foreach (var name in s_FixedRoles)
            {
                m_Database.Roles.AddIfNotExists(new Role(name, caseSensitive) { Database = m_Database, Owner = "dbo" });
                m_Database.Schemas.AddIfNotExists(new Schema(name, caseSensitive, m_Database) { Owner = name });
            }
        }

        /// <summary>
        /// Files are parsed in parallel but added to the model in path order, so a later file's
        /// object of the same name meets an earlier one the same way on every run.
        /// </summary>
        public void Populate(IEnumerable<string> filesToUse)
        {
            var files = m_ScriptFiles.GetFilesToProcess(filesToUse)
                .OrderBy(f => f.FullName, StringComparer.OrdinalIgnoreCase)
                .ToList();
            foreach (var parseResult in m_ScriptParseResults.Parse(files))
            {
                if (m_Database.Cancel)
                    throw new OperationCanceledException();
                m_Importer.Populate(parseResult);
            }
        }

        public void Freeze()
        {
            m_Importer.Freeze();
            m_Database.ParserMessages = m_Importer.ParserMessages.AsReadOnly();
            if (m_Cache != null)
                m_Cache.PersistMetadata();
        }
    }
}
