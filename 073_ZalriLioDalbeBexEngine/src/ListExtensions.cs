/*
 * Collection helpers: a backwards search for the last List element that matches a predicate, and
 * an AddRange for InnerList that adds items one at a time.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.DalbeBex.Engine
{
    internal static class ListExtensions
    {
        internal static TSource LastOrDefault<TSource>(this List<TSource> source,Func<TSource,Boolean> predicate)
        {
            if (source.Count == 0) return default (TSource);
            // Because the scan runs from the end, the first hit is the last match; for [1,4,6]
            // with an even test, it returns 6 after one check.
            for (int i = source.Count - 1; i >= 0; i--)
            {
                if (predicate(source[i])) return source[i];
            }
            return default (TSource);
        }

        internal static void AddRange<T>(this InnerList<T> list, IEnumerable<T> things)
        {
            foreach (T thing in things)
            {
                list.Add(thing);
            }
        }
    }
}
