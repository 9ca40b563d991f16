/*
 * Joins a sequence into one string. The non-generic ToString casts its elements to object and
 * defers to the generic one, which windows the sequence via TakeIf, drops nulls and may number the
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLPrompt.Utilities.ExtensionMethods
{
    public static class CollectionExtensions
    {
        public static IEnumerable<TSource> TakeIf<TSource>(this IEnumerable<TSource> source, Func<bool> predicate, int count)
        {
            // The predicate runs once, when TakeIf is called, not once per element.
            return predicate.Invoke() ? source.Take(count) : source;
        }

        public static string ToString(this IEnumerable source, string separator, bool showCount = false, int startIndex = 0, int count = 0)
        {
            if (source == null) throw new ArgumentException("Parameter source can not be null.");
            if (separator == null) throw new ArgumentException("Parameter separator can not be null (but may be empty).");

            return source.Cast<object>().ToString(separator, showCount, startIndex, count);
        }

        public static string ToString<T>(this IEnumerable<T> source, string separator, bool showCount = false, int startIndex = 0, int count = 0)
        {
            if (source == null) throw new ArgumentException("Parameter source can not be null.");
            if (separator == null) throw new ArgumentException("Parameter separator can not be null (but may be empty).");

            int index = 0;
            // Nulls are dropped before numbering, so with showCount, ["a", null, "b"] and ", "
            // gives "[1] a, [2] b". A count of 0 means no limit, and the window is taken before
            // nulls are removed.
            string[] values = source
                .Skip(startIndex)
                .TakeIf(() => count > 0, count)
                .Where(entry => entry != null)
                .Select(entry => string.Format("{0}{1}", showCount ? "[" + ++index + "] " : string.Empty, entry))
                .ToArray();
            return string.Join(separator, values);
        }
    }
}
