/*
 * Takes a cached DMV result and a database connection and returns a result of the same type, so
 * callers go on with the returned value.
 */
using System.Data;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface ICacheResultInvalidator
    {
        DmvCacheResult<T> InvalidateCacheResultIfNecessary<T>(DmvCacheResult<T> cacheResult, IDbConnection connection) where T : ICacheableQueryResult;
    }
}
