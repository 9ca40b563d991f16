using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// Presents several lists as one read-only list, in the order given. The lists are held by
    /// reference, so later changes to them show through.
    /// </summary>
    [Serializable]
    public class ListChain<T> : IList<T>
    {
        private readonly IList<T>[] m_Lists;

        public ListChain(params IList<T>[] lists)
        {
            if (lists == null)
                throw new ArgumentNullException("lists");
            foreach (IList<T> list in lists)
            {
                if (list == null)
                    throw new ArgumentException("can't have null lists", "lists");
            }
            m_Lists = lists;
        }

        public T this[int index]
        {
            get
            {
                if (index >= 0)
                {
                    foreach (IList<T> list in m_Lists)
                    {
                        if (index < list.Count)
                            return list[index];
                        index -= list.Count;
                    }
                }
                throw new ArgumentOutOfRangeException("index");
            }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (IList<T> list in m_Lists)
                    count += list.Count;
                return count;
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(T item)
        {
            int offset = 0;
            foreach (IList<T> list in m_Lists)
            {
                int index = list.IndexOf(item);
                if (index >= 0)
                    return offset + index;
                offset += list.Count;
            }
            return -1;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (T item in this)
                array[arrayIndex++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (IList<T> list in m_Lists)
            {
                foreach (T item in list)
                    yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, T item)
        {
            throw new NotSupportedException();
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
    }
}
