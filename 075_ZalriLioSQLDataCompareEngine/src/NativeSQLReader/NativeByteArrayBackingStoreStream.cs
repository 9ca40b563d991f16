namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// A growable in-memory stream for one column value fetched in chunks: the bytes are kept in
    /// blocks of a fixed size, so a large value never needs one large array or a copy on growth.
    /// Reset empties it for the next row; IsNull and IsString describe the value held.
    /// </summary>
    internal sealed class NativeByteArrayBackingStoreStream : Stream
    {
        private readonly int m_BlockSize;
        private readonly List<byte[]> m_Blocks;
        private long m_Length;
        private long m_Position;

        internal NativeByteArrayBackingStoreStream(int blockSize, int initialBlockSlots)
        {
            m_BlockSize = blockSize;
            m_Blocks = new List<byte[]>(initialBlockSlots);
        }

        internal bool IsNull { get; set; }

        internal bool IsString { get; set; }

        /// <summary>
        /// Empties the stream and clears the null flag; the blocks are kept for reuse.
        /// </summary>
        internal void Reset()
        {
            m_Length = 0;
            m_Position = 0;
            IsNull = false;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return true; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return m_Length; } }

        public override long Position
        {
            get { return m_Position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long target = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? m_Position + offset : m_Length + offset;
            if (target < 0)
                throw new IOException("Seek before the start of the stream");
            m_Position = target;
            return m_Position;
        }

        public override void SetLength(long value)
        {
            m_Length = value;
            if (m_Position > m_Length) m_Position = m_Length;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = 0;
            while (read < count && m_Position < m_Length)
            {
                int block = (int)(m_Position / m_BlockSize);
                int inBlock = (int)(m_Position % m_BlockSize);
                int n = (int)Math.Min(Math.Min(count - read, m_BlockSize - inBlock), m_Length - m_Position);
                Buffer.BlockCopy(m_Blocks[block], inBlock, buffer, offset + read, n);
                read += n;
                m_Position += n;
            }
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int block = (int)(m_Position / m_BlockSize);
                int inBlock = (int)(m_Position % m_BlockSize);
                while (m_Blocks.Count <= block)
                    m_Blocks.Add(new byte[m_BlockSize]);
                int n = Math.Min(count, m_BlockSize - inBlock);
                Buffer.BlockCopy(buffer, offset, m_Blocks[block], inBlock, n);
                offset += n;
                count -= n;
                m_Position += n;
            }
            if (m_Position > m_Length) m_Length = m_Position;
        }
    }
}
