/*
 * Parses a log record that carries row images for an object and index, with the same layout as the
 * multi-row delete record: object id at 32, index id at 46, row count at 52, 2-byte row lengths
 * from 54 and 4-byte aligned row data after them. The short constructor takes only the ids. The
 * long one also builds a SingleInsDelRow for each row from the given schema, engine and LSN.
 */
using System;
using System.Reflection;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

[DefaultMember("Item")]
internal class RowDataLogEntry : LogEntry
{
	private int objectId;
	private int indexId;
	private short rowDataCount = 0;
	private SqlTableSchemaInfo schema;
	private LogEngine engine;
	private SingleInsDelRow[] rows;
	private LogSequenceNumber lsn;

	internal RowDataLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset) : base(ref logEntryHeader, data, offset)
	{
		objectId = ReadObjectId(data, offset);
		indexId = ReadIndexId(data, offset);
	}

	internal unsafe RowDataLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset, SqlTableSchemaInfo schema, LogEngine engine, LogSequenceNumber lsn) : this(ref logEntryHeader, data, offset)
	{
		this.schema = schema;
		this.engine = engine;
		this.lsn = lsn;
		rowDataCount = ReadRowDataCount(data, offset);
		rows = new SingleInsDelRow[rowDataCount];
		ushort dataOffset = offset;
		// ReadRowId throws ArgumentOutOfRangeException when the record is too short to hold a
		// RowId at 24, so this debug line alone can make construction fail.
		LogEngine.WriteDebug(string.Format("LEIR - Number of data records = {0}; RowID={1}", rowDataCount, ReadRowId(data, offset)));
		fixed (byte* ptr = &data[0])
		{
			for (int i = 0; i < rowDataCount; i++)
			{
				// With one row of 21 bytes, the table ends at 56, which is already aligned. The
				// row is copied from offset + 56 and dataOffset grows by 24.
				ushort rowLength = BitConverter.ToUInt16(data, 54 + offset + i * 2);
				byte[] rowData = new byte[rowLength];
				Array.Copy(data, (54 + rowDataCount * 2 + 3) / 4 * 4 + dataOffset, rowData, 0, rowData.Length);
				rows[i] = new SingleInsDelRow(rowData, this.engine, this.schema, this.lsn);
				dataOffset += (ushort)((rowLength + 3) / 4 * 4);
			}
		}
	}

	internal SqlTableSchemaInfo GetSchema()
	{
		return schema;
	}

	internal int GetObjectId()
	{
		return objectId;
	}

	internal void SetObjectId(int value)
	{
		objectId = value;
	}

	internal int GetIndexId()
	{
		return indexId;
	}

	internal void SetIndexId(int value)
	{
		indexId = value;
	}

	internal int GetRowDataCount()
	{
		return rowDataCount;
	}

	internal SingleInsDelRow GetRecord(int index)
	{
		return rows[index];
	}

	internal static unsafe RowId ReadRowId(byte[] data, ushort offset)
	{
		if (offset + 24 + sizeof(RowId) > data.Length)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
		fixed (byte* ptr = &data[0])
		{
			RowId result = *(RowId*)(ptr + offset + 24);
			return result;
		}
	}

	internal static unsafe int ReadObjectId(byte[] data, ushort offset)
	{
		fixed (byte* ptr = &data[0])
		{
			int result = BitConverter.ToInt32(data, offset + 32);
			return result;
		}
	}

	internal static unsafe short ReadIndexId(byte[] data, ushort offset)
	{
		// The index id is stored as 2 bytes and the constructor widens it into the int field.
		fixed (byte* ptr = &data[0])
		{
			short result = BitConverter.ToInt16(data, offset + 46);
			return result;
		}
	}

	internal static unsafe short ReadRowDataCount(byte[] data, ushort offset)
	{
		fixed (byte* ptr = &data[0])
		{
			short result = BitConverter.ToInt16(data, offset + 52);
			return result;
		}
	}
}
