/*
 * Turns a raw modify-row log entry into a pair of row images and, when present, an overflow block.
 * The first constructor only reads the header ints; the schema-aware constructors call it, then
 * either slice row blocks out of the entry or patch a caller-supplied full row. The layout used
 * throughout puts a field count at entry offset 52 and one short length per block from offset 54.
 * Block data starts at byte 60, with each block padded to a multiple of 4. The static helpers read
 * these header fields and apply the patch forward or backward, and every unsafe read is preceded
 * by CheckRange.
 */
using System;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

/// <summary>
/// Represents a single ModifyRow log entry.
/// </summary>
internal class ModRowLogEntry : LogEntry
{
    #region Fields
    /// <summary>
    /// Filled from the int at entry offset 32, via ReadObjectId.
    /// </summary>
    int partitionId;
    /// <summary>
    /// Short read at entry offset 46; ReplaceRowDataForward and ReplaceRowDataBackward compare this
    /// value with 0xFF.
    /// </summary>
    int rowFlags;

    SqlTableSchemaInfo schema;
    LogEngine engine;
    RecordHeader recordHeader;

    /// <summary>
    /// Index 0 holds the row before the change and index 1 the row after it; only these two slots
    /// are ever filled.
    /// </summary>
    ModifyRow[] rows;
    /// <summary>
    /// Number of length slots read at entry offset 52. It is also the number of data blocks that
    /// follow byte 60.
    /// </summary>
    short fieldCount = 0;
    short[] rowLengths;

    /// <summary>
    /// Only assigned by the full-information constructor; the other constructor passes the default
    /// value to its ModifyRow objects.
    /// </summary>
    LogSequenceNumber lsn;
    bool hasFullInformation;
    /// <summary>
    /// Left null unless the entry carries a trailing overflow block.
    /// </summary>
    OverflowBlock overflow;
    #endregion

    #region Construction
    /// <summary>
    /// Initializes a new log entry.
    /// </summary>
    /// <param name="logEntryHeader"></param>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    internal ModRowLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset)
        : base(ref logEntryHeader, data, offset)
    {
        // Reads the int at offset 32 and stores it as the partition ID.
        partitionId = ReadObjectId(data, offset);
        rowFlags = ReadRowFlags(data, offset);
    }

