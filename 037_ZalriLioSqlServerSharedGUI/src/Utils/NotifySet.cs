using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>
    /// A set that raises CollectionChanged after each change made through it; the wrapped set is
    /// not copied, and changes made to it directly raise nothing.
    /// </summary>
    public sealed class NotifySet<T> : ICollection<T>
    {
        private readonly ISet<T> m_Items;

        public NotifySet(ISet<T> items)
        {
            m_Items = items;
        }

        public event EventHandler CollectionChanged;

        public int Count => m_Items.Count;

        public bool IsReadOnly => false;

        public void Add(T item)
        {
            if (m_Items.Add(item)) OnCollectionChanged();
        }

        public bool Remove(T item)
        {
            if (!m_Items.Remove(item)) return false;
            OnCollectionChanged();
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            OnCollectionChanged();
        }

        public bool Contains(T item) => m_Items.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => m_Items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => m_Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void OnCollectionChanged()
        {
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
