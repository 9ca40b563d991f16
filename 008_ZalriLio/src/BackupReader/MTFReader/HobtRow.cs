/*
 * Parses one record from a backup data page into an array of Value objects, with one entry per
 * column of the given HobtSchema. The constructor reads the record type from bits 1 to 3 of the
 * first status byte. Ghost records and forwarding stubs keep no values, blob fragments and index
 * records throw, and any other record is decoded in one of two ways. If the second byte is nonzero
 * it is decoded as a row- or page-compressed record; otherwise it is decoded as an uncompressed
 * record with a fixed block, a null bitmap and an optional variable block. Short compressed
 * columns are turned into Values through a static table of decode functions keyed by column type.
 * Complex long, variable and sparse columns become text pointers, in-row blob roots, FILESTREAM
 * blobs or values fetched through a forwarded-record slot using the IPageProvider. CompareTo
 * orders two rows column by column over a caller-supplied list of key indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.BackupReader.MTFReader.Blob;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.BackupReader.MTFReader.SQL2000;
using System.Runtime.CompilerServices;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Fields are filled only while the record is parsed. For ghost and forwarding-stub records
    /// m_Values stays null, so Values returns null for them and ToString substitutes an empty
    /// array.
    /// </summary>
    class HobtRow : IRow
    {
        #region Private variables
        /// <summary>
        /// Supplies the fixed, variable and sparse column lists, the variable column map and
        /// ValueCount, which size and drive every parse path below.
        /// </summary>
        protected HobtSchema m_Schema;
        protected Value[] m_Values;

        // The type of the record, eg. this could be an isolated ghost record, a real data record,
        // index record, or forwarding pointer stub
        protected RecordType m_RecordType;
        /// <summary>
        /// True only when bits 1 to 3 of the status byte give GhostDataRecord or GhostIndexRecord;
        /// such rows return before any column parsing.
        /// </summary>
        protected bool m_Ghost = false;
        protected bool m_ForwardingStub = false;
        /// <summary>
        /// Set only for forwarding stubs, from the bytes that follow the status byte; null for
        /// every other record.
        /// </summary>
        protected RowID m_ForwardingTarget = null;
        /// <summary>
        /// Set to true only by HandleRowAndPageCompression, so IsRowCompressed tells which of the
        /// two parse paths produced m_Values.
        /// </summary>
        protected bool m_RowCompressed = false;
        /// <summary>
        /// Stays 0 for ghosts and stubs, becomes -1 for uncompressed rows, and for compressed rows
        /// holds the number of bytes consumed from the record start to the end of the last column
        /// read.
        /// </summary>
        protected int m_CompressedBlockLength;
        #endregion

        /// <summary>
        /// Also the lower bound for the fixed-block end offset, because that offset may not point
        /// into the four header bytes.
        /// </summary>
        public const int ROW_HEADER_SIZE = 4;
        /// <summary>
        /// Used both as the position of the two-byte fixed-block end offset within the header and
        /// as the width of every two-byte count and offset entry.
        /// </summary>
        public const int NULL_OFFSET = 2;
        public const int TAG_B = 1;

        /// <summary>
        /// Copy of the row id, passed to RealPageSlot when a variable or sparse column holds a
        /// forwarded record, so that the slot can be tied back to this row.
        /// </summary>
        private readonly RowID m_This;

        /// <summary>
        /// Delegates with anchorRecord false, so compressed column bytes are run through the
        /// type-specific decode functions instead of being kept as raw Binary values.
        /// </summary>
        public HobtRow(RowID rid, PageCompressionInfo pageCompressionInfo, HobtSchema schema, byte[] bytes, int offset, IPageProvider pageProvider) : this(rid, pageCompressionInfo, schema, bytes, offset, pageProvider, false) { }

        /// <summary>
        /// Uses the same bit extraction as the constructor, so callers can skip ghosts without
        /// building a row. For example, a first byte of 0x1A gives (0x1A &gt;&gt; 1) &amp; 7 = 5.
        /// </summary>
        internal static bool IsGhostRow(byte[] bytes, int offset)
        {
            RecordType type = (RecordType)((bytes[offset] >> 1) & 7);
            return type == RecordType.GhostDataRecord || type == RecordType.GhostIndexRecord;
        }

        /// <summary>
        /// When anchorRecord is true, compressed columns are stored as raw Binary values rather
        /// than decoded; the flag has no effect on uncompressed rows.
        /// </summary>
        internal HobtRow(RowID rid, PageCompressionInfo pageCompressionInfo, HobtSchema schema, byte[] bytes, int offset, IPageProvider pageProvider, bool anchorRecord)
        {
            m_Schema = schema;
            // Builds a new RowID from the page-file id and slot rather than keeping the caller's
            // instance.
            m_This = new RowID(rid.PFID, rid.SlotID);

            byte tagA = bytes[offset];
            m_RecordType = (RecordType)(((tagA >> 1) & 7));
            m_RowCompressed = false;
            #region Check the RecordType and handle ghost and forwarding stub records appropriately
            // Ghost and stub records return early with m_Values null, before any byte past the
            // status byte and (for stubs) the target id is read.
            switch (m_RecordType)
            {
                case RecordType.GhostIndexRecord:
                case RecordType.GhostDataRecord:
                    m_Ghost = true;
                    m_Values = null;
                    return;
                case RecordType.BlobFragment:
                    throw new ApplicationException("Unexpected BLOB fragment on data or index page");
                case RecordType.IndexRecord:
                    throw new ApplicationException("Unexpected index record on primary data page");
                case RecordType.ForwardingStub:
                    m_ForwardingStub = true;
                    // The forwarding target id is parsed starting one byte after the status byte.
                    m_ForwardingTarget = new RowID(bytes, offset + 1);
                    m_Values = null;
                    return;
                default: break;
            }
            #endregion
            m_CompressedBlockLength = -1;

            // A nonzero second byte starts the compressed column count; a zero byte routes the
            // record to the uncompressed parser.
            if (bytes[offset + 1] != 0)
            {
                m_Values = HandleRowAndPageCompression(pageCompressionInfo, bytes, offset, pageProvider, anchorRecord);
            }
            else
            {
                // Bit 0x20 of the status byte decides whether a variable-length block follows the
                // null bitmap.
                m_Values = HandleUncompressedRow((tagA & 32) > 0, bytes, offset, pageProvider);
            }
        }

        #region Define compressed row bit mask values
        /// <summary>
        /// Four-bit per-column descriptors of a compressed record, matched by ordinal. 0 is null, 1
        /// is empty, 2 to 9 mean the value is stored in 1 to 8 bytes, 10 means the value sits in
        /// the long-data area after the short data, 11 is a bit column, and 12 is a one-byte
        /// page-dictionary symbol.
        /// </summary>
        internal enum CDVals : byte
        {
            Null,
            Empty,
            One_Byte_Short,
            Two_Bytes_Short,
            Three_Bytes_Short,
            Four_Bytes_Short,
            Five_Bytes_Short,
            Six_Bytes_Short,
            Seven_Bytes_Short,
            Eight_Bytes_Short,
            Long,
            BitColumn,
            One_Byte_Page_Symbol
        }
        #endregion

        #region Decoder functions
        /// <summary>
        /// A null input gives eight zero bytes flagged false. Otherwise FlipPolarity restores the
        /// sign in the first stored byte, and the stored bytes are copied in reverse order into the
        /// col.Length output, turning the big-endian stored form into little-endian. The second
        /// loop only continues the reversal from output byte 4, and does nothing once the input is
        /// used up.
        /// </summary>
        private static Value DecodeFuncDateTime(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[8], col, false);
            }
            byte[] outputBytes = new byte[col.Length];

            FlipPolarity(inputBytes, outputBytes, 0);
            int ii = inputBytes.Length - 1;
            int jj = 0;
            while (jj < 4 && ii >= 0)
            {
                outputBytes[jj] = inputBytes[ii];
                jj++;
                ii--;
            }
            jj = 4;
            while (jj < 8 && ii >= 0)
            {
                outputBytes[jj] = inputBytes[ii];
                jj++;
                ii--;
            }
            return new Value(outputBytes, col, true);
        }

        /// <summary>
        /// A null input gives an empty array. With a positive col.Length the bytes are left-aligned
        /// and zero-padded to that length; with col.Length 0, or an exact match, the input array
        /// itself is kept.
        /// </summary>
        private static Value DecodeFunc1(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[0], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// Keeps the input array as stored, with no padding, for types whose length is not fixed by
        /// the column.
        /// </summary>
        private static Value DecodeFunc1A(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[0], col, false);
            }
            return new Value(inputBytes, col, true);
        }

        /// <summary>
        /// Same padding as DecodeFunc1, but a null input yields a single zero byte instead of an
        /// empty array.
        /// </summary>
        private static Value DecodeFunc2(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[1], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// Keeps the input unchanged like DecodeFunc1A, with a one-byte zero default for a null
        /// input.
        /// </summary>
        private static Value DecodeFunc2A(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[1], col, false);
            }
            return new Value(inputBytes, col, true);
        }

        /// <summary>
        /// Restores a two-byte integer from its compressed form. Example: stored {0x80, 0x05} has
        /// its top bit set, which is cleared to give {0x00, 0x05}; reversing gives {0x05, 0x00},
        /// which is copied into a zero-filled output, so the result is little-endian 5.
        /// </summary>
        private static Value DecodeFuncSmallInt(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[2], col, false);
            }
            byte[] outputBytes = new byte[col.Length];

            FlipPolarity(inputBytes, outputBytes, 0);
            inputBytes = ReverseInputBytes(inputBytes);
            return new Value(FCopy(inputBytes, outputBytes), col, true);
        }

        /// <summary>
        /// Left-aligns and zero-pads like DecodeFunc1, with a four-zero-byte default; used for time
        /// and date columns.
        /// </summary>
        private static Value DecodeFunc3(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[4], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// Same sign and byte-order restoration as DecodeFuncSmallInt, for four-byte int and
        /// smallmoney columns. A short stored value such as {0x81} becomes 1 in a zero-filled
        /// output.
        /// </summary>
        private static Value DecodeFunc3A(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[4], col, false);
            }
            byte[] outputBytes = new byte[col.Length];

            FlipPolarity(inputBytes, outputBytes, 0);
            inputBytes = ReverseInputBytes(inputBytes);
            return new Value(FCopy(inputBytes, outputBytes), col, true);
        }

        /// <summary>
        /// Left-aligns and zero-pads to the column length, with a seven-zero-byte default for a
        /// null input.
        /// </summary>
        private static Value DecodeFuncDateTime2(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[7], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// Unlike DecodeFunc1, this always pads to col.Length, with no fallback to the input length
        /// when the column length is 0.
        /// </summary>
        private static Value DecodeFunc4(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[8], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length), col, true);
        }

        /// <summary>
        /// Right-aligns the stored bytes in an eight-byte buffer with no byte reversal. Example:
        /// input {0x01, 0x02, 0x03} starts at index 5 and gives {0,0,0,0,0,1,2,3}.
        /// </summary>
        private static Value DecodeFuncTimestamp(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if(inputBytes == null)
            {
                return new Value(new byte[8], col, false);
            }
            byte[] outputBytes = new byte[8];
            
            //Time Stamps are zero padded into 8 bytes on the left.
            int i = outputBytes.Length - inputBytes.Length;
            for (int j = 0; i < outputBytes.Length; i++)
            {
                outputBytes[i] = inputBytes[j];
                j++;
            }
            return new Value(outputBytes, col, true);
        }

        /// <summary>
        /// Same sign and byte-order restoration as DecodeFuncSmallInt, applied to eight-byte bigint
        /// and money columns.
        /// </summary>
        private static Value DecodeFunc4A(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[8], col, false);
            }
            byte[] outputBytes = new byte[col.Length];

            FlipPolarity(inputBytes, outputBytes, 0);
            inputBytes = ReverseInputBytes(inputBytes);
            return new Value(FCopy(inputBytes, outputBytes), col, true);
        }

        /// <summary>
        /// Decimal bytes are passed on as stored, with no sign or order change; a null input yields
        /// 13 zero bytes.
        /// </summary>
        private static Value DecodeFuncDecimal(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[13], col, false);
            }
            return new Value(inputBytes, col, true);
        }

        /// <summary>
        /// Pads to col.Length; a null input yields 16 zero bytes.
        /// </summary>
        private static Value DecodeFuncUniqueIdentifier(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[16], col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length), col, true);
        }

        /// <summary>
        /// A null input yields col.Length space bytes (0x20) rather than zeros, so a missing
        /// fixed-length character value reads as blanks.
        /// </summary>
        private static Value DecodeFuncChar(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if(inputBytes == null)
            {
                byte[] spaces = new byte[col.Length];
                for(int i = 0; i < col.Length; i++ )
                    spaces[i] = 32;
                return new Value(spaces, col, false);
                
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// The null default puts 0x20 in every even byte and leaves odd bytes zero, which is a run
        /// of spaces in UTF-16 little-endian.
        /// </summary>
        private static Value DecodeFuncNChar(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                byte[] spaces = new byte[col.Length];

                for (int i = 0; i < spaces.Length; i += 2)
                {
                    spaces[i] = 32;
                }
                return new Value(spaces, col, false);
            }
            return new Value(FCopy(inputBytes, 0, col.Length > 0 ? col.Length : inputBytes.Length), col, true);
        }

        /// <summary>
        /// Right-aligns the stored bytes with leading zeros through FCopyZPad, for real and
        /// smalldatetime columns, with a four-byte zero default.
        /// </summary>
        private static Value DecodeFunc5(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[4], col, false);
            }
            return new Value(FCopyZPad(inputBytes, 0, col.Length), col, true);
        }

        /// <summary>
        /// Right-aligns through FCopyZPad like DecodeFunc5, with an eight-byte zero default.
        /// </summary>
        private static Value DecodeFuncFloat(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            if (inputBytes == null)
            {
                return new Value(new byte[8], col, false);
            }
            return new Value(FCopyZPad(inputBytes, 0, col.Length), col, true);
        }
        /// <summary>
        /// Returns a new reversed array, except for a one-byte input, which is returned as the same
        /// instance.
        /// </summary>
        private static byte[] ReverseInputBytes(byte[] i)
        {
            if (i.Length == 1)
                return i;
            byte[] o = new byte[i.Length];
            int ii = i.Length - 1;
            int jj = 0;
            while(ii >= 0)
            {
                o[jj] = i[ii];
                jj++;
                ii--;
            }
            return o;
        }

        /// <summary>
        /// Returns the input itself when the lengths already match. Otherwise the bytes are placed
        /// at the end of a new array: {0xAA, 0xBB} with colLen 4 gives {0, 0, 0xAA, 0xBB}.
        /// </summary>
        private static byte[] FCopyZPad(byte[] i, int si, int colLen)
        {
            if (colLen == i.Length)
                return i;
            byte[] outputBytes = new byte[colLen];
            System.Buffer.BlockCopy(i, si, outputBytes, (colLen - i.Length), i.Length);
            return outputBytes;
        }

        /// <summary>
        /// Returns the input itself when the lengths already match. Otherwise the bytes are placed
        /// at the start of a new array: {0xAA, 0xBB} with colLen 4 gives {0xAA, 0xBB, 0, 0}.
        /// </summary>
        private static byte[] FCopy(byte[] i, int si, int colLen)
        {
            if (colLen == i.Length)
                return i;
            byte[] outputBytes = new byte[colLen];
            System.Buffer.BlockCopy(i, si, outputBytes, 0, i.Length);
            return outputBytes;
        }

        /// <summary>
        /// Copies min(i.Length, o.Length) bytes. The tail of o keeps whatever FlipPolarity left
        /// there: 0xFF for negatives, 0 otherwise.
        /// </summary>
        private static byte[] FCopy(byte[] i, byte[] o)
        {
            for (int ii = 0, ij = 0; ij < o.Length && ii < i.Length; ij++, ii++)
            {
                o[ij] = i[ii];
            }
            return o;
        }

        //Convert sql7 decimal/numeric into sql2000 notation
        private static void FlipPolarity(byte[] i, byte[] o, int oo)
        {
            // Changes the caller's input array in place. A set top bit is cleared and o stays
            // zero. A clear top bit is set and o is filled with 0xFF from index oo as sign
            // extension. Example: {0x7F, 0xFE} becomes {0xFF, 0xFE}, and after reversal into the
            // 0xFF-filled output the caller gets {0xFE, 0xFF, ...}, which is -2.
            if ((i[0] & 128) > 0)
            {
                i[0] = (byte)((i[0]) & ~128);
                return;
            }
            i[0] = (byte)((i[0]) | 128);
            for (int k = oo; k < o.Length; k++)
                o[k] = 255;

        }

        /// <summary>
        /// The signature shared by every entry of the decode table.
        /// </summary>
        internal delegate Value GetValueFromBytes(byte[] inputBytes, IHobtColumn col, bool pageCompressed);
        /// <summary>
        /// Builds the type-to-decoder table once per process. Dictionary.Add throws on a repeated
        /// key, so each BackupSqlType may appear only once here.
        /// </summary>
        static HobtRow()
        {
            s_dictDecodeFuncs = new Dictionary<BackupSqlType, GetValueFromBytes>(10);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlDatetime, DecodeFuncDateTime);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlInbuiltCLRType, DecodeFunc1A);
            s_dictDecodeFuncs.Add(BackupSqlType.NVarChar, DecodeFunc1);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlVarchar, DecodeFunc1);
            s_dictDecodeFuncs.Add(BackupSqlType.VarBinary, DecodeFunc1A);
            s_dictDecodeFuncs.Add(BackupSqlType.Binary, DecodeFunc2);
            s_dictDecodeFuncs.Add(BackupSqlType.TinyInt, DecodeFunc2);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlBit, DecodeFunc2);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlSql_variant, DecodeFunc2A);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlImage, DecodeFunc2);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlXml, DecodeFunc2);
            s_dictDecodeFuncs.Add(BackupSqlType.SmallInt, DecodeFuncSmallInt);
            s_dictDecodeFuncs.Add(BackupSqlType.Int, DecodeFunc3A);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlReal, DecodeFunc5);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlSmalldatetime, DecodeFunc5);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlTime, DecodeFunc3);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlDate, DecodeFunc3);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlSmallmoney, DecodeFunc3A);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlDatetime2, DecodeFuncDateTime2);
            s_dictDecodeFuncs.Add(BackupSqlType.BigInt, DecodeFunc4A);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlFloat, DecodeFuncFloat);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlTimestamp, DecodeFuncTimestamp);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlMoney, DecodeFunc4A);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlDatetimeOffset, DecodeFunc4);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlNumeric, DecodeFuncDecimal);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlDecimal, DecodeFuncDecimal);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlUniqueidentifier, DecodeFuncUniqueIdentifier);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlChar, DecodeFuncChar);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlText, DecodeFuncChar);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlNchar, DecodeFuncNChar);
            s_dictDecodeFuncs.Add(BackupSqlType.sqlNtext, DecodeFuncNChar);
        }

        private static readonly IDictionary<BackupSqlType, GetValueFromBytes> s_dictDecodeFuncs;

        /// <summary>
        /// Dispatches on col.Xtype. A type missing from the table yields a null entry, the same as
        /// a column whose descriptor is Null.
        /// </summary>
        private static Value ResolveDecodeFunction(byte[] inputBytes, IHobtColumn col, bool pageCompressed)
        {
            BackupSqlType ctype = col.Xtype;

            if (s_dictDecodeFuncs.TryGetValue(ctype, out GetValueFromBytes x))
                return x(inputBytes, col, pageCompressed);
            else
                return null;
        }
        #endregion

        #region Handle Uncompressed Rows
        /// <summary>
        /// Reads bytes 2 to 3 of the record as the offset of the column-count word that ends the
        /// fixed block. The null bitmap starts two bytes later. Example: an offset of 12 and a
        /// count of 5 put the bitmap at 14, with (5 + 7) / 8 = 1 byte, so a variable block would
        /// begin at 15.
        /// </summary>
        protected Value[] HandleUncompressedRow(bool hasVariableBlock, byte[] bytes, int offset, IPageProvider pageProvider)
        {
            int varStart = BitConverter.ToUInt16(bytes, NULL_OFFSET + offset);
            // An offset below four would place the column count inside the status and offset
            // header.
            if (varStart < ROW_HEADER_SIZE)
            {
                throw new BackupReaderException("Null Block can't start earlier than end of row header");
            }
            Value[] values;
            int nullStart = varStart + NULL_OFFSET;
            int nullBitmapCount = BitConverter.ToUInt16(bytes, varStart + offset);
            int nullBitmapLength = (nullBitmapCount + 7) / 8;
            values = new Value[Math.Max((int)m_Schema.ValueCount, nullBitmapCount)]; //Need at least enough columns for however many are in the null block.
            // Fixed columns are parsed first in every case; the variable block, if any, fills the
            // remaining slots of the same array.
            ParseFixedBlock(bytes, offset, true, nullStart, nullBitmapCount, values);
            if (hasVariableBlock)
            {
                int nMaxVarBlockStart = nullStart + nullBitmapLength;
                ParseVariableBlock(m_Schema.VariableColumnMap, m_Schema.VariableColumns, m_Schema.SparseColumns, bytes, offset, nullStart, nullBitmapCount, nMaxVarBlockStart, values, pageProvider);
            }
            else
            {//Empty string/ binary data missing from schema
                // With no variable block, each non-Int variable column whose null bit falls inside
                // the bitmap and is clear gets an empty non-null value. Columns with a set bit or
                // a bit beyond the bitmap stay null. NullBitPosition is 1-based, so position 10
                // tests byte 1, bit 1.
                for (int i = 0; i < m_Schema.VariableColumns.Length; i++)
                {
                    int colIdx = m_Schema.VariableColumns[i].ColNum;
                    int np = m_Schema.VariableColumns[i].NullBitPosition - 1;
                    if (np < nullBitmapCount && m_Schema.VariableColumns[i].Xtype != BackupSqlType.Int && (bytes[offset + nullStart + (np / 8)] & (1 << (np % 8))) == 0)
                    {
                        values[colIdx - 1] = new Value(new byte[0], m_Schema.VariableColumns[i], true);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// The compressed parser reads columns through this by descriptor order, so a derived class
        /// can supply its own column list; the base returns the schema's variable columns.
        /// </summary>
        protected virtual IHobtColumn GetColumn(int idx)
        {
            return m_Schema.VariableColumns[idx];
        }

        /// <summary>
        /// Used by the long-data pass of the compressed parser, which walks the same columns again
        /// and checks each one's RowCompressed flag.
        /// </summary>
        protected virtual IHobtColumn[] GetColumns()
        {
            return m_Schema.VariableColumns;
        }
        #endregion

        #region Handle Row and Page Compression
        /// <summary>
        /// Layout read here: a column count, then one four-bit descriptor per column packed two per
        /// byte, then numcols / 30 skipped bytes when there are more than 30 columns. After that
        /// comes the short column data in column order, and, when any column is Long, a section of
        /// two-byte end offsets followed by that long data.
        /// </summary>
        protected Value[] HandleRowAndPageCompression(PageCompressionInfo pageCompressionInfo, byte[] bytes, int offset, IPageProvider pageProvider, bool anchorRecord)
        {
            m_RowCompressed = true;
            Value[] values;

            // A count byte with the top bit set is joined with the next byte into a 15-bit count.
            // For example, 0x81 then 0x2C gives (0x01 << 8) | 0x2C = 300; a single byte 0x05 gives
            // 5.
            short numcols = ((bytes[offset + 1] & 0x80) > 0) ? (short)(((bytes[offset + 1] & 0x7F) << 8) | bytes[offset + 1 + 1]) : (short)bytes[offset + 1];
            values = new Value[numcols];
            
            //start of MT bits
            int tagB = ((bytes[offset + 1] & 0x80) > 0) ? offset + 1 + 2 : offset + 1 + 1;
            //start of symbols and col data
            int colData = tagB + (numcols / 2) + (numcols % 2);
            byte mask;
            int cByteCount;
            int offsetIdx = 0;
            bool hasOverFlowCols = false;
            // Example: with 5 columns, tagB is offset + 2 and the three descriptor bytes put
            // colData at offset + 5; with 65 columns, a further 65 / 30 = 2 bytes are skipped.
            if (numcols > 30)
            {
                colData += numcols / 30;
            }
            for (int colIdx = 0; colIdx < numcols; colIdx++)
            {
                int i = colIdx;
                IHobtColumn col = GetColumn(i);
                // The flag lives on the column object returned by GetColumn and is cleared below
                // for Long columns. The long-data pass uses it to tell which columns still need
                // decoding.
                col.RowCompressed = true;
                // Column 0 uses the low nibble of the first descriptor byte and column 1 the high
                // nibble. tagB moves on only after an odd column, so each byte serves two columns.
                if ((colIdx % 2) == 0)
                {
                    mask = (byte)(bytes[tagB] & 0x0F);
                }
                else
                {
                    mask = (byte)((bytes[tagB++] & 0xF0) >> 4);
                }
                // Descriptor values 13 to 15 match no case and leave the full column length as the
                // byte count.
                cByteCount = col.Length;
                bool anchorRecordColumn = false;

                HobtRow.CDVals cdVal = (CDVals)mask;
                switch (cdVal)
                {
                    case HobtRow.CDVals.Null:
                        {
                            values[i] = null;
                            anchorRecordColumn = true;
                        }
                        break;
                    case HobtRow.CDVals.Empty:
                        // An empty descriptor takes the page anchor-record entry for this column
                        // when one exists. Otherwise it takes the decoder's default for a null
                        // input, such as zeros or spaces, flagged false.
                        if (pageCompressionInfo != null && pageCompressionInfo.GetAnchorRecordEntry(colIdx) != null)
                        {
                            values[i] = ResolveDecodeFunction(pageCompressionInfo.GetAnchorRecordEntry(colIdx), col, true);
                        }
                        else
                        {
                            values[i] = ResolveDecodeFunction(null, col, false);
                        }
                        anchorRecordColumn = true;
                        break;
                    case HobtRow.CDVals.One_Byte_Short:
                        cByteCount = 1;
                        break;
                    case HobtRow.CDVals.Two_Bytes_Short:
                        cByteCount = 2;
                        break;
                    case HobtRow.CDVals.Three_Bytes_Short:
                        cByteCount = 3;
                        break;
                    case HobtRow.CDVals.Four_Bytes_Short:
                        cByteCount = 4;
                        break;
                    case HobtRow.CDVals.Five_Bytes_Short:
                        cByteCount = 5;
                        break;
                    case HobtRow.CDVals.Six_Bytes_Short:
                        cByteCount = 6;
                        break;
                    case HobtRow.CDVals.Seven_Bytes_Short:
                        cByteCount = 7;
                        break;
                    case HobtRow.CDVals.Eight_Bytes_Short:
                        cByteCount = 8;
                        break;
                    // A Long column consumes no short data here; offsetIdx counts these columns so
                    // the long-data pass knows how many end offsets to read.
                    case HobtRow.CDVals.Long:
                        col.RowCompressed = false;
                        anchorRecordColumn = true;
                        hasOverFlowCols = true;
                        offsetIdx++;
                        break;
                    case HobtRow.CDVals.BitColumn:
                        // A bit column consumes no data byte and is stored as the single byte 1.
                        byte[] d = { 1 };
                        values[i] = new Value(d, m_Schema.VariableColumns[i], false);
                        anchorRecordColumn = true;
                        break;
                    case HobtRow.CDVals.One_Byte_Page_Symbol:
                        {
                            // One data byte indexes the page dictionary. An entry whose first byte
                            // is 0 holds the whole value. A nonzero first byte n fetches an anchor
                            // prefix with GetAnchorRecordEntry(colIdx, 0, n), and the buffer is
                            // sized for n prefix bytes plus the rest of the entry. For example,
                            // entry {3, 0x78, 0x79} gives a five-byte buffer: prefix in bytes 0 to
                            // 2, then 0x78, 0x79.
                            byte[] dicBytes = pageCompressionInfo.GetDictionaryEntry(bytes[colData++]);
                            anchorRecordColumn = true;
                            int ii = 0;
                            byte[] columnData = new byte[dicBytes.Length + (dicBytes[ii] == 0 ? -1 : dicBytes[ii] - 1)];
                            if (dicBytes[ii] == 0) // Entire var char data is in the page dictionary
                            {
                                ii++;
                                System.Buffer.BlockCopy(dicBytes, ii, columnData, 0, dicBytes.Length - 1);

                            }
                            else
                            {
                                byte[] prefix = pageCompressionInfo.GetAnchorRecordEntry(colIdx, 0, dicBytes[ii++]);
                                System.Buffer.BlockCopy(prefix, 0, columnData, 0, prefix.Length);
                                System.Buffer.BlockCopy(dicBytes, ii, columnData, prefix.Length, dicBytes.Length - 1);

                            }
                            values[i] = ResolveDecodeFunction(columnData, col, true);
                        }
                        break;
                }
                // With page compression, the first stored byte controls anchor use. A 0 with more
                // than one byte is dropped. A lone 0 with an anchor entry makes the whole entry
                // the value. A nonzero n with an anchor entry fetches an n-based prefix and adds
                // the other stored bytes. A lone 0 without an anchor entry is copied as the value.
                if (!anchorRecordColumn)
                {
                    byte[] anchorPrefix = null;
                    if (pageCompressionInfo != null)
                    {
                        if (bytes[colData] == 0 && cByteCount > 1)
                        {
                            colData++;
                            cByteCount--;
                        }
                        else if ((bytes[colData] == 0 && cByteCount == 1) && (pageCompressionInfo.GetAnchorRecordEntry(colIdx) != null))
                        {
                            anchorPrefix = pageCompressionInfo.GetAnchorRecordEntry(colIdx);
                            cByteCount = anchorPrefix.Length;
                            colData++;
                        }
                        else if (bytes[colData] != 0 && pageCompressionInfo.GetAnchorRecordEntry(colIdx) != null)
                        {
                            anchorPrefix = pageCompressionInfo.GetAnchorRecordEntry(colIdx, 0, (int)bytes[colData++]);
                            // Example: four stored bytes {2, 0x41, 0x42, 0x43} and a two-byte
                            // prefix give a five-byte value. The count then drops back to 3, so
                            // only the three remaining row bytes are copied after the prefix.
                            cByteCount = anchorPrefix.Length + (cByteCount-1);
                        }
                    }
                    byte[] value = new byte[cByteCount];
                    if(anchorPrefix != null)
                    {
                        System.Buffer.BlockCopy(anchorPrefix, 0, value, 0, anchorPrefix.Length);
                        cByteCount -= anchorPrefix.Length;
                    }
                    System.Buffer.BlockCopy(bytes, colData, value, (anchorPrefix == null ? 0 : anchorPrefix.Length), cByteCount);
                    // Anchor records keep the raw bytes typed as Binary, so they are usable as
                    // prefixes for other rows rather than being decoded values.
                    if (anchorRecord)
                    {
                        values[i] = new Value(value, BackupSqlType.Binary, 0, 0, true, 0, 0, 0);
                    }
                    else
                    {
                        values[i] = ResolveDecodeFunction(value, col, anchorPrefix != null);
                    }
                    // Advances only by the bytes taken from the row; prefix bytes come from the
                    // anchor entry and take no row space.
                    colData += cByteCount;
                }
            }
            // Reading of the long-data section: the code skips three bytes and then reads
            // offsetIdx two-byte entries. Their low 15 bits are cumulative end offsets and their
            // top bit marks a complex column. cloffsets[0] is 0, so entries 0x0004 and 0x800C give
            // lengths 4 and 8, the second being complex.
            if (hasOverFlowCols)
            {
                colData++;
                colData += 2;
                int coIdx = 0;
                short[] cloffsets = new short[offsetIdx + 1];
                bool[] colComplex = new bool[offsetIdx]; //Complex cols are CKeys and Complex blobs
                cloffsets[0] = 0;
                for (; coIdx < offsetIdx; coIdx++)
                {
                    cloffsets[coIdx + 1] = (short)(BitConverter.ToUInt16(bytes, colData) & 0x7FFF);
                    colComplex[coIdx] = ((BitConverter.ToUInt16(bytes, colData) & 0x8000) > 0);
                    colData += 2;
                }
                coIdx = 0;
                int overflowIdx = 0;
                // The same numcols / 30 skip as after the descriptors is applied again before the
                // long data.
                if (numcols > 30)
                {
                    colData += numcols / 30;
                }
                // Walks every column again but decodes only those whose RowCompressed flag was
                // cleared as Long. overflowIdx is the slot in values, and coIdx is the position
                // among long columns.
                for (int idx = 0; idx < numcols; idx++)
                {
                    IHobtColumn col = GetColumns()[idx];
                    if (col.RowCompressed)
                    {
                        overflowIdx++;
                        continue;
                    }
                    if (colComplex[coIdx])
                    {
                        //Complex long column 
                        int x = BitConverter.ToUInt16(bytes, colData);
                        // The first two bytes of a complex value select its form. 0 gives a
                        // TextPointer, 1, 2 and 4 give an InRowBlobRoot over this column's length,
                        // and 3 gives a FileStreamBlob. 1024 and unknown codes are only logged and
                        // leave the slot null.
                        switch (x)
                        {
                            case 0: // TEXT/IMAGE
                                values[overflowIdx] = new Value(new TextPointer(bytes, colData), pageProvider, col.Xtype, col.Precision, col.Scale, col.CollationID);
                                break;
                            case 1: // TEXT/IMAGE
                            case 2: // TEXT/IMAGE in row
                            case 4: // Inline array type
                                values[overflowIdx] = new Value(new InRowBlobRoot(bytes, colData, cloffsets[coIdx + 1] - cloffsets[coIdx]), pageProvider, col.Xtype, col.Precision, col.Scale, col.CollationID);
                                break;
                            case 3: // FileStream
                                values[overflowIdx] = new FileStreamBlob(pageProvider, bytes, colData);
                                break;
                            case 1024:
                                Logger.Default.Log("ForwardedRecord not expected outside a SQL2000 DB");
                                break;
                            default:
                                Logger.Default.Log("Unknown complex column type: {0}", x);
                                break;
                        }
                    }
                    else
                    {
                        // A plain long column is copied and decoded like a short one, but with
                        // pageCompressed false, and it stays raw Binary for anchor records.
                        byte[] value = new byte[cloffsets[coIdx + 1] - cloffsets[coIdx]];
                        System.Buffer.BlockCopy(bytes, colData, value, 0, cloffsets[coIdx + 1] - cloffsets[coIdx]);
                        if (anchorRecord)
                        {
                            values[overflowIdx] = new Value(value, BackupSqlType.Binary, 0, 0, true, 0, 0, 0);
                        }
                        else
                        {
                            values[overflowIdx] = ResolveDecodeFunction(value, col, false);
                        }
                    }
                    // Advances past the column for complex and plain columns alike, so the next
                    // long column starts at the following end offset.
                    colData += cloffsets[coIdx + 1] - cloffsets[coIdx];
                    coIdx++;
                    overflowIdx++;
                }
            }
            // Length from the record start to just past the last column read, exposed through
            // CompressedBlockLength.
            m_CompressedBlockLength = colData - offset;
            return values;
        }

        internal int CompressedBlockLength { get { return m_CompressedBlockLength; } }
        internal bool IsRowCompressed { get { return m_RowCompressed; } }

        #endregion

        #region Shared methods for parsing data, null and variable block
        #region Parse Fixed Block

        private enum ColumnStatus
        {
            IsNull,
            IsDefault,
            HasValue
        };
        /// <summary>
        /// Fills values for every fixed column from the fixed block, keyed by 1-based ColNum.
        /// Status resolves each column to null, default or stored bytes. When hasNullBlock is false
        /// every column counts as present.
        /// </summary>
        protected void ParseFixedBlock(byte[] bytes, int offset, bool hasNullBlock, int nullBitmapStart, int nullBitmapCount, Value[] values)
        {
            // Figure out whether the column's value was NULL, default, or an actual value
            ColumnStatus Status(IHobtColumn col)
            {
                // Down-pointer and CKey columns have no null bit and are always read from the
                // fixed block.
                if (!hasNullBlock || col is DownPointerColumn || col is CKeyInfo)
                    return ColumnStatus.HasValue;

                int index = col.NullBitPosition;
                if (index > nullBitmapCount)
                {
                    // For columns added since the row was last updated, the column's NullBit
                    // is outside the range for the current null block (defined by nullBitmapCount).
                    // Such columns are logically at the end of the row, so they must be default values.
                    return ColumnStatus.IsDefault;
                }

                // A set bit means NULL; bit positions are 1-based, so position 9 tests byte 1, bit
                // 0.
                if ((bytes[offset + nullBitmapStart + ((index - 1) / 8)] & (1 << ((index - 1) % 8))) > 0)
                {
                    return ColumnStatus.IsNull;
                }
                else
                {
                    // nullBitmapStart - NULL_OFFSET is the end of this row's fixed block. A column
                    // whose offset lies at or past it is not stored in the row: with a block
                    // ending at 12, a column at Xoffset 12 gets its default value.
                    if (col.Xoffset >= nullBitmapStart - NULL_OFFSET)
                        return ColumnStatus.IsDefault;
                    return ColumnStatus.HasValue;
                }
            }

            foreach (IHobtColumn col in m_Schema.FixedColumns)
            {
                int i = col.ColNum;
                switch (Status(col))
                {
                    case ColumnStatus.IsNull:
                        values[i - 1] = null;
                        break;
                    case ColumnStatus.IsDefault:
                        values[i - 1] = col.GetDefaultValue(false);
                        break;
                    case ColumnStatus.HasValue:
                        byte[] value = new byte[col.Length];
                        // Copies col.Length bytes from Xoffset, measured from the record start,
                        // into a fresh array.
                        System.Buffer.BlockCopy(bytes, col.Xoffset + offset, value, 0, col.Length);
                        values[i - 1] = new Value(value, col, false);
                        break;
                }
            }
        }
        #endregion

        #region Parse Variable Block
        /// <summary>
        /// At varBlockStart there is a two-byte count, then one two-byte end offset per stored
        /// column: low 15 bits from the record start, top bit marking a complex column. Example:
        /// count 2 at 15 and entries 0x001A and 0x8030 give data starting at 21, with column 0 at
        /// 21 to 25 and a complex column 1 at 26 to 47.
        /// </summary>
        protected void ParseVariableBlock(List<KeyValuePair<int, int>> variableColumnMap, IHobtColumn[] variableColumns, IHobtColumn[] sparseColumns, byte[] bytes, int offset, int nullBitmapStart, int nullBitmapCount, int varBlockStart, Value[] values, IPageProvider pageProvider)
        {
            HobtSchema schema = this.m_Schema;

            // colEnd marks where a trailing sparse-column vector begins; it stays -1 when none is
            // located.
            int colEnd = -1;
            if (variableColumnMap.Count > 0)
            {
                int colStart = varBlockStart + NULL_OFFSET;
                int countCols = BitConverter.ToUInt16(bytes, varBlockStart + offset);
                uint colEnds = (uint)(colStart + (countCols * NULL_OFFSET));
                uint[] varOffsets = new uint[countCols];
                bool[] colComplex = new bool[countCols];
                for (int i = 0; i < countCols; i++)
                {

                    uint y = BitConverter.ToUInt16(bytes, colStart + (i * NULL_OFFSET) + offset);
                    varOffsets[i] = (y & 0x7FFF) + (uint)offset;
                    colComplex[i] = ((y & 0x8000) != 0); //Complex cols are CKeys and Complex blobs
                }
                // Each map pair gives the column's position in the row's offset array (key) and
                // its index into variableColumns (value).
                foreach (KeyValuePair<int, int> kv in variableColumnMap)
                {
                    int iColIdx = kv.Key;
                    int iIdx = kv.Value;

                    IHobtColumn col = variableColumns[iIdx];

                    int colIdx = col.ColNum;

                    int np = col.NullBitPosition - 1;

                    // A ColNum of 0 is written to the last slot of values.
                    if (colIdx == 0)
                    {
                        colIdx = values.Length;
                    }

                    // A set null bit, or a bit beyond the bitmap, gives a null value. Int columns
                    // are not nulled here and go on to the offset check.
                    if (nullBitmapCount > 0 && (nullBitmapCount <= np || (bytes[offset + nullBitmapStart + (np / 8)] & (1 << (np % 8))) > 0))
                    {
                        if (col.Xtype != BackupSqlType.Int)
                        {
                            values[colIdx - 1] = null;
                            continue;
                        }
                    }

                    byte[] value;

                    // The row stores fewer variable columns than the schema maps. Such columns
                    // become empty non-null values, while Int columns are skipped and keep
                    // whatever their slot already holds.
                    if (iColIdx >= varOffsets.Length)
                    {
                        if (col.Xtype == BackupSqlType.Int)
                        {
                            continue;
                        }
                        else
                        {
                            value = new byte[0];
                        }
                    }
                    else
                    {
                        // The first column starts right after the offset array; every other column
                        // starts at the previous column's end offset.
                        uint start = iColIdx == 0 ? colEnds + (uint)offset : varOffsets[iColIdx - 1];
                        uint end = varOffsets[iColIdx];

                        // A zero-length Int column is skipped rather than stored as an empty
                        // value.
                        if (end == start && col.Xtype == BackupSqlType.Int)
                        {
                            continue;
                        }
                        else
                        {
                            value = new byte[end - start];
                            System.Buffer.BlockCopy(bytes, (int)start, value, 0, (int)(end - start));
                        }
                    }

                    // Complex values dispatch on their first two bytes as in the compressed path.
                    // Code 5 stores an empty non-null value and records this column's start as
                    // colEnd. Code 1024 resolves the forwarded record through a RealPageSlot built
                    // with this row's id.
                    if (iColIdx < colComplex.Length && colComplex[iColIdx])
                    {
                        //Complex long column 
                        int x = BitConverter.ToUInt16(value, 0);
                        switch (x)
                        {
                            case 0: // TEXT/IMAGE 00000000 11011110
                                values[colIdx - 1] = new Value(new TextPointer(value, 0), pageProvider, schema.VariableColumns[iIdx].Xtype, schema.VariableColumns[iIdx].Precision, schema.VariableColumns[iIdx].Scale, schema.VariableColumns[iIdx].CollationID);
                                break;
                            case 1: // TEXT/IMAGE 00000001 11011110
                            case 2: // TEXT/IMAGE in row 00000010 11011110
                            case 4: // Inline array type 00000100 11011110
                                values[colIdx - 1] = new Value(new InRowBlobRoot(value, 0, value.Length), pageProvider, col.Xtype, col.Precision, col.Scale, col.CollationID);
                                break;
                            case 3: // FileStream 00000011 11011110
                                values[colIdx - 1] = new FileStreamBlob(pageProvider, value, 0);
                                break;
                            case 5: // True value is null, but size is too big so actual value in large object
                                values[colIdx - 1] = new Value(new byte[0], col, true);
                                colEnd = (int)(iColIdx == 0 ? colEnds + (uint)offset : varOffsets[iColIdx - 1]);
                                break;
                            case 1024:
                                RealPageSlot forwardedSlot = new RealPageSlot(new ForwardedRecord(value, 0), m_This, col, m_Schema, pageProvider);
                                values[colIdx - 1] = forwardedSlot.GetValue();
                                break;
                            default:
                                Logger.Default.Log("Unknown complex column type: {0}, {1} bytes long", x, value.Length);
                                break;
                        }
                    }
                    else
                    {
                        values[colIdx - 1] = new Value(value, col, true);
                    }
                }
                // When no code-5 column set colEnd and the row stores more offsets than mapped
                // columns, colEnd becomes the end offset at index Count - 1, and the sparse parse
                // below starts there.
                if (colEnd == -1)
                {
                    if (varOffsets.Length > variableColumnMap.Count)
                    {
                        colEnd = (int)varOffsets[variableColumnMap.Count - 1];
                    }
                    else
                        colEnd = -1;
                }
            }
            else if (((bytes[offset] & 0xF0) >> 4) == 0x3) // Hack to detect GhostDataRecord
            {
                // With no mapped variable columns and a high nibble of 3 in the status byte,
                // colEnd is set to the end of the variable offset array.
                int colStartIdx = varBlockStart + NULL_OFFSET;
                int numOfCols = BitConverter.ToUInt16(bytes, varBlockStart + offset);
                colEnd = offset + (colStartIdx + (numOfCols * NULL_OFFSET));
            }
            else
            {
                // Otherwise colEnd is one byte past the variable block start, measured from the
                // record start.
                colEnd = offset + varBlockStart + 1;
            }
            // At colEnd the code expects the byte 0x05 but only logs a mismatch and carries on. It
            // then skips two bytes, reads a two-byte count, that many two-byte column numbers, and
            // that many two-byte end offsets relative to colEnd.
            if (sparseColumns != null && sparseColumns.Length != 0 && colEnd >= 0)
            {
                int sStart = colEnd;

                if (bytes[colEnd] != 0x05)
                {
                    Logger.Default.Log("Failed to find sparse Columns : {0} != {1}", 0x05, bytes[colEnd]);
                }
                sStart += 2;
                int nSC = BitConverter.ToUInt16(bytes, sStart);
                int[] sSerialColNum = new int[nSC];
                int[] sOffsets = new int[nSC + 1];
                bool[] sSerialIsComplex = new bool[nSC];
                //Get an array of the physical range of each sparse column.

                sStart = sStart + 2;

                int boBegin;
                int scArBegin;
                int scArEnd;
                {
                    int i = 0;
                    int j = sStart;
                    int k = sStart + (nSC * 2);
                    for (; i < nSC; )
                    {
                        sSerialColNum[i] = BitConverter.ToUInt16(bytes, j);
                        // End offsets are shifted by colEnd - offset, so they are measured from
                        // the record start like sOffsets[0].
                        int soffSet = BitConverter.ToUInt16(bytes, k) + (colEnd - offset);

                        sOffsets[i + 1] = (soffSet & ~0x8000);
                        sSerialIsComplex[i] = ((soffSet & 0x8000) > 0);

                        i = i + 1;
                        j = j + 2;
                        k = k + 2;
                    }
                    //Offset of first sparse column.
                    sOffsets[0] = (colEnd - offset) + (nSC * 4) + 4;
                    boBegin = offset;

                    scArBegin = -1;
                    // Finds the largest sparse ColNum so the lookup array can be indexed directly
                    // by column number.
                    foreach (IHobtColumn col in sparseColumns)
                    {
                        if (col.ColNum > scArBegin)
                        {
                            scArBegin = col.ColNum;
                        }
                    }
                    scArEnd = scArBegin + 1;
                }

                // Maps a ColNum to its index in sparseColumns; a number not listed there resolves
                // to index 0.
                int[] scArIndexLookup = new int[scArEnd];

                for (int i = 0; i < sparseColumns.Length; i++)
                {
                    scArIndexLookup[sparseColumns[i].ColNum] = i;
                }

                for (int i = 0; i < nSC; i++)
                {
                    IHobtColumn col = sparseColumns[scArIndexLookup[sSerialColNum[i]]];
                    byte[] value = new byte[sOffsets[i + 1] - sOffsets[i]];

                    // Sparse offsets are measured from the record start, so the copy begins at
                    // boBegin plus the stored offset.
                    System.Buffer.BlockCopy(bytes, boBegin + sOffsets[i], value, 0, value.Length);

                    if (sSerialIsComplex[i])
                    {
                        //Complex long column 
                        int x = BitConverter.ToUInt16(value, 0);
                        switch (x)
                        {
                            case 0: // TEXT/IMAGE 00000000 11011110
                                values[col.ColNum - 1] = new Value(new TextPointer(value, 0), pageProvider, col.Xtype, col.Precision, col.Scale, col.CollationID);
                                break;
                            case 1: // TEXT/IMAGE 00000001 11011110
                            case 2: // TEXT/IMAGE in row 00000010 11011110
                            case 4: // Inline array type 00000100 11011110
                                values[col.ColNum - 1] = new Value(new InRowBlobRoot(value, 0, value.Length), pageProvider, col.Xtype, col.Precision, col.Scale, col.CollationID);
                                break;
                            case 3: // FileStream 00000011 11011110
                                values[col.ColNum - 1] = new FileStreamBlob(pageProvider, value, 0);
                                break;
                            case 1024:
                                RealPageSlot forwardedSlot = new RealPageSlot(new ForwardedRecord(value, 0), m_This, col, m_Schema, pageProvider);
                                values[col.ColNum - 1] = forwardedSlot.GetValue();
                                break;
                            default:
                                Logger.Default.Log("Unknown complex column type: {0}, {1} bytes long", x, value.Length);
                                break;
                        }
                    }
                    else
                    {
                        // Plain sparse values are stored with the flag false, as fixed columns
                        // are, while plain variable columns use true.
                        values[col.ColNum - 1] = new Value(value, col, false);
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// For derived classes. All fields keep their defaults, including a null m_This and null
        /// m_Values.
        /// </summary>
        protected HobtRow() { }
        #region IRow Members
        /// <summary>
        /// Exposes the parsed array directly; it is null for ghost and forwarding-stub rows.
        /// </summary>
        public IList<Value> Values { get { return m_Values; } }

        public HobtSchema Schema { get { return m_Schema; } }

        /// <summary>
        /// Derived classes may override this; the base returns the four-byte header size.
        /// </summary>
        protected virtual int RowHeaderSize { get { return ROW_HEADER_SIZE; } }
        #endregion

        public bool Ghost { get { return m_Ghost; } }

        public bool ForwardingStub { get { return m_ForwardingStub; } }

        public RowID ForwardingTarget { get { return m_ForwardingTarget; } }

        #region Overrides
        /// <summary>
        /// Each value is followed by " | ", and null values print as empty text. Rows without
        /// values give an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            foreach (Value v in Values ?? new Value[0])
            {
                result.Append(String.Format("{0} | ", v));
            }
            return result.ToString();
        }

        #endregion

        #region IComparable<HobtRow> Members

        /// <summary>
        /// Compares key columns in the given order and returns the first nonzero result, using
        /// 0-based indexes into Values. A null value sorts before a non-null one. A non-null value
        /// against null is left to Value.CompareTo. Both rows must have non-null Values long enough
        /// for every key index.
        /// </summary>
        public int CompareTo(HobtRow other, IList<int> keyColumns)
        {
            if (other == null)
            {
                return 1; // something compared with nothing will always be higher
            }

            foreach (int iCol in keyColumns)
            {
                Value val1 = Values[iCol];
                Value val2 = other.Values[iCol];

                int cmpResult;
                if (val1 == null)
                {
                    if (val2 == null)
                        cmpResult = 0;
                    else
                        cmpResult = -1;
                }
                else
                {
                    cmpResult = val1.CompareTo(val2);
                }
                if (cmpResult != 0)
                {
                    return cmpResult;
                }
            }
            return 0;
        }

        #endregion
    }
}
