/*
 * Dictionary wrapper whose indexer, on a missing key, creates a value from the given factory,
 * stores it and returns it, so later reads of that key get the same stored value. ContainsKey only
 * looks and never creates anything. Without a comparer, the key type's default equality is used.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    internal class DefaultDictionary<TKey, TValue>
    {
        private readonly Func<TValue> m_CreateDefault;
        private readonly Dictionary<TKey, TValue> m_Underlying;
        public DefaultDictionary(Func<TValue> createDefault, IEqualityComparer<TKey> equalityComparer = null)
        {
            m_CreateDefault = createDefault;
            m_Underlying = new Dictionary<TKey, TValue>(equalityComparer ?? EqualityComparer<TKey>.Default);
        }

        public TValue this[TKey key]
        {
            get
            {
                if (!m_Underlying.ContainsKey(key))
                {
                    m_Underlying[key] = m_CreateDefault();
                }
                return m_Underlying[key];
            }
        }

        public bool ContainsKey(TKey key)
        {
            return m_Underlying.ContainsKey(key);
        }
    }
}
