namespace ZalriLio.SQLBackup.Engine.LocalDataCache
{
    /// <summary>
    /// Locates the root database file of the local data cache.
    /// </summary>
    internal interface ICacheLocation
    {
        /// <summary>
        /// The file name of the root database, used together with the data paths below.
        /// </summary>
        string RootDatabaseFileName { get; }

        /// <summary>
        /// Get the local path for storing backup details.
        /// </summary>
        string GetDefaultDataPath();

        /// <summary>
        /// Get the path for storing local software data for a given server.
        /// </summary>
        /// <param name="server">The server to find data file for.</param>
        string GetServerDataPath(Server server);
    }
}
