/*
 * Multi-dictionary whose per-key collection is a UniqueValueCollection, so each key holds an
 * ordered list of distinct values. Storage, key checks and entry creation come from
 * MultiDictionaryBase, and this class adds accessors typed to the concrete collection. The indexer
 * creates an empty collection for a missing key, while TryGetValues leaves the dictionary
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public class UniqueMultiDictionary<TKey, TValue> : MultiDictionaryBase<TKey, TValue, UniqueMultiDictionary<TKey, TValue>.UniqueValueCollection>
    {
        /// <summary>
        /// Does the same lookup as the base TryGetValues but returns the stored collection with its
        /// unique-list members; value is null on a miss.
        /// </summary>
        public bool TryGetValues(TKey key, out UniqueValueCollection value)
        {
            Utils.CheckKeyArgumentNotNull(key);

            if (Dictionary.TryGetValue(key, out var item))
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

        #region UniqueMultiDictionary
        #region UniqueValueCollection
        /// <summary>
        /// Forwards every member to a UniqueList, so duplicates follow its rules: the
        /// bool-returning Add and Insert report false, and the interface versions throw.
        /// </summary>
        public sealed class UniqueValueCollection : IUniqueList<TValue>
        {
            private readonly UniqueList<TValue> m_List = new UniqueList<TValue>();

            public IEnumerator<TValue> GetEnumerator()
            {
                return m_List.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return m_List.GetEnumerator();
            }

            public bool Add(TValue item)
            {
                return m_List.Add(item);
            }

            /// <summary>
            /// The cast reaches UniqueList's explicit ICollection.Add, which throws
            /// InvalidOperationException on a duplicate rather than returning false.
            /// </summary>
            void ICollection<TValue>.Add(TValue item)
            {
                ((ICollection<TValue>)m_List).Add(item);
            }

            public void Clear()
            {
                m_List.Clear();
            }

            public bool Contains(TValue item)
            {
                return m_List.Contains(item);
            }

            public void CopyTo(TValue[] array, int arrayIndex)
            {
                m_List.CopyTo(array, arrayIndex);
            }

            public bool Remove(TValue item)
            {
                return m_List.Remove(item);
            }

            public int Count => m_List.Count;

            bool ICollection<TValue>.IsReadOnly => false;

            public int IndexOf(TValue item)
            {
                return m_List.IndexOf(item);
            }

            public bool Insert(int index, TValue item)
            {
                return m_List.Insert(index, item);
            }

            /// <summary>
            /// The cast selects the IList.Insert form, which throws on a duplicate instead of
            /// returning false.
            /// </summary>
            void IList<TValue>.Insert(int index, TValue item)
            {
                ((IList<TValue>)m_List).Insert(index, item);
            }

            public void RemoveAt(int index)
            {
                m_List.RemoveAt(index);
            }

            public TValue this[int index]
            {
                get => m_List[index];
                set => m_List[index] = value;
            }

            public void Sort(IComparer<TValue> comparer)
            {
                m_List.Sort(comparer);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Hides the base's explicit indexer to return the concrete collection; reading a missing
        /// key adds it with an empty collection and raises Count.
        /// </summary>
        public UniqueValueCollection this[TKey key]
        {
            get
            {
                Utils.CheckKeyArgumentNotNull(key);

                AddKeyIfNotExists(key);
                return Dictionary[key].Value;
            }
        }
    }
}
