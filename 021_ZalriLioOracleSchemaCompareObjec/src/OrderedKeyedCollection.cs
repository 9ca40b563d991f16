/*
 * Extends the keyed collection with a list that keeps items in insertion order, so items can be
 * found by key or by position and are enumerated in the order they were added. Add and Remove
 * update the list and the key store together under a lock on the list.
 */
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public abstract class OrderedKeyedCollection<T> : KeyedCollection<T>, IOrderedKeyedCollection<T>
    {
        private readonly List<T> m_List;

        #region Constructors

        internal OrderedKeyedCollection()
        {
            m_List = [];
        }

        internal OrderedKeyedCollection(int capacity)
            : base(capacity)
        {
            m_List = new List<T>(capacity);
        }

        #endregion

        protected List<T> List
        {
            get { return m_List; }
        }

        protected int Capacity
        {
            get { return m_List.Capacity; }
        }

        public T this[int index]
        {
            get { return m_List[index]; }
        }

        /// <summary>
        /// The position of the item with this key, in insertion order; -1 when there is none.
        /// </summary>
        public int IndexOf(string key)
        {
            // Finds the item by key, then scans the list for it, so the cost grows with the number
            // of items.
            return TryGetValue(key, out T item) ? m_List.IndexOf(item) : -1;
        }

        internal override void Add(T item)
        {
            lock (m_List)
            {
                m_List.Add(item);
                base.Add(item);
            }
        }

        internal override bool Remove(T item)
        {
            lock (m_List)
            {
                m_List.Remove(item);
                return base.Remove(item);
            }
        }

        public override IEnumerator<T> GetEnumerator()
        {
            // Enumeration follows insertion order from the list, not the order of the key store.
            return m_List.GetEnumerator();
        }
    }
}
