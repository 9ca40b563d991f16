/*
 * Keeps an ordered, growable list of strings, and every write path (Add, Insert and the indexer
 * setter) passes the string through Utils.Intern before storing it, while reads, enumeration and
 * Count go straight to the underlying list.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class FileGroups : IEnumerable<string>
    {
        private readonly IList<string> m_FileGroups;

        internal FileGroups()
        {
            m_FileGroups = new List<string>();
        }

        internal FileGroups(int count)
        {
            // The count only presizes the list's capacity, so the collection still starts empty.
            m_FileGroups = new List<string>(count);
        }

        public void Add(string item)
        {
            m_FileGroups.Add(Utils.Intern(item));
        }

        public void Insert(int index, string item)
        {
            m_FileGroups.Insert(index, Utils.Intern(item));
        }

        public string this[int index]
        {
            get { return m_FileGroups[index]; }
            set { m_FileGroups[index] = Utils.Intern(value); }
        }

        /// <summary>
        /// Non-generic enumeration forwards to the generic GetEnumerator, so both yield the same
        /// sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_FileGroups.GetEnumerator();
        }

        public int Count
        {
            get { return m_FileGroups.Count; }
        }
    }
}
