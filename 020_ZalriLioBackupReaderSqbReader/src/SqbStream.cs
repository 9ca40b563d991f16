/*
 * Presents one device's data as a read-only seekable stream, fetching decoded data one extent at a
 * time from an extent provider. The current extent and its bytes are cached. Seek asks the
 * provider for a new extent only when the target position falls outside the cached one. Read
 * copies across extent boundaries by advancing the position through Seek.
 */
using System;
using System.IO;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <remarks>
    /// The purpose of a SQBStream is to shield you away from all the complexities of SQB files,
    /// it is a wrapper around an SQB file with different passwords
    /// </remarks>
    public sealed class SqbStream : Stream, IDisposable
    {
        /// <summary>
        /// Length is fixed at construction from the provider. The extent at position 0 is fetched
        /// at once, so the first Read can copy without seeking first.
        /// </summary>
        internal SqbStream(ExtentProvider extentProvider, int deviceNumber)
        {
            m_ExtentProvider = extentProvider;
            m_DeviceNumber = deviceNumber;
            m_Length = extentProvider.GetLength(deviceNumber);
            m_Position = 0;

            m_CurrentExtentData = m_ExtentProvider.GetExtentForPosition(0, deviceNumber, out m_CurrentExtent);
        }

        public override long Length
        {
            get { return m_Length; }
        }

        public override long Position
        {
            get { return m_Position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (m_CurrentExtentData == null) return -1;

            int remainingToRead = count;

            while (remainingToRead > 0 && m_CurrentExtent != null && m_CurrentExtentData != null)
            {
                // Takes the bytes left in the current extent, capped by what the caller still
                // wants. Example: an extent exposing positions 100 to 199, position 150 and 80
                // bytes wanted give min(50, 80) = 50.
                Int32 numBytesToRead = Math.Min((int)(m_CurrentExtent.exposedStart + m_CurrentExtent.exposedLength - m_Position), remainingToRead);

                // The source offset is the position relative to the extent's exposed start, so 150
                // - 100 = 50 in the example above.
                Buffer.BlockCopy(m_CurrentExtentData, (int)(m_Position - m_CurrentExtent.exposedStart), buffer, offset, numBytesToRead);
                offset += numBytesToRead;

                remainingToRead -= numBytesToRead;
                // Advancing through Seek, rather than setting m_Position alone, loads the next
                // extent once the position leaves this one. The loop ends when the provider
                // returns no extent or no data.
                Seek(numBytesToRead, SeekOrigin.Current);
            }

            // Returns the number of bytes actually copied, which is less than count when no
            // further extent was available.
            return count - remainingToRead;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            Int64 newPosition;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    newPosition = offset;
                    break;
                case SeekOrigin.Current:
                    newPosition = Position + offset;
                    break;
                case SeekOrigin.End:
                    throw new NotImplementedException("Seeking relative to end of stream not implemented");
                default:
                    throw new ArgumentException("Invalid SeekOrigin");
            }

            if (newPosition < 0)
            {
                throw new ArgumentException("Cannot seek before beginning of stream");
            }

            // Reuses the cached extent when the new position lies inside it, which avoids a
            // provider call on sequential reads.
            if (m_CurrentExtent == null || !m_CurrentExtent.IsContained(newPosition))
            {
                m_CurrentExtentData = m_ExtentProvider.GetExtentForPosition(newPosition, m_DeviceNumber, out m_CurrentExtent);
            }

            m_Position = newPosition;

            return m_Position;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Flush()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            m_ExtentProvider.Dispose();
        }

        private readonly ExtentProvider m_ExtentProvider;
        private readonly Int32 m_DeviceNumber;
        private Byte[] m_CurrentExtentData;
        private Extent m_CurrentExtent;
        private Int64 m_Position;
        private Int64 m_Length;
    }
}
