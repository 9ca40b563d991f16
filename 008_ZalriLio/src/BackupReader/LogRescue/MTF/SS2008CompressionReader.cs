/*
 * Decompresses one block from a seekable stream. An eight-byte header gives the block's kind and
 * sizes. A 256-byte table of 4-bit code lengths defines a Huffman code over 512 symbols. The
 * bitstream after it yields literal bytes and back-references copied from earlier output. The
 * constructor validates the header and rewinds, and ReadBlock decodes only the 0x81 kind, where
 * ReadCompressedBlock builds the lookup table, primes the bit buffer and runs DoRead; all decoder
 * state sits in one SQLServerDecompressionHolder that these helpers read and update, so they must
 * run in that order.
 */
using System;
using System.IO;
namespace ZalriLio.BackupReader.LogRescue.MTF
{
    internal sealed class SS2008CompressionReader
    {
        private readonly string m_FileName;
        private readonly SQLServerCompressionHeader m_Header;
        private readonly SQLServerDecompressionHolder m_DecompressionHolder;
        private long m_StartOffsetInFile;


        internal SS2008CompressionReader(Stream inputStream, string fileName)
        {
            m_FileName = fileName;
            if (inputStream == null)
                throw new ArgumentNullException("inputStream");
            if (!inputStream.CanRead || !inputStream.CanSeek)
                throw new ArgumentException("Input stream cannot read nor seek");
            m_DecompressionHolder = new SQLServerDecompressionHolder();
            m_DecompressionHolder.m_InputStream = inputStream;
            // Records where the header begins; every later seek is computed from this position.
            m_DecompressionHolder.m_InputStreamPosition = inputStream.Position;
            m_DecompressionHolder.m_InputPosition = 0;
            byte[] header = new byte[SQLServerCompressionHeader.s_Length];

            // read the eight bytes of SQL Server compression header
            if (inputStream.Read(header, 0, SQLServerCompressionHeader.s_Length) != SQLServerCompressionHeader.s_Length)
                throw new InvalidDataException("Header cannot be read from input stream");

            m_Header = new SQLServerCompressionHeader(header);
            if (!m_Header.Valid)
                throw new ArgumentException(String.Format("The file '{0}' uses a compression format that is not supported", m_FileName));
            m_StartOffsetInFile = -1L;
            // Rewinds to the header start, so the constructor leaves the stream where it found it.
            m_DecompressionHolder.m_InputStream.Seek(m_DecompressionHolder.m_InputStreamPosition, SeekOrigin.Begin);

        }

        internal long StartOffsetInFile {
            get { return m_StartOffsetInFile; }
            set { m_StartOffsetInFile = value; }
        }

        /// <summary>
        /// m_InputPosition counts bytes after the header, so 0x100 marks the table as consumed. The
        /// first two 16-bit words then fill m_Data, the first one in the upper half. With 32 bits
        /// loaded, AccumHigh = 16 counts the bits beyond the first 16; it drops as codes are
        /// consumed. Because this clears m_OutputStream, the output stream must be assigned after
        /// this call.
        /// </summary>
        private void ResetBuffers()
        {
            // reset the position in the input buffer
            m_DecompressionHolder.m_InputPosition = 0x100;
            // and clear the output buffer so that only upcoming blocks belong to it
            m_DecompressionHolder.m_OutputStream = null;

            // update source to the right spot
            m_DecompressionHolder.m_InputStream.Seek(m_DecompressionHolder.m_InputStreamPosition + 256 + SQLServerCompressionHeader.s_Length, SeekOrigin.Begin);

            m_DecompressionHolder.m_Data = (uint)(ReadShortInternal()) << 16;
            m_DecompressionHolder.m_Data |= ReadShortInternal();

            // reset the accumulators
            m_DecompressionHolder.m_AccumHigh = 16;
            m_DecompressionHolder.m_AccumLow = 0;
        }

