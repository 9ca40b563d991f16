/*
 * Read-only wrapper that exposes two views of a DiskStringCollection. The IList members give its
 * string entries, and GetLineAt, LineCount and GetLineEnumerator give its lines. The two views
 * have separate counts and index spaces, so an index from one is not valid for the other. Reads
 * forward to the wrapped collection, and the mutating IList and ICollection members throw
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public class ReadOnlyDiskStringCollection : IStringCollection
    {
        private readonly DiskStringCollection m_StringCollection;

        internal ReadOnlyDiskStringCollection(DiskStringCollection stringCollection)
        {
            m_StringCollection = stringCollection;
        }

        public int IndexOf(string item)
        {
            return m_StringCollection.IndexOf(item);
        }

        void IList<string>.Insert(int index, string item)
        {
            throw new NotSupportedException();
        }

        void IList<string>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public string this[int index]
        {
            get => m_StringCollection[index];

            set => throw new NotSupportedException();
        }

        void ICollection<string>.Add(string item)
        {
            throw new NotSupportedException();
        }

        void ICollection<string>.Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(string item)
        {
            return m_StringCollection.Contains(item);
        }

        void ICollection<string>.CopyTo(string[] array, int arrayIndex)
        {
            // Enumerates the wrapped strings into the array, which must hold Count items from
            // arrayIndex; otherwise IndexOutOfRangeException is thrown after some items are
            // written.
            foreach (string item in m_StringCollection)
            {
                array[arrayIndex++] = item;
            }
        }

        /// <summary>
        /// Number of string entries; LineCount gives the number of lines.
        /// </summary>
        public int Count => m_StringCollection.Count;

        public bool IsReadOnly => true;

        bool ICollection<string>.Remove(string item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_StringCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_StringCollection.GetEnumerator();
        }

        /// <summary>
        /// This index counts lines and is bounded by LineCount, not by Count.
        /// </summary>
        public string GetLineAt(int index)
        {
            return m_StringCollection.GetLineAt(index);
        }

        public int LineCount => m_StringCollection.LineCount;

        public IEnumerator<string> GetLineEnumerator()
        {
            return m_StringCollection.GetLineEnumerator();
        }
    }
}
