using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Makes the collection hold items, in order. The items are read once, before the
        /// collection is cleared, so they may be a query over the collection itself.
        /// </summary>
        public static void ReplaceWith<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            var newItems = items.ToList();
            collection.Clear();
            collection.AddRange(newItems);
        }

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            CollectionExtensions.AddRange(collection, items);
        }
    }
}