        /// <summary>
        /// Counts consumed bytes against the compressed length. Past the end it returns 0 without
        /// reading, so trailing decodes see zero bits. With exactly one byte left, it returns that
        /// byte alone: for a compressed length of 300 at position 299, one byte is read and the
        /// position becomes 300.
        /// </summary>
        private ushort ReadShortInternal()
        {
            byte[] container = new byte[2];
            if (m_DecompressionHolder.m_InputPosition + 1 > m_Header.m_CompressedLength)
            {
                return 0;
            }
            if (m_DecompressionHolder.m_InputPosition + 2 > m_Header.m_CompressedLength)
            {
                m_DecompressionHolder.m_InputPosition++;
                return (ushort)m_DecompressionHolder.m_InputStream.ReadByte();
            }
            m_DecompressionHolder.m_InputStream.Read(container, 0, 2);
            m_DecompressionHolder.m_InputPosition += 2;
            return (ushort)(BitConverter.ToInt16(container, 0));
        }


        /// <summary>
        /// Follows the same end rule: once the compressed length is reached it returns 0 without
        /// touching the stream.
        /// </summary>
        private byte ReadByteInternal()
        {
            if (m_DecompressionHolder.m_InputPosition + 1 > m_Header.m_CompressedLength)
            {
                return 0;
            }
            byte[] container = new byte[1];
            m_DecompressionHolder.m_InputStream.Read(container, 0, 1);
            m_DecompressionHolder.m_InputPosition++;
            return container[0];
        }

        /// <summary>
        /// Each of the 256 bytes holds two code lengths, giving 512 symbols, and they build a
        /// 2048-entry table. Slots 0..0x3FF are indexed by the top 10 bits of m_Data, and codes
        /// longer than that continue through two-way nodes above them. A leaf entry is symbol
        /// &lt;&lt; 4 | length. A node pointer is a slot index with bit 15 set, so it reads as
        /// negative once cast to short.
        /// </summary>
        private void LoadLookupTable()
        {
            uint[] offsets = new uint[16];
            uint[] lengthCounts = new uint[16];
            byte[] sourceArray = new byte[0x100];
            if (m_DecompressionHolder.m_InputStream.Read(sourceArray, 0, 0x100) != 0x100)
                throw new InvalidDataException("LookupTable cannot be read from input stream");
            // Counts symbols per code length. Buffer.BlockCopy saves these 16 counts (0x40 bytes)
            // in lengthCounts before offsets becomes a running total.
            for (int i = 0xff; i >= 0; i--)
            {
                offsets[sourceArray[i] & 15]++;
                offsets[sourceArray[i] >> 4]++;
            }
            Buffer.BlockCopy(offsets, 0, lengthCounts, 0, 0x40);
            uint symbolCount = 0;
            // Afterwards offsets[j] is the end of the length-j group in a list sorted by length.
            // symbolCount is the number of symbols with a nonzero length, since zero-length
            // symbols get no code.
            for (int j = 1; j < 0x10; j++)
            {
                symbolCount = (offsets[j] += symbolCount);
            }
            m_DecompressionHolder.m_LookupTable = new ushort[0x800];
            // Walking bytes from 255 down, the high nibble belongs to symbol 2k+1 and the low
            // nibble to symbol 2k, already shifted left by four; for k = 255 these are 0x1FF0 and
            // 0x1FE0. Each group is filled from its end as symbols descend, so each length group
            // ends up in ascending symbol order at the bottom of the table.
            int symbolEntry = 0x2000;
            for (int k = 0xff; k >= 0; k--)
            {
                symbolEntry -= 0x10;
                byte index = (byte)(sourceArray[k] >> 4);
                if (index != 0)
                {
                    m_DecompressionHolder.m_LookupTable[(int)(--offsets[index])] = (ushort)(symbolEntry | index);
                }
                symbolEntry -= 0x10;
                byte lowLength = (byte)(sourceArray[k] & 15);
                if (lowLength != 0)
                {
                    m_DecompressionHolder.m_LookupTable[(int)(--offsets[lowLength])] = (ushort)(symbolEntry | lowLength);
                }
            }
            // For lengths 15 down to 11, the long-code tree grows downward from slot 0x800. At
            // each level it first writes pointers to the node pairs made at the level below. It
            // then writes the longest remaining symbols, taken from the end of the sorted list.
            uint sortedIndex = symbolCount;
            int end = 0x400;
            int slotPointer = 0x800;
            int newSlotPointer = 0x800;
            for (uint l = 15; l > 10; l--)
            {
                int limit = slotPointer;
                while (newSlotPointer > limit)
                {
                    newSlotPointer -= 2;
                    slotPointer--;
                    m_DecompressionHolder.m_LookupTable[slotPointer] = (ushort)((newSlotPointer | 0x8000) & 0xffff);
                }
                for (int m = (int)lengthCounts[(int)l]; m > 0; m--)
                {
                    sortedIndex--;
                    slotPointer--;
                    m_DecompressionHolder.m_LookupTable[slotPointer] = (ushort)(m_DecompressionHolder.m_LookupTable[(int)sortedIndex] & 0xffff);
                }
            }
            // The pointers still pending become the top entries of the 10-bit primary table, which
            // is where codes longer than 10 bits enter the tree.
            while (newSlotPointer > slotPointer)
            {
                newSlotPointer -= 2;
                end--;
                m_DecompressionHolder.m_LookupTable[end] = (ushort)((newSlotPointer | 0x8000) & 0xffff);
            }
            // The sorted list is read from its longest end, and each entry fills 0x400 >> length
            // primary slots downward from end. A 3-bit code gets 128 slots, while codes of 11 to
            // 15 bits shift to 0 and add nothing here.
            while (symbolCount != 0)
            {
                ushort entry = m_DecompressionHolder.m_LookupTable[(int)(--symbolCount)];
                int fillEnd = end - (0x400 >> (entry & 15));
                while (end != fillEnd && end > 0)
                {
                    m_DecompressionHolder.m_LookupTable[--end] = entry;
                }
            }
        }

