/*
 * Presents the lines of a DiskStringCollection as a read-only IList<string>. Indexing, Count and
 * enumeration go to GetLineAt, LineCount and GetLineEnumerator. This list's index space is
 * therefore line numbers, not the string entries of the same collection. The mutating members
 * throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    public class ReadOnlyDiskLineCollection : IList<string>
    {
        private readonly DiskStringCollection m_StringCollection;

        internal ReadOnlyDiskLineCollection(DiskStringCollection stringCollection)
        {
            m_StringCollection = stringCollection;
        }

        public int IndexOf(string item)
        {
            throw new NotImplementedException("ReadOnlyDiskLineCollection.IndexOf");
        }

        void IList<string>.Insert(int index, string item)
        {
            throw new NotSupportedException();
        }

        void IList<string>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads pass the index unchanged to GetLineAt; the setter always throws.
        /// </summary>
        public string this[int index]
        {
            get => m_StringCollection.GetLineAt(index);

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
            throw new NotImplementedException("ReadOnlyDiskLineCollection.Contains()");
        }

        void ICollection<string>.CopyTo(string[] array, int arrayIndex)
        {
            // Copies by enumerating the lines. The array needs room for Count items from
            // arrayIndex; otherwise array indexing throws IndexOutOfRangeException partway,
            // leaving the earlier slots written.
            foreach (string line in this)
            {
                array[arrayIndex++] = line;
            }
        }

        /// <summary>
        /// Uses LineCount, not the string count, so it matches the indexer and the enumerator.
        /// </summary>
        public int Count => m_StringCollection.LineCount;

        public bool IsReadOnly => true;

        bool ICollection<string>.Remove(string item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_StringCollection.GetLineEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_StringCollection.GetLineEnumerator();
        }
    }
}
