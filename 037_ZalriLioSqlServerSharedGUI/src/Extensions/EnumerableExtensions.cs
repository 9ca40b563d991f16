using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>The first item of each key, in order.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            return items.Where(x => seen.Add(keySelector(x)));
        }

        /// <summary>Pairs the items by position up to the longer sequence; the shorter one's missing items are default.</summary>
        public static IEnumerable<TResult> ZipLonger<T1, T2, TResult>(this IEnumerable<T1> first, IEnumerable<T2> second, Func<T1, T2, TResult> resultSelector)
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            {
                while (true)
                {
                    var has1 = e1.MoveNext();
                    var has2 = e2.MoveNext();
                    if (!has1 && !has2)
                        yield break;
                    yield return resultSelector(has1 ? e1.Current : default(T1), has2 ? e2.Current : default(T2));
                }
            }
        }
    }
}
