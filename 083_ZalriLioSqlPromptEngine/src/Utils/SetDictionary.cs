using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    /// <summary>
    /// Maps each key to a set of values, so several values can share one key. Keys and values are
    /// compared with the comparers given.
    /// </summary>
    public class SetDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, HashSet<TValue>> _sets;
        private readonly IEqualityComparer<TValue> _valueComparer;

        public SetDictionary(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer)
        {
            _sets = new Dictionary<TKey, HashSet<TValue>>(keyComparer);
            _valueComparer = valueComparer;
        }

        /// <summary>
        /// The values under the key; empty when there are none.
        /// </summary>
        public IEnumerable<TValue> this[TKey key]
        {
            get
            {
                HashSet<TValue> set;
                return _sets.TryGetValue(key, out set) ? (IEnumerable<TValue>)set : new TValue[0];
            }
        }

        public void Add(TKey key, TValue value)
        {
            HashSet<TValue> set;
            if (!_sets.TryGetValue(key, out set))
            {
                set = new HashSet<TValue>(_valueComparer);
                _sets.Add(key, set);
            }
            set.Add(value);
        }

        public bool Remove(TKey key, TValue value)
        {
            HashSet<TValue> set;
            if (!_sets.TryGetValue(key, out set) || !set.Remove(value))
                return false;
            // A key whose last value goes is dropped, so ContainsAny is false for it again.
            if (set.Count == 0)
                _sets.Remove(key);
            return true;
        }

        public bool ContainsAny(TKey key)
        {
            return _sets.ContainsKey(key);
        }
    }
}
