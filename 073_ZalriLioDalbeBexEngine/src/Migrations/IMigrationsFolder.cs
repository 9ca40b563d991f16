/*
 * Extends IMigrationScriptProvider with a folder-backed set of MigrationScript entries. FolderPath
 * is the root, Scripts is a read-only view, and AddScript and RemoveScript change the set. A
 * script is found by name or by its from/to VersionInfo pair. Each script name maps to both a SQL
 * path and an XML path.
 */
using ZalriLio.Legacy.ProgressTasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    public interface IMigrationsFolder : IMigrationScriptProvider, ICancellable
    {
        string FolderPath { get; }
        ReadOnlyCollection<MigrationScript> Scripts { get; }
        
        MigrationScript AddScript(VersionInfo fromVersion, VersionInfo toVersion,
            IEnumerable<ObjectIdentifier> objectIdentifiers, string sqlScriptPath, string description);
        void RemoveScript(MigrationScript script);
        
        IEnumerable<string> GetScriptFilePaths(MigrationScript script);
        MigrationScript GetMigrationScript(string name);
        MigrationScript GetMigrationScript(VersionInfo fromVersion, VersionInfo toVersion);
        string GetSqlFilePath(string scriptName);
        string GetXmlFilePath(string scriptName);
    }
}
