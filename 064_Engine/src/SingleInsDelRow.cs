/*
 * Decodes row images taken from SQL Server log records into column values. SingleInsDelRow works
 * on a whole record: its constructor parses the header once (the position of the column count, the
 * null bitmap and the variable-column offset table) into fields. The indexer, GetColumnBytes,
 * HasOverflowFlag and GetTrailingInt then use those fields to locate a column's bytes, and the
 * engine's DataTypeHelper converts them. ModifyRow does the same for an image that may begin
 * partway into the row, shifting every row position by rowDataOffset. It wraps each result in a
 * ColumnValue that also records whether the column lies outside the changed byte range, or takes
 * the value from an attached OverflowBlock.
 */
using System;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

// The plan here is to use a different approach when we need to know
// the starting positions of things.
// oddly enough this also makes things a lot more complicated
// possibly because MSSQL decides half way through that it isn't going
// to give us null bits unless there are nulls...
// but it would save us a lot of inspect code later.
// so for now we single step down memory and MSSQL steps across memory.
// header is 4 bytes
// for primary key it is 4 bytes small int with number of string columns + 2
// for non rowlog then next is bitmap of NOT nulls
// logically 1 if not null and zero if null
// which is the oposite from what we use in all other places here
// for rowlogs the bitmap is always there even if there are no nulls
// -- which is inconsistent, and inconsistently documented as well.
// for pri key it is a small int of how many columns there are
// for rowlog - small int of how many columns there are
// for primary key a bitmap again - of whether variable part of that column or not
// this is only for even numbered columns
// then comes the variable store small int
// of the length of the store (2 for each column)
// and pointers to the record in memory just after this variable store
// every second one only - between them is the ordinal column
// NOT pointer the pointers are therefor effectively to the end of the column.
// full stop - we do not go forwards in memory with offsets.
internal class SingleInsDelRow
{
    /// <summary>
    /// Raw row bytes; every position this class reads is relative to the start of this array.
    /// </summary>
    private byte[ ] m_data;
    /// <summary>
    /// Byte position of the column-count short, itself read from bytes 2-3 of the row.
    /// </summary>
    private short m_columnCountOffset;
    private short m_columnCount;
    /// <summary>
    /// One bit per column, bit (i % 8) of byte i / 8; IsNull reports a set bit as null.
    /// </summary>
    private byte[ ] m_nullBitmap;
    private SqlTableSchemaInfo m_schema;
    private LogSequenceNumber m_lsn;
    /// <summary>
    /// Supplies the DataTypeHelper that converts located bytes; the schema supplies column
    /// positions and the LSN is only passed on to blob reads.
    /// </summary>
    private LogEngine m_engine;

