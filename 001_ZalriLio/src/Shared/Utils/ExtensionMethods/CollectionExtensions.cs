using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.ExtensionMethods
{
    /// <summary>
    /// Collection helpers used by the Oracle parts.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds each of items to the collection, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
