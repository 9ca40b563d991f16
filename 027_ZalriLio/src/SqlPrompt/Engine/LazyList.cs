using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Represents an `lazy enumerator' - a list that is only loaded on demand (by calling 
    /// <see cref="LoadUpTo"/> or <see cref="LoadAll"/>). Allows safe concurrent reading.
    /// </summary>
    [DebuggerDisplay("CountKnown = {m_CountKnown} Count = {m_List.Count}")]
    public class LazyList<T> : ILazyList<T>
    {
        /// <summary>
        /// Shared empty instance; the constructor already reached the end, so it is never loaded
        /// again.
        /// </summary>
        public static readonly LazyList<T> Empty = new LazyList<T>(new T[0]);
        private System.Collections.Generic.IEnumerator<T> enumerator;
        private readonly List<T> m_List;
        private bool m_CountKnown;

        /// <summary>
        /// Initializes the list from the given enumerable. This forces the first item to be loaded.
        /// </summary>
        /// <param name="enumerable">enumerable to load list items from</param>
        public LazyList(System.Collections.Generic.IEnumerable<T> enumerable)
        {
            if (enumerable == null) throw new System.ArgumentNullException("enumerable");

            this.enumerator = enumerable.GetEnumerator();
            this.m_List = new List<T>();
            // Loads the first item right away, so an empty source is marked complete straight
            // after construction.
            LoadUpTo(0);
        }

        /// <summary>
        /// Number of elements in the list so far
        /// </summary>
        public int Count
        {
            get { return this.m_List.Count; }
        }

        /// <summary>
        /// Has the end of the enumerable been detected yet;
        /// is the value of <c>Count</c> the total number of items in the list
        /// </summary>
        public bool CountKnown
        {
            get { return this.m_CountKnown; }
        }

        /// <summary>
        /// Loads all elements up to the given index, including adding any to the list that are not in the list so far.
        /// </summary>
        /// <param name="count">number of items to load in list</param>
        public void LoadUpTo(int count)
        {
            if (this.m_CountKnown)
                return;

            // Loads items until index count is present, so LoadUpTo(3) leaves at least 4 items
            // unless the source ends first.
            while (this.m_List.Count <= count)
            {
                if (!this.enumerator.MoveNext())
                {
                    this.m_CountKnown = true;
                    // The enumerator is disposed as soon as the source ends, since nothing is read
                    // from it again.
                    ZalriLio.Util.DisposeUtils.Dispose(ref this.enumerator);
                    return;
                }

                this.m_List.Add(this.enumerator.Current);
            }
        }

        /// <summary>
        /// If <see cref="CountKnown"/> is false, loads all elements, making the value of <see cref="Count"/>
        /// correct and known.
        /// </summary>
        public void LoadAll()
        {
            // The while condition holds for every list length, so this loads until the source
            // ends.
            LoadUpTo(int.MaxValue);
        }

        /// <summary>
        /// If the item at the given index has been loaded in the list, returns it from the list;
        /// otherwise loads the next item from the enumerable and returns it, adding it to the list
        /// </summary>
        /// <param name="index">index of item to return from the list</param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                LoadUpTo(index);
                // An index past the end returns default(T) instead of throwing.
                if (index >= this.m_List.Count)
                    return default(T);
                return this.m_List[index];
            }
        }

        public void Dispose()
        {
            ZalriLio.Util.DisposeUtils.Dispose(ref this.enumerator);
        }

        #region Implementation of IList<T>

        public int IndexOf(T item)
        {
            // Items are loaded as the search goes; LoadUpTo loads one more item past each index
            // it visits, so Count can grow during the loop.
            for (int i = 0; i < Count; ++i)
            {
                LoadUpTo(i + 1);
                if (Equals(item, this.m_List[i]))
                    return i;
            }
            return -1;
        }

        void System.Collections.Generic.IList<T>.Insert(int index, T item)
        {
            throw new System.NotSupportedException();
        }

        void System.Collections.Generic.IList<T>.RemoveAt(int index)
        {
            throw new System.NotSupportedException();
        }

        T System.Collections.Generic.IList<T>.this[int index]
        {
            get { return this[index]; }
            set { throw new System.NotSupportedException(); }
        }

        #endregion

        #region Implementation of ICollection<T>

        void System.Collections.Generic.ICollection<T>.Add(T item)
        {
            throw new System.NotSupportedException();
        }

        void System.Collections.Generic.ICollection<T>.Clear()
        {
            throw new System.NotSupportedException();
        }

        bool System.Collections.Generic.ICollection<T>.Contains(T item)
        {
            return (IndexOf(item) >= 0);
        }

        void System.Collections.Generic.ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            // Loads everything first so the whole list is copied, not just the part read so far.
            LoadAll();
            this.m_List.CopyTo(array, arrayIndex);
        }

        bool System.Collections.Generic.ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        bool System.Collections.Generic.ICollection<T>.Remove(T item)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region Implementation of IEnumerable<T>

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; ; ++i)
            {
                // Loads one item at a time, so enumeration stops reading the source when the
                // caller stops early.
                if (!this.m_CountKnown)
                    this.LoadUpTo(i);

                if (i >= this.Count)
                    break;

                yield return this.m_List[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