    // 8 bitsets per byte
    internal unsafe SingleInsDelRow(byte[] data, LogEngine engine, SqlTableSchemaInfo schema, LogSequenceNumber lsn)
    {
        if (data == null)
        {
            Logger.WriteError("Should not construct SingleInsDelRow with null data");
        }

        this.m_schema = schema;
        this.m_lsn = lsn;
        this.m_engine = engine;

        m_data = data;
        // The row is pinned so shorts at computed positions can be read directly; each read is
        // guarded by InRange, so a truncated record leaves the field at zero instead of reading
        // past the array.
        fixed (byte* rowPtr = &m_data[0])
        {
            if (InRange(m_data, 2, 2))
            {
                this.m_columnCountOffset = *((short*)(rowPtr + 2));
            }
            // If the position taken from the header is out of range, the column count stays 0.
            if (InRange(m_data, m_columnCountOffset, 2))
            {
                this.m_columnCount = *((short*)(rowPtr + m_columnCountOffset));
            }

            // try to cope if we have inconsistent information
            // i.e. on some tables there are no nulls at all for whatever strange
            // reason. ugh.
            this.m_nullBitmapLength = (short)((this.m_columnCount + 7) / 8);
            // The bitmap is first sized from the record's own column count, e.g. 10 columns give
            // (10 + 7) / 8 = 2 bytes. If the short that should follow that bitmap is not a
            // plausible variable-column count (negative or more than the schema's variable
            // columns), the bitmap is resized from the schema's column count instead.
            if ((m_schema.VariableColumnCount() > 0) && InRange(m_data, m_columnCountOffset + 2 + this.m_nullBitmapLength, 2))
            {
                short NUM_COLS = *((short*)(rowPtr + m_columnCountOffset + 2 + this.m_nullBitmapLength));

                if ((NUM_COLS < 0) || (NUM_COLS > m_schema.VariableColumnCount()))
                {
                    this.m_nullBitmapLength = (short)((m_schema.ColumnCount() + 7) / 8);
                }
            }

            LogEngine.LogDebug(String.Format("SIDR - null data length = {0}", this.m_nullBitmapLength));
            // Left all zero, so every column reads as non-null, when the record is too short to
            // hold the bitmap.
            m_nullBitmap = new byte[this.m_nullBitmapLength];

            if ((m_columnCountOffset + 2 + this.m_nullBitmapLength) <= (m_data.Length))
            {
                Array.Copy(data, (m_columnCountOffset + 2), m_nullBitmap, 0, m_nullBitmap.Length);
            }

            // Bit 0x20 of the first status byte marks a record with a variable-length section;
            // without it m_variableColumnCount and m_variableOffsetsBase stay 0.
            if ((*(rowPtr) & 0x20) > 0)
            {
                LogEngine.LogDebug(String.Format("SIDR - {0} {1} {2} There is variable length data", *(rowPtr), 0x20, (*(rowPtr) & 0x20)));
                if (InRange(m_data, m_columnCountOffset + 2 + this.m_nullBitmapLength, 2))
                {
                    this.m_variableColumnCount = *((short*)(rowPtr + m_columnCountOffset + 2 + this.m_nullBitmapLength));
                }
                // The base is one byte before the first offset entry: the count short sits at
                // columnCountOffset + 2 + bitmap length and the entries start two bytes later, so
                // readers add 2k - 1 to reach entry k. Example: columnCountOffset 8 and a 1-byte
                // bitmap give base 12, entry 1 at 13 and entry 2 at 15, and with two variable
                // columns their data starts at 17.
                this.m_variableOffsetsBase = (short)(m_columnCountOffset + 3 + this.m_nullBitmapLength);
            }

            LogEngine.LogDebug(String.Format("SIDR - fixed: {0}, variable {1}, ", m_columnCount, this.m_variableColumnCount));
        }
    }

    /// <summary>
    /// These initializers run before the constructor body even though they are declared after it,
    /// so the constructor starts from zeros and only overwrites them when the record supports it.
    /// </summary>
    private short m_nullBitmapLength = 0;
    private short m_variableColumnCount = 0;
    private short m_variableOffsetsBase = 0;

    private SingleInsDelRow() // private to prevent accidental instantiation
    {
    }

    /// <summary>
    /// True when size bytes starting at position lie wholly inside data; checked before the unsafe
    /// reads.
    /// </summary>
    private static bool InRange(byte[] data, int position, int size)
    {
        return (position >= 0) && (position + size <= data.Length);
    }

    internal SqlTableSchemaInfo Schema()
    {
        return m_schema;
    }