        internal long Length {
            get { return m_Header.m_UncompressedLength; }
        }

        /// <summary>
        /// For the 0x81 kind the eight header bytes are added to the stored length; other kinds
        /// report it unchanged.
        /// </summary>
        internal long CompressedLength{
            get { return m_Header.m_CompressedLength + (m_Header.m_CheckByte==0x81 ? SQLServerCompressionHeader.s_Length : 0)  ;}
            }



        /// <summary>
        /// Decodes one symbol from the top of m_Data. After the final subtraction, literal symbols
        /// 0..255 are negative and match symbols 256..511 become 0..255. For example, symbol 0x41
        /// becomes -191, and Output writes its low byte, 0x41.
        /// </summary>
        private void LoadProcessingValue()
        {
            m_DecompressionHolder.m_ProcessingValue = (short)(m_DecompressionHolder.m_LookupTable[m_DecompressionHolder.m_Data >> 22]);

            // obtain the lowest nibble: the shift amount for next cycle

            m_DecompressionHolder.m_AccumLow = (sbyte)(0x0F & m_DecompressionHolder.m_ProcessingValue);

            //
            // single-lookup Huffman decoding optimization
            //

            // if sign bit is on, we really weren't lucky enough that the first lookup could unpack an entire entry into one slot;
            // we need to continue looking into second-level and maybe third-level lookup slots to arrive to an actual processing value

            if (m_DecompressionHolder.m_ProcessingValue < 0)
            {
                // The 10 primary index bits are dropped here and each pass drops one more, so the
                // leaf's length nibble must count all of them.
                m_DecompressionHolder.m_Data <<= 10;

                while (m_DecompressionHolder.m_ProcessingValue < 0)
                {
                    // iterate into the lookup tables taking the upper bit out of the data value
                    if ((m_DecompressionHolder.m_Data & 0x80000000) > 0)
                        m_DecompressionHolder.m_ProcessingValue++;

                    m_DecompressionHolder.m_Data <<= 1;

                    // A pointer was stored as slot | 0x8000, so adding 0x8000 recovers the slot. A
                    // slot out of range raises InvalidDataException instead of an index error.
                    int slot = m_DecompressionHolder.m_ProcessingValue + 0x8000;
                    if (slot < 0 || slot >= m_DecompressionHolder.m_LookupTable.Length)
                        throw new InvalidDataException(String.Format("The file '{0}' contains an invalid compressed block", m_FileName));

                    m_DecompressionHolder.m_ProcessingValue = (short)(m_DecompressionHolder.m_LookupTable[slot]);

                    // the bottom half of the word no longer contains what it should; it contains a negative relative location in the
                    // second or third level of the lookup table with a subsequent half of a Huffman code that has to be iterated over
                    m_DecompressionHolder.m_AccumLow = (sbyte)(0x0F & m_DecompressionHolder.m_ProcessingValue);
                }
            }
            else
            {
                // Huffman decoding optimization: update the data directly from the bottom half of the word
                m_DecompressionHolder.m_Data <<= (ushort)m_DecompressionHolder.m_AccumLow;
            }

            // drop the lowest nibble by shifting right -- this leaves only the lexical processing value in the remaining bits
            m_DecompressionHolder.m_ProcessingValue >>= 4;

            // adjust the accumulator by subtracting this shift amount
            m_DecompressionHolder.m_AccumHigh -= m_DecompressionHolder.m_AccumLow;
            // normalize back to [-256, 256] ranges to support negativity logic, as processing value returns [0, 64].
            m_DecompressionHolder.m_ProcessingValue -= 0x100;
        }

