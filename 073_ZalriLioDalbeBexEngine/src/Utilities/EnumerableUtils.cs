using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Utilities
{
    internal static class EnumerableUtils
    {
        /// <summary>
        /// Runs the action on each item, at once (not deferred).
        /// </summary>
        internal static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
