/*
 * Merges existing cached results, the full set of current integer keys and newly read results into
 * one collection; allKeys matches the type of CacheKey, and the ICollection returned is what
 * UpdateResults takes.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface IDmvResultMerger
    {
        ICollection<T> MergeQueryResults<T>(IEnumerable<T> existingResults, IEnumerable<int> allKeys, IEnumerable<T> newResults) where T : ICacheableQueryResult;
    }
}
