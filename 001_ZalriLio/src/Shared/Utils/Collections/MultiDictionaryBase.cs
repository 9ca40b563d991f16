/*
 * Base for dictionaries that map each key to a collection of values, creating the collection on
 * first use. Each key is stored with a KeyValuePair holding the key and its collection, so
 * enumeration yields those pairs directly. Add, AddKey and the indexer all go through
 * AddKeyIfNotExists, so reading a missing key through the indexer creates an empty entry. The
 * indexer and TryGetValues return the stored collections, so changes made to them are kept. The
 * pair-level ICollection members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public abstract class MultiDictionaryBase<TKey, TValue, TValueCollection> : IMultiDictionary<TKey, TValue, TValueCollection>
        where TValueCollection : ICollection<TValue>, new()
    {
        /// <summary>
        /// Values are pairs rather than bare collections, so both enumerators can return
        /// m_Dictionary.Values as KeyValuePair items without building them.
        /// </summary>
        private readonly Dictionary<TKey, KeyValuePair<TKey, TValueCollection>> m_Dictionary = new Dictionary<TKey, KeyValuePair<TKey, TValueCollection>>();

        protected IDictionary<TKey, KeyValuePair<TKey, TValueCollection>> Dictionary => m_Dictionary;

        #region IMultiDictionary<TKey,TValue> Members

        public void Add(TKey key, TValue value)
        {
            Utils.CheckKeyArgumentNotNull(key);

            AddKeyIfNotExists(key);
            // The entry exists after AddKeyIfNotExists, so this lookup cannot miss.
            m_Dictionary[key].Value.Add(value);
        }

        void ICollection<KeyValuePair<TKey, TValueCollection>>.Add(KeyValuePair<TKey, TValueCollection> item)
        {
            throw new NotSupportedException();
        }

        public void AddKey(TKey key)
        {
            Utils.CheckKeyArgumentNotNull(key);

            AddKeyIfNotExists(key);
        }

        public bool ContainsKey(TKey key)
        {
            Utils.CheckKeyArgumentNotNull(key);

            return m_Dictionary.ContainsKey(key);
        }

        bool ICollection<KeyValuePair<TKey, TValueCollection>>.Contains(KeyValuePair<TKey, TValueCollection> item)
        {
            throw new NotSupportedException();
        }

        void ICollection<KeyValuePair<TKey, TValueCollection>>.CopyTo(KeyValuePair<TKey, TValueCollection>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        bool ICollection<KeyValuePair<TKey, TValueCollection>>.Remove(KeyValuePair<TKey, TValueCollection> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the key together with all of its values and returns false if the key was absent.
        /// </summary>
        public bool Remove(TKey key)
        {
            Utils.CheckKeyArgumentNotNull(key);

            return m_Dictionary.Remove(key);
        }

        /// <summary>
        /// On a miss, value is null rather than an empty collection, and no entry is created,
        /// unlike the indexer.
        /// </summary>
        public bool TryGetValues(TKey key, out ICollection<TValue> value)
        {
            Utils.CheckKeyArgumentNotNull(key);

            if (m_Dictionary.TryGetValue(key, out var item))
            {
                value = item.Value;
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Each read wraps the dictionary's key view, so the returned collection reflects keys
        /// added or removed later.
        /// </summary>
        public KeyCollection Keys => new KeyCollection(m_Dictionary.Keys);

        #region MultiDictionaryBase
        #region KeyCollection
        /// <summary>
        /// Read-only view over the keys; the mutating ICollection members throw
        /// NotSupportedException and IsReadOnly reports true.
        /// </summary>
        public sealed class KeyCollection : ICollection<TKey>
        {
            private readonly ICollection<TKey> m_Keys;

            internal KeyCollection(ICollection<TKey> keys)
            {
                Utils.CheckArgumentNotNull(keys, nameof(keys));

                m_Keys = keys;
            }

            public bool Contains(TKey key)
            {
                Utils.CheckKeyArgumentNotNull(key);

                return m_Keys.Contains(key);
            }

            public void CopyTo(TKey[] array, int arrayIndex)
            {
                Utils.CheckArgumentNotNull(array, nameof(array));

                m_Keys.CopyTo(array, arrayIndex);
            }

            public int Count => m_Keys.Count;

            public IEnumerator<TKey> GetEnumerator()
            {
                return m_Keys.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return m_Keys.GetEnumerator();
            }

            void ICollection<TKey>.Add(TKey item)
            {
                throw new NotSupportedException();
            }

            void ICollection<TKey>.Clear()
            {
                throw new NotSupportedException();
            }

            bool ICollection<TKey>.Remove(TKey item)
            {
                throw new NotSupportedException();
            }

            bool ICollection<TKey>.IsReadOnly => true;
        }
        #endregion

        #region MultiDictionaryBase.Utils

        internal static class Utils
        {
            public static void CheckKeyArgumentNotNull(TKey key)
            {
                CheckArgumentNotNull(key, nameof(key));
            }

            /// <summary>
            /// Compares with default(T), so null references are rejected, and so are default-valued
            /// value types such as 0 for int keys.
            /// </summary>
            public static void CheckArgumentNotNull<T>(T arg, string argumentName)
            {
                if (Equals(arg, default(T)))
                {
                    throw new ArgumentNullException(argumentName);
                }
            }
        }

        #endregion
        #endregion

        ICollection<TValue> IMultiDictionary<TKey, TValue, TValueCollection>.this[TKey key]
        {
            get
            {
                Utils.CheckKeyArgumentNotNull(key);

                // Reading a missing key creates an empty entry for it, which raises Count and
                // makes ContainsKey true afterwards.
                AddKeyIfNotExists(key);
                return m_Dictionary[key].Value;
            }
        }

        public void Clear()
        {
            m_Dictionary.Clear();
        }

        /// <summary>
        /// Counts keys, including keys whose collections are empty, not the total number of values.
        /// </summary>
        public int Count => m_Dictionary.Count;

        ICollection<TKey> IMultiDictionary<TKey, TValue, TValueCollection>.Keys => new KeyCollection(m_Dictionary.Keys);

        bool ICollection<KeyValuePair<TKey, TValueCollection>>.IsReadOnly => false;

        IEnumerator<KeyValuePair<TKey, TValueCollection>> IEnumerable<KeyValuePair<TKey, TValueCollection>>.GetEnumerator()
        {
            return m_Dictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Dictionary.Values.GetEnumerator();
        }

        protected void AddKeyIfNotExists(TKey key)
        {
            if (!m_Dictionary.ContainsKey(key))
            {
                // The key is stored twice, as the dictionary key and inside the pair, so the pair
                // can be enumerated on its own.
                m_Dictionary.Add(key, new KeyValuePair<TKey, TValueCollection>(key, new TValueCollection()));
            }
        }
    }
}
