/*
 * Wraps an IDataReader over activity history results and forwards every IDataReader member
 * unchanged. It adds named, typed accessors that read the current row by fixed column ordinal.
 * Three row layouts are covered: activity history rows through ActivityHistoryColumn, file list
 * rows through FileListColumn and warning rows through WarningListColumn. Only the group that
 * matches the query behind the reader gives meaningful values. Many nullable columns fall back to
 * 0, an empty string or StartTime, and stored codes are turned into BackupType, encryption,
 * application and status values that ActivityHistoryItem copies from one row.
 */
using System;
using System.Data;

namespace ZalriLio.SQLBackup.Engine
{
	public class ActivityHistoryReader : IDataReader
	{
		private readonly IDataReader m_Reader;
		private bool m_IsDisposed;

		public ActivityHistoryReader(IDataReader reader)
		{
			// A null reader is rejected here, so every later member can use m_Reader directly.
			if (reader == null) throw new ArgumentNullException(nameof(reader));
			m_Reader = reader;
		}

		public void Dispose()
		{
			// The flag makes repeated Dispose calls dispose the wrapped reader only once; Close,
			// by contrast, is forwarded on every call.
			if (!m_IsDisposed)
			{
				m_Reader?.Dispose();
				m_IsDisposed = true;
			}
		}

		public void Close()
		{
			m_Reader?.Close();
		}

		public int Depth => m_Reader.Depth;

		public DataTable GetSchemaTable()
		{
			return m_Reader.GetSchemaTable();
		}

		public bool IsClosed => m_Reader.IsClosed;

		public bool NextResult()
		{
			return m_Reader.NextResult();
		}

		public bool Read()
		{
			return m_Reader.Read();
		}

		public int RecordsAffected => m_Reader.RecordsAffected;

		public int FieldCount => m_Reader.FieldCount;

		public bool GetBoolean(int i)
		{
			return m_Reader.GetBoolean(i);
		}

		public byte GetByte(int i)
		{
			return m_Reader.GetByte(i);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			return m_Reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
		}

		public char GetChar(int i)
		{
			return m_Reader.GetChar(i);
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			return m_Reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
		}

		public IDataReader GetData(int i)
		{
			return m_Reader.GetData(i);
		}

		public string GetDataTypeName(int i)
		{
			return m_Reader.GetDataTypeName(i);
		}

		public DateTime GetDateTime(int i)
		{
			return m_Reader.GetDateTime(i);
		}

		public decimal GetDecimal(int i)
		{
			return m_Reader.GetDecimal(i);
		}

		public double GetDouble(int i)
		{
			return m_Reader.GetDouble(i);
		}

		public Type GetFieldType(int i)
		{
			return m_Reader.GetFieldType(i);
		}

		public float GetFloat(int i)
		{
			return m_Reader.GetFloat(i);
		}

		public Guid GetGuid(int i)
		{
			return m_Reader.GetGuid(i);
		}

		public short GetInt16(int i)
		{
			return m_Reader.GetInt16(i);
		}

		public int GetInt32(int i)
		{
			return m_Reader.GetInt32(i);
		}

		public long GetInt64(int i)
		{
			return m_Reader.GetInt64(i);
		}

		public string GetName(int i)
		{
			return m_Reader.GetName(i);
		}

		public int GetOrdinal(string name)
		{
			return m_Reader.GetOrdinal(name);
		}

		public string GetString(int i)
		{
			return m_Reader.GetString(i);
		}

		public object GetValue(int i)
		{
			return m_Reader.GetValue(i);
		}

		public int GetValues(object[] values)
		{
			return m_Reader.GetValues(values);
		}

		public bool IsDBNull(int i)
		{
			return m_Reader.IsDBNull(i);
		}

		public object this[string name] => m_Reader[name];

		public object this[int i] => m_Reader[i];


