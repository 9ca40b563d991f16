using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// Holds items by the key GetKey gives each; keys compare as ordinal strings. Subclasses
    /// decide how items are added and removed through Dictionary.
    /// </summary>
    public abstract class KeyedCollectionBase<T> : IKeyedCollection<T>
    {
        private readonly ConcurrentDictionary<string, T> m_Dictionary;

        protected KeyedCollectionBase()
        {
            m_Dictionary = new ConcurrentDictionary<string, T>(StringComparer.Ordinal);
        }

        protected KeyedCollectionBase(int capacity)
        {
            m_Dictionary = new ConcurrentDictionary<string, T>(Environment.ProcessorCount, Math.Max(capacity, 1), StringComparer.Ordinal);
        }

        protected ConcurrentDictionary<string, T> Dictionary => m_Dictionary;

        public abstract string GetKey(T item);

        public int Count => m_Dictionary.Count;

        /// <summary>The item of that key; a missing key throws KeyNotFoundException.</summary>
        public T this[string key] => m_Dictionary[key];

        public bool ContainsKey(string key) => m_Dictionary.ContainsKey(key);

        public bool TryGetValue(string key, out T value) => m_Dictionary.TryGetValue(key, out value);

        public virtual IEnumerator<T> GetEnumerator() => m_Dictionary.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
