/*
 * Holds a summary of one log record: its LSN, owning table, file id, file and sector offsets,
 * transaction details, a text, a sequence number, a RowId, a slot id and links to neighboring
 * extracts. One uint packs the operation in its low 8 bits and boolean flags from bit 8 upward.
 * Each flag is read by masking and changed by OR, or by AND with the complement. Extracts compare
 * against a DateTime by transaction timestamp, which LogEntryExtractList.Search relies on, and two
 * extracts are equal when their LSNs are equal. The nested comparers order extracts by table id,
 * user id or operation.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace ZalriLio.LogRescue.Engine
{
	// Each reference field has an 8-byte aligned slot of its own, so the type loads in a 64-bit process too.
	[StructLayout(LayoutKind.Explicit)]
	public partial class LogEntryExtract : IComparable
	{
		/// <summary>
		/// Several names share one value, so Insert, InsertRow and RowInserts are all 0. The
		/// members after Miscellaneous continue from 6, which makes CreateTable 7 and so on up to
		/// LockInfo at 11. For a shared value, Enum.ToString may return any of its names.
		/// </summary>
		public enum SimpleOperation
		{
			RowInserts,
			RowModify,
			RowDeletes,
			SchemaOperation,
			TableDrop,
			TableTruncate,
			Other,
			// The same operations under the names the scripting, search and results code use,
			// and the kinds only they name.
			Insert = RowInserts,
			InsertRow = RowInserts,
			Update = RowModify,
			UpdateRow = RowModify,
			Delete = RowDeletes,
			DeleteRow = RowDeletes,
			DropTable = TableDrop,
			TruncateTable = TableTruncate,
			Miscellaneous = Other,
			CreateTable,
			DropTableData,
			Data,
			LOB,
			LockInfo
		}

		[FieldOffset(0)]
		internal LogTransaction.TransactionDetails CoreInfo;

		[FieldOffset(8)]
		internal int TableIdValue;

		/// <summary>
		/// Bits 0-7 hold the operation, which GetOperation reads back; the higher bits hold the
		/// flags below.
		/// </summary>
		[FieldOffset(12)]
		private uint flags;

		[FieldOffset(16)]
		internal LogSequenceNumber RecordLsn;

		[FieldOffset(30)]
		internal short FileId;

		[FieldOffset(32)]
		internal long LsnOffset;

		[FieldOffset(40)]
		internal long SectorOffset;

		/// <summary>
		/// Previous and Next link extracts into a chain, and both start out null.
		/// </summary>
		[FieldOffset(48)]
		internal LogEntryExtract Previous;

		[FieldOffset(56)]
		internal LogEntryExtract Next;

		[FieldOffset(64)]
		private string text;

		[FieldOffset(72)]
		private short sequence;

		[FieldOffset(76)]
		private RowId rowId;

		[FieldOffset(84)]
		internal short SlotId;

		public LogSequenceNumber LSN
		{
			get
			{
				return RecordLsn;
			}
			set
			{
				RecordLsn = value;
			}
		}

		internal LogEntry.LogOperation GetOperation()
		{
			// Only the low byte is returned, so flag bits never leak into the operation value; for
			// flags 0x905 this yields 5.
			return (LogEntry.LogOperation)(flags & 0xFF);
		}

		public short UserID
		{
			get
			{
				return CoreInfo.userId;
			}
			set
			{
				CoreInfo.userId = value;
			}
		}

		internal short GetSequence()
		{
			return sequence;
		}

		internal void SetSequence(short value)
		{
			sequence = value;
		}

		public TransactionID TransactionID
		{
			get
			{
				return CoreInfo.Transaction;
			}
			set
			{
				CoreInfo.Transaction = value;
			}
		}

		public DateTime Time
		{
			get
			{
				return CoreInfo.timestamp;
			}
			set
			{
				CoreInfo.timestamp = value;
			}
		}

		public int TableID
		{
			get
			{
				return TableIdValue;
			}
			set
			{
				TableIdValue = value;
			}
		}

		internal short GetFileId()
		{
			return FileId;
		}

		internal void SetFileId(short value)
		{
			FileId = value;
		}

		internal long GetLsnOffset()
		{
			return LsnOffset;
		}

		internal void SetLsnOffset(long value)
		{
			LsnOffset = value;
		}

		internal long GetSectorOffset()
		{
			return SectorOffset;
		}

		internal void SetSectorOffset(long value)
		{
			SectorOffset = value;
		}

		internal bool IsFlag256()
		{
			return (flags & 0x100) != 0;
		}

		internal void SetFlag256(bool value)
		{
			if (value)
			{
				flags |= 256;
				return;
			}
			// The mask has every bit set except 0x100, so clearing the flag turns 0x305 into 0x205
			// and leaves the operation byte intact.
			flags &= 0xFFFFFEFF;
		}

		internal bool IsFlag512()
		{
			return (flags & 0x200) != 0;
		}

		internal void SetFlag512(bool value)
		{
			if (value)
			{
				flags |= 512;
				return;
			}
			flags &= 0xFFFFFDFF;
		}

		internal bool IsFlag1024()
		{
			return (flags & 0x400) != 0;
		}

		internal void SetFlag1024(bool value)
		{
			if (value)
			{
				flags |= 1024;
				return;
			}
			flags &= 0xFFFFFBFF;
		}

		/// <summary>
		/// The public flags share the word with the internal ones: 0x800 for UserSelected, 0x80000
		/// here and 0x100000 for UserFindSelected.
		/// </summary>
		public bool ZalriLioTransaction
		{
			get
			{
				return (flags & 0x80000) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 524288;
					return;
				}
				flags &= 0xFFF7FFFF;
			}
		}

		public bool UserSelected
		{
			get
			{
				return (flags & 0x800) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 2048;
					return;
				}
				flags &= 0xFFFFF7FF;
			}
		}

		public bool UserFindSelected
		{
			get
			{
				return (flags & 0x100000) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 1048576;
					return;
				}
				flags &= 0xFFEFFFFF;
			}
		}

		internal bool IsFlag4096()
		{
			return (flags & 0x1000) != 0;
		}

		internal void SetFlag4096(bool value)
		{
			if (value)
			{
				flags |= 4096;
				return;
			}
			flags &= 0xFFFFEFFF;
		}

		internal bool IsFlag65536()
		{
			return (flags & 0x10000) != 0;
		}

		internal void SetFlag65536(bool value)
		{
			if (value)
			{
				flags |= 65536;
				return;
			}
			flags &= 0xFFFEFFFF;
		}

		internal bool IsFlag131072()
		{
			return (flags & 0x20000) != 0;
		}

		internal void SetFlag131072(bool value)
		{
			if (value)
			{
				flags |= 131072;
				return;
			}
			flags &= 0xFFFDFFFF;
		}

		internal bool IsFlag262144()
		{
			return (flags & 0x40000) != 0;
		}

		internal void SetFlag262144(bool value)
		{
			if (value)
			{
				flags |= 262144;
				return;
			}
			flags &= 0xFFFBFFFF;
		}

		internal bool IsFlag2097152()
		{
			return (flags & 0x200000) != 0;
		}

		internal void SetFlag2097152(bool value)
		{
			if (value)
			{
				flags |= 2097152;
				return;
			}
			flags &= 0xFFDFFFFF;
		}

		internal LogEntryExtract GetPrevious()
		{
			return Previous;
		}

		internal void SetPrevious(LogEntryExtract value)
		{
			Previous = value;
		}

		internal string GetText()
		{
			return text;
		}

		internal void SetText(string value)
		{
			text = value;
		}

		internal RowId GetRowId()
		{
			return rowId;
		}

		internal void SetRowId(RowId value)
		{
			rowId = value;
		}

		internal LogEntryExtract(LogSequenceNumber lsn, LogEntry.LogOperation operation, LogTransaction.TransactionDetails transactionCoreInformation, int tableID, short fileID, long lsnOffset, long sectorOffset)
		{
			Previous = null;
			Next = null;
			CoreInfo = transactionCoreInformation;
			RecordLsn = lsn;
			TableIdValue = tableID;
			FileId = fileID;
			LsnOffset = lsnOffset;
			SectorOffset = sectorOffset;
			// Clearing flags first means a new extract starts with every flag off before
			// SetOperation stores the operation.
			flags = 0u;
			SetOperation(operation);
		}

		/// <summary>
		/// Only a DateTime is accepted, and it is compared with the transaction timestamp, so
		/// sorting extracts against each other with the default comparer throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is DateTime)
			{
				return CoreInfo.timestamp.CompareTo(obj);
			}
			throw new ArgumentException("LogEntryExtracts can only be compared with DateTimes!");
		}

		/// <summary>
		/// Equality and the hash use only RecordLsn, so two extracts for the same LSN match in
		/// Contains or in a Hashtable even when their other fields differ.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is LogEntryExtract && ((LogEntryExtract)obj).RecordLsn.Equals(RecordLsn);
		}

		public override int GetHashCode()
		{
			return RecordLsn.GetHashCode();
		}

		internal class TableIdComparer : IComparer
		{
			/// <summary>
			/// Throws ArgumentException when either argument is null or not a LogEntryExtract, so
			/// sorting a list that holds nulls fails.
			/// </summary>
			public int Compare(object x, object y)
			{
				LogEntryExtract first = x as LogEntryExtract;
				LogEntryExtract second = y as LogEntryExtract;
				if (first != null && second != null)
				{
					return first.TableIdValue.CompareTo(second.TableIdValue);
				}
				throw new ArgumentException("This comparer can only compare LogEntryExtracts!");
			}
		}

		internal class UserIdComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				LogEntryExtract first = x as LogEntryExtract;
				LogEntryExtract second = y as LogEntryExtract;
				if (first != null && second != null)
				{
					return first.CoreInfo.userId.CompareTo(second.CoreInfo.userId);
				}
				throw new ArgumentException("This comparer can only compare LogEntryExtracts!");
			}
		}

		internal class OperationComparer : IComparer
		{
			/// <summary>
			/// Orders by the Operation value, so extracts of one kind sort together.
			/// </summary>
			public int Compare(object x, object y)
			{
				LogEntryExtract first = x as LogEntryExtract;
				LogEntryExtract second = y as LogEntryExtract;
				if (first != null && second != null)
				{
					return first.Operation.CompareTo(second.Operation);
				}
				throw new ArgumentException("This comparer can only compare LogEntryExtracts!");
			}
		}
	}
}
