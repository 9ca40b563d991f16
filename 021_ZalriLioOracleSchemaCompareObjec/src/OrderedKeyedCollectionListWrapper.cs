using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A read-only list view of an ordered keyed collection as its items' base type, so
    /// partitions of any kind can be handled as IPartition.
    /// </summary>
    internal sealed class OrderedKeyedCollectionListWrapper<TBase, T> : IList<TBase> where T : TBase
    {
        private readonly IOrderedKeyedCollection<T> m_Collection;

        public OrderedKeyedCollectionListWrapper(IOrderedKeyedCollection<T> collection)
        {
            m_Collection = collection;
        }

        public TBase this[int index]
        {
            get { return m_Collection[index]; }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return m_Collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(TBase item)
        {
            for (int i = 0; i < m_Collection.Count; i++)
            {
                if (Equals(m_Collection[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(TBase item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(TBase[] array, int arrayIndex)
        {
            foreach (var item in m_Collection)
            {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<TBase> GetEnumerator()
        {
            return m_Collection.Cast<TBase>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Insert(int index, TBase item) { throw new NotSupportedException(); }
        public void RemoveAt(int index) { throw new NotSupportedException(); }
        public void Add(TBase item) { throw new NotSupportedException(); }
        public void Clear() { throw new NotSupportedException(); }
        public bool Remove(TBase item) { throw new NotSupportedException(); }
    }
}