        /// <summary>
        /// The new word is shifted left by -AccumHigh so its first bit lands just below the bits
        /// still valid. Adding works because the consumed positions were shifted to zero. With
        /// AccumHigh = -3, 13 valid bits remain, the word fills bits 3..18, and AccumHigh becomes
        /// 13.
        /// </summary>
        private void LoadNextTwoBytes()
        {
            uint consumer = ReadShortInternal();
            m_DecompressionHolder.m_AccumLow = (sbyte)(-m_DecompressionHolder.m_AccumHigh);
            consumer <<= (sbyte)m_DecompressionHolder.m_AccumLow;
            m_DecompressionHolder.m_AccumHigh += 16;
            m_DecompressionHolder.m_Data += consumer;
        }

        /// <summary>
        /// Moves the shifted-out low bit into bit 31 on each step.
        /// </summary>
        private static uint RotateRight(uint val, int bits)
        {
            while (bits-- > 0)
            {
                bool savedState = false;
                if ((val & 1) > 0)
                    savedState = true;
                val = val >> 1;
                if (savedState)
                    val = val | 0x80000000;
            }
            return val;
        }
        /// <summary>
        /// The match symbol's high nibble n is the count of extra distance bits and its low nibble
        /// is the length code.
        /// </summary>
        private void HandleLengthBytes()
        {
            m_DecompressionHolder.m_AccumLow = (sbyte)((m_DecompressionHolder.m_ProcessingValue & 0x0FF) >> 4);
            uint discrep = m_DecompressionHolder.m_Data;
            discrep |= 1;
            m_DecompressionHolder.m_Data <<= m_DecompressionHolder.m_AccumLow;
            m_DecompressionHolder.m_AccumHigh -= m_DecompressionHolder.m_AccumLow;
            // rotating right by 1 since no generic intrinsics are available 
            // and processing value array already had sign bit so rotation is moot
            discrep = RotateRight(discrep, 1);
            m_DecompressionHolder.m_AccumLow ^= 0x1F;
            m_DecompressionHolder.m_ProcessingValue &= 0x0F;
            discrep >>= m_DecompressionHolder.m_AccumLow;
            uint copyLength;
            int pullDiscrepancy;
            // Length code 15 reads an extra byte straight from the input stream, after the words
            // already held in m_Data; 0xFF there means a 16-bit length follows. So code 4 copies 7
            // bytes, code 15 with byte 5 copies 23, and code 15 with 0xFF then 300 copies 303.
            if (m_DecompressionHolder.m_ProcessingValue == 0x0F)
            {
                copyLength = ReadByteInternal();
                if (copyLength == 0xFF)
                {
                    copyLength = ReadShortInternal();
                }
                else
                {
                    copyLength += 0x0F;
                }
                pullDiscrepancy = 0 - (int)(discrep);
                copyLength += 3;
            }
            else
            {
                copyLength = (uint)(m_DecompressionHolder.m_ProcessingValue + 3);
                pullDiscrepancy = 0 - (int)(discrep);
            }
            // Copying byte by byte lets an overlapping reference repeat fresh output, so distance
            // 1 repeats the last byte. The loop stops at the uncompressed length.
            for (uint i = 0; i < copyLength && (m_DecompressionHolder.m_OutputStream.Position < m_Header.m_UncompressedLength); i++)
            {
                m_DecompressionHolder.m_OutputStream.WriteByte(ReadByteForCopy(pullDiscrepancy));
            }
            // The extra distance bits may have drained the buffer, so it is refilled as after
            // decoding.
            if (m_DecompressionHolder.m_AccumHigh < 0)
            {
                LoadNextTwoBytes();
            }
        }


