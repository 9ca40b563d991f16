/*
 * Decodes one extent of the backup file into a caller's buffer. It seeks its own stream to where
 * the extent is stored and reads those bytes into a reusable scratch buffer. It decrypts them in
 * place when the header reports encryption, then copies or decompresses them into the target using
 * the compression type chosen from the header in the constructor. It records the decoded size in
 * the extent's exposedLength. Each instance has one stream and one scratch buffer, so
 * ExtentProvider locks around its shared readers and gives each read-ahead thread its own reader.
 */
using System;
using System.IO;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Reads extents from an sqb file
    /// </summary>
    sealed internal class ExtentReader : IDisposable
    {
        /// <summary>
        /// Opened in the constructor and released in Dispose; every ReadExtent moves its position,
        /// so two calls on one instance must not overlap.
        /// </summary>
        private Stream m_Stream;
        private CompressionType m_CompressionType;

        /// <summary>
        /// Holds the stored, possibly encrypted and compressed, bytes of the current extent; it
        /// starts at 1 MiB and is only ever replaced by a larger array.
        /// </summary>
        private byte[] m_CompressedDataBuffer;

        private SqbHeaderInternal m_Header;

        /// <summary>
        /// Size of the length prefix at mappedStart; mappedLength counts this prefix as well as the
        /// data after it.
        /// </summary>
        private const int COMPRESSED_SIZE_LENGTH = 4;

        //always somehow assumed to be 4 bytes long
        private const int UNCOMPRESSED_SIZE_LENGTH = 4;

        //we need our own stream, since the read ahead thread also uses one, and we need absolute manual control for the rest of the backup reader
        public ExtentReader(string filename, SqbHeaderInternal header)
        {
            m_Stream = new ResilientFileStream(filename);
            // Level 0 means no compression, 1 RGLZ, 2 and 3 zlib, and 4 LZMA; any other value
            // disposes the stream just opened before throwing, so a failed construction leaves no
            // file open.
            switch (header.CompressionLevel)
            {
                case 0:
                    this.m_CompressionType = CompressionType.None;
                    break;

                case 1:
                    this.m_CompressionType = CompressionType.RGLZ;
                    break;

                case 2:
                case 3:
                    this.m_CompressionType = CompressionType.Zlib;
                    break;

                case 4:
                    this.m_CompressionType = CompressionType.LZMA;
                    break;

                default:
                    m_Stream.Dispose();
                    throw new SqbReaderException(String.Format("Unknown compression level: {0}", header.CompressionLevel));
            }

            m_CompressedDataBuffer = new byte[1024 * 1024];
            m_Header = header;
        }

        /// <summary>
        /// Writes the decoded bytes into target from index 0 and sets extent.exposedLength to their
        /// count; target must be large enough, which the RGLZ path checks explicitly while the
        /// other paths rely on the copy or the decompressor.
        /// </summary>
        public void ReadExtent(Extent extent, byte[] target)
        {
            // the data can't be longer than size on disk
            int compressedBufferLength;

            long locationOfCompressedData;

            int uncompressedSize = 0;

            // RGLZ extents have a second 4-byte field holding the uncompressed size after the
            // prefix, so data starts 8 bytes in; e.g. mappedLength 1008 at mappedStart 5000 gives
            // 1000 stored bytes from 5008, with the size read at 5004.
            if (m_CompressionType == CompressionType.RGLZ)
            {
                compressedBufferLength = extent.mappedLength - COMPRESSED_SIZE_LENGTH - UNCOMPRESSED_SIZE_LENGTH;
                locationOfCompressedData = extent.mappedStart + COMPRESSED_SIZE_LENGTH + UNCOMPRESSED_SIZE_LENGTH;
                m_Stream.Seek(extent.mappedStart + COMPRESSED_SIZE_LENGTH, SeekOrigin.Begin);
                m_Stream.Read(m_CompressedDataBuffer, 0, UNCOMPRESSED_SIZE_LENGTH);
                uncompressedSize = BitConverter.ToInt32(m_CompressedDataBuffer, 0);
            }
            else
            {
                // Here the data follows the prefix directly; mappedLength 1004 at 5000 gives 1000
                // bytes from 5004.
                compressedBufferLength = (extent.mappedLength - COMPRESSED_SIZE_LENGTH);
                locationOfCompressedData = (extent.mappedStart + COMPRESSED_SIZE_LENGTH);
            }

            m_Stream.Seek(locationOfCompressedData, SeekOrigin.Begin);

            // A negative length or one running past the end of the file is rejected before any
            // allocation or read.
            if (compressedBufferLength < 0 || compressedBufferLength > m_Stream.Length - locationOfCompressedData)
            {
                throw new SqbReaderException(String.Format("Invalid compressed data length {0} at position {1}", compressedBufferLength, locationOfCompressedData));
            }

            // Grows to 1.5 times the need, capped at int.MaxValue, so slightly larger later
            // extents reuse it; e.g. needing 2,000,000 bytes allocates 3,000,000.
            if (compressedBufferLength > m_CompressedDataBuffer.Length)
            {
                m_CompressedDataBuffer = new byte[(int)Math.Min((double)compressedBufferLength * 1.5, int.MaxValue)];
            }
            int bytesRead = m_Stream.Read(m_CompressedDataBuffer, 0, compressedBufferLength);
            // A short read means the file ended partway through the extent, so incomplete data
            // never reaches the decompressor.
            if (bytesRead != compressedBufferLength)
            {
                throw new SqbReaderException(String.Format("Tried to read {0} bytes of compressed data, only got {1}", compressedBufferLength, bytesRead));
            }

            // Decryption runs over only the stored bytes, before decompression, using the header's
            // key and a counter derived for this extent.
            if (this.m_Header.EncryptionMode != TVDIEncryptionMode.None)
            {
                byte[] counter;
                try
                {
                    counter = m_Header.GetCounterForExtent(extent);
                    AES.DecryptBlock(m_CompressedDataBuffer, 0, compressedBufferLength, m_Header.Key, counter);
                }
                catch (AccessViolationException)
                {
                    // Logs the sizes involved and rethrows, so the caller still receives the
                    // original exception.
                    Console.WriteLine("Failed decryption {0} bytes of data, {1} byte buffer", compressedBufferLength, m_CompressedDataBuffer.Length);
                    throw;
                }
            }

            switch (m_CompressionType)
            {
                case CompressionType.None:
                    extent.exposedLength = compressedBufferLength;
                    System.Buffer.BlockCopy(m_CompressedDataBuffer, 0, target, 0, compressedBufferLength);
                    break;

                case CompressionType.RGLZ:
                    // Checked before unpacking because the unpacker writes uncompressedSize bytes
                    // into target.
                    if (uncompressedSize > target.Length)
                    {
                        throw new SqbReaderException(String.Format("Target buffer too small ({0} bytes) to decompress data into (uncompressed data is {1} bytes long)", target.Length, uncompressedSize));
                    }

                    //v6 data which was stored without compression
                    if (m_Header.IsV6File == true && uncompressedSize == compressedBufferLength)
                    {
                        System.Buffer.BlockCopy(m_CompressedDataBuffer, 0, target, 0, compressedBufferLength);
                    }
                    else
                    {
                        // Unpack returns how many bytes it produced; fewer than the size in the
                        // extent header is treated as corrupt data.
                        int unpackedByteCount = RGLZ.Unpack(m_CompressedDataBuffer, target, uncompressedSize);
                        if (unpackedByteCount < uncompressedSize)
                        {
                            throw new SqbReaderException(String.Format("Expected uncompressed data to be {0} bytes long, only decompressed {1} bytes", uncompressedSize, unpackedByteCount));
                        }
                    }

                    extent.exposedLength = uncompressedSize;
                    break;

                case CompressionType.Zlib:
                    {
                        // Passed in as target's capacity and returned as the number of bytes
                        // actually produced, which becomes exposedLength.
                        int uzLength = target.Length;
                        try
                        {
                            ZLIB.Uncompress(target, ref uzLength, m_CompressedDataBuffer, compressedBufferLength);
                        }
                        catch (Exception ex)
                        {
                            // Any decompressor failure is rethrown as SqbReaderException, keeping
                            // the original as the inner exception.
                            throw new SqbReaderException("Error trying to decompress SQB file: " + ex.Message, ex);
                        }

                        extent.exposedLength = uzLength;
                    }
                    break;

                case CompressionType.LZMA:
                    {
                        long lzUncompressedBytes;

                        // Returns the output stream's position, i.e. bytes written;
                        // Convert.ToInt32 throws if that exceeds int range instead of wrapping.
                        lzUncompressedBytes = LZMA.Uncompress(target, m_CompressedDataBuffer, compressedBufferLength);

                        extent.exposedLength = Convert.ToInt32(lzUncompressedBytes);
                    }
                    break;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// A repeated call finds m_Stream null and skips disposing it again; clearing the fields
        /// drops the buffer and header.
        /// </summary>
        public void Dispose()
        {
            if (m_Stream != null)
            {
                m_Stream.Dispose();
                m_Stream = null;
            }

            m_CompressedDataBuffer = null;
            m_Header = null;
        }

        #endregion
    }
}
