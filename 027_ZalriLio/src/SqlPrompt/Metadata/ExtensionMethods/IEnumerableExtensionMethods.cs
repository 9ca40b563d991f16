/*
 * DistinctBy lazily yields the first element seen for each key, because HashSet.Add returns false
 * for a repeated key. For example, "ab", "cd", "e" keyed by length gives "ab", "e".
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class IEnumerableExtensionMethods
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();

            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                    yield return element;
            }
        }
    }
}
