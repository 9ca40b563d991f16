namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    /// <summary>
    /// Denotes data source type for db1 and db2.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// Backup is not returned by any data source shown here.
        /// </summary>
        Unkown,
        LiveDatabase,
        Snapshot,
        Backup,
        Script
    }
}
