namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The various options for caching a LOB in the database buffer cache. Default is <see cref="LobCache.NoCache"/>
    /// </summary>
    public enum LobCache
    {
        /// <summary>
        /// The LOB will not be brought into the database buffer cache for the specified partition during an input/output (I/O) operation.
        /// </summary>
        NoCache,
        /// <summary>
        /// The database server caches the LOB, but places it at the least recently used end of the LRU list.
        /// </summary>
        CacheReads,
        /// <summary>
        /// The database server caches the LOB but places it at the most recently used end of the LRU list.
        /// </summary>
        Cache
    }
}
