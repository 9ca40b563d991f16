/*
 * Immutable pair of a database name and a server name, set once through the constructor.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    public class DatabaseAndServerName
    {
        public DatabaseAndServerName(string databaseName, string serverName)
        {
            DatabaseName = databaseName;
            ServerName = serverName;
        }

        public string DatabaseName { get; private set; }
        public string ServerName { get; private set; }
    }
}
