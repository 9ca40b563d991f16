using System;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

/// <summary>
/// Represents a single MODIFY_COLUMNS log entry.
/// </summary>
internal class ModColLogEntry : LogEntry
{
    #region Fields

    int objectId;
    int partitionId;

    SqlTableSchemaInfo schema;
    LogEngine engine;
    RecordHeader recordHeader;
    byte[] entryData;

    short fieldCount = 0;
    int patchPairCount;

    int instructionOffset;
    int lengthsOffset;
    int dataOffset;
    short[] blockOffsets;

    ModifyRow[] rows;
    OverflowBlock overflow;

    #endregion

    #region Construction
    /// <summary>
    /// Initializes a new log entry.
    /// </summary>
    /// <param name="logEntryHeader"></param>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    internal ModColLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset)
        : base(ref logEntryHeader, data, offset)
    {
        objectId = ReadObjectId(data, offset);
        partitionId = ReadPartitionId(data, offset);
    }

    /// <summary>
    /// Constructs a <see cref="ModColLogEntry" /> log entry.
    /// </summary>
    /// <param name="logEntryHeader">The header information for the log entry to create.</param>
    /// <param name="data">The raw data from the trn file that represents this log entry.</param>
    /// <param name="offset">The starting position of the log entry in the byte array.</param>
    /// <param name="schema">Information about what table this log entry applies to.</param>
    /// <param name="engine">The engine that created this log entry.</param>
    internal unsafe ModColLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset, SqlTableSchemaInfo schema, LogEngine engine)
        : this(ref logEntryHeader, data, offset)
    {
        this.schema = schema;
        this.engine = engine;

        fixed (byte* pData = &data[0])
        {
            fieldCount = ReadFieldCount(data, offset);
            this.entryData = data;

            CheckRange(data, offset + 48, sizeof(RecordHeader));
            this.recordHeader = *(RecordHeader*)(pData + offset + 48);

            this.patchPairCount = (this.fieldCount - 3) / 2;

            CheckRange(data, offset + 54, 8);
            this.instructionOffset = 54 + this.fieldCount * 2;
            this.lengthsOffset = this.instructionOffset + *(short*)(pData + offset + 54);
            this.dataOffset = (this.lengthsOffset + *(short*)(pData + offset + 54 + 2) + *(short*)(pData + offset + 54 + 4) + 3) / 4 * 4;

            short relativeOffset = 0;
            this.blockOffsets = new short[fieldCount - 3];
            CheckRange(data, 54, (long)fieldCount * 2);
            {
                short len;
                for (int i = 3; i < fieldCount; i++)
                {
                    this.blockOffsets[i - 3] = (short)(dataOffset + relativeOffset);
                    len = ((short*)(pData + 54))[i];
                    len = (short)((len + 3) / 4 * 4);
                    relativeOffset += len;
                }
            }
            if (*(short*)(pData + offset + 58) != 0)
            {
                byte[] bits = new byte[*(short*)(pData + offset + 58)];
                int hereOffset = instructionOffset + *(short*)(pData + offset + 52 + 2) + *(short*)(pData + offset + 52 + 4);
                Array.Copy(data, (hereOffset + 3) / 4 * 4, bits, 0, bits.Length);
                overflow = new OverflowBlock(bits, this.engine, this.schema);
            }
        }
    }

    /// <summary>
    /// Constructs a <see cref="ModColLogEntry" /> log entry.
    /// </summary>
    /// <param name="logEntryHeader">The header information for the log entry to create.</param>
    /// <param name="data">The raw data from the trn file that represents this log entry.</param>
    /// <param name="offset">The starting position of the log entry in the byte array.</param>
    /// <param name="schema">Information about what table this log entry applies to.</param>
    /// <param name="engine">The engine that created this log entry.</param>
    /// <param name="lsn">The LSN for this log entry.</param>
    /// <param name="rawRowData">Raw (pre-existing) row data for this log entry.</param>
    internal ModColLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset, SqlTableSchemaInfo schema, LogEngine engine, ref LogSequenceNumber lsn, byte[] rawRowData)
        : this(ref logEntryHeader, data, offset, schema, engine)
    {
        // Create a new ModifyRow to represent this set of patched rows.
        this.rows = new ModifyRow[2];
        byte[] tempBlock1 = new byte[rawRowData.Length];
        Array.Copy(rawRowData, tempBlock1, rawRowData.Length);
        this.rows[0] = new ModifyRow(tempBlock1, 0, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, lsn);
        try
        {
            rawRowData = ApplyForwardVarData(rawRowData, data, offset);
            this.rows[1] = new ModifyRow(rawRowData, 0, recordHeader.Offset, recordHeader.Length, this.engine, this.schema, lsn);
        }
        catch (ArgumentException e)
        {
            rawRowData = null;
            this.rows = null;

            throw new EngineException("Cannot create this ModCol record from full information.", e);
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the schema for this entry.
    /// </summary>
    internal SqlTableSchemaInfo Schema
    {
        get { return schema; }
    }

    /// <summary>
    /// Gets the LogEngine associated with this entry.
    /// </summary>
    internal LogEngine Engine
    {
        get { return engine; }
    }

    /// <summary>
    /// Gets or sets the object ID of this record.
    /// </summary>
    internal int ObjectId
    {
        get { return this.objectId; }
        set { this.objectId = value; }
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
    /// Always retrieves 2 times the column count.
    /// </summary>
    internal int GetColumnByteSize()
    {
        return schema.ColumnCount * 2;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Retrieves the column value at the specified offset.
    /// </summary>
    internal unsafe ColumnValue this[int offset]
    {
        get
        {
            // We should always go by the column offset, not the byte offset
            fixed (byte* pData = &entryData[0])
            {
                CheckRange(entryData, this.instructionOffset, (long)this.patchPairCount * 4);
                CheckRange(entryData, this.lengthsOffset, (long)this.patchPairCount * 2);
                SqlColumnInfo info = schema[offset / 2];
                if (this.rows != null)
                {
                    ColumnValue datum = rows[offset % 2].GetColumnValue(offset / 2);

                    // Check to see if this column is included in the patchblocks for this
                    // rowversion. If so, go ahead and flag it. 

                    // First, calculate the offset into the patchblock structure this offset represents:
                    for (int i = 0; i < patchPairCount; i++)
                    {
                        // Find out if this column lies within this patch block
                        short boffset = ((short*)((int*)(pData + this.instructionOffset) + i))[offset % 2];
                        short blength = ((short*)(pData + this.lengthsOffset))[i];
                        if (info.Offset >= boffset && info.Offset < boffset + blength)
                        {
                            return new ColumnValue(datum.Value, false, false, false);
                        }
                    }
                    // if this is an old style, partial update, this column
                    // will also be marked as complete
                    return new ColumnValue(datum.Value, false, true, false);
                }
                if (info.IsFixedLength)
                {
                    int address = info.Offset;
                    for (int i = 0; i < patchPairCount; i++)
                    {
                        short hereOffset = ((short*)((int*)(pData + this.instructionOffset) + i))[offset % 2];
                        short hereLength = ((short*)(pData + this.lengthsOffset))[i];
                        if (address >= hereOffset && address < hereOffset + hereLength)
                        {
                            LogEngine.WriteDebug("----- offset " + i + " is " + address + " ??? " + hereOffset + "-" + (hereOffset + hereLength) + " index=" + offset);
                            // This block is in the patch array,
                            // *or* part of it is and the other half is on another page.
                            if (hereOffset + hereLength < address + info.Length)
                            {
                                return new ColumnValue(null, true, false, true);
                            }
                            else
                            {
                                object thedata = this.engine.DataTypeHelper.ReadFixedValue(entryData, (short)(info.Offset - hereOffset + this.blockOffsets[i * 2 + offset % 2]), info);
                                return new ColumnValue(thedata, false, false, false);
                            }
                        }
                    }
                    if (overflow != null)
                    {
                        return overflow.GetColumnValue(info.ColumnId - 1);
                    }
                    return new ColumnValue(null, false, true, true);
                }
                else
                {
                    if (overflow != null)
                    {
                        ColumnValue theDatum = overflow.GetColumnValue(info.ColumnId - 1);
                        if (theDatum != null && !theDatum.IsUnavailable)
                        {
                            return theDatum;
                        }
                        else
                        {
                            return new ColumnValue(null, false, false, true);
                        }
                    }
                    return new ColumnValue(null, false, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Retrieves raw row data for the table referenced by this log entry at a particular row ordinal.
    /// </summary>
    internal ModifyRow GetRow(int row)
    {
        if (rows != null && row >= 0 && row < rows.Length)
        {
            return rows[row];
        }

        return null;
    }

    /// <summary>
    /// Retrieves the column name of the column at the specified ordinal.  
    /// </summary>
    internal string GetColumnName(int offset)
    {
        if (schema == null || engine == null)
        {
            return null;
        }

        return schema[offset].ColumnName;
    }

    /// <summary>
    /// Retrieves the column type of the column at the specified ordinal.  
    /// Unknown if there is not enough information for the provided ordinal.
    /// </summary>
    internal SqlDataTypeExtract.BaseSqlDataTypes GetColumnDataType(int offset)
    {
        if (schema == null || engine == null)
        {
            return SqlDataTypeExtract.BaseSqlDataTypes.SQL_UNKNOWN;
        }

        return engine.DataTypeHelper.GetBaseDataType(schema[offset]);
    }

    /// <summary>
    /// Constructs a potentially new byte array that contains patched data
    /// from the ModCol entry.
    /// </summary>
    /// <param name="originalData">The existing data to be patched.</param>
    /// <param name="mDataOneRow">The raw log entry data that holds the patch.</param>
    /// <param name="mOffset">The position within the ModCol log entry to which the patch applies.</param>
    /// <returns>A potentially new byte array - if any patching was done.</returns>
    internal static unsafe byte[] ApplyForwardVarData(byte[] originalData, byte[] mDataOneRow, ushort mOffset)
    {
        short numPatchBlocks = ReadFieldCount(mDataOneRow, mOffset);
        byte[] rv = originalData;
        fixed (byte* pData = &mDataOneRow[0])
        {
            // Setup a bunch of offsets that we're going to use later.
            CheckRange(mDataOneRow, mOffset + 54, 6);

            short boffset = (short)(54 + numPatchBlocks * 2); // byte offset of start of 2-byte patch instructions
            int hereOffset = boffset + *(short*)(pData + mOffset + 54); // byte offset (hereOffset) of start of patch data

            // byte offset (originalOffset) of start of patch instructions
            int originalOffset = boffset + *(short*)(pData + mOffset + 52 + 2) + *(short*)(pData + mOffset + 52 + 4) + *(short*)(pData + mOffset + 52 + 6);

            originalOffset = (originalOffset + 3) / 4 * 4;

            short runningTotal = 0;
            short compLength = 0;
            for (int i = 3; i < numPatchBlocks; i++)
            {
                // Setup our new source offsets using the variables declared above:
                compLength = (short)(originalOffset + runningTotal);

                CheckRange(mDataOneRow, 54 + i * 2, 2);
                short checkLength = ((short*)(pData + 54))[i];
                short blockLength = checkLength;
                checkLength = (short)((checkLength + 3) / 4 * 4);
                runningTotal += checkLength;

                if (i % 2 == 0)
                {
                    CheckRange(mDataOneRow, boffset + (i - 3) * 2, 2);
                    CheckRange(mDataOneRow, hereOffset + (i - 3) / 2 * 2, 2);
                    short destOffset = ((short*)(pData + boffset))[i - 3];
                    short preLength = ((short*)(pData + hereOffset))[(i - 3) / 2];

                    if (blockLength == preLength)
                    {
                        // We don't need to do any fancy expansion/compression logic
                        // if the length of the data is exactly the same
                        Array.Copy(mDataOneRow, compLength, rv, destOffset, blockLength);
                    }
                    else
                    {
                        // If not, we need to adjust the array.
                        int newLength = rv.Length + blockLength - preLength;
                        if (newLength > 0)
                        {
                            byte[] oldData = rv;
                            rv = new byte[newLength];

                            // Copy the original array from zero until the destOffset of the current patchblock.
                            Array.Copy(oldData, 0, rv, 0, destOffset);

                            // Copy the rest of the original array, 
                            // from [destination offset + prelength] to old array length
                            // into the new array starting at [destination offset + blocklength]
                            Array.Copy(oldData, destOffset + preLength, rv, destOffset + blockLength, newLength - destOffset - blockLength);

                            // Copy the patchblock data
                            Array.Copy(mDataOneRow, compLength, rv, destOffset, blockLength);
                        }
                    }
                }
            }
        }
        return rv;
    }

    /// <summary>
    /// Constructs a potentially new byte array that contains patched data
    /// from the ModCol entry.
    /// </summary>
    /// <param name="originalData">The existing data to be patched.</param>
    /// <param name="mDataOneRow">The raw log entry data that holds the patch.</param>
    /// <param name="mOffset">The position within the ModCol log entry to which the patch applies.</param>
    /// <returns>A potentially new byte array - if any patching was done.</returns>
    internal static unsafe byte[] ApplyReverseVarData(byte[] originalData, byte[] mDataOneRow, ushort mOffset)
    {
        short numPatchBlocks = ReadFieldCount(mDataOneRow, mOffset);
        byte[] rv = originalData;
        fixed (byte* pData = &mDataOneRow[0])
        {
            // Setup a bunch of offsets that we're going to use later.
            CheckRange(mDataOneRow, mOffset + 54, 6);

            short boffset = (short)(54 + numPatchBlocks * 2); // byte offset of start of 2-byte patch instructions
            int hereOffset = boffset + *(short*)(pData + mOffset + 54); // byte offset (hereOffset) of start of patch data

            // byte offset (originalOffset) of start of patch instructions
            int originalOffset = boffset + *(short*)(pData + mOffset + 52 + 2) + *(short*)(pData + mOffset + 52 + 4) + *(short*)(pData + mOffset + 52 + 6);

            originalOffset = (originalOffset + 3) / 4 * 4;

            short runningTotal = 0;
            short compLength = 0;
            for (int i = 3; i < numPatchBlocks; i++)
            {
                // Setup our new source offsets using the variables declared above:
                compLength = (short)(originalOffset + runningTotal);

                CheckRange(mDataOneRow, 54 + i * 2, 2);
                short checkLength = ((short*)(pData + 54))[i];
                short blockLength = checkLength;
                checkLength = (short)((checkLength + 3) / 4 * 4);
                runningTotal += checkLength;

                if (i % 2 == 1)
                {
                    // Destination offsets for odd offsets
                    CheckRange(mDataOneRow, boffset + (i - 3) * 2, 2);
                    CheckRange(mDataOneRow, hereOffset + (i - 3) / 2 * 2, 2);
                    short destOffset = ((short*)(pData + boffset))[i - 3];
                    short preLength = ((short*)(pData + hereOffset))[(i - 3) / 2];

                    if (blockLength == preLength)
                    {
                        // We don't need to do any fancy expansion/compression logic
                        // if the length of the data is exactly the same
                        Array.Copy(mDataOneRow, compLength, rv, destOffset, blockLength);
                    }
                    else
                    {
                        // If not, we need to adjust the array.
                        int newLength = rv.Length - blockLength + preLength;
                        if (newLength > 0)
                        {
                            byte[] oldData = rv;
                            rv = new byte[newLength];

                            // Copy the original array from zero until the destOffset of the current patchblock.
                            Array.Copy(oldData, 0, rv, 0, destOffset);

                            // Copy the rest of the original array, 
                            // from [destination offset + blocklength] to old array length
                            // into the new array starting at [destination offset + compressedlen]
                            Array.Copy(oldData, destOffset + blockLength, rv, destOffset + preLength, newLength - destOffset - preLength);

                            // Copy the patchblock data
                            Array.Copy(mDataOneRow, compLength, rv, destOffset, preLength);
                        }
                    }
                }
            }
        }
        return rv;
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

    internal static unsafe byte[] ReadOverflowBytes(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 52, 8);
        fixed (byte* pData = &data[0])
        {
            short blocks = *(short*)(pData + offset + 58);
            if (blocks == 0) return null;

            short numPatchBlocks = ((short*)(pData + offset + 52))[0];
            short boffset = (short)(54 + numPatchBlocks * 2); // byte offset of start of 2-byte patch instructions
            int hereOffset = boffset + *(short*)(pData + offset + 52 + 2) + *(short*)(pData + offset + 52 + 4); // byte offset (hereOffset) of start of patch data

            byte[] rv = new byte[blocks];
            Array.Copy(data, (hereOffset + 3) / 4 * 4, rv, 0, rv.Length);

            return rv;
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

    internal static unsafe int ReadPartitionId(byte[] data, ushort offset)
    {
        CheckRange(data, offset + 46, sizeof(int));
        fixed (byte* pData = &data[0])
        {
            return *(int*)(pData + offset + 46);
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

    private static void CheckRange(byte[] data, long start, long length)
    {
        if (start < 0 || length < 0 || start + length > data.Length)
        {
            throw new ArgumentOutOfRangeException("data", "Log entry data is shorter than the offsets it describes.");
        }
    }

    internal static readonly LockToken Lock = new LockToken();

    #endregion
    internal class LockToken
    {
        public LockToken()
        {
        }
    }
}
