/*
 * Fixed server and database facts read by DatabasePopulator: the version selects the query
 * factory, the names label timings and logs and detect master, and case sensitivity configures the
 * result.
 */
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Population
{
    internal sealed class DatabaseProperties
    {
        public ServerVersion ServerVersion { get; }
        public string ServerName { get; }
        public string DatabaseName { get; }
        public bool IsCaseSensitive { get; }

        public DatabaseProperties(ServerVersion serverVersion, string serverName, string databaseName, bool isCaseSensitive)
        {
            ServerVersion = serverVersion;
            ServerName = serverName;
            DatabaseName = databaseName;
            IsCaseSensitive = isCaseSensitive;
        }
    }
}
