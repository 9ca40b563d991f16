using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// The base of the command-line tools' command processors.
    /// </summary>
    public abstract class CommandProcessor
    {
        /// <summary>
        /// Names a database in the tools' output: "server.database", or the database name alone
        /// (a scripts folder's name) when it has no server.
        /// </summary>
        public static string GetDatabaseIdentifier(Database database)
        {
            string databaseName = database.GetMetadata<DatabaseName>()?.Name;
            string serverName = database.GetMetadata<ServerName>()?.Name;
            return string.IsNullOrEmpty(serverName) ? databaseName : serverName + "." + databaseName;
        }
    }
}