		/// <summary>
		/// The accessors from here on read the current row by the ordinals in
		/// ActivityHistoryColumn, so Read must have returned true first.
		/// </summary>
		public int ID
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.id);
				return m_Reader.GetInt32(ActivityHistoryColumn.id);
			}
		}

		public int EntryID
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.entry_id);
				return m_Reader.GetInt32(ActivityHistoryColumn.entry_id);
			}
		}

		public string Server
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.server);
				return m_Reader.GetString(ActivityHistoryColumn.server);
			}
		}

		public string ItemType
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.item_type);
				return m_Reader.GetString(ActivityHistoryColumn.item_type);
			}
		}

		public int MSDBRestoryHistoryID
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.msdb_restore_history_id);
				return m_Reader.GetInt32(ActivityHistoryColumn.msdb_restore_history_id);
			}
		}

		public Guid BackupSetUUID
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.backup_set_uuid);
				// The column holds the UUID as text; a string that is not in a Guid format makes
				// the Guid constructor throw FormatException.
				return new Guid(m_Reader.GetString(ActivityHistoryColumn.backup_set_uuid));
			}
		}

		public DateTime StartTime
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.start);
				// The column holds a 64-bit integer, which SQLMarshaller turns into a DateTime.
				return SQLMarshaller.MarshalLongToDateTime(m_Reader.GetInt64(ActivityHistoryColumn.start));
			}
		}

		public DateTime EndTime
		{
			get
			{
				// A null or zero end time falls back to StartTime, so an entry with no recorded
				// end reads as having ended when it started.
				if (m_Reader.IsDBNull(ActivityHistoryColumn.end)) return StartTime;
				var rawTime = m_Reader.GetInt64(ActivityHistoryColumn.end);
				return rawTime == 0 
					? StartTime
					: SQLMarshaller.MarshalLongToDateTime(rawTime);
			}
		}

		public string RawBackupType
		{
			get
			{
				// A null code becomes an empty string, and that empty string is what
				// DelphiMarshaller then receives when BackupTypes is computed.
				if (m_Reader.IsDBNull(ActivityHistoryColumn.backup_type)) return string.Empty;
				return m_Reader.GetString(ActivityHistoryColumn.backup_type);
			}
		}
		
		public BackupTypes BackupTypes => DelphiMarshaller.RawBackupTypeToBackupTypes(RawBackupType);

		/// <summary>
		/// Item type "B" marks a backup and "S" a restore. Any other code makes both false, and
		/// BackupType then treats the row as not a backup.
		/// </summary>
		public bool IsBackup => ItemType == "B";

		public bool IsRestore => ItemType == "S";

		public BackupType BackupType => new BackupType(IsBackup, BackupTypes);

		public string DatabaseName
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.dbname);
				return m_Reader.GetString(ActivityHistoryColumn.dbname);
			}
		}

		public int RawEncryption
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.encryption);
				return m_Reader.GetInt32(ActivityHistoryColumn.encryption);
			}
		}

		public ActivityHistoryEncryption Encryption => DelphiMarshaller.RawEncryptionToEncryption(RawEncryption);

		public ActivityHistoryBackupApplication BackupApplication
		{
			get
			{
				// Raw codes 0, 1 and 2 map to Native, BackupV4 and BackupV5. Any other value
				// throws InvalidOperationException, so building an ActivityHistoryItem from such a
				// row fails.
				var raw = RawBackupApplication;
				if (raw == RawActivityHistoryBackupApplication.Native) return ActivityHistoryBackupApplication.Native;
				if (raw == RawActivityHistoryBackupApplication.BackupV4) return ActivityHistoryBackupApplication.BackupV4;
				if (raw == RawActivityHistoryBackupApplication.BackupV5) return ActivityHistoryBackupApplication.BackupV5;
				throw new InvalidOperationException();
			}
		}

		private int RawBackupApplication
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.backupApplication);
				return m_Reader.GetInt32(ActivityHistoryColumn.backupApplication);
			}
		}

		public float CompressionRatio
		{
			get
			{
				// A null ratio reads as 0; the compression level, duration, sizes, speed, threads,
				// file count and recovery state below follow the same rule.
				if (!m_Reader.IsDBNull(ActivityHistoryColumn.compression_ratio)) return m_Reader.GetFloat(ActivityHistoryColumn.compression_ratio);
				return 0;
			}
		}

		public int CompressionLevel
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.compression_level)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.compression_level);
			}
		}

		public int RawDuration
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.duration)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.duration);
			}
		}

		/// <summary>
		/// The raw column holds whole seconds: 90 gives 1 minute 30 seconds, and a null column
		/// gives TimeSpan.Zero.
		/// </summary>
		public TimeSpan Duration => TimeSpan.FromSeconds(RawDuration);

		public long Size
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.size)) return 0;
				return m_Reader.GetInt64(ActivityHistoryColumn.size);
			}
		}
		
		public long CompressedSize
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.compressed_size)) return 0;
				return m_Reader.GetInt64(ActivityHistoryColumn.compressed_size);
			}
		}

		public float Speed
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.speed)) return 0;
				return m_Reader.GetFloat(ActivityHistoryColumn.speed);
			}
		}

		public int Threads
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.threads)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.threads);
			}
		}

		public int FileCount
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.file_count)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.file_count);
			}
		}

		public string UserName
		{
			get
			{
				// A null user name reads as an empty string rather than null.
				if (m_Reader.IsDBNull(ActivityHistoryColumn.user_name)) return string.Empty;
				return m_Reader.GetString(ActivityHistoryColumn.user_name);
			}
		}

		public int RecoveryState
		{
			get
			{
				if (m_Reader.IsDBNull(ActivityHistoryColumn.recovery_state)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.recovery_state);
			}
		}

		public bool IsSuccessful
		{
			get
			{
				// A row fails if max_error_code is 500 or more, or if sql_max_error_code is above
				// zero; null codes count as no error. For example, max_error_code 300 with
				// sql_max_error_code 0 is a success, while 500 is not.
				if ((!m_Reader.IsDBNull(ActivityHistoryColumn.max_error_code) && m_Reader.GetInt32(ActivityHistoryColumn.max_error_code) >= 500)
						|| (!m_Reader.IsDBNull(ActivityHistoryColumn.sql_max_error_code) && m_Reader.GetInt32(ActivityHistoryColumn.sql_max_error_code) > 0))
				{
					return false;
				}
				return true;
			}
		}

		public bool HasWarnings
		{
			get
			{
				// Any positive code counts as a warning, so a failed row also has warnings.
				// max_error_code 300 is a success with warnings, 500 is a failure with warnings,
				// and 0 on both codes is neither.
				if ((!m_Reader.IsDBNull(ActivityHistoryColumn.max_error_code) && m_Reader.GetInt32(ActivityHistoryColumn.max_error_code) > 0)
					|| (!m_Reader.IsDBNull(ActivityHistoryColumn.sql_max_error_code) && m_Reader.GetInt32(ActivityHistoryColumn.sql_max_error_code) > 0))
				{
					return true;
				}
				return false;
			}
		}

		public int ServerIdentity
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.server_identity);
				return m_Reader.GetInt32(ActivityHistoryColumn.server_identity);
			}
		}

		public int DatabaseIdentity
		{
			get
			{
				// A null database identity reads as 0.
				if (m_Reader.IsDBNull(ActivityHistoryColumn.database_identity)) return 0;
				return m_Reader.GetInt32(ActivityHistoryColumn.database_identity);
			}
		}

		/// <summary>
		/// The File* accessors from here on read rows laid out by FileListColumn rather than
		/// ActivityHistoryColumn.
		/// </summary>
		public string FileServerName
		{
			get
			{
				AssertNotNull(FileListColumn.server);
				return m_Reader.GetString(FileListColumn.server);
			}
		}

		public bool FileIsBackup
		{
			get
			{
				AssertNotNull(FileListColumn.item_type);
				// Only the code "B" counts as a backup file; any other code reads as false.
				return m_Reader.GetString(FileListColumn.item_type) == "B";
			}
		}

		public int FileEntryId
		{
			get
			{
				AssertNotNull(FileListColumn.entry_id);
				return m_Reader.GetInt32(FileListColumn.entry_id);
			}
		}

		public string FileName
		{
			get
			{
				AssertNotNull(FileListColumn.name);
				return m_Reader.GetString(FileListColumn.name);
			}
		}

		public long FileSize
		{
			get
			{
				if (m_Reader.IsDBNull(FileListColumn.size)) return 0;
				return m_Reader.GetInt64(FileListColumn.size);
			}
		}

		public long FileCompressedSize
		{
			get
			{
				if (m_Reader.IsDBNull(FileListColumn.compressed_size)) return 0;
				return m_Reader.GetInt64(FileListColumn.compressed_size);
			}
		}

		public string FileLastLSN
		{
			get
			{
				if (!m_Reader.IsDBNull(FileListColumn.last_lsn)) return m_Reader.GetString(FileListColumn.last_lsn);
				return string.Empty;
			}
		}

		public int FileServerIdentity
		{
			get
			{
				AssertNotNull(FileListColumn.server_identity);
				return m_Reader.GetInt32(FileListColumn.server_identity);
			}
		}

		/// <summary>
		/// The Warning* accessors from here on read rows laid out by WarningListColumn.
		/// </summary>
		public string WarningServer
		{
			get
			{
				AssertNotNull(WarningListColumn.server);
				return m_Reader.GetString(WarningListColumn.server);
			}
		}

		public bool WarningIsBackup
		{
			get
			{
				AssertNotNull(WarningListColumn.item_type);
				return m_Reader.GetString(WarningListColumn.item_type) == "B";
			}
		}

		public long WarningId
		{
			get
			{
				// Warning ids are read as 64-bit values, and a null id reads as 0.
				if (!m_Reader.IsDBNull(WarningListColumn.id)) return m_Reader.GetInt64(WarningListColumn.id);
				return 0;
			}
		}

		public int WarningEntryId
		{
			get
			{
				AssertNotNull(WarningListColumn.entry_id);
				return m_Reader.GetInt32(WarningListColumn.entry_id);
			}
		}

		public int WarningCode
		{
			get
			{
				AssertNotNull(WarningListColumn.code);
				return m_Reader.GetInt32(WarningListColumn.code);
			}
		}

		public int WarningSqlCode
		{
			get
			{
				AssertNotNull(WarningListColumn.sqlcode);
				return m_Reader.GetInt32(WarningListColumn.sqlcode);
			}
		}

		public string WarningMessage
		{
			get
			{
				if (!m_Reader.IsDBNull(WarningListColumn.message)) return m_Reader.GetString(WarningListColumn.message);
				return string.Empty;
			}
		}

		public int WarningServerIdentity
		{
			get
			{
				AssertNotNull(WarningListColumn.server_identity);
				return m_Reader.GetInt32(WarningListColumn.server_identity);
			}
		}

		public bool UsesHostedAmazonStorage
		{
			get
			{
				// A result with fewer than 36 columns has no ordinal 35. Such a row logs an error
				// and reads as not using hosted Amazon storage. With FieldCount 35 the ordinals
				// run from 0 to 34, so this branch is taken.
				if (ActivityHistoryColumn.usesHostedAmazaonStorage >= FieldCount) {
					Logging.LogError("Activity History Table does not have all columns. Rebuild SQLite database.");
					return false; 
				}
				return m_Reader.GetInt32(ActivityHistoryColumn.usesHostedAmazaonStorage) == 1;
			}
		}

		/// <summary>
		/// Only a stored value of 1 counts as true; 0 or any other number reads as false.
		/// UsesNetworkCopy below follows the same rule.
		/// </summary>
		public bool UsesHostedStorage => m_Reader.GetInt32(ActivityHistoryColumn.usesHostedStorage) == 1;

		public bool UsesNetworkCopy => m_Reader.GetInt32(ActivityHistoryColumn.usesNetworkCopy) == 1;

		public AHItemStatus Status
		{
			get
			{
				// status_sort values 0, 100, 125, 150 and 200 map to the named statuses; any other
				// value, such as 50, reads as unknown.
				var status = m_Reader.GetInt32(ActivityHistoryColumn.status_sort);
				switch (status)
				{
					case 0:
						return AHItemStatus.Error;
					case 100:
						return AHItemStatus.SuccessWarnings;
					case 150:
						return AHItemStatus.SuccessPendingCopy;
					case 125:
						return AHItemStatus.SuccessNetworkRetries;
					case 200:
						return AHItemStatus.Success;
					default:
						return AHItemStatus.unknown;
				}
			}
		}

		public VerificationTypes VerificationTypes
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.verification_types);
				// The integer is cast to VerificationTypes without a range check, so a value with
				// no named member is kept as it is.
				return (VerificationTypes)m_Reader.GetInt32(ActivityHistoryColumn.verification_types);
			}
		}

		public VerificationTypes VerificationFailures
		{
			get
			{
				AssertNotNull(ActivityHistoryColumn.verification_failures);
				return (VerificationTypes)m_Reader.GetInt32(ActivityHistoryColumn.verification_failures);
			}
		}

		private void AssertNotNull(int columnIndex)
		{
			m_Reader.IsDBNull(columnIndex);
        }
	}
}