    /// <summary>
    /// Indexes outside 0..m_columnCount - 1 report null; otherwise a set bit in the bitmap means
    /// null.
    /// </summary>
    internal bool IsNull(int index)
    {
        if ((index >= m_columnCount) || (index < 0))
        {
            return true;
        }
        if ((m_nullBitmap[index / 8] & (1 << (index % 8))) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Convert SQL data to CLR via interface
    /// </summary>
    internal unsafe object this[int index]
    {
        get
        {
            // Null columns return null before the schema or helper is consulted.
            if (IsNull(index))
            {
                return null;
            }

            if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
            {
                return null; // no data definitions
            }

            SqlColumnInfo column = m_schema.GetColumn(index);
            if (column == null)
            {
                return null;
            }

            // Fixed-length columns are read at the schema's byte offset into the whole row.
            if (column.IsFixedLength())
            {
                return m_engine.DataTypeHelper().ReadFixedValue(m_data, column.Offset(), column);
            }
            else
            {
                // Variable columns have a negative schema offset, -k being the kth variable
                // column. Its end is offset-table entry k; its start is the end of column k - 1,
                // or for the first column the byte just after the table.
                ushort offset;
                ushort next;
                fixed (byte* rowPtr = &m_data[0])
                {
                    int offsetPos = this.m_variableOffsetsBase + ((-column.Offset()) * 2) - 1;
                    // Example with base 12 and two variable columns: column -1 starts at 12 + 2 *
                    // 2 + 1 = 17 and ends at the value in entry 1 (bytes 13-14); column -2 starts
                    // at entry 1's value and ends at entry 2's value (bytes 15-16).
                    if ((column.Offset() == -1) && InRange(m_data, offsetPos, 2))
                    {
                        next = (ushort)(this.m_variableOffsetsBase + (this.m_variableColumnCount * 2) + 1);
                        offset = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + (-column.Offset())) - 1));
                    }
                    else if ((column.Offset() >= -this.m_variableColumnCount) && InRange(m_data, offsetPos - 2, 4))
                    {
                        next = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + ((-column.Offset()) - 1)) - 1));
                        offset = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + (-column.Offset())) - 1));
                    }
                    else
                    {
                        // A column past the readable entries yields a zero-length read at position
                        // 0.
                        next = 0;
                        offset = 0;
                    }
                }

                // The top bit of a start value is not part of the position and is cleared.
                if ((next & 0x8000) != 0)
                {
                    next = (ushort)(next & (~0x8000));
                }

                // When the end value carries the top bit, the bytes between the start and the
                // masked end go to ReadBlobValue, together with the engine and LSN, instead of
                // being read inline.
                if ((offset & 0x8000) != 0)
                {
                    offset = (ushort)(offset & (~0x8000));
                    return m_engine.DataTypeHelper().ReadBlobValue(m_data, (short)next, (short)(offset - next), column, m_engine, m_lsn);
                }

                return m_engine.DataTypeHelper().ReadVarLengthValue(m_data, (short)next, (short)(offset - next), column);
            }
        }
    }

    /// <summary>
    /// Returns the four bytes right after the variable offset table as an int, or 0. Only schemas
    /// that are not fixed length and have indexes qualify, and 0 is returned when the first
    /// variable column's end equals that position. Example: base 12, two variable columns and entry
    /// 1 holding 21 return the int at bytes 17-20; if entry 1 held 17 the result is 0.
    /// </summary>
    internal unsafe int GetTrailingInt()
    {
        if ((m_schema == null) || (m_schema.FixedLength()) || (m_schema.HasIndexes() == false))
        {
            return 0;
        }

        ushort offset;
        ushort next;
        fixed (byte* rowPtr = &m_data[0])
        {
            next = (ushort)(this.m_variableOffsetsBase + (this.m_variableColumnCount * 2) + 1);
            // Entry 1 of the table sits at base + 1.
            if (!InRange(m_data, this.m_variableOffsetsBase + 2 - 1, 2))
            {
                return 0;
            }
            offset = *((ushort*)(rowPtr + this.m_variableOffsetsBase + 2 - 1));
            if ((next == offset) || !InRange(m_data, next, 4))
            {
                return 0;
            }
            else
            {
                return *((int*)(rowPtr + next));
            }
        }
    }

    internal string GetColumnName(int index)
    {
        if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
        {
            return null;
        }

        return m_schema.GetColumn(index).ColumnName;
    }

    /// <summary>
    /// Reports the top bit of the column's end entry, the same bit that routes the indexer to
    /// ReadBlobValue; false when the entry lies outside the record.
    /// </summary>
    internal unsafe bool HasOverflowFlag(SqlColumnInfo column)
    {
        fixed (byte* rowPtr = &m_data[0])
        {
            if (!InRange(m_data, this.m_variableOffsetsBase + ((-column.Offset()) * 2) - 1, 2))
            {
                return false;
            }

            ushort offset =
                *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + (-column.Offset())) - 1));

            return ((offset & 0x8000) != 0);
        }
    }

    /// <summary>
    /// Copies a variable column's raw bytes using the indexer's start and end rules, with the top
    /// bit cleared on both ends and no conversion. An end before the start gives an empty array and
    /// an end past the record gives null. Example: start 17 and end entry 0x8015 give end 21 and a
    /// 4-byte copy of bytes 17-20.
    /// </summary>
    internal unsafe byte[] GetColumnBytes(SqlColumnInfo column)
    {
        ushort next;
        ushort offset;
        byte[] res;

        fixed (byte* rowPtr = &m_data[0])
        {
            int offsetPos = this.m_variableOffsetsBase + ((-column.Offset()) * 2) - 1;
            // The end entry must be readable, and for any column but the first so must the
            // previous entry that holds its start.
            if (!InRange(m_data, offsetPos, 2) || ((column.Offset() != -1) && !InRange(m_data, offsetPos - 2, 2)))
            {
                return null;
            }

            if (column.Offset() == -1)
            {
                next = (ushort)(this.m_variableOffsetsBase + (this.m_variableColumnCount * 2) + 1);
                offset = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + (-column.Offset())) - 1));
            }
            else
            {
                next = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + ((-column.Offset()) - 1)) - 1));
                offset = *((ushort*)((byte*)((short*)(rowPtr + this.m_variableOffsetsBase) + (-column.Offset())) - 1));
            }
        }

        if ((next & 0x8000) != 0)
        {
            next = (ushort)(next & (~0x8000));
        }

        if ((offset & 0x8000) != 0)
        {
            offset = (ushort)(offset & (~0x8000));
        }

        if (offset < next)
        {
            offset = next;
        }

        if (offset > m_data.Length)
        {
            next = 0;
            offset = 0;
            return null;
        }

        res = new byte[offset - next];
        Array.Copy(m_data, next, res, 0, res.Length);
        return res;
    }

    /// <summary>
    /// Returns SQL_UNKNOWN when no schema or helper is available.
    /// </summary>
    internal SqlDataTypeExtract.BaseSqlDataTypes GetColumnSqlType(int index)
    {
        if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
        {
            return SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN; // no data definitions
        }
        return m_engine.DataTypeHelper().GetBaseDataType(m_schema.GetColumn(index));
    }

    internal int SchemaColumnCount()
    {
        if (m_schema == null)
        {
            return 0; // no data definitions
        }
        return m_schema.ColumnCount();
    }

    /// <summary>
    /// Re-reads bytes 2-3 of the row, the value the constructor stored in m_columnCountOffset; 0 if
    /// the row is shorter than four bytes.
    /// </summary>
    internal unsafe short ColumnCountOffset()
    {
        short lengths = 0;

        fixed (byte* rowPtr = &m_data[0])
        {
            if (InRange(m_data, 2, 2))
            {
                lengths = *((short*)(rowPtr + 2));
            }
        }

        return lengths;
    }
}

