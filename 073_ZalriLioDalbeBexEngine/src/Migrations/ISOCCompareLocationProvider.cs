/*
 * Reads script-folder and migrations-folder locations from XML text, and finds RepositoryLocations
 * matching a database name, or a database and server name.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Migrations {
    public interface ISOCCompareLocationProvider {
        ScriptsFolderLocation GetScriptsFolderLocation(string xml);
        MigrationsV1FolderLocation GetMigrationsV1FolderLocation(string xml);
        IEnumerable<RepositoryLocations> GetMatches(string databaseName);
        IEnumerable<RepositoryLocations> GetMatches(string databaseName, string serverName);
    }
}
