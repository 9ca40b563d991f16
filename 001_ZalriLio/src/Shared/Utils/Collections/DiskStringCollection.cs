using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A list of strings kept in a temporary file rather than on the heap; only each string's and
    /// each line's place in the file is held in memory. A string is split into lines at "\r\n" or
    /// "\n"; a line break that ends a string does not start another line. The file is deleted on
    /// Dispose.
    /// </summary>
    public class DiskStringCollection : IStringCollection, IDisposable
    {
        private static readonly Encoding s_Encoding = new UTF8Encoding(false);

        private readonly string m_Prefix;
        private FileStream m_File;
        private readonly List<Tuple<long, int>> m_Strings = new List<Tuple<long, int>>();
        private readonly List<Tuple<long, int>> m_Lines = new List<Tuple<long, int>>();

        public DiskStringCollection() : this("tmp")
        {
        }

        /// <summary>
        /// The prefix starts the temporary file's name.
        /// </summary>
        public DiskStringCollection(string prefix)
        {
            m_Prefix = prefix;
        }

        private FileStream File
        {
            get
            {
                if (m_File == null)
                {
                    string path = Path.Combine(Path.GetTempPath(), m_Prefix + Guid.NewGuid().ToString("N") + ".tmp");
                    m_File = new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
                }
                return m_File;
            }
        }

        private string Read(Tuple<long, int> place)
        {
            var bytes = new byte[place.Item2];
            File.Position = place.Item1;
            int read = 0;
            while (read < bytes.Length)
            {
                read += File.Read(bytes, read, bytes.Length - read);
            }
            return s_Encoding.GetString(bytes);
        }

        public void Add(string item)
        {
            long start = File.Length;
            File.Position = start;
            long offset = start;
            int lineStart = 0;
            while (true)
            {
                int newLine = item.IndexOf('\n', lineStart);
                if (newLine < 0)
                {
                    if (lineStart < item.Length || item.Length == 0)
                    {
                        m_Lines.Add(Tuple.Create(offset, s_Encoding.GetByteCount(item.Substring(lineStart))));
                    }
                    break;
                }
                int lineEnd = newLine > lineStart && item[newLine - 1] == '\r' ? newLine - 1 : newLine;
                m_Lines.Add(Tuple.Create(offset, s_Encoding.GetByteCount(item.Substring(lineStart, lineEnd - lineStart))));
                offset += s_Encoding.GetByteCount(item.Substring(lineStart, newLine + 1 - lineStart));
                lineStart = newLine + 1;
            }
            byte[] bytes = s_Encoding.GetBytes(item);
            File.Write(bytes, 0, bytes.Length);
            m_Strings.Add(Tuple.Create(start, bytes.Length));
        }

        /// <summary>
        /// Forgets every string; the file is emptied.
        /// </summary>
        public void Clear()
        {
            m_Strings.Clear();
            m_Lines.Clear();
            if (m_File != null)
            {
                m_File.SetLength(0);
            }
        }

        public int Count => m_Strings.Count;

        public int LineCount => m_Lines.Count;

        public bool IsReadOnly => false;

        public string this[int index]
        {
            get => Read(m_Strings[index]);
            set => throw new NotSupportedException();
        }

        public string GetLineAt(int index)
        {
            return Read(m_Lines[index]);
        }

        public int IndexOf(string item)
        {
            for (int i = 0; i < m_Strings.Count; i++)
            {
                if (this[i] == item)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(string item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            for (int i = 0; i < m_Strings.Count; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        void IList<string>.Insert(int index, string item)
        {
            throw new NotSupportedException();
        }

        void IList<string>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        bool ICollection<string>.Remove(string item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads one string at a time from the file.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            for (int i = 0; i < m_Strings.Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<string> GetLineEnumerator()
        {
            for (int i = 0; i < m_Lines.Count; i++)
            {
                yield return GetLineAt(i);
            }
        }

        public ReadOnlyDiskStringCollection AsReadOnly()
        {
            return new ReadOnlyDiskStringCollection(this);
        }

        public ReadOnlyDiskLineCollection AsReadOnlyLineCollection()
        {
            return new ReadOnlyDiskLineCollection(this);
        }

        public void Dispose()
        {
            if (m_File != null)
            {
                m_File.Dispose();
                m_File = null;
            }
            m_Strings.Clear();
            m_Lines.Clear();
        }
    }
}
