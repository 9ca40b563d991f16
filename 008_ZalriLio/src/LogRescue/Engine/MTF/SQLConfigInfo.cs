using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.BackupReader.LogRescue.MTF;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

namespace ZalriLio.LogRescue.Engine.MTF;

/// <summary>
/// Explicit offsets mirror the on-tape layout byte for byte, so every FieldOffset must stay as is;
/// SQL_CONFIG_INFO_SIZE records the full size of this block in the stream.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct SQLConfigInfo
{
    public const int SQL_CONFIG_INFO_SIZE = 240;

    public enum SqlCompatibilityLevel : byte
    {
        SQL_COMPAT_VER_6_0 = (byte)'<',
        SQL_COMPAT_VER_6_5 = (byte)'A',
        SQL_COMPAT_VER_7_0 = (byte)'F'
    }

    public enum SqlConfigFlags
    {
        SQL_CF_MINIMALLY_LOGGED_DATA = 1,
        SQL_CF_SNAPSHOT = 2,
        SQL_CF_READONLY = 4,
        SQL_CF_SINGLE_USER = 8
    }

    public enum SqlBackupTypes : byte
    {
        SQL_BTYPE_INVALID = 0,
        SQL_BTYPE_DATABASE = (byte)'D',
        SQL_BTYPE_DIFFERENTIAL = (byte)'I',
        SQL_BTYPE_LOG = (byte)'L',
        SQL_BTYPE_FILE = (byte)'F',
        SQL_BTYPE_FILE_DIFFERENTIAL = (byte)'G',
        SQL_BTYPE_TABLE = (byte)'T'
    }

	[FieldOffset(0)] public SQLHeader Header;

	//************************************************
	//* Database general information					 *
	//************************************************
	[FieldOffset(8)] public uint Flags;
	/// <summary>
	/// The log files are counted here on their own and are not included in DatabaseFileCount.
	/// </summary>
	[FieldOffset(12)] public uint DatabaseFileCount;
	[FieldOffset(16)] public uint LogFileCount;
	[FieldOffset(20)] public uint NextID;
	[FieldOffset(24)] public uint ServerVersion;
	[FieldOffset(28)] public uint Processor;				// Always zero

	//************************************************
	//* Local Transaction Log information			 *
	//*				(All zero if none)
	//*												 *
	//* Note: the Transaction Log is NOT considered	 *
	//* a database file							     *
	//************************************************
	[FieldOffset(32)]
	public LogSequenceNumber FirstLsn;	// BYTE[10] value
	/// <summary>
	/// Each LSN takes ten bytes, so the four LSNs run back to back from offset 32 to 72 with no
	/// padding.
	/// </summary>
	[FieldOffset(42)]
	public LogSequenceNumber LastLsn;			// BYTE[10] value
	[FieldOffset(52)]
	public LogSequenceNumber CheckpointLsn;		// BYTE[10] value
	[FieldOffset(62)]
	public LogSequenceNumber DifferentialBaseLsn;// BYTE[10] value

	//************************************************
	//* Backup Information
	//************************************************
	[FieldOffset(72)]
	public MTFDateTime CreationDate;            // BYTE[5] value
	/// <summary>
	/// Each date is five bytes wide, so the three dates fill offsets 72 to 87.
	/// </summary>
	[FieldOffset(77)]
	public MTFDateTime BackupStart;				// BYTE[5] value
	[FieldOffset(82)]
	public MTFDateTime BackupFinish;				// BYTE[5] value

	// BYTE[1] value corrsponding to...
	[FieldOffset(87)] public byte BackupType;
	// SQL_BTYPE_INVALID
	// SQL_BTYPE_DATABASE
	// SQL_BTYPE_DIFFERENTIAL
	// SQL_BTYPE_LOG
	// SQL_BTYPE_FILE
	// SQL_BTYPE_FILE_DIFFERENTIAL
	// SQL_BTYPE_TABLE

	[FieldOffset(88)] public byte SortOrder;
	[FieldOffset(89)] public byte SortOrderStatus;	// Always zero
	[FieldOffset(90)] public byte CodePage;

	// BYTE[1] value corresponding to...
	[FieldOffset(91)] public byte CompatibilityLevel;
	// SQL_COMPAT_VER_6_0
	// SQL_COMPAT_VER_6_5
	// SQL_COMPAT_VER_7_0

	[FieldOffset(92)] public ushort DatabaseID;
	/// <summary>
	/// BackupSize at offset 96 is eight-byte aligned, which leaves no gap after this ushort.
	/// </summary>
	[FieldOffset(94)] public ushort DatabaseVersion;
	[FieldOffset(96)] public ulong BackupSize;
	/// <summary>
	/// Name fields hold a size and offset pair pointing at the text elsewhere in the block, not the
	/// text itself.
	/// </summary>
	[FieldOffset(104)] public TapeAddress DatabaseName;		// WORD[2] value
	[FieldOffset(108)] public TapeAddress ServerName;		// WORD[2] value

	// ************************************************************
	//	UDF --- Unicode information for SQL 7.0
	// ************************************************************
	[FieldOffset(112)] public uint MinimumRestartPage;// Always zero
	/// <summary>
	/// Unicode settings are grouped with MinimumRestartPage at offsets 112 to 123, ahead of the
	/// GUID at 124.
	/// </summary>
	[FieldOffset(116)] public uint UnicodeLocale;
	[FieldOffset(120)] public uint UnicodeCompareFlags;	// Always zero

	//	Write out the GUID value that was used for the backup.
	[FieldOffset(124)] public System.Guid BindingID;
	[FieldOffset(140)] public uint FileGeneration;

	// ************************************************************
	//				RECOVERY_FORK LOCATIONS (RK)
	//
	//	These values are used to describe the RECOVERY_FORK
	//	this backup targets.
	// ************************************************************

	[FieldOffset(144)]
	public SqlRecoveryForkInformation RecoveryForkInformation1;

	/// <summary>
	/// Each fork entry spans 28 bytes, so the second starts at 144 + 28 = 172 and ends at 200,
	/// where DifferentialBaseGuid begins.
	/// </summary>
	[FieldOffset(172)]
	public SqlRecoveryForkInformation RecoveryForkInformation2;

	// Used to track the differential backup 
	[FieldOffset(200)] public System.Guid DifferentialBaseGuid;
	/// <summary>
	/// CollationID ends at byte 220, and the bytes from there up to 240 are not mapped by any
	/// field.
	/// </summary>
	[FieldOffset(216)] public uint CollationID;

	// ************************************************************
	// Debug helper to display common information
	// ************************************************************
	[System.Diagnostics.Conditional("DEBUG")]
	public void DebugPrintSummaryInformation()
	{
        // Calls to this method are removed from non-DEBUG builds, together with the work of
        // evaluating their arguments.
        System.Text.StringBuilder buf = new StringBuilder();
		buf.Append("SqlConfigInfo [\n");
        buf.AppendFormat("  DBFileCount  = {0}\n", DatabaseFileCount);
        buf.AppendFormat("  LogFileCount = {0}\n", LogFileCount);
        buf.AppendFormat("  NextID       = {0}\n", NextID);
        buf.AppendFormat("  ServerVer    = {0}\n", ServerVersion);
        // BackupType and CompatibilityLevel print as raw byte numbers, not enum names, because
        // both are kept as plain bytes.
        buf.AppendFormat("  BackupType   = {0}\n", BackupType);
        buf.AppendFormat("  CompatLevel  = {0}\n", CompatibilityLevel);
        buf.AppendFormat("  DatabaseID   = {0}\n", DatabaseID);
        buf.AppendFormat("  First LSN    = {0}\n", FirstLsn);
        buf.AppendFormat("  Last LSN     = {0}\n", LastLsn);
        buf.AppendFormat("  Chkpt LSN    = {0}\n", CheckpointLsn);
        buf.AppendFormat("  DiffBase LSN = {0}\n", DifferentialBaseLsn);
        buf.AppendFormat("  RecoveryFork[0] = {0} - {1}\n", RecoveryForkInformation1.LSN, RecoveryForkInformation1.Guid);
        buf.AppendFormat("  RecoveryFork[1] = {0} - {1}\n", RecoveryForkInformation2.LSN, RecoveryForkInformation2.Guid);
        buf.AppendFormat("  Binging GUID = {0}\n", BindingID);
        buf.AppendFormat("  DiffBaseGUID = {0}\n", DifferentialBaseGuid);
        buf.Append("]\n");
        LogEngine.DebugLog(buf.ToString());
	}

	[StructLayout(LayoutKind.Explicit)]
    public struct SqlRecoveryForkInformation
	{
	    /// <summary>
	    /// The LSN uses bytes 0 to 9, and the GUID starts at 12, leaving two unused bytes in
	    /// between.
	    /// </summary>
	    [FieldOffset(0)]
	    public LogSequenceNumber LSN;			//	UST_RECOVERY_FORK_LSN

	    [FieldOffset(12)]
	    public System.Guid Guid;			//	UST_RECOVERY_FORK_ID
	}
}