// this class exposes insert, delete and both modified versions in this
// order is important because they are stored variously depending on which
// one we are looking at - that is also part of this class but not exposed.
internal class ModifyRow
{
    /// <summary>
    /// Row image bytes, which may start partway into the row at m_rowDataOffset, so row position p
    /// is read at p - m_rowDataOffset.
    /// </summary>
    private byte[ ] m_data;
    private short m_columnCountOffset;
    private short m_columnCount;
    private short m_nullBitmapLength;
    private byte[ ] m_nullBitmap;
    private short m_schemaVariableColumnCount;
    private short m_variableColumnCount;
    /// <summary>
    /// Fragment position of the variable-column count short; offset entry k is the kth short after
    /// it.
    /// </summary>
    private short m_variableOffsetsStart;
    private ushort m_rowDataOffset;
    /// <summary>
    /// With m_logModOldSize, marks the byte range of the row the log record changed;
    /// IsOutsideChange tests against it.
    /// </summary>
    private ushort m_oldRowDataOffset;
    private ushort m_logModOldSize;
    private SqlTableSchemaInfo m_schema;
    private LogSequenceNumber m_lsn;
    private LogEngine m_engine;
    /// <summary>
    /// When set, the indexer takes column values from this block instead of from m_data.
    /// </summary>
    private OverflowBlock m_overflow;

