using System;
using System.Text;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// A binary column value (binary, varbinary, image) as read from a table, kept as its raw bytes.
    /// </summary>
    public class Blob : IComparable
    {
        private readonly byte[] m_Bytes;

        public Blob(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] ByteArray
        {
            get { return m_Bytes; }
        }

        public int Length
        {
            get { return m_Bytes.Length; }
        }

        /// <summary>
        /// Byte by byte, then by length; a value that is neither a Blob nor a byte array sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj is Blob ? ((Blob)obj).m_Bytes : obj as byte[];
            if (other == null) return 1;
            for (int i = 0; i < m_Bytes.Length && i < other.Length; i++)
            {
                if (m_Bytes[i] != other[i]) return m_Bytes[i].CompareTo(other[i]);
            }
            return m_Bytes.Length.CompareTo(other.Length);
        }

        /// <summary>
        /// The bytes as a SQL binary literal, 0x followed by two hex digits a byte.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder("0x", 2 + m_Bytes.Length * 2);
            foreach (var b in m_Bytes) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
