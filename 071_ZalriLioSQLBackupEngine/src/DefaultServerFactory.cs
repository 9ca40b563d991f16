/*
 * Implements IServerFactory by building a plain Server straight from the given connection
 * information, with no further setup.
 */
namespace ZalriLio.SQLBackup.Engine 
{
    /// <summary>
    /// Creates a Backup.Server object.
    /// </summary>
    public class DefaultServerFactory : IServerFactory
    {
        public Server CreateServer(ConnectionInformation connectionInformation)
        {
            return new Server(connectionInformation);
        }
    }
}