    // 8 bitsets per byte
    internal unsafe ModifyRow(byte[] data, ushort rowDataOffset, ushort oldRowDataOffset, ushort logModOldSize, LogEngine engine, SqlTableSchemaInfo schema, LogSequenceNumber lsn)
    {
        this.m_schema = schema;
        this.m_engine = engine;

        this.m_data = data;
        this.m_rowDataOffset = rowDataOffset;
        this.m_oldRowDataOffset = oldRowDataOffset;
        this.m_logModOldSize = logModOldSize;
        this.m_lsn = lsn;

        // Here the bitmap is always sized from the schema, e.g. 12 columns give 2 bytes, not from
        // the count stored in the record.
        this.m_nullBitmapLength = (short)((this.m_schema.ColumnCount() + 7) / 8);

        fixed (byte* rowPtr = &m_data[0])
        {
            // A full row carries the column-count position in bytes 2-3; a fragment does not, so
            // it is computed as the schema's row length plus 4.
            if (rowDataOffset == 0)
            {
                if (InRange(m_data, 2, 2))
                {
                    this.m_columnCountOffset = *((short*)(rowPtr + 2));
                }
            }
            else if (this.m_schema != null)
            {
                this.m_columnCountOffset = (short)(this.m_schema.GetRowLength() + 4);
            }

            // The count and bitmap are only read when the bitmap lies inside the fragment;
            // otherwise m_nullBitmap stays null. A stored count of 0 falls back to the schema's
            // count. Example: columnCountOffset 20 and rowDataOffset 16 put the count at fragment
            // bytes 4-5 and the bitmap from byte 6.
            if (((this.m_columnCountOffset - this.m_rowDataOffset + 2) >= 0) && ((this.m_columnCountOffset - this.m_rowDataOffset + 2 + this.m_nullBitmapLength) <= data.Length))
            {
                this.m_columnCount
                    = ((this.m_columnCountOffset - this.m_rowDataOffset) >= 0)
                    ? *((short*)(rowPtr + this.m_columnCountOffset - this.m_rowDataOffset))
                    : (short)0;

                if (m_columnCount == 0)
                {
                    m_columnCount = (short)schema.ColumnCount();
                }

                m_nullBitmap = new byte[this.m_nullBitmapLength];
                Array.Copy(data, this.m_columnCountOffset - this.m_rowDataOffset + 2, m_nullBitmap, 0, m_nullBitmap.Length);
            }

            LogEngine.LogDebug(string.Format("SMRP - Columninfo at {0}; offset = {1}; colnum = {2}; totlen = {3}"
                , this.m_columnCountOffset - 4, m_rowDataOffset, this.m_columnCount, data.Length));
            // Continuing the example with a 1-byte bitmap, the variable count is read at byte 7
            // and m_variableOffsetsStart is 7, so entry 1 is at bytes 9-10.
            if ((m_columnCountOffset >= 0) && ((m_columnCountOffset + m_nullBitmapLength - m_rowDataOffset) < data.Length))
            {
                LogEngine.LogDebug("SMRP - There might be variable length data");
                this.m_schemaVariableColumnCount = (short)m_schema.VariableColumnCount();
                this.m_variableColumnCount
                    = InRange(data, m_columnCountOffset - m_rowDataOffset + m_nullBitmapLength + 2, 2)
                    ? *((short*)(rowPtr + m_columnCountOffset - m_rowDataOffset + m_nullBitmapLength + 2))
                    : (short)0;
                this.m_variableOffsetsStart = (short)(this.m_columnCountOffset - m_rowDataOffset + this.m_nullBitmapLength + 2);
            }
            LogEngine.LogDebug(string.Format("SMRP - total cn={0}; variable cn={1}, variable startsat={2}"
                , this.m_columnCount
                , this.m_schemaVariableColumnCount
                , this.m_variableOffsetsStart));
        }
    }

    private static bool InRange(byte[] data, int position, int size)
    {
        return (position >= 0) && (position + size <= data.Length);
    }

