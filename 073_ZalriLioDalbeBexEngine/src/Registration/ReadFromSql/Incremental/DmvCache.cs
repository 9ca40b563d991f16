/*
 * Merges freshly queried DMV rows into previously cached rows, one key at a time. The full key
 * list decides which keys survive. DmvResultMerger walks three key-sorted sequences at once
 * (existing rows, new rows and all current keys), each checked by AssertMonotonic as it is read.
 * For each key it takes the new rows if there are any, otherwise the cached rows. Keys missing
 * from the key list are dropped. Any key that cannot be accounted for throws
 * DmvResultMergeException.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// Abstraction over the merge so callers can substitute another implementation.
    /// </summary>
    internal interface IDmvResultMerger
    {
        /// <summary>
        /// All three sequences must be sorted by non-decreasing CacheKey, and allKeys must list
        /// every key that exists now.
        /// </summary>
        ICollection<T> MergeQueryResults<T>(IEnumerable<T> existingResults, IEnumerable<int> allKeys, IEnumerable<T> newResults)
                where T : ICacheableQueryResult;
    }

    internal class DmvResultMerger : IDmvResultMerger
    {
        public ICollection<T> MergeQueryResults<T>(
            IEnumerable<T> existingResults,
            IEnumerable<int> allKeys,
            IEnumerable<T> newResults)
            where T : ICacheableQueryResult
        {
            // No earlier results means nothing to merge, so the new rows are returned as they are,
            // without the ordering checks.
            if (existingResults == null)
                return newResults.ToList();

            var results = new List<T>();

            // The enumerators are advanced by hand so each sequence is read once, in step with
            // allKeys, giving a single linear pass.
            using (var existingEnumerator = existingResults.AssertMonotonic().GetEnumerator())
            using (var newEnumerator = newResults.AssertMonotonic().GetEnumerator())
            {
                // Both cursors are primed before the loop, and each HasCurrent flag records
                // whether its enumerator still points at an item.
                var existingHasCurrent = existingEnumerator.MoveNext();
                var newHasCurrent = newEnumerator.MoveNext();
                // Example: existing keys [1,2,2,4], new keys [2,3], allKeys [1,2,3,4] gives
                // existing 1, new 2, new 3, existing 4. The two cached 2s are skipped when key 3
                // is reached.
                foreach (var key in allKeys.AssertMonotonic())
                {
                    // New rows are consumed for every earlier key, so a new row below the current
                    // key belongs to a key that allKeys skipped.
                    if (newHasCurrent && newEnumerator.Current.CacheKey < key)
                        throw new DmvResultMergeException(string.Format("New data was returned for key {0} but it was not in the list of all keys", key));

                    // Cached rows whose keys are gone from allKeys, or were replaced by new rows,
                    // are skipped here and so dropped from the result.
                    while (existingHasCurrent && existingEnumerator.Current.CacheKey < key)
                        existingHasCurrent = existingEnumerator.MoveNext();

                    // New rows take priority, because they are the refreshed data for that key.
                    if (newHasCurrent && newEnumerator.Current.CacheKey == key)
                    {
                        // Several rows may share one key, for example several columns of one
                        // object, so every row with that key is taken.
                        while (newHasCurrent && newEnumerator.Current.CacheKey == key)
                        {
                            results.Add(newEnumerator.Current);
                            newHasCurrent = newEnumerator.MoveNext();
                        }
                    }
                    else if (existingHasCurrent && existingEnumerator.Current.CacheKey == key)
                    {
                        // With no new rows for this key, the cached rows for it are reused.
                        while (existingHasCurrent && existingEnumerator.Current.CacheKey == key)
                        {
                            results.Add(existingEnumerator.Current);
                            existingHasCurrent = existingEnumerator.MoveNext();
                        }
                    }
                    else
                    {
                        // A key that is listed but has no row in either source means the cache and
                        // the fresh query disagree, so the merge fails rather than return partial
                        // data.
                        throw new DmvResultMergeException(string.Format("All keys contained {0} but neither existingResults or newResults contained that key", key));
                    }
                }

                // New rows left over have keys above the last listed key. Leftover cached rows, by
                // contrast, are simply dropped.
                if (newHasCurrent)
                {
                    throw new DmvResultMergeException(string.Format("New data was returned for key {0} but it was not in the list of all keys", newEnumerator.Current.CacheKey));
                }
            }

            return results;
        }
    }
}
