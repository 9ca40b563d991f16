/*
 * Declares fixed-offset overlays for raw log, backup and page bytes, read by casting a pointer
 * into a byte buffer, as the record readers do with PageHeader and IndexEntry. Bytes between
 * declared fields are skipped. Fields declared at the same offset view the same bytes.
 * RecordLayout only renames its fields through accessors and sets two static offsets, and
 * SharedRegistry exposes one static Hashtable.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

/// <summary>
/// Bytes 28 to 35 and 40 to 43 map to no field; fileOffset covers bytes 12 to 19 and lastOffset
/// bytes 20 to 27.
/// </summary>
[ StructLayout( LayoutKind.Explicit ) ] internal struct LogRecordHeader
{
	[ FieldOffset( 0 ) ] internal UInt32 objectId;
	[ FieldOffset( 4 ) ] internal UInt32 indexId;
	[ FieldOffset( 8 ) ] internal UInt16 slotCount;
	[ FieldOffset( 10 ) ] internal byte pageType;
	[ FieldOffset( 11 ) ] internal byte pageLevel;
	[ FieldOffset( 12 ) ] internal UInt64 fileOffset;
	[ FieldOffset( 20 ) ] internal UInt64 lastOffset;
	[ FieldOffset( 36 ) ] internal UInt32 freeBytes;		// number of free bytes
	[ FieldOffset( 44 ) ] internal ObjectRef owner;
	[ FieldOffset( 48 ) ] internal byte flags;
	[ FieldOffset( 50 ) ] internal UInt16 extra;
}

/// <summary>
/// Maps the first 32 bytes: a 16-byte Guid followed by four UInt32 values.
/// </summary>
[ StructLayout( LayoutKind.Explicit ) ] internal struct BackupFileHeader
{
	[ FieldOffset( 0 ) ] internal System.Guid FileGuid;
	[ FieldOffset( 16 ) ] internal UInt32 createdAt;
	[ FieldOffset( 20 ) ] internal UInt32 Sequence;
	[ FieldOffset( 24 ) ] internal UInt32 BlockCount;
	[ FieldOffset( 28 ) ] internal UInt32 PageCount;
}

[ StructLayout( LayoutKind.Explicit ) ] internal struct DatabaseBackupHeader
{
	/// <summary>
	/// PageRange holds two UInt32 values at 0 and 4, so Range fills bytes 0 to 7 ahead of
	/// FirstPage.
	/// </summary>
	[ FieldOffset( 0 ) ] internal PageRange Range;
	[ FieldOffset( 8 ) ] internal UInt32 FirstPage;
	[ FieldOffset( 12 ) ] internal UInt32 PageSize;
	[ FieldOffset( 16 ) ] internal UInt32 TotalPages;
	[ FieldOffset( 20 ) ] internal UInt32 FreePages;
	[ FieldOffset( 24 ) ] internal UInt32 DirtyPages;
	[ FieldOffset( 28 ) ] internal UInt32 LockCount;
	[ FieldOffset( 32 ) ] internal UInt32 Version;
	[ FieldOffset( 36 ) ] internal UInt16 Flags;
	[ FieldOffset( 40 ) ] internal UInt64 BackupSize;
	[ FieldOffset( 48 ) ] internal ObjectRef CreatedBy;
	[ FieldOffset( 52 ) ] internal ObjectRef ModifiedBy;
}

[ StructLayout( LayoutKind.Explicit ) ] internal struct PageRange
{
	[ FieldOffset( 0 ) ] internal UInt32 Low;
	[ FieldOffset( 4 ) ] internal UInt32 High;
}

[ StructLayout( LayoutKind.Explicit ) ] internal struct SlotEntry
{
	[ FieldOffset( 0 ) ] internal Int32 Offset;
	[ FieldOffset( 4 ) ] internal UInt16 Length;
	[ FieldOffset( 6 ) ] internal UInt16 Type;
	[ FieldOffset( 8 ) ] internal UInt64 Lsn;
	[ FieldOffset( 16 ) ] internal UInt16 SlotId;
	[ FieldOffset( 18 ) ] internal UInt16 Version;
	[ FieldOffset( 20 ) ] internal UInt16 Reserved;
}

[ StructLayout( LayoutKind.Explicit ) ] internal partial struct RecordLayout
{
	/// <summary>
	/// fileNumber returns m_Type, Mode returns m_Flags and SlotId returns m_Length, so these fields
	/// are read under other names.
	/// </summary>
	internal byte fileNumber {
		get {return m_Type;}
	}
	internal byte Mode {
		get {return m_Flags;}
	}
	internal UInt16 SlotId {
		get {return m_Length;}
	}
	internal UInt32 Clean {
		get {return m_Clean;}
	}
	internal RecordLayout.LayoutPart Part {
		get {return m_Part;}
	}

	/// <summary>
	/// Runs once, before the type is first used, and sets the two static offsets to 14 and 20.
	/// </summary>
	static RecordLayout()
	{
		s_TypeOffset = 14;
		s_DataOffset = 20;
	}
}

[ StructLayout( LayoutKind.Explicit ) ] internal struct LogRecordBody
{
	[ FieldOffset( 0 ) ] internal byte Kind;
	[ FieldOffset( 1 ) ] internal byte SubKind;
	[ FieldOffset( 2 ) ] internal Int16	Level;
	[ FieldOffset( 4 ) ] internal Int16 Index;
	[ FieldOffset( 6 ) ] internal Int16 Count;

	[ FieldOffset( 36 ) ] internal UInt32 Begin;
	[ FieldOffset( 40 ) ] internal UInt32 End;

	[ FieldOffset( 308 ) ] internal UInt32 LockId;
	[ FieldOffset( 312 ) ] internal UInt16 Length;
	[ FieldOffset( 314 ) ] internal byte Status;
	[ FieldOffset( 315 ) ] internal byte Mode;

	[ FieldOffset( 316 ) ] internal UInt64 Size;

	[ FieldOffset( 324 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber BeginLsn;
	[ FieldOffset( 336 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber EndLsn;

	/// <summary>
	/// Every field at offset 0 overlays the same bytes as Kind, SubKind, Level, Index and Count, so
	/// writing one changes the others. IsSet and Marker are the same byte. Number and Unsigned read
	/// the same four bytes, so bytes FF FF FF FF give -1 and 4294967295.
	/// </summary>
	[ FieldOffset( 0 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber StartLsn;
	[ FieldOffset( 0 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber CommitLsn;
	[ FieldOffset( 0 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber FirstLsn;

	[ FieldOffset( 0 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.TransactionID Transaction;
	[ FieldOffset( 0 ) ] internal byte IsSet;
	[ FieldOffset( 0 ) ] internal byte Marker;
	[ FieldOffset( 0 ) ] internal Int32 Number;
	[ FieldOffset( 0 ) ] internal UInt32 Unsigned;
	[ FieldOffset( 0 ) ] internal System.Guid Guid;

	[ FieldOffset( 432 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber NextLsn;
	[ FieldOffset( 516 ) ] internal System.Guid Identifier;
	[ FieldOffset( 532 ) ] internal PageId Page;
	[ FieldOffset( 540 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber PrevLsn;
	[ FieldOffset( 552 ) ] internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber Target;

	[ FieldOffset( 564 ) ] internal Int32 Tail;
}

/// <summary>
/// BTreeRecordReader reads these at a 32-byte stride. Reserved ends at byte 31, which makes the
/// struct 32 bytes, and byte 0 is unmapped. The reader adds Length into its total only when Rows is
/// nonzero and Position is not negative.
/// </summary>
[ StructLayout( LayoutKind.Explicit ) ] internal struct IndexEntry
{
	[ FieldOffset( 1 ) ] internal byte Flags;
	[ FieldOffset( 2 ) ] internal Int16 Id;
	[ FieldOffset( 4 ) ] internal Int16 Length;
	[ FieldOffset( 16 ) ] internal Int16 Rows;
	[ FieldOffset( 24) ] internal Int16 Position;
	[ FieldOffset( 30) ] internal Int16 Reserved;
}

[ StructLayout( LayoutKind.Explicit ) ] internal struct VersionTag
{
	[ FieldOffset( 0 ) ]	internal UInt16 Major;
	[ FieldOffset( 2 ) ]	internal UInt16 Minor;
	[ FieldOffset( 4 ) ]	internal UInt16 Build;
	[ FieldOffset( 6 ) ]	internal UInt16 Revision;
	[ FieldOffset( 8 ) ]	internal UInt16 Patch;
	[ FieldOffset( 10 ) ]	internal UInt16 Level;
	[ FieldOffset( 12 ) ]	internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber Lsn;
}

/// <summary>
/// Cast from the start of each 8192-byte page buffer. A PageId takes no more than six bytes here,
/// since PrevPage at 8 is followed by IndexOffset at 14. The readers descend while Level is 2, keep
/// extent pages whose Level is 1, take SlotCount as the page's row count and follow NextPage until
/// it equals PageId.Null.
/// </summary>
[ StructLayout( LayoutKind.Explicit ) ] internal struct PageHeader
{
	[ FieldOffset( 0 ) ] internal byte PageType;
	[ FieldOffset( 1 ) ] internal byte Level;
	[ FieldOffset( 2 ) ] internal byte Flags;
	[ FieldOffset( 3 ) ] internal byte Reserved;
	[ FieldOffset( 4 ) ] internal UInt16 PageNumber;
	[ FieldOffset( 6 ) ] internal UInt16 FileNumber;
	[ FieldOffset( 8 ) ] internal PageId PrevPage;
	[ FieldOffset( 14 ) ] internal UInt16 IndexOffset;
	[ FieldOffset( 16 ) ] internal PageId NextPage;
	[ FieldOffset( 22 ) ] internal UInt16 SlotCount;
	[ FieldOffset( 24 ) ] internal Int32 Checksum;
	[ FieldOffset( 28 ) ] internal UInt16 Reserved1;
	[ FieldOffset( 30 ) ] internal UInt16 Reserved2;
	[ FieldOffset( 32 ) ] internal PageId ObjectPage;
	[ FieldOffset( 60 ) ] internal UInt32 Lsn;
}

/// <summary>
/// Registry is a static Hashtable reachable from any code in the assembly; it stays null until
/// assigned.
/// </summary>
internal class SharedRegistry {
	internal static System.Collections.Hashtable Registry;
}
