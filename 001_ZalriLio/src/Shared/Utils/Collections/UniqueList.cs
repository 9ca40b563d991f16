/*
 * Keeps insertion order and rejects duplicates. A List holds the order and serves indexing, and a
 * Dictionary used as a set gives fast membership tests. Mutations update both in step. The public
 * Add and Insert return false on a duplicate, while the forms reached through IList and
 * ICollection throw InvalidOperationException instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public class UniqueList<TItem> : IUniqueList<TItem>
    {
        private readonly List<TItem> m_List = new List<TItem>();
        /// <summary>
        /// Only the keys matter and every stored value is false; Contains uses this dictionary, so
        /// it does not scan the list.
        /// </summary>
        private readonly Dictionary<TItem, bool> m_Dictionary = new Dictionary<TItem, bool>();

        public int IndexOf(TItem item)
        {
            Utils.CheckItemArgumentNotNull(item);

            return m_List.IndexOf(item);
        }

        public bool Insert(int index, TItem item)
        {
            Utils.CheckItemArgumentNotNull(item);

            if (!m_Dictionary.ContainsKey(item))
            {
                m_List.Insert(index, item);
                m_Dictionary.Add(item, false);
                return true;
            }
            else
            {
                return false;
            }
        }

        void IList<TItem>.Insert(int index, TItem item)
        {
            Utils.CheckItemArgumentNotNull(item);

            if (m_Dictionary.ContainsKey(item))
            {
                throw new InvalidOperationException();
            }
            m_List.Insert(index, item);
            m_Dictionary.Add(item, false);
        }

        public void RemoveAt(int index)
        {
            // The item is looked up before it leaves the list, because afterwards m_List[index] is
            // no longer that item.
            m_Dictionary.Remove(m_List[index]);
            m_List.RemoveAt(index);
        }

        public TItem this[int index]
        {
            get => m_List[index];

            set
            {
                // Assigning the value already in that slot is allowed, but a value held at another
                // index throws; with [a, b], this[0] = a passes and this[0] = b throws.
                if (m_Dictionary.ContainsKey(value))
                {
                    if (!m_List[index].Equals(value))
                    {
                        throw new InvalidOperationException();
                    }
                }
                // The old item leaves the dictionary before the new one is added, so reassigning
                // the same value does not cause a duplicate-key error.
                m_Dictionary.Remove(m_List[index]);
                m_List[index] = value;
                m_Dictionary.Add(value, false);
            }
        }

        public bool Add(TItem item)
        {
            Utils.CheckItemArgumentNotNull(item);

            if (!m_Dictionary.ContainsKey(item))
            {
                m_List.Add(item);
                m_Dictionary.Add(item, false);
                return true;
            }
            else
            {
                return false;
            }
        }

        void ICollection<TItem>.Add(TItem item)
        {
            Utils.CheckItemArgumentNotNull(item);

            if (m_Dictionary.ContainsKey(item))
            {
                throw new InvalidOperationException();
            }
            m_List.Add(item);
            m_Dictionary.Add(item, false);
        }

        public void AddRange(IEnumerable<TItem> items)
        {
            Utils.CheckArgumentNotNull(items, nameof(items));

            foreach (var item in items)
            {
                // Goes through the bool-returning Add, so duplicates in items are skipped
                // silently.
                Add(item);
            }
        }

        public void Clear()
        {
            m_List.Clear();
            m_Dictionary.Clear();
        }

        public bool Contains(TItem item)
        {
            // For a null reference item, Dictionary.ContainsKey throws ArgumentNullException.
            return m_Dictionary.ContainsKey(item);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            m_List.CopyTo(array, arrayIndex);
        }

        public int Count => m_List.Count;

        public bool Remove(TItem item)
        {
            // The dictionary entry is removed whether or not the list held the item; the return
            // value comes from the list.
            m_Dictionary.Remove(item);
            return m_List.Remove(item);
        }

        public void Sort(IComparer<TItem> comparer)
        {
            Utils.CheckArgumentNotNull(comparer, nameof(comparer));

            // Only the list is reordered; the dictionary has no order that must match.
            m_List.Sort(comparer);
        }

        #region UniqueList
        #region UniqueList.Utils

        internal static class Utils
        {
            public static void CheckItemArgumentNotNull(TItem item)
            {
                CheckArgumentNotNull(item, nameof(item));
            }

            public static void CheckArgumentNotNull(object arg, string argumentName)
            {
                // Value-type arguments are boxed and are never null, so the ValueType test lets
                // them pass and only references are checked.
                if (!(arg is ValueType) && arg == null)
                {
                    throw new ArgumentNullException(argumentName);
                }
            }
        }
        #endregion
        #endregion

        bool ICollection<TItem>.IsReadOnly => false;

        public IEnumerator<TItem> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }
}