        /// <summary>
        /// discrep is the negative distance. A reference reaching before the start of output raises
        /// InvalidDataException. The position is restored so the next write appends.
        /// </summary>
        private byte ReadByteForCopy(int discrep)
        {
            // move the output stream position back through the backreference distance
            // and pull the byte back from the previous position
            long newPosition = m_DecompressionHolder.m_OutputStream.Position;
            if (newPosition + discrep < 0)
                throw new InvalidDataException(String.Format("The file '{0}' contains an invalid compressed block", m_FileName));
            m_DecompressionHolder.m_OutputStream.Seek(discrep, SeekOrigin.Current);
            byte[] container = new byte[1];
            m_DecompressionHolder.m_OutputStream.Read(container, 0, 1);
            m_DecompressionHolder.m_OutputStream.Seek(newPosition, SeekOrigin.Begin);
            return container[0];
        }



        /// <summary>
        /// Bytes beyond the uncompressed length are dropped.
        /// </summary>
        private void Output()
        {
            if (m_DecompressionHolder.m_OutputStream.Position < m_Header.m_UncompressedLength)
            {
                m_DecompressionHolder.m_OutputStream.WriteByte((byte)(m_DecompressionHolder.m_ProcessingValue & 0xFF));
            }
        }

        /// <summary>
        /// Only the 0x81 kind is decoded; 0x80 and any other check byte return null.
        /// </summary>
        internal byte[] ReadBlock()
        {
            switch (m_Header.m_CheckByte)
            {
                case 0x80:
                    return null;

                case 0x81:
                    return ReadCompressedBlock();

                default:
                    return null;
            }
        }

        /// <summary>
        /// After this seek, LoadLookupTable and ResetBuffers each advance the stream in turn. The
        /// MemoryStream wraps a buffer exactly Length bytes long. Dropping the table afterwards
        /// makes each call rebuild it.
        /// </summary>
        private byte[] ReadCompressedBlock()
        {
            m_DecompressionHolder.m_InputStream.Seek(m_DecompressionHolder.m_InputStreamPosition + SQLServerCompressionHeader.s_Length, SeekOrigin.Begin);
            LoadLookupTable();
            ResetBuffers();
            byte[] OutputBufferByte = new byte[Length];
            m_DecompressionHolder.m_OutputStream = new MemoryStream(OutputBufferByte);
            DoRead();
            m_DecompressionHolder.m_OutputStream = null;
            m_DecompressionHolder.m_LookupTable = null;
            return OutputBufferByte;
        }

