using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// Multi-dictionary whose per-key values keep insertion order and may repeat.
    /// </summary>
    public class MultiDictionary<TKey, TValue> : MultiDictionaryBase<TKey, TValue, MultiDictionary<TKey, TValue>.ValueCollection>
    {
        /// <summary>
        /// Typed counterpart of the base TryGetValues. It never creates a key.
        /// </summary>
        public bool TryGetValues(TKey key, out ValueCollection value)
        {
            Utils.CheckKeyArgumentNotNull(key);

            if (Dictionary.TryGetValue(key, out var item))
            {
                value = item.Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// A key's values, in the order they were added.
        /// </summary>
        public sealed class ValueCollection : List<TValue>
        {
        }

        /// <summary>
        /// Like the base indexer, reading an absent key adds it with an empty collection.
        /// </summary>
        public ValueCollection this[TKey key]
        {
            get
            {
                Utils.CheckKeyArgumentNotNull(key);

                AddKeyIfNotExists(key);
                return Dictionary[key].Value;
            }
        }

        /// <summary>
        /// The key's values; an empty list when the key has none.
        /// </summary>
        public IList<TValue> Get(TKey key)
        {
            return TryGetValues(key, out ValueCollection values) ? new List<TValue>(values) : new List<TValue>();
        }

        /// <summary>
        /// Removes one value of the key, and the key when it has no value left.
        /// </summary>
        public bool Remove(TKey key, TValue value)
        {
            if (!TryGetValues(key, out ValueCollection values) || !values.Remove(value))
                return false;
            if (values.Count == 0)
                Remove(key);
            return true;
        }
    }
}
