using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ExtensionMethods
{
    /// <summary>
    /// Sequence helpers used by the Oracle parts.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The item, then the items of source. With skipIfNull, a null item is left out.
        /// </summary>
        public static IEnumerable<T> ConcatItemBefore<T>(this IEnumerable<T> source, T item, bool skipIfNull)
        {
            if (!skipIfNull || item != null)
                yield return item;
            foreach (var x in source)
                yield return x;
        }

        public static void ForEach<T>(this IEnumerable<T> source, System.Action<T> action)
        {
            foreach (var x in source)
                action(x);
        }
    }
}