        /// <summary>
        /// Resumes at the header start plus m_InputPosition plus the header length, which is where
        /// ResetBuffers stopped. The loop then decodes a symbol, refills bits when needed, and
        /// copies a match or writes a literal until all compressed bytes are consumed.
        /// </summary>
        private void DoRead()
        {
            m_DecompressionHolder.m_InputStream.Seek(m_DecompressionHolder.m_InputStreamPosition + m_DecompressionHolder.m_InputPosition + SQLServerCompressionHeader.s_Length, SeekOrigin.Begin);
            while (m_DecompressionHolder.m_InputPosition < m_Header.m_CompressedLength)
            {
                LoadProcessingValue();
                if (m_DecompressionHolder.m_AccumHigh < 0)
                {
                    LoadNextTwoBytes();
                }
                if (m_DecompressionHolder.m_ProcessingValue >= 0)
                {
                    HandleLengthBytes();
                }
                else
                {
                    Output();
                }
            }
            // The last symbol's bits are still in m_Data when input runs out, so one more decode
            // passes its low byte to Output.
            LoadProcessingValue();
            Output();


        }


        /// <summary>
        /// Byte 0 selects the layout. For 0x81 the uncompressed length is byte 1 times 512 (byte 1
        /// = 16 gives 8192), and the compressed length is the 16-bit value at offset 2. For 0x80
        /// the compressed length is that value plus 4 and the uncompressed length is 0.
        /// </summary>
        internal struct SQLServerCompressionHeader
        {
            internal byte m_CheckByte;
            internal uint m_UncompressedLength;
            internal ushort m_CompressedLength;
            internal uint m_Unknown2;



            internal static readonly int s_Length = 8;
            internal SQLServerCompressionHeader(byte[] header)
            {
                m_CheckByte = header[0];
                m_UncompressedLength = 0;
                m_CompressedLength = 0;
                switch (m_CheckByte)
                {
                    case 0x80:
                        m_CompressedLength = (ushort)((-(m_CheckByte & 1)) + 4 + BitConverter.ToUInt16(header, 2));
                        m_UncompressedLength = 0;
                        break;
                    case 0x81:
                        m_UncompressedLength = (uint)(header[1]) << 9;
                        m_CompressedLength = (ushort)(BitConverter.ToInt16(header, 2));
                        break;
                }
                m_Unknown2 = (uint)(BitConverter.ToInt32(header, 4));
            }
            /// <summary>
            /// 0x80 passes regardless of sizes, while 0x81 needs a compressed length of at least
            /// 261. The constructor rejects anything else.
            /// </summary>
            internal bool Valid {
                get {
                    return (m_CheckByte == 0x81 && m_CompressedLength >= 261) || m_CheckByte == 0x80;
                }
            }
        }



        internal class SQLServerDecompressionHolder
        {
            internal Stream m_InputStream;
            /// <summary>
            /// The header's stream position; every seek adds offsets to it.
            /// </summary>
            internal long m_InputStreamPosition;
            /// <summary>
            /// Bytes consumed after the header, table included, checked against the header's
            /// compressed length.
            /// </summary>
            internal int m_InputPosition;
            internal Stream m_OutputStream;
            /// <summary>
            /// A bit buffer whose top bits are the next unread code bits.
            /// </summary>
            internal uint m_Data;
            internal ushort[] m_LookupTable;
            internal short m_ProcessingValue;
            /// <summary>
            /// The count of buffered bits beyond the first 16; a negative value triggers
            /// LoadNextTwoBytes.
            /// </summary>
            internal sbyte m_AccumHigh;
            /// <summary>
            /// A scratch shift count: either a code length or a count of extra bits.
            /// </summary>
            internal sbyte m_AccumLow;

        }
    }
}
