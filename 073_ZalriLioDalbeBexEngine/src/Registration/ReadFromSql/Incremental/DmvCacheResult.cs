/*
 * Holds a cache snapshot: when it was last updated and the rows stored then. A null date together
 * with null rows means nothing is cached.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Immutable holder returned by IDmvCache.GetLastResults and passed through the cache
    /// invalidators.
    /// </summary>
    internal class DmvCacheResult<T> where T : ICacheableQueryResult
    {
        /// <summary>
        /// Null when nothing has been stored. LiveDatabaseCacheResultInvalidator reads a null date
        /// as an empty cache.
        /// </summary>
        private readonly DateTime? m_LastUpdate;
        private readonly IEnumerable<T> m_LastResults;

        internal DmvCacheResult(DateTime? lastUpdate, IEnumerable<T> lastResults)
        {
            m_LastUpdate = lastUpdate;
            m_LastResults = lastResults;
        }

        public DateTime? LastUpdate { get { return m_LastUpdate; } }
        public IEnumerable<T> LastResults { get { return m_LastResults; } }

        /// <summary>
        /// Shared instance the invalidators return to discard a cache. If its null LastResults is
        /// passed to MergeQueryResults, the merge returns the new rows unchanged.
        /// </summary>
        public static readonly DmvCacheResult<T> Empty = new DmvCacheResult<T>(null, null);
    }
}
