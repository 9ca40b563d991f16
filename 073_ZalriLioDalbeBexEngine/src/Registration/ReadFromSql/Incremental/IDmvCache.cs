/*
 * Keeps the last full set of T results: UpdateResults stores all the results stamped with a time,
 * and GetLastResults reads them back as a DmvCacheResult.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface IDmvCache<T> where T : ICacheableQueryResult
    {
        void UpdateResults(DateTime updateTime, ICollection<T> allResults);
        DmvCacheResult<T> GetLastResults();
    }
}
