/*
 * Wraps a fully loaded List<T> behind the ILazyList<T> interface, so code written for lazily
 * loaded lists can also take an in-memory collection. Every list operation is passed straight to
 * the private list. The lazy-loading members do nothing because every item is present from
 * construction onward. The indexer differs from List<T> in one way: reading past the end gives
 * default(T) instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine
{
    // This class bears a strong resemblance to List<T>, a fact to be used with caution...
    // If it weren't for the filtering behaviour of LazyList when local == true, we could treat one as a subclass of the other
    public class NonLazyList<T> : ILazyList<T>
    {
        /// <summary>
        /// The only storage. Every member reads or changes this list, so no other state has to be
        /// kept in step with it.
        /// </summary>
        private readonly List<T> list;

        public NonLazyList()
            : this(null)
        { }

        #region List-like methods

        /// <summary>
        /// A null collection gives an empty list. A non-null one has its elements copied into a new
        /// List&lt;T&gt;, so later changes to the source are not seen here.
        /// </summary>
        public NonLazyList(IEnumerable<T> collection)
        {
            list = collection != null ? new List<T>(collection) : new List<T>();
        }

        public void Sort()
        {
            list.Sort();
        }

        public void Sort(Comparison<T> comparison)
        {
            list.Sort(comparison);
        }

        public void Sort(IComparer<T> comparer)
        {
            list.Sort(comparer);
        }

        public void AddRange(IEnumerable<T> collection)
        {
            list.AddRange(collection);
        }

        #endregion

        #region ILazyList<T> Members -- pointless junk to "satisfy" the interface

        /// <summary>
        /// Always true: all items are already in memory, so Count is exact at any time.
        /// </summary>
        public bool CountKnown
        {
            get { return true; }
        }

        /// <summary>
        /// Nothing to load, so this returns at once for any count, including zero or negative
        /// values.
        /// </summary>
        public void LoadUpTo(int count)
        { }

        public void LoadAll()
        { }

        public void Dispose()
        { }

        #endregion

        #region IList<T> Members -- completing the interface

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public T this[int index]
        {
            get
            {
                // Indices at or beyond Count give default(T) instead of an exception. For example,
                // with Count 3, index 5 returns null for a reference type. Negative indices still
                // reach the list and throw, and the setter has no such guard.
                if (index >= list.Count) return default(T);
                return list[index];
            }
            set { list[index] = value; }
        }

        #endregion

        #region ICollection<T> Members -- completing the interface

        public void Add(T item)
        {
            list.Add(item);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// False because Add, Insert, Remove and Clear all change the backing list.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            return list.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members -- completing the interface

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
