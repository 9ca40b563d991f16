/*
 * Checks a cached DMV snapshot against the live database and throws it away if the database was
 * created or restored after the snapshot was taken.
 */
using System;
using System.Data;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// ICacheResultInvalidator that asks the server, through ILastCacheInvalidationDateQuery, when
    /// the database last changed.
    /// </summary>
    internal class LiveDatabaseCacheResultInvalidator : ICacheResultInvalidator
    {
        private readonly ILastCacheInvalidationDateQuery m_LastCacheInvalidationDateQuery;

        internal LiveDatabaseCacheResultInvalidator(ILastCacheInvalidationDateQuery lastCacheInvalidationDateQuery)
        {
            m_LastCacheInvalidationDateQuery = lastCacheInvalidationDateQuery;
        }

        public DmvCacheResult<T> InvalidateCacheResultIfNecessary<T>(DmvCacheResult<T> cacheResult, IDbConnection connection)
            where T : ZalriLio.DalbeBex.Engine.Registration.QueryResult.ICacheableQueryResult
        {

            // Don't need to check if we don't have anything in the cache to check!
            if (!cacheResult.LastUpdate.HasValue)
            {
                return cacheResult;
            }

            // Any failure while asking the server is treated as if the cache were stale, never as
            // if it were valid.
            try
            {
                var lastCacheInvalidationDate = m_LastCacheInvalidationDateQuery.GetLastCacheInvalidationDateFor(connection);
                // Strictly later only, so a change dated exactly at the cache time keeps the
                // cache.
                if (lastCacheInvalidationDate > cacheResult.LastUpdate.Value)
                {
                    return DmvCacheResult<T>.Empty;
                }
            }
            catch (Exception e)
            {
                // The error is logged and then swallowed, so a full reload happens instead of the
                // exception reaching the caller.
                EngineLogger.Engine.LogError(e, "Error fetching last cache invalidation date => assuming no cache");
                return DmvCacheResult<T>.Empty;
            }

            return cacheResult;
        }
    }
}
