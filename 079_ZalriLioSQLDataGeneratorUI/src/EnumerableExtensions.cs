/*
 * Adds a helper that returns the zero-based position of the first item matching a predicate.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.UI
{
    public static class EnumerableExtensions
    {
        public static int FirstIndexOf<TItem>(this IEnumerable<TItem> items, Func<TItem, bool> matchCondition)
        {
            int index = 0;
            foreach (TItem item in items)
            {
                if (matchCondition(item))
                {
                    return index;
                }

                index++;
            }
            // Reached when no item matches, including an empty sequence.
            return -1;
        }
    }
}
