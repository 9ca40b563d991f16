/*
 * Parses a log record that carries an ordinal as a 2-byte value at 24 and a timestamp at 40, which
 * SqlDateTimeHelper.FromLogData converts. ReadOrdinal and ReadTimestamp read the same offsets
 * without constructing an entry. The setters replace only the parsed copies, not the bytes.
 */
using System;
using System.Data.SqlTypes;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

internal class TimestampedLogEntry : LogEntry
{
	private short ordinal;
	private SqlDateTime timestamp;

	public unsafe TimestampedLogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset) : base(ref logEntryHeader, data, offset)
	{
		fixed (byte* ptr = &data[0])
		{
			ordinal = BitConverter.ToInt16(data, offset + 24);
			timestamp = SqlDateTimeHelper.FromLogData(data, (ushort)(offset + 40));
		}
	}

	public short GetOrdinal()
	{
		return ordinal;
	}

	public void SetOrdinal(short value)
	{
		ordinal = value;
	}

	public SqlDateTime GetTimestamp()
	{
		return timestamp;
	}

	public void SetTimestamp(SqlDateTime value)
	{
		timestamp = value;
	}

	internal static unsafe short ReadOrdinal(byte[] data, ushort offset)
	{
		fixed (byte* ptr = &data[0])
		{
			short result = BitConverter.ToInt16(data, offset + 24);
			return result;
		}
	}

	internal static SqlDateTime ReadTimestamp(byte[] data, ushort offset)
	{
		return SqlDateTimeHelper.FromLogData(data, (ushort)(offset + 40));
	}
}