    /// <summary>
    /// Without a bitmap every column reports null, as does any index outside 0..m_columnCount - 1;
    /// otherwise a set bit means null.
    /// </summary>
    internal bool IsNullColumn(int index)
    {
        if ((m_nullBitmap == null))
        { // This situation arises in really stupid log extracts
            return true;
        }

        if ((index >= m_columnCount) || (index < 0))
        {
            return true; // just deleted a computed column?!
        }
        if ((m_nullBitmap[index / 8] & (1 << (index % 8))) == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only a full row has a stored position; a fragment returns -1.
    /// </summary>
    internal short ColumnCountOffset()
    {
        if (m_rowDataOffset == 0)
        {
            return this.m_columnCountOffset;
        }
        return -1;
    }

    /// <summary>
    /// Convert SQL data to CLR via interface
    /// </summary>
    internal unsafe ColumnValue this[int index]
    {
        get
        {
            if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
            {
                return null;
            }

            SqlColumnInfo column = m_schema.GetColumn(index);

            // An attached overflow block answers every column by zero-based column id, ahead of
            // the null and byte checks below.
            if (m_overflow != null)
            {
                return this.m_overflow.GetColumnValue(column.ColumnId() - 1);
            }

            // The two null results differ only in their last flag: a missing bitmap versus a
            // column the bitmap marks null.
            if ((m_nullBitmap == null))
            {
                return new ColumnValue(null, false, false, true);
            }

            if (IsNullColumn(index))
            {
                return new ColumnValue(null, false, false, false);
            }

            object value;

            if (column.IsFixedLength())
            {
                // A fixed column starting before the fragment gets the flags used for other
                // unreadable data, and one running past its end gets its own combination. Example:
                // offset 20, length 4, rowDataOffset 16 and 8 bytes of data: 24 <= 24, so the
                // value is read at fragment byte 4.
                if (column.Offset() >= m_rowDataOffset)
                {
                    if (column.Offset() + column.Length() > m_data.Length + m_rowDataOffset)
                    {
                        return new ColumnValue(null, true, false, false);
                    }
                    else
                    {
                        value = m_engine.DataTypeHelper().ReadFixedValue(m_data, (short)(column.Offset() - m_rowDataOffset), column);
                        return new ColumnValue(value, false, this.IsOutsideChange(column), false);
                    }
                }
                else
                {
                    LogEngine.LogDebug(string.Format("SMRP - fixed column data I do not have {0}", index));
                    return new ColumnValue(null, false, true, true);
                }
            }
            else
            {
                LogEngine.LogDebug(string.Format("SMRP - variable column data, index = {0}", index));
                short ns, offset;

                fixed (byte* rowPtr = &m_data[0])
                {
                    // The offset table must start inside the fragment and end before m_data.Length
                    // - m_rowDataOffset; otherwise the column is reported unreadable.
                    if ((this.m_variableOffsetsStart >= m_rowDataOffset)
                        && ((short)(this.m_variableOffsetsStart + this.m_variableColumnCount * 2 + 2) < (m_data.Length - m_rowDataOffset)))
                    {
                        int offsetPos = this.m_variableOffsetsStart + ((-column.Offset()) * 2);
                        if (!InRange(m_data, offsetPos, 2) || ((column.Offset() != -1) && !InRange(m_data, offsetPos - 2, 2)))
                        {
                            return new ColumnValue(null, false, true, true);
                        }

                        // Offset entries hold row positions, so ends are shifted by
                        // m_rowDataOffset, while the first column's start is computed in fragment
                        // terms: with start 7 and two variable columns it is 7 + 2 * 2 + 2 = 13.
                        if (column.Offset() == -1)
                        {
                            ns = (short)(this.m_variableOffsetsStart + this.m_variableColumnCount * 2 + 2);// this is 4 bytes before the metadata entry
                            offset = ((short*)(rowPtr + this.m_variableOffsetsStart))[-column.Offset()];
                            offset = (short)(offset - m_rowDataOffset);
                            LogEngine.LogDebug(string.Format("SMRP - vardata in: {0} - {1}", ns, offset));
                        }
                        else
                        {
                            ns = ((short*)(rowPtr + this.m_variableOffsetsStart))[-column.Offset() - 1];
                            // A zero start entry while the record has a changed range is reported
                            // unreadable rather than read from position 0.
                            if ((ns == 0) && (this.m_logModOldSize != 0))
                            {
                                LogEngine.LogDebug(string.Format("SMRP - Special case, double check!"));
                                return new ColumnValue(null, false, true, true);
                            }

                            ns = (short)(ns - m_rowDataOffset);
                            LogEngine.LogDebug(string.Format("SMRP - Looking for offsets at: {0}", this.m_variableOffsetsStart + ((-column.Offset() - 1) * 2)));
                            offset = ((short*)(rowPtr + this.m_variableOffsetsStart))[-column.Offset()];

                            offset = (short)(offset - m_rowDataOffset);
                            // The column just past the stored entries gets a zero-length value
                            // (end equals start); columns further out get 0 to 0.
                            if (column.Offset() == (-this.m_variableColumnCount - 1))
                            {
                                offset = ns;
                            }
                            else if (column.Offset() < (-this.m_variableColumnCount - 1))
                            {
                                ns = 0; offset = 0;
                            }
                        }

                        if ((ns & 0x8000) != 0)
                        {
                            ns = (short)(ns & (~0x8000));
                        }

                        // A top-bit end sends the span to ReadBlobValue only when it is 16 bytes
                        // or at least 24; other spans are reported unreadable.
                        if ((offset & 0x8000) != 0)
                        {
                            offset = (short)(offset & (~0x8000));
                            int metaLength = offset - ns;
                            if ((metaLength == 16) || (metaLength >= 24))
                            {
                                return new ColumnValue(m_engine.DataTypeHelper().ReadBlobValue(m_data, ns, (short)(offset - ns), column, m_engine, m_lsn), false, false, false);
                            }
                            else
                            {
                                // do not go forwards in memory
                                return new ColumnValue(null, false, true, true);
                            }
                        }

                        // Negative, reversed or out-of-array spans get their own flag combination
                        // instead of being read.
                        if ((ns < 0) || (offset < ns) || (offset > m_data.Length))
                        {
                            LogEngine.LogDebug(string.Format("SMRP - weird indices {0} - {1} from 0 - {2}", ns, offset, m_data.Length));
                            return new ColumnValue(null, true, false, true);
                        }

                        return new ColumnValue(
                            m_engine.DataTypeHelper().ReadVarLengthValue(m_data, ns, (short)(offset - ns), column), false, this.IsOutsideChange(ns, offset), false);
                    }
                    else
                    {
                        return new ColumnValue(null, false, true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the column's row bytes do not overlap [m_oldRowDataOffset, m_oldRowDataOffset +
    /// m_logModOldSize). Example: old offset 10 and size 4: a 2-byte column at 14 is outside, one
    /// at 12 is not.
    /// </summary>
    private bool IsOutsideChange(SqlColumnInfo column)
    {
        return (column.Offset() + column.Length() <= m_oldRowDataOffset) || (column.Offset() >= m_logModOldSize + m_oldRowDataOffset); // in rowdata but not overlapping changed bit
        // in the big ideal world we can just assert this instead because
        // we should not be handing out fields from rowdata that have NOT
        // been modified
        // but that is not true because MSSQL can decide to change almost anything
    }

    /// <summary>
    /// Same test for a variable span in fragment positions, turned back into row positions by
    /// adding m_rowDataOffset.
    /// </summary>
    private bool IsOutsideChange(short start, short end)
    {
        return end + m_rowDataOffset <= m_oldRowDataOffset || start + m_rowDataOffset >= m_logModOldSize + m_oldRowDataOffset;
    }

    internal OverflowBlock OverflowSource()
    {
        return m_overflow;
    }

    /// <summary>
    /// A non-null block makes the indexer read every column from it.
    /// </summary>
    internal void OverflowSource(OverflowBlock value)
    {
        this.m_overflow = value;
    }

    internal string GetColumnName(int index)
    {
        if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
        {
            return null;
        }

        return m_schema.GetColumn(index).ColumnName;
    }

    internal SqlDataTypeExtract.BaseSqlDataTypes GetColumnSqlType(int index)
    {
        if ((m_schema == null) || (m_engine.DataTypeHelper() == null))
        {
            return SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN; // no data definitions
        }
        return m_engine.DataTypeHelper().GetBaseDataType(m_schema.GetColumn(index));
    }

    internal int SchemaColumnCount()
    {
        if (m_schema == null)
        {
            return 0; // no data definitions
        }
        return m_schema.ColumnCount();
    }

    internal SqlDataTypeHelper DataTypeHelper()
    {
        return m_engine.DataTypeHelper();
    }
}
