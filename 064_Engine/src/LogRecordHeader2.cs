/*
 * Maps the fixed part of a raw log record header: two leading bytes, the length at 2, the previous
 * LSN at 4, operation and context bytes at 14 and 15, the transaction id at 16 and flags at 22.
 * The static Read methods fetch the same fields straight from a byte array at a record's start
 * offset, so a caller can inspect a record without overlaying the struct. BitConverter reads in
 * the machine's byte order.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

[StructLayout(LayoutKind.Explicit)]
internal struct LogRecordHeader2
{
	[FieldOffset(0)]
	private ushort leadingBytes;

	[FieldOffset(2)]
	private ushort length;

	[FieldOffset(4)]
	private LogSequenceNumber prevLsn;

	[FieldOffset(14)]
	private byte operation;

	[FieldOffset(15)]
	private byte context;

	[FieldOffset(16)]
	private TransactionID transaction;

	[FieldOffset(22)]
	private ushort flags;

	internal ushort GetLength()
	{
		return length;
	}

	internal LogEntry.LogOperation GetOperation()
	{
		return (LogEntry.LogOperation)operation;
	}

	internal static unsafe ushort ReadLength(byte[] data, ushort offset)
	{
		fixed (byte* ptr = &data[0])
		{
			// For a record starting at offset 100 this reads bytes 102 and 103, the same bytes as
			// the length field.
			ushort result = BitConverter.ToUInt16(data, offset + 2);
			return result;
		}
	}

	internal static LogSequenceNumber ReadPrevLsn(byte[] data, ushort offset)
	{
		return new LogSequenceNumber(ref data, (ushort)(offset + 4));
	}

	internal static byte ReadOperation(byte[] data, ushort offset)
	{
		return data[offset + 14];
	}

	internal static ushort ReadContext(byte[] data, ushort offset)
	{
		return data[offset + 15];
	}

	internal static TransactionID ReadTransactionId(byte[] data, ushort offset)
	{
		data[0].GetHashCode();
		return new TransactionID(data, (ushort)(offset + 16));
	}

	internal static unsafe ushort ReadFlags(byte[] data, ushort offset)
	{
		fixed (byte* ptr = &data[0])
		{
			ushort result = BitConverter.ToUInt16(data, offset + 22);
			return result;
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("Log record header [\n");
		// The leading bytes are expected to be zero, so any other value is called out in the dump.
		if (leadingBytes != 0)
		{
			stringBuilder.AppendFormat("  !!!Strange!!! first two bytes = {0}\n", leadingBytes);
		}
		stringBuilder.AppendFormat("  Length       = {0}\n", GetLength());
		stringBuilder.AppendFormat("  PrevLSN      = {0}\n", prevLsn);
		stringBuilder.AppendFormat("  Context      = {0:X2}\n", context);
		stringBuilder.AppendFormat("  Transaction  = {0}\n", transaction);
		stringBuilder.AppendFormat("  Flags        = {0:X4}\n", flags);
		stringBuilder.Append("] \n");
		return stringBuilder.ToString();
	}
}
