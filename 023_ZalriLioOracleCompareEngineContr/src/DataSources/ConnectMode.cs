namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    /// <summary>
    /// Denotes connect mode for connection in scripts mode and in live mode.
    /// </summary>
    public enum ConnectMode
    {
        /// <summary>
        /// Normal adds no connect mode to the connection string.
        /// </summary>
        Normal,
        SYSDBA,
        SYSOPER
    }
}