    /// <summary>
    /// Constructs a <see cref="ModRowLogEntry"/> log entry.
    /// </summary>
    /// <param name="logEntryHeader">The header information for the log entry to create.</param>
    /// <param name="data">The raw data from the trn file that represents this log entry.</param>
    /// <param name="offset">The starting position of the log entry in the byte array.</param>
    /// <param name="schema">Information about what table this log entry applies to.</param>
    /// <param name="engine">The engine that created this log entry.</param>
    internal unsafe ModRowLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset, SqlTableSchemaInfo schema, LogEngine engine)
        : this(ref logEntryHeader, data, offset)
    {
        this.schema = schema;
        this.engine = engine;
        hasFullInformation = false;

        fieldCount = ReadFieldCount(data, offset);
        // The array is sized to at least 2 so rows[0] and rows[1] can be assigned even when the
        // field count is smaller.
        rows = new ModifyRow[Math.Max((int)fieldCount, 2)];
        rowLengths = new short[fieldCount];

        fixed (byte* pData = &data[0])
        {
            // Length slots are shorts starting at offset 54, one per field.
            CheckRange(data, offset + 54, (long)fieldCount * 2);
            for (int i = 0; i < fieldCount; i++)
            {
                rowLengths[i] = ((short*)(pData + offset + 54))[i];
            }
            CheckRange(data, offset + 48, sizeof(RecordHeader));
            recordHeader = *(RecordHeader*)(pData + offset + 48);
        }

        short rowOffset = 0;
        // When bit 0 of the flags is set, the entry carries only the new row image. The old row is
        // represented by an empty ModifyRow, and a second block, if any, is the overflow data.
        if ((LogRecordHeader2.ReadFlags(data, offset) & 1) == 1)
        {
            this.rows[0] = new ModifyRow(new byte[0], recordHeader.Offset, recordHeader.Offset, 0, this.engine, this.schema, this.lsn);
            byte[] rowByte = new byte[rowLengths[0]];
            Array.Copy(data, 60 + rowOffset, rowByte, 0, rowByte.Length);
            this.rows[1] = new ModifyRow(rowByte, recordHeader.Offset, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, this.lsn);
            // Advances past the first block with 4-byte padding; for example, a length of 5
            // advances rowOffset by 8.
            rowOffset += (short)((rowLengths[0] + 3) / 4 * 4);
            if (fieldCount == 2)
            {
                byte[] bits = new byte[rowLengths[1]];
                // The overflow block starts at the next 4-aligned position after the row data.
                Array.Copy(data, (60 + rowOffset + 3) / 4 * 4, bits, 0, bits.Length);
                overflow = new OverflowBlock(bits, this.engine, this.schema);

                rows[0].OverflowSource(overflow);
                rows[1].OverflowSource(overflow);
            }
        }
        else
        {
            // Both row images are stored back to back from byte 60. For example, with lengths {10,
            // 6, 4}, row 0 is at 60, row 1 at 72 and the overflow at 80.
            for (int i = 0; i < 2; i++)
            {
                byte[] rowByte = new byte[rowLengths[i]];
                Array.Copy(data, 60 + rowOffset, rowByte, 0, rowByte.Length);
                this.rows[i] = new ModifyRow(rowByte, recordHeader.Offset, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, this.lsn);
                rowOffset += (short)((rowLengths[i] + 3) / 4 * 4);
            }
            if (fieldCount == 3)
            {
                byte[] bits = new byte[rowLengths[2]];
                Array.Copy(data, (60 + rowOffset + 3) / 4 * 4, bits, 0, bits.Length);
                overflow = new OverflowBlock(bits, this.engine, this.schema);

                // Both row versions share the same overflow block.
                rows[0].OverflowSource(overflow);
                rows[1].OverflowSource(overflow);
            }
        }
    }

    /// <summary>
    /// Constructs a <see cref="ModRowLogEntry"/> log entry.
    /// </summary>
    /// <param name="logEntryHeader">The header information for the log entry to create.</param>
    /// <param name="data">The raw data from the trn file that represents this log entry.</param>
    /// <param name="offset">The starting position of the log entry in the byte array.</param>
    /// <param name="schema">Information about what table this log entry applies to.</param>
    /// <param name="engine">The engine that created this log entry.</param>
    /// <param name="lsn">The LSN for this log entry.</param>
    /// <param name="rawRowData">Raw (pre-existing) row data for this log entry.</param>
    internal unsafe ModRowLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset, SqlTableSchemaInfo schema, LogEngine engine, LogSequenceNumber lsn, byte[] rawRowData)
        : this(ref logEntryHeader, data, offset)
    {
        this.schema = schema;
        this.engine = engine;
        // Marks that rows[1] was produced by patching a complete existing row rather than sliced
        // from the entry.
        hasFullInformation = true;

        this.lsn = lsn;

        rows = new ModifyRow[2];
        fieldCount = ReadFieldCount(data, offset);
        fixed (byte* pData = &data[0])
        {
            CheckRange(data, offset + 48, sizeof(RecordHeader));
            recordHeader = *(RecordHeader*)(pData + offset + 48);

            // Create a new ModifyRow to represent this set of patched rows.
            byte[] tempBlock1 = new byte[rawRowData.Length];
            Array.Copy(rawRowData, tempBlock1, rawRowData.Length);
            this.rows[0] = new ModifyRow(tempBlock1, 0, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, this.lsn);
            try
            {
                // The patch is read relative to the start of data, since entryOffset is passed as
                // 0.
                rawRowData = ReplaceRowDataForward(rawRowData, data, (ushort)0);
                this.rows[1] = new ModifyRow(rawRowData, 0, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, this.lsn);
            }
            catch (ArgumentException e)
            {
                rawRowData = null;
                this.rows = null;

                throw new EngineException("Cannot create this ModRow record from full information.", e);
            }
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// overflow is set only when the entry has an overflow block, so check Overflow for null before
    /// calling this.
    /// </summary>
    internal int GetOverflowRowCount()
    {
        return overflow.Count;
    }

    /// <summary>
    /// Gets the record header associated with this log entry.
    /// </summary>
    internal RecordHeader GetHeader()
    {
        return recordHeader;
    }

    /// <summary>
    /// Whether or not this ModRow entry was constructed with full information (as opposed to
    /// coming from a log record).
    /// </summary>
    internal bool HasFullInformation
    {
        get { return hasFullInformation; }
    }

    /// <summary>
    /// Returns -1 when the first row slot is empty.
    /// </summary>
    internal short FirstRowLength
    {
        get
        {
            if (rows != null && rows[0] != null)
            {
                return rows[0].RowLength;
            }
            else
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Gets the schema for this entry.
    /// </summary>
    internal SqlTableSchemaInfo Schema
    {
        get { return schema; }
    }

    /// <summary>
    /// Gets the data type helper of the LogEngine associated with this entry.
    /// </summary>
    internal SqlDataTypeHelper DataTypeHelper
    {
        get { return engine.DataTypeHelper; }
    }

    /// <summary>
    /// Gets or sets the partition ID of this record.
    /// </summary>
    internal int PartitionId
    {
        get { return this.partitionId; }
        set { this.partitionId = value; }
    }

    /// <summary>
    /// Gets or sets the row flags of this record.
    /// </summary>
    internal int RowFlags
    {
        get { return rowFlags; }
        set { this.rowFlags = value; }
    }

    /// <summary>
    /// This is the entry's field count from offset 52, not the number of columns in the schema.
    /// </summary>
    internal int ColumnCount
    {
        get { return fieldCount; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Retrieves the row with the specified ordinal. 
    /// </summary>
    internal ModifyRow this[int theRow]
    {
        // Throws for an index outside the array; slots past index 1 are null.
        get { return rows[theRow]; }
    }

    internal OverflowBlock Overflow
    {
        get { return overflow; }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Applies the entry's patch to a full row image and returns the new row. The old length is the
    /// short at offset 54 and the new length is at 56. The new bytes follow the old bytes at 60
    /// plus the 4-aligned old length, and are written at header.Offset.
    /// </summary>
    internal static unsafe byte[] ReplaceRowDataForward(byte[] originalData, byte[] entryData, ushort entryOffset)
    {
        if (originalData == null) return null;

        short oldLength, numPatchBlocks, blockstart;
        RecordHeader header;
        byte[] rv = originalData;

        CheckRange(entryData, entryOffset + 48, sizeof(RecordHeader));
        CheckRange(entryData, entryOffset + 54, 4);
        fixed (byte* pData = &entryData[0])
        {
            header = *(RecordHeader*)(pData + entryOffset + 48);
            oldLength = *(short*)(pData + entryOffset + 54);
            blockstart = (short)((oldLength + 3) / 4 * 4);
            blockstart += 60;
            numPatchBlocks = *(short*)(pData + entryOffset + 54 + 2);
        }

        // When the lengths differ, the row is rebuilt: the prefix before header.Offset is kept and
        // the tail is shifted. For example, with a 100-byte row, offset 20, old length 6 and new
        // length 10, the result is 104 bytes and the tail moves from 26 to 30.
        if (oldLength != numPatchBlocks)
        {
            rv = new byte[originalData.Length + numPatchBlocks - oldLength];
            Array.Copy(originalData, 0, rv, 0, header.Offset);
            Array.Copy(originalData, header.Offset + oldLength, rv, header.Offset + numPatchBlocks, originalData.Length - (header.Offset + oldLength));

            // For row flags 0xFF, bytes 2 and 3 are rewritten with the new total length in
            // little-endian order. This is only done when the patch starts at or after byte 2.
            if (ReadRowFlags(entryData, entryOffset) == 0xFF && header.Offset >= 2)
            {
                ushort dataLength = (ushort)rv.Length;
                rv[2] = (byte)(dataLength & 0x00FF);
                rv[3] = (byte)((dataLength & 0xFF00) >> 8);
            }
            Array.Copy(entryData, blockstart, rv, header.Offset, numPatchBlocks);
        }
        else
        {
            rv = new byte[originalData.Length];
            Array.Copy(originalData, 0, rv, 0, originalData.Length);
            // With equal lengths the patch overwrites a copy in place; if the copy is too short,
            // null is returned instead of throwing.
            if (rv.Length < header.Offset + numPatchBlocks)
            {
                LogEngine.WriteDebug("LEMR - ERROR!: raw row data is too short!");
                return null;
            }
            Array.Copy(entryData, blockstart, rv, header.Offset, numPatchBlocks);
        }

        return rv;
    }

    /// <summary>
    /// Undoes ReplaceRowDataForward. The region of new length at header.Offset is replaced by the
    /// old bytes, which are stored at entry byte 60.
    /// </summary>
    internal static unsafe byte[] ReplaceRowDataBackward(byte[] originalData, byte[] entryData, ushort entryOffset)
    {
        if (originalData == null) return null;

        short oldLength, numPatchBlocks, blockstart;
        RecordHeader header;
        byte[] rv = originalData;

        CheckRange(entryData, entryOffset + 48, sizeof(RecordHeader));
        CheckRange(entryData, entryOffset + 54, 4);
        fixed (byte* pData = &entryData[0])
        {
            header = *(RecordHeader*)(pData + entryOffset + 48);
            oldLength = *(short*)(pData + entryOffset + 54);
            blockstart = (short)((oldLength + 3) / 4 * 4);
            blockstart += 60;
            numPatchBlocks = *(short*)(pData + entryOffset + 54 + 2);
        }

        if (oldLength != numPatchBlocks)
        {
            // The result shrinks or grows by the old length minus the new length; the tail after
            // the new region moves to header.Offset plus the old length.
            rv = new byte[originalData.Length - numPatchBlocks + oldLength];
            Array.Copy(originalData, 0, rv, 0, header.Offset);
            Array.Copy(originalData, header.Offset + numPatchBlocks, rv, header.Offset + oldLength, originalData.Length - (header.Offset + numPatchBlocks));

            if (ReadRowFlags(entryData, entryOffset) == 0xFF && header.Offset >= 2)
            {
                ushort dataLength = (ushort)rv.Length;
                rv[2] = (byte)(dataLength & 0x00FF);
                rv[3] = (byte)((dataLength & 0xFF00) >> 8);
            }
        }
        else
        {
            rv = new byte[originalData.Length];
            Array.Copy(originalData, 0, rv, 0, originalData.Length);
        }
        // Runs on both paths. When lengths match there is no size check, so a short row makes
        // Array.Copy throw.
        Array.Copy(entryData, 60, rv, header.Offset, oldLength);

        return rv;
    }

    /// <summary>
    /// Returns null unless the entry has exactly three fields. The third length gives the payload
    /// size.
    /// </summary>
    internal static unsafe byte[] ReadRowPayload(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 22, sizeof(ushort));
        CheckRange(data, offset + 52, 8);
        fixed (byte* pData = &data[0])
        {
            short bits = *(short*)(pData + offset + 52);
            if (bits != 3) return null;

            short pblen = (short)((*(short*)(pData + offset + 54) + 3) / 4 * 4);
            // If bit 0 of the ushort at offset 22 is clear, a second padded block sits before the
            // payload. If it is set, only the first block does.
            if ((*(ushort*)(pData + offset + 22) & 1) != 1)
            {
                pblen += (short)((*(short*)(pData + 54 + offset + 2) + 3) / 4 * 4);
            }

            byte[] rv = new byte[*(short*)(pData + offset + 54 + 4)];
            Array.Copy(data, 60 + pblen, rv, 0, rv.Length);
            return rv;
        }
    }

    /// <summary>
    /// Returns where the second block starts: 60 plus the first length rounded up to 4. This is the
    /// same position ReplaceRowDataForward uses for the new bytes.
    /// </summary>
    internal static unsafe int GetRowDataOffset(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 54, sizeof(short));
        fixed (byte* pData = &data[0])
        {
            short padding = (short)((*(short*)(pData + offset + 54) + 3) / 4 * 4);
            return 60 + padding;
        }
    }
    #endregion

    #region Static methods
    internal static unsafe RowId ReadRowId(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 24, sizeof(RowId));
        fixed (byte* pData = &data[0])
        {
            return *(RowId*)(pData + offset + 24);
        }
    }

    internal static unsafe int ReadObjectId(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 32, sizeof(int));
        fixed (byte* pData = &data[0])
        {
            return *(int*)(pData + offset + 32);
        }
    }

    internal static unsafe short ReadRowFlags(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 46, sizeof(short));
        fixed (byte* pData = &data[0])
        {
            return *(short*)(pData + offset + 46);
        }
    }

    internal static unsafe RecordHeader ReadRecordInfo(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 48, sizeof(RecordHeader));
        fixed (byte* pData = &data[0])
        {
            return *(RecordHeader*)(pData + offset + 48);
        }
    }

    internal static unsafe short ReadFieldCount(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 52, sizeof(short));
        fixed (byte* pData = &data[0])
        {
            return *(short*)(pData + offset + 52);
        }
    }

    /// <summary>
    /// Computing in long keeps start plus length from overflowing int before the comparison.
    /// </summary>
    private static void CheckRange(byte[] data, long start, long length)
    {
        if (start < 0 || length < 0 || start + length > data.Length)
        {
            throw new ArgumentOutOfRangeException("data", "Log entry data is shorter than the offsets it describes.");
        }
    }
    #endregion
}
