/*
 * Exposes a dictionary through the read-only dictionary interface, forwarding every member to the
 * wrapped instance.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public class ReadOnlyDictionary<TKey, TElement> : IReadOnlyDictionary<TKey, TElement>
    {
        private readonly IDictionary<TKey, TElement> m_Dictionary;

        /// <summary>
        /// The dictionary is wrapped without being copied, so later changes made through the
        /// original reference show through this view.
        /// </summary>
        public ReadOnlyDictionary(IDictionary<TKey, TElement> dictionary)
        {
            m_Dictionary = dictionary;
        }

        public int Count { get { return m_Dictionary.Count; } }

        public IEnumerable<TElement> Values { get => m_Dictionary.Values; }

        public IEnumerable<TKey> Keys { get => m_Dictionary.Keys; }

        public bool TryGetValue(TKey key, out TElement value) => m_Dictionary.TryGetValue(key, out value);

        #region IReadOnlyDictionary<TKey, TElement> Members

        public bool ContainsKey(TKey key)
        {
            return m_Dictionary.ContainsKey(key);
        }

        public TElement this[TKey key]
        {
            get { return m_Dictionary[key]; }
        }

        public IEnumerator<KeyValuePair<TKey, TElement>> GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
