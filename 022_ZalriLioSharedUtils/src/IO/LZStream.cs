using System;
using System.IO;
using System.IO.Compression;

namespace ZalriLio.Shared.Utils.IO
{
    /// <summary>
    /// A stream compressed with <see cref="RGLZ"/>, in blocks: each block is the unpacked
    /// length (Int32), the packed length (Int32) and the packed bytes. Written in Compress mode
    /// (Position counts the bytes written, before packing); read in Decompress mode, where the
    /// whole content is unpacked on first use, so reading can seek.
    /// </summary>
    public class LZStream : Stream
    {
        private const int BLOCK_SIZE = 64 * 1024;

        private readonly Stream m_BaseStream;
        private readonly CompressionMode m_Mode;
        private readonly bool m_LeaveOpen;
        private MemoryStream m_Pending;
        private MemoryStream m_Unpacked;
        private long m_Written;
        private bool m_Closed;

        public LZStream(Stream stream, CompressionMode mode) : this(stream, mode, false)
        {
        }

        public LZStream(Stream stream, CompressionMode mode, bool leaveOpen)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            m_BaseStream = stream;
            m_Mode = mode;
            m_LeaveOpen = leaveOpen;
            if (mode == CompressionMode.Compress)
                m_Pending = new MemoryStream();
        }

        public override bool CanRead
        {
            get { return !m_Closed && m_Mode == CompressionMode.Decompress; }
        }

        public override bool CanSeek
        {
            get { return !m_Closed && m_Mode == CompressionMode.Decompress; }
        }

        public override bool CanWrite
        {
            get { return !m_Closed && m_Mode == CompressionMode.Compress; }
        }

        public override long Length
        {
            get { return m_Mode == CompressionMode.Compress ? m_Written : Unpacked.Length; }
        }

        public override long Position
        {
            get { return m_Mode == CompressionMode.Compress ? m_Written : Unpacked.Position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_Mode != CompressionMode.Compress)
                throw new NotSupportedException("The stream was opened for decompression");
            m_Pending.Write(buffer, offset, count);
            m_Written += count;
            if (m_Pending.Length >= BLOCK_SIZE)
                WritePendingBlock();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (m_Mode != CompressionMode.Decompress)
                throw new NotSupportedException("The stream was opened for compression");
            return Unpacked.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (m_Mode != CompressionMode.Decompress)
                throw new NotSupportedException("A compressing stream cannot seek");
            return Unpacked.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Packs what has been written so far into a block.
        /// </summary>
        public override void Flush()
        {
            if (m_Mode == CompressionMode.Compress && !m_Closed)
            {
                WritePendingBlock();
                m_BaseStream.Flush();
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && !m_Closed)
                {
                    Flush();
                    m_Closed = true;
                    if (!m_LeaveOpen)
                        m_BaseStream.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void WritePendingBlock()
        {
            int length = (int)m_Pending.Length;
            if (length == 0)
                return;
            byte[] source = m_Pending.GetBuffer();
            byte[] packed = new byte[RGLZ.rglz_max_packed_size(length)];
            int packedLength = RGLZ.rglz_pack(source, packed, length);

            BinaryWriter writer = new BinaryWriter(m_BaseStream);
            writer.Write(length);
            writer.Write(packedLength);
            writer.Write(packed, 0, packedLength);
            writer.Flush();
            m_Pending.SetLength(0);
        }

        private MemoryStream Unpacked
        {
            get
            {
                if (m_Closed)
                    throw new ObjectDisposedException("LZStream");
                if (m_Unpacked == null)
                {
                    MemoryStream unpacked = new MemoryStream();
                    BinaryReader reader = new BinaryReader(m_BaseStream);
                    byte[] header = new byte[8];
                    while (ReadFully(m_BaseStream, header, 8) == 8)
                    {
                        int length = BitConverter.ToInt32(header, 0);
                        int packedLength = BitConverter.ToInt32(header, 4);
                        byte[] packed = new byte[packedLength];
                        if (ReadFully(m_BaseStream, packed, packedLength) != packedLength)
                            throw new EndOfStreamException("The compressed stream ends inside a block");
                        byte[] block = new byte[length];
                        RGLZ.rglz_depack(packed, block, length);
                        unpacked.Write(block, 0, length);
                    }
                    unpacked.Position = 0;
                    m_Unpacked = unpacked;
                }
                return m_Unpacked;
            }
        }

        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = stream.Read(buffer, total, count - total);
                if (read <= 0)
                    break;
                total += read;
            }
            return total;
        }
    }
}
