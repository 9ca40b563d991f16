using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A dictionary holding a list of values per key, in the order they were added.
    /// </summary>
    internal class MultiDictionary<TKey, TValue> : MultiDictionaryBase<TKey, TValue, List<TValue>>
    {
        /// <summary>
        /// The key's values; an empty list when the key has none.
        /// </summary>
        public IList<TValue> Get(TKey key)
        {
            ICollection<TValue> values;
            if (TryGetValues(key, out values))
            {
                return new List<TValue>(values);
            }
            return new List<TValue>();
        }

        /// <summary>
        /// Removes one value of the key, and the key when it has no value left.
        /// </summary>
        public bool Remove(TKey key, TValue value)
        {
            KeyValuePair<TKey, List<TValue>> entry;
            if (!Dictionary.TryGetValue(key, out entry) || !entry.Value.Remove(value))
            {
                return false;
            }
            if (entry.Value.Count == 0)
            {
                Remove(key);
            }
            return true;
        }
    }
}
