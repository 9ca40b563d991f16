/*
 * Pairs the elements of two sequences by position and passes each pair through a selector,
 * stopping at the end of the shorter sequence. The public method checks its arguments at once.
 * Enumeration happens in a separate iterator, so a null argument fails at the call and not on
 * first enumeration.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataCompare.Engine
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector) {
            if (first == null) 
                throw new ArgumentNullException("first");
            if (second == null)
                throw new ArgumentNullException("second");
            if (resultSelector == null)
                throw new ArgumentNullException("resultSelector");
            return ZalriLio.SQLDataCompare.Engine.EnumerableExtensions.ZipIterator(first, second, resultSelector);

        }

        static IEnumerable<TResult> ZipIterator<TFirst, TSecond, TResult>(IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector) {
            using (IEnumerator<TFirst> firstEnumerator = first.GetEnumerator()) {
                using (IEnumerator<TSecond> secondEnumerator = second.GetEnumerator()) {
                    // The first enumerator is advanced before the second, and the loop stops as
                    // soon as either runs out. For example, lists of 3 and 5 items yield 3
                    // results.
                    while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext()) {
                        yield return resultSelector(firstEnumerator.Current, secondEnumerator.Current);
                    }
                }
            }
        }
    }
}
