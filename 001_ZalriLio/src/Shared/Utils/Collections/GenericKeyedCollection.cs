using System;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A keyed collection whose key is taken from each item by the function given at construction.
    /// Items keep the order they were added in and can be read by key or by index.
    /// </summary>
    public class GenericKeyedCollection<TKey, TItem> : System.Collections.ObjectModel.KeyedCollection<TKey, TItem>
    {
        private readonly Func<TItem, TKey> m_GetKey;

        public GenericKeyedCollection(Func<TItem, TKey> getKey)
        {
            m_GetKey = getKey;
        }

        protected override TKey GetKeyForItem(TItem item)
        {
            return m_GetKey(item);
        }

        public bool TryGetValue(TKey key, out TItem item)
        {
            if (Contains(key))
            {
                item = this[key];
                return true;
            }
            item = default(TItem);
            return false;
        }
    }
}
