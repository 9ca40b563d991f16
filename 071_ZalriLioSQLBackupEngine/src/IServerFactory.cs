namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Interface for the server factory which allows backup and redueprint to create the appropriate
    /// objects of type Server.
    /// </summary>
    public interface IServerFactory
    {
        /// <summary>
        /// Creates the server.
        /// </summary>
        /// <param name="connectionInformation">The connection information.</param>
        /// <returns></returns>
        Server CreateServer(ConnectionInformation connectionInformation);
    }
}
