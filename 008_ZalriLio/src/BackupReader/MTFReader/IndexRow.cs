/*
 * Decodes one index record from raw page bytes into Values using the schema. Status byte A carries
 * the record type in bits 1-3, a null-bitmap flag (0x10) and a variable-block flag (0x20). Ghost
 * records and forwarding stubs return early without values. The BlobFragment record type is
 * treated as row-compressed and decoded through HandleRowAndPageCompression. All other records go
 * through the fixed block, then either the variable block or a null-bit pass over variable
 * columns.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    internal sealed class IndexRow : HobtRow, IComparable<IndexRow>
    {
        private readonly IHobtColumn[] m_ParsedColumns;

        public IndexRow(PageCompressionInfo pageCompressionInfo, IndexSchema schema, byte[] bytes, int offset, int pminlen, IPageProvider pageProvider)
        {
            m_Schema = schema;
            int iOffset = pminlen;

            // parse status A, which is 1 byte long
            byte statusA = bytes[offset];

            // Bits 1-3 give the type; e.g. 0x36 >> 1 is 0x1B, and 0x1B & 7 is 3.
            m_RecordType = (RecordType)((statusA >> 1) & 7);

            switch (m_RecordType)
            {
                // Ghost rows get no values; IndexPage drops them when it builds its row list.
                case RecordType.GhostIndexRecord:
                case RecordType.GhostDataRecord:
                    m_Ghost = true;
                    return;
                case RecordType.BlobFragment:
                    {
                        m_RowCompressed = true;
                        break;
                    }
                case RecordType.PrimaryRecord:
                    // A primary record is rejected outright on an index page.
                    throw new ApplicationException("Unexpected primary record on index page");
                case RecordType.ForwardingStub:
                    m_ForwardingStub = true;
                    // The target row ID starts right after the status byte.
                    m_ForwardingTarget = new RowID(bytes, offset + 1);
                    return;
            }

            if (m_RowCompressed)
            {
                // we only need to handle variable blocks
                // the downpointer is contained in the fixed block
                // we need to store it alongside the variable block values and aggregate them together

                m_ParsedColumns = new IHobtColumn[m_Schema.VariableColumns.Length + 1];
                // The parsed column list is the variable columns followed by the first fixed
                // column, which holds the down pointer; it is only assigned on this path, so
                // GetColumn and GetColumns see null for other rows.
                Array.Copy(m_Schema.VariableColumns, 0, m_ParsedColumns, 0, m_Schema.VariableColumns.Length);
                m_ParsedColumns[m_Schema.VariableColumns.Length] = m_Schema.FixedColumns[0];

                m_Values = HandleRowAndPageCompression(pageCompressionInfo, bytes, offset, pageProvider, false);

                return;
            }

            bool anyVariables = (statusA & 0x20) > 0;

            bool hasNullBlock = (statusA & 0x10) > 0;

            // the next two bytes are the null bitmap offset
            int iNullBlock, iColumnCount, iNUllBytes;
            if (hasNullBlock)
            {
                // The null block starts after the 2-byte column count stored at pminlen; e.g. 10
                // columns need (10 + 7) / 8 = 2 null bytes.
                iNullBlock = pminlen + 2;
                iColumnCount = BitConverter.ToUInt16(bytes, pminlen + offset);
                iNUllBytes = (iColumnCount + 7) / 8; // rounded up
            }
            else
            {
                iNullBlock = -1;
                iColumnCount = 0;
                iNUllBytes = 0;
            }
            // Sized for the larger of the schema's column count and the stored column count, so
            // both fit.
            Value[] aVals = new Value[Math.Max(schema.ColumnCount, iColumnCount)];

            ParseFixedBlock(bytes, offset, hasNullBlock, iNullBlock, iColumnCount, aVals);

            if (anyVariables)
            {
                int otmp;
                if (hasNullBlock)
                {
                    // The variable block follows the null bitmap when there is one, and otherwise
                    // starts directly at pminlen.
                    otmp = iNullBlock + iNUllBytes;
                }
                else
                {
                    otmp = pminlen;
                }
                // to the variable block
                ParseVariableBlock(schema.VariableColumnMap, schema.VariableColumns, m_Schema.SparseColumns, bytes, offset, iNullBlock, iColumnCount, otmp, aVals, pageProvider);
            }
            else
            {
                // Now we need to figure out the NULL variable columns, because
                // they are not included in the mapping
                for (int iVarIdx = 0; iVarIdx < schema.VariableColumns.Length; iVarIdx++)
                {
                    int iCol = schema.VariableColumns[iVarIdx].ColNum;
                    // Null bit p sits in byte p / 8, bit p % 8; e.g. NullBitPosition 10 gives p 9,
                    // byte 1, bit 1. With no null block the column count is 0, so the test fails
                    // before the bitmap is read.
                    int iBitPos = schema.VariableColumns[iVarIdx].NullBitPosition - 1;
                    //Check null bit.
                    if (iBitPos < iColumnCount && schema.VariableColumns[iVarIdx].Xtype != BackupSqlType.sqlNtext && (bytes[offset + iNullBlock + iBitPos / 8] & (1 << (iBitPos % 8))) == 0)
                    {
                        // A non-ntext column inside the stored count whose null bit is clear gets
                        // an empty value; the other variable columns stay null.
                        aVals[iCol - 1] = new Value(new byte[0], schema.VariableColumns[iVarIdx], true);
                    }
                }
            }

            m_Values = aVals;
        }

        protected override IHobtColumn GetColumn(int idx)
        {
            return m_ParsedColumns[idx];
        }

        protected override IHobtColumn[] GetColumns()
        {
            return m_ParsedColumns;
        }

        protected override int RowHeaderSize
        {
            get { return IndexPage.INDEX_ROW_HEADER_SIZE; }
        }

        public PageAndFileID DownPagePointer
        {
            // The child page ID is rebuilt from the down-pointer column each time it is read.
            get { return new PageAndFileID(Values[((IndexSchema)m_Schema).DownPointerColumnNumber - 1].BytesValue, 0); }
        }

        public int CompareTo(IndexRow other)
        {
            // Any row sorts after null.
            if (other == null)
            {
                return 1;
            }
            // Values are compared by position and only up to the shorter row, so a row that is a
            // prefix of the other compares equal; a null value sorts before a non-null one.
            int iLen = Math.Min(Values.Count, other.Values.Count);
            for (int i = 0; i < iLen; i++)
            {
                Value v = Values[i];
                Value ov = other.Values[i];
                int res;
                if (v == null)
                {
                    res = ov == null ? 0 : -1;
                }
                else
                {
                    res = v.CompareTo(ov);
                }
                if (res != 0)
                {
                    return res;
                }
            }
            return 0;
        }

    }
}
