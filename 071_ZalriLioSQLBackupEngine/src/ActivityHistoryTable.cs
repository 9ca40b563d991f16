/*
 * Collects the fixed column ordinals and the stored codes that ActivityHistoryReader uses to read
 * rows by position and to translate raw values.
 */
namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Column positions in an activity history row. Positions 26, 27, 29 and 30 have no constant.
	/// Queries must keep these exact positions, because the reader's typed getters use them
	/// directly.
	/// </summary>
	public class ActivityHistoryColumn
	{
		public static readonly int id = 0;
		public static readonly int entry_id = 1;
		public static readonly int server = 2;
		public static readonly int item_type = 3;
		public static readonly int msdb_restore_history_id = 4;
		public static readonly int backup_set_uuid = 5;
		public static readonly int start = 6;
		public static readonly int end = 7;
		public static readonly int backup_type = 8;
		public static readonly int dbname = 9;
		public static readonly int encryption = 10;
		public static readonly int compression_ratio = 11;
		public static readonly int compression_level = 12;
		public static readonly int duration = 13;
		public static readonly int size = 14;
		public static readonly int compressed_size = 15;
		public static readonly int speed = 16;
		public static readonly int threads = 17;
		public static readonly int file_count = 18;
		public static readonly int user_name = 19;
		public static readonly int recovery_state = 20;
		public static readonly int server_identity = 21;
		public static readonly int database_identity = 22;
		public static readonly int max_error_code = 23;
		public static readonly int sql_max_error_code = 24;
		public static readonly int backupApplication = 25;
		public static readonly int status_sort = 28;
		public static readonly int verification_types = 31;
		public static readonly int verification_failures = 32;
		public static readonly int usesHostedStorage = 33;
		public static readonly int usesNetworkCopy = 34;
		public static readonly int usesHostedAmazaonStorage = 35;
	}

	/// <summary>
	/// Stored compression level codes: 0 for none, 1 to 4 for the listed schemes, and 11 as a
	/// separate code.
	/// </summary>
	public class CompressionLevel
	{
		public static readonly int none = 0;
		public static readonly int zlib1 = 1;
		public static readonly int zlib2 = 2;
		public static readonly int zlib3 = 3;
		public static readonly int LZMA = 4;
		public static readonly int sqlComression = 11;
	}

	/// <summary>
	/// Column positions for file list rows, read by the File* accessors of ActivityHistoryReader.
	/// </summary>
	public class FileListColumn
	{
		public static readonly int server = 0;
		public static readonly int item_type = 1;
		public static readonly int entry_id = 2;
		public static readonly int name = 3;
		public static readonly int size = 4;
		public static readonly int compressed_size = 5;
		public static readonly int last_lsn = 6;
		public static readonly int server_identity = 7;
	}

	/// <summary>
	/// Column positions for backup file list rows, a layout that adds file type and copy columns to
	/// name and sizes.
	/// </summary>
	public class BackupFileListColumn
	{
		public static readonly int name = 0;
		public static readonly int size = 1;
		public static readonly int compressed_size = 2;
		public static readonly int file_type = 3;
		public static readonly int copyto = 4;
		public static readonly int copystatus = 5;
	}

	/// <summary>
	/// Column positions for warning rows, read by the Warning* accessors of ActivityHistoryReader.
	/// </summary>
	public class WarningListColumn
	{
		public static readonly int server = 0;
		public static readonly int item_type = 1;
		public static readonly int id = 2;
		public static readonly int entry_id = 3;
		public static readonly int code = 4;
		public static readonly int sqlcode = 5;
		public static readonly int message = 6;
		public static readonly int server_identity = 7;
	}

	/// <summary>
	/// Text codes stored in the backup_type column: one letter for each backup kind, and
	/// three-character codes starting with X_ for the other operations.
	/// </summary>
	public class RawBackupTypes
	{
		public const string Database = "D";
		public const string DatabaseDifferential = "I";
		public const string Log = "L";
		public const string File = "F";
		public const string FileDifferential = "G";
		public const string Partial = "P";
		public const string PartialDifferential = "Q";
		public const string Verify = "V";
		public const string RestoreFileList = "X_F";
		public const string RestoreHeader = "X_H";
		public const string Convert = "X_C";
	}

	/// <summary>
	/// Integer encryption codes 0 to 5, as stored in the encryption column.
	/// </summary>
	public class RawActivityHistoryEncryption
	{
		public static readonly int None = 0;
		public static readonly int Encrypt128BitPreVersion5 = 1;
		public static readonly int Encrypt256BitVersion3 = 2;
		public static readonly int Encrypt256BitVersion4 = 3;
		public static readonly int Encrypt128BitVersion5 = 4;
		public static readonly int Encrypt256BitVersion5 = 5;
	}

	/// <summary>
	/// Codes compared against the backupApplication column in
	/// ActivityHistoryReader.BackupApplication; any other stored value makes that property throw.
	/// </summary>
	internal class RawActivityHistoryBackupApplication
	{
		public static readonly int Native = 0;
		public static readonly int BackupV4 = 1;
		public static readonly int BackupV5 = 2;
	}
}
