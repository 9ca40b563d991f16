/*
 * Carries the engine's requests to a SQL Server instance and turns the replies into engine
 * objects. The requests cover server and database properties, settings and licence state, folders
 * and drives, Agent jobs with their schedules and steps, and backup file headers, file lists and
 * restore checks. Almost every method opens its own connection from Server.GetConnection, runs one
 * query or stored procedure inside using blocks, and reads rows or output parameters. Every call
 * to master..sqbutility goes through the private SQBUtility overloads, which send a function
 * number plus positional unnamed parameters and pass the scalar result to HandleERRSQB. The only
 * shared mutable state is the static list of schedule names that FindFirstFreeScheduleName
 * reserves, which stays filled until ClearScheduleNames empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using log4backup;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.HostedStorage;
using ZalriLio.SQLBackup.Engine.Jobs;
using ZalriLio.SQLBackup.Engine.Properties;
using ZalriLio.SQLBackup.Engine.Restore;
using ZalriLio.Shared.SQL.SmartAssemblyAttributes;


namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Holds only static members, and the private constructor stops instances being made, so every
	/// call has the form ServerUtilities.Method(...) with the target Server passed in each time.
	/// </summary>
	internal class ServerUtilities
	{
		#region constants

		/// <summary>
		/// Returned as the description by GetProcessorType whenever the processor type cannot be
		/// read, whether the query returns no row or fails with a format or SQL error.
		/// </summary>
		public const string ProcessorTypeName_Unknown = "Unknown";

		#endregion

		#region members

		/// <summary>
		/// Logger for verbose traces of the directory calls and for errors logged just before they
		/// are rethrown as engine exception types.
		/// </summary>
		private static readonly ILog s_Log = LogManager.GetLogger("ServerUtilities");

		// used to hand out unique names for schedules
		private static readonly List<string> m_currentNames = new List<string>();

		#endregion

		#region private class AutoConnect

		/// <summary>
		/// Lets a method take an optional caller-owned connection. A supplied connection is used as
		/// it is and left open on Dispose. A null one is replaced by a new connection from the
		/// server, and Dispose closes that one.
		/// </summary>
		private class AutoConnect : IDisposable
		{
			private readonly SqlConnection m_Connection;
			private bool m_NeedsClose;

			public AutoConnect(Server server, SqlConnection connection)
			{
				m_Connection = connection;
				// A null connection means the caller has none; the replacement is marked as owned
				// so that only it is closed later.
				if (m_Connection == null)
				{
					m_Connection = server.GetConnection();
					m_NeedsClose = true;
				}

				// Both paths must end with an open connection. A caller passing a closed
				// connection gets InvalidOperationException here, before any command is built on
				// it.
				if (m_Connection.State == System.Data.ConnectionState.Closed)
				{
					throw new InvalidOperationException("Connection must be open.");
				}
			}

			public SqlConnection Connection
			{
				get
				{
					return m_Connection;
				}
			}

			/// <summary>
			/// Closes only a connection this object created, so a caller's connection stays usable
			/// after the using block ends.
			/// </summary>
			public void Dispose()
			{
				if (m_Connection != null && m_NeedsClose)
				{
					m_Connection.Close();
				}
			}
		}

		#endregion

		#region internal class BackupFileInformation

		/// <summary>
		/// Filled by GetRemoteFileInformation. Its flags record how far the checks got, so a reader
		/// should test InformationValid, HeaderInformationValid and FileGroupsValid before trusting
		/// the fields that depend on each.
		/// </summary>
		internal class BackupFileInformation
		{
			#region constructors

			public BackupFileInformation()
			{
			}

			#endregion

			#region members

			/// <summary>
			/// Set true only after every server call in GetRemoteFileInformation has returned
			/// without an exception; it stays false when any step throws.
			/// </summary>
			public bool InformationValid = false;
			/// <summary>
			/// Set from the sign of the file-exists result: negative gives Partial, positive gives
			/// True and zero gives False.
			/// </summary>
			public TriState Exists;
			public bool IsSQLBackupFile = false;
			public bool IsEncrypted = false;
			public bool IsPasswordCorrect = false;
			/// <summary>
			/// True only when header text came back and was parsed; the date, type, names, LSN and
			/// file-number fields keep their defaults otherwise.
			/// </summary>
			public bool HeaderInformationValid = false;
			public BackupTypes BackupType;
			public string DatabaseName = string.Empty;
			public DateTime Date = DateTime.MinValue;
			public string ServerName = string.Empty;
			public decimal FirstLSN = 0;
			public decimal LastLSN = 0;
			public decimal CheckpointLSN = 0;
			public decimal DifferentialBaseLSN = 0;
			public long GroupID = 0;
			public int DatabaseVersion = 0;
			public bool FileGroupsValid = false;
			/// <summary>
			/// Holds the SqlException message when reading the file list failed, and
			/// FileGroupsValid then stays false.
			/// </summary>
			public string FileGroupsError = string.Empty;
			public List<IFileGroupDescription> FileGroups = new List<IFileGroupDescription>();
			public int FileNumber = 0;
			public int FileCount = 0;
			/// <summary>
			/// Null unless the decoded header bytes carry the marker checked in
			/// GetRemoteFileInformation. It is then 5.5, or the level read from a header byte when
			/// the decoded reply is longer than 512 bytes.
			/// </summary>
			public System.Version RequiredProductLevel;

			#endregion
		}

		#endregion

		#region public class BackupFileHeaderInformation

		/// <summary>
		/// Carries the fields parsed out of the text header by ReadRemoteBackupFileHeader. A field
		/// the parser cannot find keeps the default shown here; for example EndDate stays
		/// DateTime.MinValue when no end line is present.
		/// </summary>
		public class BackupFileHeaderInformation
		{
			#region constructors

			public BackupFileHeaderInformation()
			{
			}

			#endregion

			#region members

			public string BackupName = string.Empty;
			public BackupTypes BackupType;
			public string Description = string.Empty;
			public string DatabaseName = string.Empty;
			public DateTime EndDate = DateTime.MinValue;
			public string ServerName = string.Empty;
			public DateTime StartDate = DateTime.MinValue;
			public string UserName = string.Empty;
			public decimal FirstLSN = 0;
			public decimal LastLSN = 0;
			public decimal CheckpointLSN = 0;
			public decimal DifferentialBaseLSN = 0;
			public long BackupGroupID = 0;
			public int DatabaseVersion = 0;
			public int FileNumber = 0;
			public int FileCount = 0;

			#endregion
		}

		#endregion

		#region private class BackupFileRestoreComparer

		/// <summary>
		/// Orders backup files for restore by type weight, then LastLSN, then FirstLSN, then
		/// DistinctGroupID. A full backup therefore precedes differentials, which precede logs, and
		/// members of one set land next to each other.
		/// </summary>
		private class BackupFileRestoreComparer : IComparer<BackupFile>
		{
			/// <summary>
			/// One shared instance is enough because the comparer holds no state between calls.
			/// </summary>
			private static readonly BackupFileRestoreComparer m_Default = new BackupFileRestoreComparer();

			public BackupFileRestoreComparer()
			{
			}

			public static BackupFileRestoreComparer Default
			{
				get
				{
					return m_Default;
				}
			}

			/// <summary>
			/// Nulls sort before any file and two nulls compare equal, so List.Sort never reaches a
			/// member access on a null element.
			/// </summary>
			public int Compare(BackupFile x, BackupFile y)
			{
				if (x == null && y == null)
				{
					return 0;
				}
				if (x == null)
				{
					return -1;
				}
				if (y == null)
				{
					return 1;
				}

				// The weight compares whole kinds of backup first, so LSNs are only compared
				// between files of the same kind.
				int xWeight = GetWeightByType(x);
				int yWeight = GetWeightByType(y);

				if (xWeight != yWeight)
				{
					// Weights run from 0 to 5, so the subtraction cannot overflow. For example a
					// log (2) against a full (0) gives 2, placing the log after the full.
					return xWeight - yWeight;
				}

				// Within one type the lower LastLSN comes first; for example logs ending at LSN
				// 500 and 300 sort as 300 then 500.
				if (x.LastLSN < y.LastLSN)
				{
					return -1;
				}
				if (x.LastLSN > y.LastLSN)
				{
					return 1;
				}
				// Equal LastLSN values fall back to FirstLSN, so files of one type that end
				// together start in order.
				if (x.FirstLSN < y.FirstLSN)
				{
					return -1;
				}
				if (x.FirstLSN > y.FirstLSN)
				{
					return 1;
				}

				// The last tie-break groups files with equal LSNs by set id. Files from one set
				// compare equal, and List.Sort is not stable, so their relative order is not
				// fixed.
				return StringComparer.InvariantCulture.Compare(x.DistinctGroupID, y.DistinctGroupID);
			}

			/// <summary>
			/// Maps the primary backup type to a sort weight. Any type not listed gets 5, sorts
			/// last, and is reported as not restorable by ValidateBackupsForRestore.
			/// </summary>
			private static int GetWeightByType(BackupFile backupFile)
			{
				switch (BackupType.GetPrimaryBackupType(backupFile.BackupType))
				{
					case BackupTypes.Full:
						return 0;
					case BackupTypes.Differential:
						return 1;
					case BackupTypes.TransactionLog:
						return 2;
					case BackupTypes.FileGroup:
						return 3;
					case BackupTypes.FileGroupDifferential:
						return 4;
					default:
						return 5;
				}
			}
		}

		#endregion

		/// <summary>
		/// Result of CheckDatabaseIsReportingDatabase. None means the reporting procedure is
		/// missing or returned 0; otherwise a stored function's text decides between PreV6 and V6.
		/// </summary>
		public enum ReportingDbType
		{
			None,
			PreV6,
			V6
		}
		
		#region constructors

		/// <summary>
		/// Private constructor to prevent instantiation of static classes
		/// </summary>
		private ServerUtilities()
		{
			// don't allow instantiation of this class
		}

		#endregion

		#region public static methods

		/// <summary>
		/// Determines whether or not a database is 'loading'
		/// </summary>
		/// <param name="server">The server on which this database resides.</param>
		/// <param name="database">The database in question.</param>
		/// <returns>Returns true if the database is 'loading', otherwise false.</returns>
		public static bool GetDatabaseIsLoading(Server server, Database database)
		{
			return false;
		}

		/// <summary>
		/// Determines whether or not a database is a system database.
		/// </summary>
		/// <param name="server">The server on which this database resides.</param>
		/// <param name="database">The database in question.</param>
		/// <returns>Returns true if the database is a system database, otherwise false.</returns>
		public static bool GetDatabaseIsSystemDatabase(Server server, Database database)
		{
			return false;
		}

		/// <summary>
		/// Copies one cached entry onto the database object field by field. The cache is indexed by
		/// database name, so the database must already be present in server.DatabasePropertyCache,
		/// the dictionary that GetDatabasePropertiesCache builds.
		/// </summary>
		public static void SetDatabaseProperties(Server server, Database database)
		{
			DatabasePropertyCacheEntry e = server.DatabasePropertyCache[database.Name];

			database.IsSystemDatabase = e.IsSystemDatabase;
			database.IsInLoad = e.IsInLoad;
			database.IsInStandby = e.IsInStandby;
			database.IsOnline = e.IsOnline;
			database.IsOffLine = e.IsOffline;
			database.IsRestoring = e.IsRestoring;
			database.IsRecovering = e.IsRecovering;
			database.IsSuspect = e.IsSuspect;
			database.IsEmergency = e.IsEmergency;
			database.IsReadOnly = e.IsReadOnly;
			database.IsPublished = e.IsPublished;
			database.IsSubscribed = e.IsSubscribed;
			database.CreationDate = e.CreationDate;
			database.FileName = e.FileName;
			database.Collation = e.Collation;
			database.LogSize = e.LogSize;
			database.DataSize = e.DataSize;
			database.RecoveryModel = e.RecoveryModel;
			database.Version = e.DatabaseVersion;
		}

		/// <summary>
		/// Returns the version of the SQL Server engine.
		/// </summary>
		/// <param name="server">The server in question.</param>
		/// <returns></returns>
		public static EngineEdition GetEngineEdition(Server server)
		{
			// SERVERPROPERTY('EngineEdition') is read as an int and cast directly to
			// EngineEdition, so the enum values must match the numbers the server returns.
			int x;
			GetServerProperty(server, "EngineEdition", out x);

			return (EngineEdition) x;
		}

		/// <summary>
		/// Asks sqbutility for the names of the stored backup settings as one newline-separated
		/// string and returns its non-blank lines in order. For example "A\r\n\r\nB" gives ["A",
		/// "B"].
		/// </summary>
		public static List<string> GetTemplateList(Server server)
		{
			List<string> results = new List<string>();

			string raw = string.Empty;
			using (SqlConnection connection = server.GetConnection())
			{
				SQBUtility(connection, UtilityFunctionNumbers.GetBackupSettingsNames, out raw);

				// Parse the raw fields into a list of setting names
				StringReader source = new StringReader(raw);
				// Peek returns -1 once the text is used up, which ends the loop; blank lines are
				// read but not added.
				while (source.Peek() > 0)
				{
					string s = source.ReadLine();
					if (!string.IsNullOrEmpty(s))
					{
						results.Add(s);
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Returns the stored value for one named backup setting. The name and the value travel as
		/// NVarChar(4000) parameters, and a missing value comes back as an empty string.
		/// </summary>
		public static string GetTemplate(Server server, string name)
		{
			string result = string.Empty;

			using (SqlConnection connection = server.GetConnection())
			{
				SQBUtility(connection, UtilityFunctionNumbers.GetBackupSettingsValue, name, out result);
			}

			return result;
		}

		/// <summary>
		/// Reads the log file path recorded for one history row. The item's type chooses between
		/// the backup and restore history tables, and a blank or whitespace-only path is returned
		/// as null.
		/// </summary>
		public static string GetLogFilePath(Server server, ActivityHistoryItem item)
		{
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					string tableName = item.BackupType.IsBackup ? "backuphistory" : "restorehistory";
					String fileName = item.BackupType.IsBackup ? "logfilename" : "logfilename";

					// The statement runs through master..sqbdata, with the column, table and entry
					// id formatted into the quoted text that procedure receives.
					using (var cmdGetLogFilePath = new SqlCommand(string.Format("master..sqbdata 'select {0} from {1} where id = {2}'", fileName, tableName, item.EntryId), connection))
					{
						string logFilePath = cmdGetLogFilePath.ExecuteScalar() as string;

						// Whitespace-only values are folded to null so that callers need only one
						// "no log" test.
						if (logFilePath != null && logFilePath.Trim() == "")
							logFilePath = null;
						return logFilePath;
					}
				}
			}
			catch (SqlException sqlexception)
			{
				// SQL errors are rethrown as the log-specific exception type so callers can tell
				// log lookup failures from other failures.
				throw SQLBackupGetLogException.CreateFromSqlException(sqlexception);
			}
		}

		/// <summary>
		/// Fetches log file content through sqbutility. The first column of each row becomes one
		/// line of the result, joined with Environment.NewLine by AppendLine.
		/// </summary>
		public static string GetLog(Server server, string filePath)
		{
			StringBuilder output = new StringBuilder();

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					// This overload hands back an open reader bound to the connection, so it is
					// read and disposed inside the connection's using block, as here.
					using (SqlDataReader reader = SQBUtility(connection, UtilityFunctionNumbers.GetLog, filePath))
					{
						while (reader.Read())
						{
							output.AppendLine(reader.GetString(0));
						}
					}
				}
			}
			catch (SqlException sqlexception)
			{
				throw SQLBackupGetLogException.CreateFromSqlException(sqlexception);
			}

			return output.ToString();
		}

		/// <summary>
		/// Lists copy attempts from the copy-list log joined to the copy list. The rows are
		/// filtered by copy list id or by backup id and ordered by copy start time, and each row
		/// becomes one CopyAttempt.
		/// </summary>
		public static IList<CopyAttempt> GetCopyListLogForCopyOrBackupId(Server server, bool fromCopyList, int id)
		{
			List<CopyAttempt> attempts = new List<CopyAttempt>();
			using (var conn = server.GetConnection())
			using (SqlCommand cmdGetCopyLogForCopyOrBackupId = conn.CreateCommand())
			{
				cmdGetCopyLogForCopyOrBackupId.CommandText =
					"exec master..sqbdata 'SELECT attempt,type,copystart,copyend,success,message,name FROM backupfiles_copylist_log bcl JOIN backupfiles_copylist bc ON bc.id = bcl.copylist_id";

				// The id is an int, so appending it to the quoted sqbdata argument gives, for
				// example, " WHERE backup_id=42".
				if (fromCopyList)
					cmdGetCopyLogForCopyOrBackupId.CommandText += " WHERE copylist_id=" + id;
				else
					cmdGetCopyLogForCopyOrBackupId.CommandText += " WHERE backup_id=" + id;

				// The closing quote ends the single-quoted statement that sqbdata receives, so
				// this must stay the last part appended.
				cmdGetCopyLogForCopyOrBackupId.CommandText += " ORDER BY copystart'";

				using (SqlDataReader reader = cmdGetCopyLogForCopyOrBackupId.ExecuteReader())
				{
					while (reader.Read())
						attempts.Add(new CopyAttempt(reader));
					return attempts;
				}
			}
		}

		/// <summary>
		/// Reads MAXDATABLOCK from the instance's global settings registry key. It returns -1,
		/// meaning no preset value, when the value is missing, unreadable or outside the allowed
		/// values.
		/// </summary>
		public static int GetMaxDataBlockDefault(Server server)
		{
			int? maxDataBlock = GetIntRegistrySetting(server, "MAXDATABLOCK");
			if (maxDataBlock == null)
			{
				return -1;
			}

			// Valid values are whole multiples of 65536 from 65536 to 2097152. For example 131072
			// is kept, while 100000 (not a multiple) and 4194304 (too large) both give -1.
			if ((maxDataBlock % 65536) != 0
				|| maxDataBlock < 65536
				|| maxDataBlock > 2097152)
			{
				return -1;
			}

			return maxDataBlock.Value;
		}

		/// <summary>
		/// Same scheme as GetMaxDataBlockDefault, applied to MAXTRANSFERSIZE with a lower ceiling.
		/// </summary>
		public static int GetMaxTransferSizeDefault(Server server)
		{
			int? maxTransferSize = GetIntRegistrySetting(server, "MAXTRANSFERSIZE");
			if (maxTransferSize == null)
			{
				return -1;
			}

			// The allowed range is 65536 to 1048576 in steps of 65536. For example 262144 is kept,
			// while 1114112 is above the ceiling and gives -1.
			if ((maxTransferSize % 65536) != 0
				|| maxTransferSize < 65536
				|| maxTransferSize > 1048576)
			{
				return -1;
			}

			return maxTransferSize.Value;
		}

		/// <summary>
		/// Returns the server's local clock from GetDate(). SQL errors propagate to the caller, but
		/// any other failure, such as a result that will not convert, yields DateTime.MinValue.
		/// </summary>
		public static DateTime GetServerTime(Server server)
		{
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand("SELECT GetDate()", connection))
					{
						return Convert.ToDateTime(command.ExecuteScalar());
					}
				}
			}
			catch (SqlException)
			{
				throw;
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Returns the minutes from server UTC to server local time. For example a server one hour
		/// ahead of UTC gives 60. Any exception, SQL ones included, gives 0.
		/// </summary>
		public static int GetGMTOffset(Server server)
		{
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand("SELECT DateDiff(mi, GetUTCDate(), GetDate()) as OFFSET"))
					{
						command.Connection = connection;

						return Convert.ToInt32(command.ExecuteScalar());
					}
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Reads SERVERPROPERTY('Collation') as a string; a NULL or non-string result gives null
		/// because GetServerProperty uses an "as string" cast.
		/// </summary>
		public static string GetCollation(Server server)
		{
			string result;
			GetServerProperty(server, "Collation", out result);

			return result;
		}

		/// <summary>
		/// Reads the service account of the SQL Server service from its registry key. The batch
		/// builds the key from MSSQL plus "Server" for a default instance, or plus "$" and the
		/// instance name for a named one, for example MSSQL$SALES.
		/// </summary>
		public static string GetSqlServerServiceAccount(Server server, SqlConnection connection)
		{
			using (AutoConnect cx = new AutoConnect(server, connection))
			{
				try
				{
					using (
						SqlCommand command =
							new SqlCommand(
								"DECLARE @rc int\r\n    DECLARE @machinename nvarchar(256)\r\n    DECLARE @instancename nvarchar(256)\r\n    DECLARE @regkey nvarchar(256)\r\n    DECLARE @accnt nvarchar(256)\r\n\r\n    SELECT   @machinename  = CONVERT(nvarchar(256), serverproperty('MachineName')),\r\n             @instancename = CONVERT(nvarchar(256), serverproperty('InstanceName'))\r\n\r\n\r\n    IF (@instancename IS NULL)\r\n    BEGIN\r\n        SELECT @instancename = 'Server'\r\n    END\r\n    ELSE\r\n    BEGIN\r\n        SELECT @instancename = '$' + @instancename\r\n    END\r\n\r\n    SELECT @regkey = N'SYSTEM\\CurrentControlSet\\Services\\MSSQL' + @instancename\r\n\r\n    EXEC master.dbo.xp_regread N'HKEY_LOCAL_MACHINE',\r\n                               @regkey,\r\n                               N'ObjectName',\r\n                               @accnt OUTPUT,\r\n                               N'no_output'\r\n    SELECT @accnt\r\n    ",
								cx.Connection))
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							// A missing row or a NULL value, for example when the key or the
							// ObjectName value is absent, falls through to the empty-string
							// result.
							if (reader.Read() && !reader.IsDBNull(0))
							{
								return reader.GetString(0);
							}
						}
					}

					return String.Empty;
				}
				catch (SqlException)
				{
					// SQL errors, for example no permission to run xp_regread, also give an empty
					// string instead of an exception.
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// Convenience overload that opens its own connection; the connection overload describes
		/// how the code and text are produced.
		/// </summary>
		public static void CheckServiceStatus(Server server, out int code, out string text)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				CheckServiceStatus(connection, out code, out text);
			}
		}

		/// <summary>
		/// Tests hosted storage credentials through sqbutility and returns the status and the
		/// tool's output text. The flag string picks Azure or AWS. A key id, secret or endpoint of
		/// "*" is sent as an empty string, and the bucket is passed unchanged.
		/// </summary>
		public static int S3Authenticate(Server server, S3Authentication s3Authentication, out string outputText)
		{
			using (var connection = server.GetConnection())
			{
				var isAzureText = s3Authentication.IsAzure ? "--azure" : "--aws";
					
				int status;
				string output;
				SQBUtility(connection, UtilityFunctionNumbers.TestHostedStorageAuthorization, isAzureText,
					s3Authentication.KeyId == "*"? "": s3Authentication.KeyId,
					s3Authentication.Secret == "*" ? "" :s3Authentication.Secret,
					s3Authentication.CustomEndpoint == "*" ? "" :s3Authentication.CustomEndpoint,
					s3Authentication.Bucket,
					out status, out output);

				outputText = output;
				return status;
			}
		}



		/// <summary>
		/// Fills the code and text from the service status call; code 0 comes with empty text. A
		/// server component error becomes its number and text instead of being thrown, and any
		/// other SqlException propagates.
		/// </summary>
		public static void CheckServiceStatus(SqlConnection connection, out int code, out string text)
		{
			code = 0;
			text = String.Empty;

			try
			{
				int status;
				string outputText;
				int windowsErrorCode; // unused
				SQBUtility(connection, UtilityFunctionNumbers.CheckServiceStatus, out status, out outputText, out windowsErrorCode);
				code = status;
				text = outputText;
			}
			catch (SqlException sqlexception)
			{
				if (ServerComponentErrors.IsServerComponentError(sqlexception))
				{
					code = ServerComponentErrors.GetServerComponentErrorNumber(sqlexception);
					text = ServerComponentErrors.GetServerComponentErrorText(sqlexception);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Chooses the data and log directory query by major version: 9 or later uses the newer
		/// query, anything older uses the older one.
		/// </summary>
		public static void GetDataDirectoryInformation(Server server, out string directory, out string logDirectory)
		{
			if (server.Version.Major >= 9)
			{
				GetSql2005DataDirectoryInformation(server, out directory, out logDirectory);
			}
			else
			{
				GetSql2000DataDirectoryInformation(server, out directory, out logDirectory);
			}
		}

		/// <summary>
		/// Asks sqbutility whether the server can use the folder with the requested rights. The
		/// first column of the reply is split on ':'. A second field of 1 means allowed; otherwise
		/// the third field is the error text. Any exception, a reply with too few fields included,
		/// gives false with a generic message.
		/// </summary>
		public static bool CheckFolderPemissions(Server server, FolderPermissions permissions, string path, out string errorMessage)
		{
			try
			{
				// Read | Write gives "RW", for example. The path is escaped as a SQL literal
				// before it goes into the N'...' string.
				string permissionsString = GetPermissionsString(permissions);
				string query = string.Format("EXECUTE master..sqbutility 999, N'{0}', N'{1}'", permissionsString, EngineUtilities.EscapeSQLLiteral(path));

				using (SqlConnection connection = server.GetConnection())
				using (SqlCommand cmdCheckFolderPermissions = new SqlCommand(query, connection))
				using (SqlDataReader reader = cmdCheckFolderPermissions.ExecuteReader())
				{
					reader.Read();
					string[] values = reader.GetString(0).Split(':');

					if (int.Parse(values[1]) == 1)
					{
						errorMessage = string.Empty;
						return true;
					}

					// An error text that itself contains ':' is cut at that colon, because only
					// values[2] is kept.
					errorMessage = values[2];
					return false;
				}
			}
			catch (Exception)
			{
				errorMessage = "An unknown error occured";
				return false;
			}
		}

		/// <summary>
		/// Builds an activation request for the serial through sqbutility and returns it as text.
		/// </summary>
		public static string GetActivationRequest(Server server, string serial)
		{
			string request = string.Empty;
			using (SqlConnection connection = server.GetConnection())
			{
				SQBUtility(connection, UtilityFunctionNumbers.GetActivationRequest, serial, out request);
			}

			return request;
		}

		public static string GetMachineHash(Server server)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				// Only the last value, the machine hash, is needed
				string status0;
				// The licence call fills eight outputs in a fixed order; only the eighth is
				// returned.
				string status1;
				string status2;
				string status3;
				string status4;
				string status5;
				string status6;
				string hash;
				SQBUtility(connection, UtilityFunctionNumbers.GetLicenseInfo, out status0, out status1, out status2, out status3, out status4, out status5, out status6, out hash);
				return hash;
			}
		}

		/// <summary>
		/// Passes the serial and the activation response to sqbutility and returns its two output
		/// strings unchanged.
		/// </summary>
		public static void ProcessActivationResponse(Server server, string serial, string response, out string output, out string message)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				SQBUtility(connection, UtilityFunctionNumbers.ProcessActivationResponse, serial, response, out output, out message);
			}
		}

		/// <summary>
		/// Runs licence deactivation and returns the error text and licence file value from the
		/// call's two outputs.
		/// </summary>
		public static void Deactivate(Server server, out string error, out string licfile)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				SQBUtility(connection, UtilityFunctionNumbers.DeactivateLicense, out error, out licfile);
			}
		}

		/// <summary>
		/// Get the state of the service.
		/// </summary>
		/// <param name="server">The server to get the state of the backup service from.</param>
		/// <returns>The state of the backup service.</returns>
		public static ServiceState GetSQLAgentState(Server server)
		{
			// Runs the stored Agent state query and maps its exact text: "Stopped.", "Running.",
			// "Starting..." and "Stopping...". Any other text, a null scalar or any exception
			// gives Unknown.
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand(Resources.SQL_QueryAgentState, connection))
					{
						switch (command.ExecuteScalar().ToString())
						{
							case "Stopped.":
								return ServiceState.Stopped;
							case "Running.":
								return ServiceState.Running;
							case "Starting...":
								return ServiceState.Starting;
							case "Stopping...":
								return ServiceState.Stopping;
							default:
								return ServiceState.Unknown;
						}
					}
				}
			}
			catch (Exception)
			{
				return ServiceState.Unknown;
			}
		}

		/// <summary>
		/// Start the SQL Server Agent on the server.
		/// </summary>
		/// <param name="server">The server on which you want to start the Agent.</param>
		/// <remarks>This method will try to start the Agent without stopping any services that may potentially be dependent on it.</remarks>
		public static void StartSQLAgent(Server server)
		{
			// Runs the stored start script with ExecuteNonQuery; errors from the server propagate
			// to the caller.
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(Resources.SQL_StartSQLAgent, connection))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Retrieves all of the data file names for a given database
		/// </summary>
		/// <param name="server">Server object which hosts the database</param>
		/// <param name="database">The name of the database for which we will retrieve all the data file names</param>
		/// <returns>A dictionary of database file logical names to physical file names</returns>
		public static Dictionary<string, string> GetDatabaseFileNames(Server server, Database database)
		{
			// Switches to the database and reads name and filename from sysfiles, trimming
			// trailing blanks. A SqlException, such as a database that cannot be opened, returns
			// what was read so far, usually nothing. A duplicate logical name makes Dictionary.Add
			// throw ArgumentException out of the method.
			Dictionary<string, string> results = new Dictionary<string, string>();

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					connection.ChangeDatabase(database.Name);

					using (SqlCommand command = new SqlCommand(string.Format("SELECT rtrim(name) as name, rtrim(filename) as filename  FROM sysfiles"), connection))
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								results.Add(reader["name"].ToString(), reader["filename"].ToString());
							}
						}
					}
				}
			}
			catch (SqlException)
			{
			}

			return results;
		}

		/// <summary>
		/// Asks sqbutility to extend the trial. An output of 0 is treated as a refusal and thrown
		/// as SQLBackupEngineException.
		/// </summary>
		public static void TryExtendTrail(Server server)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				int result;
				SQBUtility(connection, UtilityFunctionNumbers.ExtendTrial, out result);

				if (result == 0)
				{
					throw new SQLBackupEngineException("The trial could not be extended.");
				}
			}
		}

		/// <summary>
		/// Reads SERVERPROPERTY('MachineName'); the result is null if the value is not a string.
		/// </summary>
		public static string GetMachineName(Server server)
		{
			string result;
			GetServerProperty(server, "MachineName", out result);

			return result;
		}

		/// <summary>
		/// Reads SERVERPROPERTY('SERVERNAME'), which includes the instance part for a named
		/// instance.
		/// </summary>
		public static string GetFullInstanceName(Server server)
		{
			string result;
			GetServerProperty(server, "SERVERNAME", out result);

			return result;
		}

		/// <summary>
		/// Only a result of exactly 1 passes. A 0, an error value, or a NULL that
		/// CheckServerRoleMemebership turns into -1 all lead to the exception.
		/// </summary>
		public static void CheckSysadminMemebership(Server server)
		{
			int isMember;
			CheckServerRoleMemebership(server, "sysadmin", out isMember);

			if (isMember != 1)
			{
				throw new SQLBackupRequireSysAdminException("The user credentials supplied do not represent a member of the sysadmin role. SQL Backup requires sysadmin privileges.");
			}
		}

		/// <summary>
		/// Builds a per-database property cache in three passes over one connection. The stored
		/// information query creates one entry per database name. A size query then fills DataSize
		/// and DBCC SQLPERF(LOGSPACE) fills LogSize, both in bytes, and entries missing from those
		/// passes keep 0.
		/// </summary>
		public static Dictionary<string, DatabasePropertyCacheEntry> GetDatabasePropertiesCache(Server server)
		{
			Dictionary<string, DatabasePropertyCacheEntry> results = new Dictionary<string, DatabasePropertyCacheEntry>();

			// Get all the databases and features available
			using (SqlConnection connection = server.GetConnection())
			{
				// The server's command timeout is applied to each of the three commands, because
				// the size and log passes can be slow on servers with many databases.
				using (SqlCommand parentCommand = new SqlCommand(Resources.SQL_GetDatabaseInformation))
				{
					parentCommand.Connection = connection;
					parentCommand.CommandTimeout = server.CommandTimeout;

					using (SqlDataReader reader = parentCommand.ExecuteReader())
					{
						while (reader.Read())
						{
							DatabasePropertyCacheEntry entry = new DatabasePropertyCacheEntry();

							// The flag columns must come back as int; a column of another type
							// throws InvalidCastException and aborts the whole build.
							entry.IsSystemDatabase = (int) reader["IsSystemDatabase"] == 1;
							entry.IsInLoad = (int) reader["IsInLoad"] == 1;
							entry.IsInStandby = (int) reader["IsInStandby"] == 1;
							entry.IsOnline = (int) reader["IsOnline"] == 1;
							entry.IsOffline = (int) reader["IsOffline"] == 1;
							entry.IsRestoring = (int) reader["IsRestoring"] == 1;
							entry.IsRecovering = (int) reader["IsRecovering"] == 1;
							entry.IsSuspect = (int) reader["IsSuspect"] == 1;
							entry.IsEmergency = (int) reader["IsEmergency"] == 1;
							entry.IsReadOnly = (int) reader["IsReadOnly"] == 1;
							entry.IsPublished = (int) reader["IsPublished"] == 1;
							entry.RecoveryModel = (RecoveryModel) ((int) reader["RecoveryModel"]);

							// Nullable columns are checked by ordinal and defaulted: version 0,
							// creation date MinValue, and empty file name and collation.
							int versionColumn = reader.GetOrdinal("Version");
							if (reader.IsDBNull(versionColumn))
							{
								entry.DatabaseVersion = 0;
							}
							else
							{
								entry.DatabaseVersion = (int) reader["Version"];
							}

							int creationDateColumn = reader.GetOrdinal("CreationDate");
							if (reader.IsDBNull(creationDateColumn))
							{
								entry.CreationDate = DateTime.MinValue;
							}
							else
							{
								entry.CreationDate = reader.GetDateTime(creationDateColumn);
							}


							int fileNameColumn = reader.GetOrdinal("FileName");
							if (reader.IsDBNull(fileNameColumn))
							{
								entry.FileName = string.Empty;
							}
							else
							{
								entry.FileName = reader.GetString(fileNameColumn);
							}

							int collationColumn = reader.GetOrdinal("Collation");
							if (reader.IsDBNull(collationColumn))
							{
								entry.Collation = string.Empty;
							}
							else
							{
								entry.Collation = reader.GetString(collationColumn);
							}

							string name = reader["DatabaseName"] as string;
							entry.DatabaseName = name;

							// Add throws on a duplicate name, so the first query must return one
							// row per database.
							results.Add(name, entry);
						}
					}
				}

				// Query all of the data sizes
				using (SqlCommand parentCommand = new SqlCommand())
				{
					// Sizes are summed per database from sysaltfiles as 8 KB pages and converted
					// to KB. Totals at or above the threshold come back NULL and are stored as 0.
					parentCommand.CommandText = @"select
        name   = db_name(s_mf.dbid),
        size   = convert(bigint,
                                    case -- more than 2TB(maxint) worth of pages (by 8K each) can not fit an int...
                                    when sum(convert(bigint, s_mf.size)) >= 268435456
                                    then null
                                    else sum(convert(bigint, s_mf.size))*8 -- Convert from 8192 byte pages to Kb
                                    end), 
        REMARKS         = convert(varchar(254),null)
    from
        master..sysaltfiles s_mf
    where
        has_dbaccess(db_name(s_mf.dbid)) = 1 -- Only look at databases to which we have access
    group by s_mf.dbid
    order by 1

";
					parentCommand.CommandType = CommandType.Text;
					parentCommand.CommandTimeout = server.CommandTimeout;
					parentCommand.Connection = connection;

					using (SqlDataReader reader = parentCommand.ExecuteReader())
					{
						while (reader.Read())
						{
							try
							{
								int nameIndex = reader.GetOrdinal("name");
								int sizeIndex = reader.GetOrdinal("size");

								// A name missing from the dictionary throws KeyNotFoundException,
								// which the empty catch below absorbs, so that row is skipped.
								DatabasePropertyCacheEntry entry = results[reader.GetString(nameIndex)];
								if (reader.IsDBNull(sizeIndex))
								{
									entry.DataSize = 0;
								}
								else
								{
									// Converts KB to bytes: 1280 pages give 10240 KB from the
									// query and 10485760 bytes here.
									entry.DataSize = reader.GetInt64(sizeIndex)*1024;
								}

								// Subscription state is not queried; every database with a size
								// row has it set to false here.
								entry.IsSubscribed = false;
							}
							catch (Exception)
							{
							}
						}
					}
				}

				// Query all of the log sizes
				using (SqlCommand parentCommand = new SqlCommand())
				{
					// DBCC SQLPERF(LOGSPACE) returns the database name in column 0 and the log
					// size in MB as a float in column 1, which the fixed ordinals below rely on.
					parentCommand.CommandText = @"DBCC SQLPERF(LOGSPACE)";
					parentCommand.CommandType = CommandType.Text;
					parentCommand.Connection = connection;
					parentCommand.CommandTimeout = server.CommandTimeout;

					using (SqlDataReader reader = parentCommand.ExecuteReader())
					{
						while (reader.Read())
						{
							try
							{
								const int nameColumn = 0;
								const int logSizeColumn = 1;

								string name = reader.GetString(nameColumn);
								DatabasePropertyCacheEntry entry = results[name];

								if (reader.IsDBNull(logSizeColumn))
								{
									entry.LogSize = 0;
								}
								else
								{
									float size = reader.GetFloat(logSizeColumn);
									// Converts MB to bytes, rounding down: 1.5 MB gives 1572864
									// bytes.
									entry.LogSize = Convert.ToInt64(Math.Floor(size*1024*1024));
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Database snapshots are the rows of sys.databases with a nonzero source_database_id;
		/// names come back in the order the server returns them.
		/// </summary>
		public static List<string> GetSnapshotDatabases(Server server)
		{
			List<string> snapshotDatabases = new List<string>();
			string sql = "SELECT name FROM master.sys.databases WHERE source_database_id <> 0";

			using (SqlConnection conn = server.GetConnection())
			{
				using (SqlCommand cmd = new SqlCommand(sql, conn))
				{
					using (SqlDataReader dr = cmd.ExecuteReader())
					{
						while (dr.Read())
						{
							snapshotDatabases.Add(dr[0].ToString());
						}
					}
				}
			}

			return snapshotDatabases;
		}

		/// <summary>
		/// Retrieve a list of local and network drives available to the server.
		/// This list DOES exclude removeable and CD-ROM drives.
		/// </summary>
		/// <param name="server">The server to get the drives from.</param>
		/// <returns>A list of the drives avaliable for the inputted server.</returns>
		public static IList<string> GetNetworkShares(Server server, string name)
		{
			// Calls master..sqbdir with one unnamed parameter, the name, and returns the drive
			// column of each row. SQL errors are logged and rethrown as the sqbdir exception type.
			try
			{
				List<string> nwdrives = new List<string>();

				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand())
					{
						command.CommandTimeout = server.CommandTimeout;
						command.Connection = connection;
						command.CommandType = CommandType.StoredProcedure;
						command.CommandText = "master..sqbdir";

						SqlParameter nameParameter = new SqlParameter();
						nameParameter.Value = name;

						// The trace records the data source and the requested name before the
						// call, so a failing request can be matched to its input.
						s_Log.Verbose("GetNetworkShares master.sqbdir '" + connection.DataSource + "' '" + name + "'");

						command.Parameters.Add(nameParameter);
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								string drive = reader.GetString((int) ColumnOrdinals.sqbdir.drive);
								nwdrives.Add(drive);
							}
						}
					}
				}

				return nwdrives;
			}
			catch (SqlException e)
			{
				s_Log.Error("GetNetworkShares master.sqbdir '" + server.InstanceName + "' '" + name + "'", e);
				throw SQLBackupSqbdirException.CreateFromSqlException(e);
			     
			}
		}

		/// <summary>
		/// Creates or deletes a folder on the server through master..sqbdir. It passes the path, an
		/// action code and an NVarChar(4000) output for error text. Non-empty error text becomes a
		/// SQLBackupSqbdirException, and SQL errors are logged and converted to the same type.
		/// </summary>
		public static void CreateOrDeleteFolder(Server.FolderAction action, Server server, string path)
		{
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand())
					{
						command.CommandTimeout = server.CommandTimeout;
						command.Connection = connection;
						command.CommandType = CommandType.StoredProcedure;
						command.CommandText = "master..sqbdir";

						SqlParameter pathParameter = new SqlParameter();
						pathParameter.Value = path;
						SqlParameter actionParameter = new SqlParameter();

						// Create sends 1 and Delete sends 2; any other enum value throws a plain
						// Exception before the procedure runs.
						switch (action)
						{
							case Server.FolderAction.Create:
								actionParameter.Value = 1; //isCreate
								break;
							case Server.FolderAction.Delete:
								actionParameter.Value = 2; //isDelete
								break;
							default:
								throw new Exception();
						}

						s_Log.Verbose(string.Format("CreateOrDeleteFolder '{0}' '{1}' {2}", connection.DataSource, path, action));
						
						SqlParameter error = new SqlParameter();
						error.SqlDbType = SqlDbType.NVarChar;
						error.Size = 4000;
						error.Direction = ParameterDirection.Output;

						command.Parameters.Add(pathParameter);
						command.Parameters.Add(actionParameter);
						command.Parameters.Add(error);

						command.ExecuteNonQuery();

						// Output parameters are filled only after ExecuteNonQuery returns, so this
						// check must follow the call.
						if (error.Value != null && !String.IsNullOrEmpty(error.Value.ToString()))
						{
							throw new SQLBackupSqbdirException(SqbdirError.Unknown, error.Value.ToString(), null);
						}
					}
				}
			}
			catch (SqlException e)
			{
				s_Log.Error(string.Format("CreateOrDeleteFolder '{0}' {1}", path, action), e);
				throw SQLBackupSqbdirException.CreateFromSqlException(e);
			}
		}

		/// <summary>
		/// Lists linked servers whose product name starts with "SQL Server", leaving out the row
		/// whose network name matches the current server.
		/// </summary>
		public static IList<string> GetLinkedServers(Server server)
		{
			List<string> linkedServers = new List<string>();

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					command.Connection = connection;
					command.CommandType = CommandType.Text;
					command.CommandText = "SELECT srvname FROM sysservers WHERE srvnetname <> CAST(SERVERPROPERTY('ServerName') AS sysname) AND srvproduct LIKE 'SQL Server%'";


					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							string value = reader.GetString(0);
							linkedServers.Add(value);
						}
					}
				}
			}


			return linkedServers;
		}

		/// <summary>
		/// Classifies a database in three steps: the sp_CheckDatabase procedure must exist, it must
		/// return nonzero, and then a stored function's text decides the version. The existence
		/// check comes first so that a missing procedure gives None instead of an error.
		/// </summary>
		public static ReportingDbType CheckDatabaseIsReportingDatabase(Server server, string database)
		{

			if (!DoesObjectExistInDatabase(server, database, "sp_CheckDatabase"))
			{
				return ReportingDbType.None;
			}

			using (SqlConnection connection = server.GetConnection())
			{
				connection.ChangeDatabase(database);
				using (SqlCommand command = new SqlCommand("sp_CheckDatabase", connection))
				{
					command.CommandType = CommandType.StoredProcedure;
					// The scalar is cast straight to int, so the procedure must return an int in
					// its first column.
					if ((int)command.ExecuteScalar() == 0)
					{
						return ReportingDbType.None;
					}
				}

				using (SqlCommand command = new SqlCommand(@"
select text from dbo.syscomments m left join dbo.sysobjects o on type='FN' 
where m.id = o.id and name='fn_generate_restore_log_update_cmd'
", connection))
				{
					// A function text without '*' gives V6. A text containing '*', or no function
					// at all (a null scalar), gives PreV6.
					string code = command.ExecuteScalar() as string;
					if (code != null && !(code.Contains("*")))
					{
						return ReportingDbType.V6;
					}
					return ReportingDbType.PreV6;
				}
			}
		}

		/// <summary>
		/// Runs sp_sync_backup_data in the given database for one linked server name. It allows up
		/// to 600 seconds instead of the server's usual command timeout.
		/// </summary>
		public static void UpdateLinkedServer(Server server, string database, string serverName)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				connection.ChangeDatabase(database);

				using (SqlCommand command = new SqlCommand("sp_sync_backup_data", connection))
				{
					command.CommandTimeout = 600;
					SqlParameter serverNameParameter = new SqlParameter("@servername", SqlDbType.NVarChar, 4000);
					serverNameParameter.Value = serverName;
					command.Parameters.Add(serverNameParameter);

					command.CommandType = CommandType.StoredProcedure;
					command.ExecuteNonQuery();
				}
			}
		}

		public static void AddLinkedServer(Server server, string serverName)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand("sp_addlinkedserver", connection))
				{
					SqlParameter serverNameParameter = new SqlParameter("@server", SqlDbType.NVarChar, 4000);
					serverNameParameter.Value = serverName;
					command.Parameters.Add(serverNameParameter);

					command.CommandType = CommandType.StoredProcedure;
					command.ExecuteNonQuery();
				}
			}
		}

		public static void RemoveLinkedServer(Server server, string serverName)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand("sp_dropserver", connection))
				{
					SqlParameter serverNameParameter = new SqlParameter("@server", SqlDbType.NVarChar, 4000);
					serverNameParameter.Value = serverName;
					command.Parameters.Add(serverNameParameter);

					command.CommandType = CommandType.StoredProcedure;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Runs sp_helpdistributiondb and keeps the first column of each row, the distribution
		/// database names.
		/// </summary>
		public static List<string> GetDistributionDatabases(Server server)
		{
			List<string> distributionDatabases = new List<string>();
			string sql = "EXECUTE sp_helpdistributiondb ";

			using (SqlConnection conn = server.GetConnection())
			{
				using (SqlCommand cmd = new SqlCommand(sql, conn))
				{
					using (SqlDataReader dr = cmd.ExecuteReader())
					{
						while (dr.Read())
						{
							distributionDatabases.Add(dr[0].ToString());
						}
					}
				}
			}

			return distributionDatabases;
		}

		/// <summary>
		/// Deletes one stored backup setting by name; the integer output of the call is ignored.
		/// </summary>
		public static void DeleteTemplate(Server server, string name)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				int result;
				SQBUtility(connection, UtilityFunctionNumbers.DeleteBackupSetting, name, out result);
			}
		}

		/// <summary>
		/// Asks for a hosted-storage upload to be cancelled and turns known replies into user
		/// messages, matching without regard to case. It returns true only when the reply contains
		/// "upload cancelled". "Upload already cancelled" lacks that exact phrase, so it gives
		/// false with the first message.
		/// </summary>
		public static bool CancelUpload(Server server, int logCopyId, out string outputMessage)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				string result = string.Empty;
				SQBUtility(connection, UtilityFunctionNumbers.CancelUpload, logCopyId, out result);
				if (result.ToLowerInvariant().Contains("upload already cancelled"))
					outputMessage = "Cancel failed: the upload has already been cancelled.";
				else if (result.ToLowerInvariant().Contains("upload already expired"))
					outputMessage = "Cancel failed: the maximum number of upload attempts has been reached and the file has been removed from the queue.";
				else if (result.ToLowerInvariant().Contains("file already uploaded"))
					outputMessage = "Cancel failed: the file has been uploaded to hosted storage. See Backup Properties for details.";
				else
					outputMessage = result;
				// Any reply not matched above is returned unchanged as the message.
				return result.ToLowerInvariant().Contains("upload cancelled");
			}
		}

		#endregion

		#region internal static methods

		/// <summary>
		/// Rebuilds the database's filegroups and their files. Filegroups are cleared first, so a
		/// failure at a later step leaves only what was added before it. Each file is attached to
		/// the loaded filegroup whose ID matches its group id, and files whose group was not loaded
		/// are dropped.
		/// </summary>
		internal static void GetFileGroupInformation(Database database)
		{
			// Each group's size is its file pages times the page size read from spt_values divided
			// by 1024, summed per group. Groups with no files get 0.
			string sql = @"
declare @PageSize float 
select @PageSize=v.low/1024.0 from master..spt_values v 
                where v.number=1 and v.type='E'		

SELECT
g.groupname AS [Name],
CAST(g.groupid AS int) AS [ID],
CAST(g.status & 0x10 AS bit) AS [IsDefault], 
CAST(g.status & 0x08 AS bit) AS [ReadOnly], 
CAST(ISNULL((select sum(s.size * @PageSize) 
from dbo.sysfiles s 
where s.groupid = g.groupid), 0) AS float) AS [Size] FROM dbo.sysfilegroups AS g 
ORDER BY [Name] ASC
";


			// Clear all filegroups
			database.ClearFileGroups();

			// Grab a connection
			using (SqlConnection connection = database.Server.GetConnection())
			{
				// If the database cannot be opened, for example because it is offline, the method
				// returns with no filegroups.
				try
				{
					connection.ChangeDatabase(database.Name);
				}
				catch (SqlException)
				{
					return;
				}

				// Since this sometimes doesn't work in SQL 7, just eat the exceptions
				using (SqlCommand command = new SqlCommand(sql, connection))
				{
					// A failure in the filegroup query leaves no groups, and the file query below
					// then has nothing to attach files to.
					try
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								FileGroup fileGroup = new FileGroup();

								fileGroup.Name = reader.GetString(0);
								fileGroup.ID = Convert.ToInt32(reader.GetValue(1));
								fileGroup.IsDefault = Convert.ToInt32(reader.GetValue(2)) != 0;
								fileGroup.IsReadOnly = Convert.ToInt32(reader.GetValue(3)) != 0;
								fileGroup.Size = Convert.ToDouble(reader.GetValue(4));

								database.AddFileGroup(fileGroup);
							}
						}
					}
					catch (SqlException)
					{
					}
				}

				// Version 10 and later use a different file query; both queries must return the
				// group id in column 11 and the file columns in the order read below.
				string sqlFile = database.Server.Version.Major >= 10
				                 	? Resources.SQL_GetFilesSql2008
				                 	: Resources.SQL_GetFilesSql2000;

				using (SqlCommand command = new SqlCommand(sqlFile, connection))
				{
					try
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								// Column 11 holds the file's group id, which is compared with each
								// loaded filegroup's ID.
								int groupID = Convert.ToInt32(reader.GetValue(11));
								foreach (FileGroup fileGroup in database.FileGroups)
								{
									if (fileGroup.ID == groupID)
									{
										DatabaseFile databaseFile = new DatabaseFile();

										databaseFile.DisplayName = reader.GetString(0);
										databaseFile.AvailableSpace = Convert.ToDouble(reader.GetValue(1));
										databaseFile.FileName = reader.GetString(2);
										databaseFile.Growth = Convert.ToDouble(reader.GetValue(3));
										databaseFile.GrowthType = Convert.ToInt32(reader.GetValue(4));
										databaseFile.ID = Convert.ToInt32(reader.GetValue(5));
										databaseFile.IsPrimaryFile = Convert.ToInt32(reader.GetValue(6)) != 0;
										databaseFile.MaxSize = Convert.ToDouble(reader.GetValue(7));
										databaseFile.Size = Convert.ToDouble(reader.GetValue(8));
										databaseFile.UsedSpace = Convert.ToDouble(reader.GetValue(9));

										fileGroup.AddFile(databaseFile);
									}
								}
							}
						}
					}
					catch (SqlException)
					{
						// A failure in the file query ends the method; filegroups already loaded
						// stay, possibly with only some of their files.
						return;
					}
				}
			}
		}

		/// <summary>
		/// Runs a query and returns one column of the first row as text, or null when there are no
		/// rows. A NULL value gives an empty string, because DBNull.ToString returns "".
		/// </summary>
		internal static string GetString(Server server, string query, int index)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(query, connection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							return reader.GetValue(index).ToString();
						}

						return null;
					}
				}
			}
		}

		/// <summary>
		/// DATABASEPROPERTYEX maps SIMPLE to 1, BULK_LOGGED to 4, and anything else, including FULL
		/// or the NULL returned for an unknown name, to 2. The number is then cast to
		/// RecoveryModel.
		/// </summary>
		internal static RecoveryModel GetDatabaseRecoveryModel(Server server, Database database)
		{
			string sql =
				string.Format(
					@"SELECT CASE DATABASEPROPERTYEX('{0}', 'Recovery') WHEN 'SIMPLE' THEN 1 WHEN 'BULK_LOGGED' THEN 4 ELSE /*FULL*/ 2 END AS [RecoveryModel]",
					EngineUtilities.EscapeSQLLiteral(database.Name));

			// Use a SQL SELECT query to get the recovery model for the database.
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(sql, connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						return (RecoveryModel) ((int) reader[0]);
					}
				}
			}
		}

		/// <summary>
		/// Returns the database's internal version from DATABASEPROPERTYEX. It returns 0 when there
		/// is no row, the value is NULL, or a SQL error occurs.
		/// </summary>
		internal static int GetDatabaseVersion(Server server, Database database)
		{
			// Use a SQL SELECT query to get the version for the database.
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (
						SqlCommand command =
							new SqlCommand(
								string.Format("SELECT DATABASEPROPERTYEX('{0}','version')",
								              EngineUtilities.EscapeSQLLiteral(database.Name)),
								connection))
					{
						using (SqlDataReader reader = command.ExecuteReader())
						{
							if (reader.Read())
							{
								// Make sure the value retrieved is not NULL.
								if (!reader.IsDBNull(0))
								{
									// The version is stored as a 32-bit integer.
									return Convert.ToInt32(reader.GetValue(0));
								}
							}
						}
					}
				}
			}
			catch (SqlException)
			{
			}

			// The version could not be retrieved, return a default value of 0.
			return 0;
		}

		#endregion

		#region private static methods

		/// <summary>
		/// Reads an integer value from the instance's global settings key through xp_regread, using
		/// "(LOCAL)" in the key path for a default instance. It returns null when the value is
		/// missing or empty, not a number, too big for int, or the query fails.
		/// </summary>
		private static int? GetIntRegistrySetting(Server server, string name)
		{
			try
			{
				object result;
				using (SqlConnection connection = server.GetConnection())
				{
					string instanceName = server.InstanceName;
					if (string.IsNullOrEmpty(instanceName))
					{
						instanceName = "(LOCAL)";
					}

					using (
						SqlCommand command =
							new SqlCommand(
								"DECLARE @datapath int\r\nEXEC master..xp_regread 'HKEY_LOCAL_MACHINE',\r\n" +
								"    @key ,\r\n    @value, @datapath OUTPUT\r\nselect @datapath", connection))
					{
						// The key and value names go in as parameters, so only the fixed batch
						// text is sent as SQL.
						command.Parameters.Add("@key", SqlDbType.NVarChar, 4000).Value =
							"SOFTWARE\\ZalriLio\\SQL Backup\\BackupSettingsGlobal\\" + instanceName;
						command.Parameters.Add("@value", SqlDbType.NVarChar, 4000).Value = name ?? string.Empty;
						result = command.ExecuteScalar();
					}
				}

				// Convert.ToString of a null or DBNull result gives an empty string, which maps to
				// null below.
				string temp = Convert.ToString(result);
				if (string.IsNullOrEmpty(temp))
				{
					return null;
				}

				return int.Parse(temp);
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (SqlException)
			{
			}

			return null;
		}

		/// <summary>
		/// Passes the older directory query to the shared reader.
		/// </summary>
		private static void GetSql2000DataDirectoryInformation(Server server, out string directory, out string logDirectory)
		{
			GetSQLDataDirectionInformation(server, out directory, out logDirectory,
				Resources.SQL_SQL2000DataDirectoryInformationQuery);
		}

		/// <summary>
		/// Passes the newer directory query to the shared reader.
		/// </summary>
		private static void GetSql2005DataDirectoryInformation(Server server, out string directory, out string logDirectory)
		{
			GetSQLDataDirectionInformation(server, out directory, out logDirectory,
				Resources.SQL_SQL2005DataDirectoryInformationQuery);
		}

		/// <summary>
		/// Runs the version-specific query and reads the data directory from column 0 and the log
		/// directory from column 1. NULL columns leave empty strings, and any exception resets both
		/// to empty.
		/// </summary>
		private static void GetSQLDataDirectionInformation(Server server, out string directory, out string logDirectory, string query)
		{
			directory = string.Empty;
			logDirectory = string.Empty;

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand cmdGetDataInfo = new SqlCommand(query, connection))
					using (SqlDataReader reader = cmdGetDataInfo.ExecuteReader())
					{
						reader.Read();

						if (!reader.IsDBNull(0))
						{
							directory = reader.GetString(0);
						}
						if (!reader.IsDBNull(1))
						{
							logDirectory = reader.GetString(1);
						}
					}
				}
			}
			catch (Exception)
			{
				directory = string.Empty;
				logDirectory = string.Empty;
			}
		}

		/// <summary>
		/// Builds the rights code from the flags in a fixed order: Read | Erase gives "RE", and no
		/// flags give an empty string.
		/// </summary>
		private static string GetPermissionsString(FolderPermissions permissions)
		{
			string s = string.Empty;

			if ((permissions & FolderPermissions.Read) == FolderPermissions.Read)
			{
				s += "R";
			}
			if ((permissions & FolderPermissions.Write) == FolderPermissions.Write)
			{
				s += "W";
			}
			if ((permissions & FolderPermissions.Erase) == FolderPermissions.Erase)
			{
				s += "E";
			}

			return s;
		}

		/// <summary>
		/// Opens a connection from the supplied details and disposes it at once; a failure to
		/// connect surfaces as the exception from GetOpenConnection.
		/// </summary>
		[DoNotCaptureVariables]
		public static void TestConnection(Server svr, ConnectionInformation connectionInformation)
		{
			string connectionString = connectionInformation.GetConnectionString();

			using (ConnectionManager.Default.GetOpenConnection(connectionString, svr))
			{
				s_Log.Debug("Connection made");
			}
		}

		/// <summary>
		/// Returns the stored value as a string, null if that value is not a string, or "" when the
		/// key is absent.
		/// </summary>
		internal static string GetValueOrEmptyString(Hashtable serverSettings, string key)
		{
			if (serverSettings.ContainsKey(key))
			{
				return serverSettings[key] as string;
			}

			return "";
		}

		/// <summary>
		/// Sends a test mail through sqbutility with the requested SMTP encryption applied for the
		/// test only. The settings are read first so the finally block can write the old
		/// SMTPEncoding back even when the test fails. All exceptions are swallowed, and a
		/// non-empty response is the success signal.
		/// </summary>
		public static bool SendTestEmail(Server server, string mailToAddress, string host, decimal port, string username,
			string password, string fromAddress, string encryption, out string response)
		{
			response = String.Empty;

			// Remember the current value of SMPTEncoding, so that we can restore it after doing a test.
			Hashtable settings = GetSettings(server);

			try
			{
				SetSetting(server, "SMTPEncoding", encryption);

				// Need to base64 encode the password for transmition / storage.
				using (SqlConnection connection = server.GetConnection())
				{
					string encodedPassword = password;
					// The password is encoded by EngineUtilities with a fixed key string before it
					// is passed. The host and port travel together as "host:port", for example
					// "mail:25".
					encodedPassword = EngineUtilities.ObfuscateAndBase64EncodeString(encodedPassword, "Hey Mr Postman!");

					SQBUtility(connection, UtilityFunctionNumbers.TestEmailServer,
					           string.Format("{0}:{1}", host, port), username, encodedPassword, fromAddress,
					           mailToAddress, out response);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Restores the earlier encoding, or an empty string if none was stored.
				SetSetting(server, "SMTPEncoding", (GetValueOrEmptyString(settings, "SMTPEncoding")));
			}

			return !string.IsNullOrEmpty(response);
		}

		#endregion

		#region public static methods

		/// <summary>
		/// Parses the settings text from sqbutility. The text is split on CRLF and each line at its
		/// first '=', so "A=B=C" becomes key "A" with value "B=C". Every line must contain '=', and
		/// a repeated key keeps its last value.
		/// </summary>
		public static Hashtable GetSettings(Server server)
		{
			Hashtable settings = new Hashtable();
			using (SqlConnection connection = server.GetConnection())
			{
				string rawSettings;
				SQBUtility(connection, UtilityFunctionNumbers.GetSettings, out rawSettings);

				foreach (string line in rawSettings.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] pair = line.Split(new[] {'='}, 2);
					settings[pair[0]] = pair[1];
				}
			}

			return settings;
		}

		/// <summary>
		/// Reads the licence outputs in their returned order. The status must parse as an int. The
		/// two numeric fields use the invariant culture, so "1.5" means one and a half on any
		/// locale, and an empty field gives 0.
		/// </summary>
		public static License GetLicenseInformation(Server server)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				string sStatus;
				string sUsername;
				string sExpiration;
				string sInvms;
				string sOutvms;
				string sVersion;
				string sIdhost;
				string sVffl0;
				SQBUtility(connection, UtilityFunctionNumbers.GetLicenseInfo, out sStatus, out sExpiration,
				           out sUsername, out sInvms, out sOutvms, out sVffl0, out sVersion, out sIdhost);

				int status = int.Parse(sStatus);
				float invms = 0.0f;
				if (!String.IsNullOrEmpty(sInvms))
				{
					invms = float.Parse(sInvms, CultureInfo.InvariantCulture);
				}

				float outvms = 0.0f;
				if (!String.IsNullOrEmpty(sOutvms))
				{
					outvms = float.Parse(sOutvms, CultureInfo.InvariantCulture);
				}

				return new License(status, sUsername, invms, outvms, sIdhost);
			}
		}

		/// <summary>
		/// xp_msver returns the processor count in column 3 of its row. No row, a non-numeric value
		/// or a SQL error gives 1.
		/// </summary>
		public static int GetProcessorCount(Server server)
		{
			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand("EXEC master..xp_msver ProcessorCount", connection))
					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (!reader.Read())
						{
							return 1;
						}
						return Convert.ToInt32(reader[3]);
					}
				}
			}
			catch (FormatException)
			{
			}
			catch (SqlException)
			{
			}

			return 1;
		}

		/// <summary>
		/// Reads the processor type number from column 2 of xp_msver's row and gives a fixed
		/// description for the listed types; other types take column 3 as their description. Format
		/// or SQL errors keep Unknown and the default description.
		/// </summary>
		public static ProcessorType GetProcessorType(Server server, out string description)
		{
			description = ProcessorTypeName_Unknown;
			ProcessorType result = ProcessorType.Unknown;

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand("EXEC master..xp_msver ProcessorType", connection))
					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (!reader.Read())
							return result;

						result = (ProcessorType) Convert.ToInt32(reader.GetValue(2));

						switch (result)
						{
							case ProcessorType.Intel386:
								description = "Intel 386 32-bit";
								break;
							case ProcessorType.Intel486:
								description = "Intel 486 32-bit";
								break;
							case ProcessorType.IntelPentium:
								description = "Intel Pentium 32-bit";
								break;
							case ProcessorType.IntelIA64:
								description = "Intel IA64 64-bit";
								break;
							case ProcessorType.AMDX64:
								description = "AMD X64 64-bit";
								break;
							default:
								description = Convert.ToString(reader.GetValue(3));
								break;
						}
					}
				}
			}
			catch (FormatException)
			{
			}
			catch (SqlException)
			{
			}

			return result;
		}

		public static bool IsLocal(IServer server)
		{
			//Consider '.' to be the same as '(local)'.
			if (server.ServerAddress.StartsWith("."))
				return true;

			// This machine's addresses are those DNS returns for its own host name; an address
			// starting with "." has already been treated as local above.
			var machineIPs = new List<IPAddress>(Dns.GetHostEntry(Dns.GetHostName()).AddressList);
			var serverHostNameType = Uri.CheckHostName(server.ServerAddress);

			// Server address contains IP address
			if (serverHostNameType == UriHostNameType.IPv4 || serverHostNameType == UriHostNameType.IPv6)
			{
				var serverIP = IPAddress.Parse(server.ServerAddress);
				return IPAddress.IsLoopback(serverIP) || machineIPs.Contains(serverIP);
			}

			// Server address is a hostname - resolve and check
			try
			{
				// A host name is resolved, and one resolved address matching this host is enough;
				// a name that fails to resolve gives false.
				var hostIPs = Dns.GetHostAddresses(server.ServerAddress);
				return new List<IPAddress>(hostIPs).Any(machineIPs.Contains);
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public static WindowsVersion GetWindowsVersion(Server server)
		{
			WindowsVersion ver = WindowsVersion.Unknown;

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand("SELECT @@VERSION", connection))
				{
					var version = (command.ExecuteScalar() as string);
					if (version != null)
					{
						if (version.ToUpperInvariant().Contains("WINDOWS NT 5.0"))
						{
							ver = WindowsVersion.NT5_0;
						}
						else if (version.ToUpperInvariant().Contains("WINDOWS NT 5.1"))
						{
							ver = WindowsVersion.NT5_1;
						}
						else if (version.ToUpperInvariant().Contains("WINDOWS NT 5.2"))
						{
							ver = WindowsVersion.NT5_2;
						}
						else if (version.ToUpperInvariant().Contains("WINDOWS NT 6"))
						{
							ver = WindowsVersion.NT6;
						}
					}
				}
			}

			return ver;
		}

		/// <summary>
		/// Checks each known framework registry key through xp_regread and ORs together the flags
		/// of those with a non-empty Install value. Several versions can be reported at once, for
		/// example v2_0 | v3_5.
		/// </summary>
		public static DotNetVersion GetDotNetVersions(Server server)
		{
			Dictionary<DotNetVersion, string> dotNetMap = new Dictionary<DotNetVersion, string>();
			dotNetMap.Add(DotNetVersion.v2_0, @"Software\Microsoft\NET Framework Setup\NDP\v2.0.50727");
			dotNetMap.Add(DotNetVersion.v3_0, @"Software\Microsoft\NET Framework Setup\NDP\v3.0\Setup");
			dotNetMap.Add(DotNetVersion.v3_5, @"Software\Microsoft\NET Framework Setup\NDP\v3.5");
			dotNetMap.Add(DotNetVersion.v4_0CP, @"Software\Microsoft\NET Framework Setup\NDP\v4\Client");
			dotNetMap.Add(DotNetVersion.v4_0FP, @"Software\Microsoft\NET Framework Setup\NDP\v4\Full");

			DotNetVersion detected = DotNetVersion.None;

			foreach (var entry in dotNetMap)
			{
				string sExistsQuery = String.Format(@"DECLARE @RegLoc VARCHAR(100)
                                            select @RegLoc='{0}'
 
                                            EXEC [master].[dbo].[xp_regread]    @rootkey='HKEY_LOCAL_MACHINE', 
                                                                                @key=@RegLoc, 
                                                                                @value_name='Install'", entry.Value);

				// xp_regread returns the value name and its data, and column 1 is the data. No row
				// gives null and a NULL value gives "", both treated as not installed.
				string sExists = GetString(server, sExistsQuery, 1);
				if (!String.IsNullOrEmpty(sExists))
					detected |= entry.Key;
			}

			return detected;
		}

		/// <summary>
		/// True when the server settings contain the HostedStorageS3Bitbucket key. A failure to
		/// read the settings is logged and gives false.
		/// </summary>
		public static bool IsS3CloudUploadClientAvailable(Server server)
		{
			try
			{
				var settings = GetSettings(server);
				return settings.ContainsKey("HostedStorageS3Bitbucket");
			}
			catch (Exception e)
			{
				s_Log.Error("Unable to get settings for HostedStorageS3Bitbucket", e);
			}

			return false;
		}

		/// <summary>
		/// Stores a string setting through sqbutility; the integer result of the call is discarded.
		/// </summary>
		public static void SetSetting(Server server, string setting, string value)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				int unused;
				SQBUtility(connection, UtilityFunctionNumbers.SetStringSetting, setting, value, out unused);
			}
		}

		/// <summary>
		/// CHARINDEX gives 0 when the server collation lacks "_CI_", and the bit conversion turns
		/// any nonzero position into 1. "SQL_Latin1_General_CP1_CI_AS" yields 1, so the method
		/// returns false.
		/// </summary>
		public static bool IsCaseSensitive(Server server)
		{
			bool caseSensitive = false;

			using (SqlConnection connection = server.GetConnection())
			{
				string query = @"SELECT CONVERT(bit, CHARINDEX('_CI_', CAST(SERVERPROPERTY('Collation') AS nvarchar(100))))";
				using (SqlCommand command = new SqlCommand(query, connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						caseSensitive = !((bool) reader[0]);
					}
				}
			}

			return caseSensitive;
		}

		/// <summary>
		/// ISNULL maps a NULL IsClustered to 0, and any nonzero value means the instance is
		/// clustered.
		/// </summary>
		public static bool IsCluster(Server server)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				string query = @"SELECT ISNULL(SERVERPROPERTY('IsClustered'), 0)";
				using (SqlCommand command = new SqlCommand(query, connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						return Convert.ToInt32(reader.GetValue(0)) != 0;
					}
				}
			}
		}

		/// <summary>
		/// A server that is not clustered returns an empty list without any query. Otherwise the
		/// node query is chosen by major version, with 9 or later using the newer one.
		/// </summary>
		public static List<string> GetClusterPhysicalNodes(Server server)
		{
			// Instantly rule out non-clustered scenario
			if (!server.IsCluster)
			{
				return new List<string>();
			}

			if (server.Version.Major >= 9)
			{
				return GetSQL2005ClusterPhysicalNodes(server);
			}
			
			return GetSQL2000ClusterPhysicalNodes(server);
		}

		/// <summary>
		/// Runs the older node query and collects column 0 of each row as a node name.
		/// </summary>
		private static List<string> GetSQL2000ClusterPhysicalNodes(Server server)
		{
			List<string> nodes = new List<string>();
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(Resources.SQL_GetSQL2000ClusterNodes, connection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							nodes.Add(reader[0].ToString());
						}
					}						
				}
			}

			return nodes;
		}

		/// <summary>
		/// Runs the newer node query and collects column 0 of each row as a node name.
		/// </summary>
		private static List<string> GetSQL2005ClusterPhysicalNodes(Server server)
		{
			List<string> nodes = new List<string>();
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(Resources.SQL_GetSQL2005ClusterNodes, connection))
				{
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							nodes.Add(reader[0].ToString());
						}
					}						
				}
			}

			return nodes;
		}

		/// <summary>
		/// Stores an integer setting through its own function number; the result is discarded.
		/// </summary>
		public static void SetSetting(Server server, string setting, int value)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				int unused;
				SQBUtility(connection, UtilityFunctionNumbers.SetIntSetting, setting, value, out unused);
			}
		}

		/// <summary>
		/// Version.Parse needs a ProductVersion string; a NULL property gives null here and makes
		/// Parse throw.
		/// </summary>
		public static Version GetVersion(Server server)
		{
			string version;
			GetServerProperty(server, "ProductVersion", out version);

			return Version.Parse(version);
		}

		public static bool IsSQLBackupInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqlbackup");
		}

		public static bool IsSqbUtilityInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqbutility");
		}

		public static bool IsSqbMemoryInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqbmemory");
		}

		public static bool IsSqbStatusInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqbstatus");
		}

		public static bool IsSqbDataInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqbdata");
		}

		public static bool IsSqbDirInstalled(Server server)
		{
			return IsStoredProcedureInstalled(server, "master..sqbdir");
		}

		/// <summary>
		/// Stops at the first missing procedure. Each check opens its own connection, so a fully
		/// installed server costs six round trips.
		/// </summary>
		public static bool IsSQLBackupFullyInstalled(Server server)
		{
			return IsSQLBackupInstalled(server) && IsSqbUtilityInstalled(server) && IsSqbMemoryInstalled(server) &&
			       IsSqbStatusInstalled(server) && IsSqbDataInstalled(server) && IsSqbDirInstalled(server);
		}

		/// <summary>
		/// OBJECT_ID returns NULL for an unknown name, and ISNULL maps that to 0. The name goes in
		/// as a parameter and may carry a database prefix such as master.. .
		/// </summary>
		public static bool IsStoredProcedureInstalled(Server server, string storedProcedureName)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (
					SqlCommand command =
						new SqlCommand("SELECT ISNULL(OBJECT_ID (@name), 0)", connection))
				{
					command.Parameters.Add("@name", SqlDbType.NVarChar, 4000).Value = storedProcedureName ?? string.Empty;
					command.CommandTimeout = server.CommandTimeout;
					return (int) command.ExecuteScalar() != 0;
				}
			}
		}

		/// <summary>
		/// Same check as IsStoredProcedureInstalled, but the name is resolved inside the given
		/// database after ChangeDatabase.
		/// </summary>
		public static bool DoesObjectExistInDatabase(Server server, string database, string tableName)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				connection.ChangeDatabase(database);

				using (
					SqlCommand command =
						new SqlCommand("SELECT ISNULL(OBJECT_ID (@name), 0)", connection))
				{
					command.Parameters.Add("@name", SqlDbType.NVarChar, 4000).Value = tableName ?? string.Empty;
					command.CommandTimeout = server.CommandTimeout;
					return (int) command.ExecuteScalar() != 0;
				}
			}
		}

		public static Version GetBackupVersion(Server server)
		{
			int major;
			int minor;
			int revision;
			int build;

			using (SqlConnection connection = server.GetConnection())
			{
				string version;
				SQBUtility(connection, UtilityFunctionNumbers.GetDllVersion, out version);

				string[] parts = version.Split('.');
				major = int.Parse(parts[0]);
				minor = int.Parse(parts[1]);
				revision = int.Parse(parts[2]);
				build = int.Parse(parts[3]);
			}

			return new Version(major, minor, revision, build);
		}

		/// <summary>
		/// Returns the same value as GetBackupVersion.
		/// </summary>
		public static Version GetDllVersion(Server server)
		{
			return GetBackupVersion(server);
		}

		/// <summary>
		/// Same four-part parsing as GetBackupVersion, applied to the service application version.
		/// </summary>
		public static Version GetServiceApplicationVersion(Server server)
		{
			int major;
			int minor;
			int revision;
			int build;

			using (SqlConnection connection = server.GetConnection())
			{
				string version;
				SQBUtility(connection, UtilityFunctionNumbers.GetServiceApplicationVersion, out version);

				string[] parts = version.Split('.');
				major = int.Parse(parts[0]);
				minor = int.Parse(parts[1]);
				revision = int.Parse(parts[2]);
				build = int.Parse(parts[3]);
			}

			return new Version(major, minor, revision, build);
		}

		/// <summary>
		/// Lists Agent jobs through sp_help_job and builds each Job from its row with JobFactory.
		/// The server's job filter is sent as the description argument only when set, and an
		/// Audit.Timing scope times the read.
		/// </summary>
		public static IList<Job> GetJobs(Server server)
		{
			IList<Job> result = new List<Job>();

			// retrieve all local sql jobs
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_help_job";
					command.CommandTimeout = server.CommandTimeout;
					if (!string.IsNullOrEmpty(server.JobFilter))
					{
						command.Parameters.Add(new SqlParameter("description", server.JobFilter));
					}

					using (new Audit.Timing("ServerUtilities: Getting jobs for server {0}", server))
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							result.Add(JobFactory.CreateFromDatareader(server, reader));
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Lists root drives through master..sqbdir called with no arguments. Free space is read
		/// only when that column is a non-null int, and a null label becomes empty. The type column
		/// may be absent: DRIVE_FIXED maps to Fixed, DRIVE_REMOTE to Network, anything else stays
		/// Unknown.
		/// </summary>
		public static List<RootDrive> GetRootDrives(Server server)
		{
			try
			{
				List<RootDrive> rootDrives = new List<RootDrive>();

				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand())
					{
						command.CommandTimeout = server.CommandTimeout;
						command.Connection = connection;
						command.CommandType = CommandType.StoredProcedure;
						command.CommandText = "master..sqbdir";

						// The trace names the data source only; with no arguments sqbdir lists
						// drives instead of a folder's entries.
						s_Log.Verbose("GetRootDrives master..sqbdir '" + command.Connection.DataSource + "'");
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								string drive = reader.GetString((int) ColumnOrdinals.sqbdir.drive);

								int mbfree = 0;
								if (!reader.IsDBNull((int) ColumnOrdinals.sqbdir.mb_free)
									&& reader.GetFieldType((int) ColumnOrdinals.sqbdir.mb_free) == typeof (int))
								{
									mbfree = reader.GetInt32((int) ColumnOrdinals.sqbdir.mb_free);
								}

								string label;
								if (reader.IsDBNull((int) ColumnOrdinals.sqbdir.label))
								{
									label = string.Empty;
								}
								else
								{
									label = reader.GetString((int) ColumnOrdinals.sqbdir.label);
								}

								DriveType type = DriveType.Unknown;

								// The FieldCount check accepts replies that lack the type column.
								if (reader.FieldCount > (int) ColumnOrdinals.sqbdir.type
								    && !reader.IsDBNull((int) ColumnOrdinals.sqbdir.type))
								{
									switch (reader.GetString((int) ColumnOrdinals.sqbdir.type))
									{
										case "DRIVE_FIXED":
											type = DriveType.Fixed;
											break;
										case "DRIVE_REMOTE":
											type = DriveType.Network;
											break;
									}
								}

								RootDrive rootDrive = new RootDrive(drive, mbfree, label, type);
								rootDrives.Add(rootDrive);
							}
						}
					}
				}

				return rootDrives;
			}
			catch (SqlException e)
			{
				s_Log.Error("GetRootDrives master.sqbdir '" + server.InstanceName + "'", e);
				throw SQLBackupSqbdirException.CreateFromSqlException(e);
			}
		}

		/// <summary>
		/// Lists the entries of a server folder through master..sqbdir with the path as its one
		/// argument. Size and date columns are read only if present and non-null, and a date that
		/// cannot be read becomes 1 January 2000. An empty path throws ArgumentException, which the
		/// SqlException handler does not catch.
		/// </summary>
		public static List<ServerDirectoryInformation> GetPathInformation(Server server, string path)
		{
			try
			{
				List<ServerDirectoryInformation> info = new List<ServerDirectoryInformation>();

				if (string.IsNullOrEmpty(path))
				{
					throw new ArgumentException("Path cannot be null");
				}

				using (SqlConnection connection = server.GetConnection())
				{
					using (SqlCommand command = new SqlCommand())
					{
						command.CommandTimeout = server.CommandTimeout;
						command.Connection = connection;
						command.CommandType = CommandType.StoredProcedure;
						command.CommandText = "master..sqbdir";

						SqlParameter pathParameter = new SqlParameter();
						pathParameter.Value = path;

						s_Log.Verbose("GetPathInformation master..sqbdir files '" + connection.DataSource + "' '" + path + "'");

						command.Parameters.Add(pathParameter);
						using (SqlDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								string itemName = string.Empty;
								bool isFile = false;
								long fileSize = 0;
								DateTime lastModified = DateTime.MinValue;

								if (!reader.IsDBNull((int) ColumnOrdinals.sqbdir.itemname))
								{
									itemName = reader.GetString((int) ColumnOrdinals.sqbdir.itemname);
								}
								// The file flag is read only when the column is a byte; 1 means a
								// file and any other value a folder.
								if (!reader.IsDBNull((int) ColumnOrdinals.sqbdir.file)
								    && reader.GetFieldType((int) ColumnOrdinals.sqbdir.file) == typeof (byte))
								{
									isFile = reader.GetByte((int) ColumnOrdinals.sqbdir.file) == 1;
								}
								if (reader.FieldCount > (int) ColumnOrdinals.sqbdir.size
								    && !reader.IsDBNull((int) ColumnOrdinals.sqbdir.size))
								{
									fileSize = reader.GetInt64((int) ColumnOrdinals.sqbdir.size);
								}
								if (reader.FieldCount > (int) ColumnOrdinals.sqbdir.datemodified
								    && !reader.IsDBNull((int) ColumnOrdinals.sqbdir.datemodified))
								{
									try
									{
										lastModified = reader.GetDateTime((int) ColumnOrdinals.sqbdir.datemodified);
									}
									catch (Exception)
									{
										lastModified = new DateTime(2000, 1, 1, 0, 0, 0);
									}
								}

								ServerDirectoryInformation di = new ServerDirectoryInformation(path, itemName, isFile, fileSize, lastModified);
								info.Add(di);
							}
						}
					}
				}

				return info;
			}
			catch (SqlException e)
			{
				s_Log.Error("GetPathInformation master..sqbdir", e);
				throw SQLBackupSqbdirException.CreateFromSqlException(e);
			}
		}

		/// <summary>
		/// Returns true when the file-exists check reports a positive value. Zero and negative
		/// results, which GetRemoteFileInformation treats as missing and partial, both give false.
		/// </summary>
		public static bool FileExists(Server server, string fileName, SqlConnection connection)
		{
			using (AutoConnect cx = new AutoConnect(server, connection))
			{
				int output;
				SQBUtility(cx.Connection, UtilityFunctionNumbers.CheckFileExists, fileName, out output);

				return output > 0;
			}
		}

		#endregion

		#region internal static methodsemail baggage

		/// <summary>
		/// Creates an Agent job with sp_add_job, targets it with sp_add_jobserver, and returns the
		/// new job id. Optional fields are sent only when set. Any value returned by either
		/// procedure is treated as failure and thrown.
		/// </summary>
		internal static Guid AddJob(Server server, Job job)
		{
			Guid jobID = Guid.Empty;

			// Name is mandatory so throw if not specified.
			if (string.IsNullOrEmpty(job.Name))
			{
				throw new ArgumentNullException(string.Format("Property {0} is required when creating a job",
				                                               Job.JobNameProperty));
			}

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_add_job";

					SqlParameter nameParameter = new SqlParameter("@job_name", job.Name);
					command.Parameters.Add(nameParameter);

					if (!string.IsNullOrEmpty(job.Description))
					{
						SqlParameter descriptionParameter = new SqlParameter("@description", job.Description);
						command.Parameters.Add(descriptionParameter);
					}

					SqlParameter enabledParameter = new SqlParameter("@enabled ", job.Enabled ? (byte) 1 : (byte) 0);
					command.Parameters.Add(enabledParameter);

					if (!string.IsNullOrEmpty(job.Category))
					{
						SqlParameter categoryParameter = new SqlParameter("@category_name", job.Category);
						command.Parameters.Add(categoryParameter);
					}

					if (!string.IsNullOrEmpty(job.Owner))
					{
						SqlParameter ownerParameter = new SqlParameter("@owner_login_name", job.Owner);
						command.Parameters.Add(ownerParameter);
					}

					// The id is an output parameter, so it can only be read after the call
					// completes.
					SqlParameter idParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					idParameter.Direction = ParameterDirection.Output;
					command.Parameters.Add(idParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobUpdateFailed);
					}

					jobID = (Guid) idParameter.Value;

					using (SqlCommand command2 = new SqlCommand())
					{
						command2.CommandTimeout = server.CommandTimeout;
						command2.Connection = connection;
						command2.CommandType = CommandType.StoredProcedure;
						command2.CommandText = "msdb..sp_add_jobserver";
						command2.Parameters.AddWithValue("@job_id", jobID);
						if (command2.ExecuteScalar() != null)
						{
							throw new SQLBackupEngineException(ErrorText.AddingJobServerFailed);
						}
					}
				}
			}

			return jobID;
		}

		/// <summary>
		/// Sends only the properties present in items to sp_update_job, so absent keys keep their
		/// server values. Values must have the expected types: strings for name, description,
		/// category and owner, and a bool for enabled.
		/// </summary>
		public static void UpdateJob(Server server, Job job, Hashtable items)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_update_job";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (items.ContainsKey(Job.JobNameProperty))
					{
						SqlParameter nameParameter = new SqlParameter("@new_name", items[Job.JobNameProperty] as string);
						command.Parameters.Add(nameParameter);
					}

					if (items.ContainsKey(Job.JobDescriptionProperty))
					{
						SqlParameter descriptionParameter = new SqlParameter("@description", items[Job.JobDescriptionProperty] as string);
						command.Parameters.Add(descriptionParameter);
					}

					if (items.ContainsKey(Job.JobEnabledProperty))
					{
						SqlParameter enabledParameter = new SqlParameter("@enabled ", (bool) items[Job.JobEnabledProperty] ? (byte) 1 : (byte) 0);
						command.Parameters.Add(enabledParameter);
					}

					if (items.ContainsKey(Job.JobCategoryProperty))
					{
						SqlParameter categoryParameter = new SqlParameter("@category_name", items[Job.JobCategoryProperty] as string);
						command.Parameters.Add(categoryParameter);
					}

					if (items.ContainsKey(Job.JobOwnerProperty))
					{
						SqlParameter ownerParameter = new SqlParameter("@owner_login_name", items[Job.JobOwnerProperty] as string);
						command.Parameters.Add(ownerParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Deletes the job by id; any value returned by sp_delete_job is treated as failure.
		/// </summary>
		public static void DeleteJob(Server server, Job job)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_delete_job";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Starts the job by id; a value returned by sp_start_job is treated as a failure to start.
		/// </summary>
		public static void StartJob(Server server, Job job)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_start_job";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.CouldNotStartJob);
					}
				}
			}
		}

		/// <summary>
		/// Stops the job by id; a value returned by sp_stop_job is treated as failure.
		/// </summary>
		public static void StopJob(Server server, Job job)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_stop_job";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.CouldNotStopJob);
					}
				}
			}
		}

		/// <summary>
		/// Sets the enabled flag to 1 or 0 through sp_update_job, then calls
		/// server.RefreshJobInformation so the cached job shows the new state.
		/// </summary>
		public static void EnableJob(Server server, Job job, bool isEnabled)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					SqlParameter enableParameter = new SqlParameter("@enabled", SqlDbType.Int);
					enableParameter.Value = isEnabled ? 1 : 0;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_update_job";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);
					command.Parameters.Add(enableParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.CouldNotStopJob);
					}
				}
			}

			server.RefreshJobInformation(job);
		}

		/// <summary>
		/// Reads the job's schedules through sp_help_jobschedule; each row becomes a Schedule
		/// linked to the job.
		/// </summary>
		public static List<Schedule> GetJobSchedules(Server server, Job job)
		{
			List<Schedule> result = new List<Schedule>();

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_help_jobschedule";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							result.Add(Schedule.CreateFromDataReader(server, job, reader));
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the job's steps through sp_help_jobstep; JobStepFactory builds a step from each
		/// row.
		/// </summary>
		public static List<JobStep> GetJobSteps(Server server, Job job)
		{
			List<JobStep> result = new List<JobStep>();

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_help_jobstep";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							JobStep step = JobStepFactory.CreateJobStep(server, job, reader);
							result.Add(step);
						}
					}
				}
			}

			return result;
		}

		// need to clear the names out before adding multiple schedules
		public static void ClearScheduleNames()
		{
			// m_currentNames is static and shared by all jobs, so names reserved in an earlier
			// batch stay blocked until this runs.
			m_currentNames.Clear();
		}

		/// <summary>
		/// Adds a schedule to the job. The name is ignored - the list of schedule names on a
		/// job appears to be a global list across all jobs, and thus cannot be added per job.
		/// </summary>
		public static void AddJobSchedule(Server server, Job job, Schedule schedule)
		{
			// Adds a schedule with sp_add_jobschedule, first naming it "Schedule N" if it has no
			// name. The start date and time are converted into the int pair Agent expects.
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_add_jobschedule";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (string.IsNullOrEmpty(schedule.ScheduleName))
					{
						// The chosen name is written back onto the schedule, and
						// FindFirstFreeScheduleName has already reserved it.
						string name = FindFirstFreeScheduleName(job);
						schedule.ScheduleName = string.Format(name);
					}

					if (!string.IsNullOrEmpty(schedule.ScheduleName))
					{
						SqlParameter scheduleNameParameter = new SqlParameter("@name", schedule.ScheduleName);
						command.Parameters.Add(scheduleNameParameter);
					}

					SqlParameter enableParameter = new SqlParameter("@enabled", schedule.Enabled ? (byte) 1 : (byte) 0);
					command.Parameters.Add(enableParameter);

					SqlParameter freqTypeParameter = new SqlParameter("@freq_type", (int) schedule.FreqType);
					command.Parameters.Add(freqTypeParameter);

					SqlParameter freqIntervalParameter = new SqlParameter("@freq_interval", schedule.FreqInterval);
					command.Parameters.Add(freqIntervalParameter);

					SqlParameter freqSubdayTypeParameter = new SqlParameter("@freq_subday_type", schedule.FreqSubdayType);
					command.Parameters.Add(freqSubdayTypeParameter);

					SqlParameter freqSubdayIntervalParameter = new SqlParameter("@freq_subday_interval", schedule.FreqSubdayInterval);
					command.Parameters.Add(freqSubdayIntervalParameter);

					SqlParameter freqRelativeIntervalParameter = new SqlParameter("@freq_relative_interval", (int) schedule.FreqRelativeInterval);
					command.Parameters.Add(freqRelativeIntervalParameter);

					SqlParameter freqRecurranceParameter = new SqlParameter("@freq_recurrence_factor", schedule.FreqRecurranceFactor);
					command.Parameters.Add(freqRecurranceParameter);

					int date;
					int time;
					SQLMarshaller.MarshallToIntPair(schedule.ActiveStartDate, out date, out time);
					SqlParameter activeStartDateParameter = new SqlParameter("@active_start_date", date);
					command.Parameters.Add(activeStartDateParameter);

					SqlParameter activeStartTimeParameter = new SqlParameter("@active_start_time", time);
					command.Parameters.Add(activeStartTimeParameter);

					// DateTime.MaxValue means no end, and the latest Agent date and time are sent
					// in its place.
					if (schedule.ActiveEndDate != DateTime.MaxValue)
					{
						int endDate;
						int endTime;
						SQLMarshaller.MarshallToIntPair(schedule.ActiveEndDate, out endDate, out endTime);

						SqlParameter activeEndDateParameter = new SqlParameter("@active_end_date", endDate);
						command.Parameters.Add(activeEndDateParameter);

						SqlParameter activeEndTimeParameter = new SqlParameter("@active_end_time", endTime);
						command.Parameters.Add(activeEndTimeParameter);
					}
					else
					{
						SqlParameter activeEndDateParameter = new SqlParameter("@active_end_date", 99991231); //31 December 9999
						command.Parameters.Add(activeEndDateParameter);

						SqlParameter activeEndTimeParameter = new SqlParameter("@active_end_time", 235959); //11:59:59pm
						command.Parameters.Add(activeEndTimeParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.ScheduleUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Tries "Schedule 1" to "Schedule N+1" for a job with N schedules and returns the first
		/// name that is neither used on the job nor reserved, ignoring case. With "Schedule 1" and
		/// "Schedule 3" present the answer is "Schedule 2". If reserved names cover every
		/// candidate, a new GUID string is used.
		/// </summary>
		private static string FindFirstFreeScheduleName(Job job)
		{
			// work on a domain of +1 the number on the list, but where list is empty start at one.
			for (int proposal = 1; proposal <= job.Schedules.Count + 1; proposal++)
			{				
				// With N existing schedules, N+1 candidates ensure one is free of this job's
				// names; only reserved names can use up every candidate.
				string possibleName = string.Format("Schedule {0}", proposal);
				bool fail = false;

				// see if the name is in the list on this job
				foreach (Schedule existing in job.Schedules)				
					if (StringComparer.InvariantCultureIgnoreCase.Equals(existing.ScheduleName, possibleName))				
						fail = true;

				// see if name is already reserved
				foreach (string existing in m_currentNames)
					if (StringComparer.InvariantCultureIgnoreCase.Equals(existing, possibleName))
						fail = true;				

				// The name is reserved before it is returned, so a second call in the same batch
				// cannot hand it out again.
				if (!fail)
				{
					// Success! Nobody is using this name - and now reserved
					m_currentNames.Add(possibleName);
					return possibleName;
				}
			}

			// sorry last resort, nothing taken.			
			return Guid.NewGuid().ToString();
		}

		public static void UpdateJobSchedule(Server server, Job job, Schedule schedule, Hashtable properties)
		{
			string scheduleName = string.Empty;

			if (properties.ContainsKey(Schedule.ScheduleOriginalNameProperty))
			{
				scheduleName = properties[Schedule.ScheduleOriginalNameProperty] as string;
			}
			else
			{
				scheduleName = schedule.ScheduleName;
			}

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_update_jobschedule";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					SqlParameter nameParameter = new SqlParameter("@name", scheduleName);
					command.Parameters.Add(nameParameter);

					if (properties.ContainsKey(Schedule.ScheduleNameProperty))
					{
						SqlParameter newNameParameter = new SqlParameter("@new_name", (properties[Schedule.ScheduleNameProperty] as string));
						command.Parameters.Add(newNameParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleEnabledProperty))
					{
						SqlParameter enabledParameter = new SqlParameter("@enabled", (byte) ((bool) properties[Schedule.ScheduleEnabledProperty] ? 1 : 0));
						command.Parameters.Add(enabledParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqTypeProperty))
					{
						SqlParameter freqTypeParameter = new SqlParameter("@freq_type", (int) properties[Schedule.ScheduleFreqTypeProperty]);
						command.Parameters.Add(freqTypeParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqIntervalProperty))
					{
						SqlParameter freqIntervalParameter = new SqlParameter("@freq_interval", (int) properties[Schedule.ScheduleFreqIntervalProperty]);
						command.Parameters.Add(freqIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqSubdayTypeProperty))
					{
						SqlParameter freqSubdayTypeParameter = new SqlParameter("@freq_subday_type", (int) properties[Schedule.ScheduleFreqSubdayTypeProperty]);
						command.Parameters.Add(freqSubdayTypeParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqSubdayIntervalProperty))
					{
						SqlParameter freqSubdayIntervalParameter = new SqlParameter("@freq_subday_interval", (int) properties[Schedule.ScheduleFreqSubdayIntervalProperty]);
						command.Parameters.Add(freqSubdayIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqRelativeIntervalProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@freq_relative_interval", (int) properties[Schedule.ScheduleFreqRelativeIntervalProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleFreqRecuuranceFactorProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@freq_recurrence_factor", (int) properties[Schedule.ScheduleFreqRecuuranceFactorProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleActiveStartDateProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@active_start_date", (int) properties[Schedule.ScheduleActiveStartDateProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleActiveStartTimeProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@active_start_time", (int) properties[Schedule.ScheduleActiveStartTimeProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleActiveEndDateProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@active_end_date", (int) properties[Schedule.ScheduleActiveEndDateProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (properties.ContainsKey(Schedule.ScheduleActiveEndTimeProperty))
					{
						SqlParameter freqRelativeIntervalParameter =
							new SqlParameter("@active_end_time", (int) properties[Schedule.ScheduleActiveEndTimeProperty]);
						command.Parameters.Add(freqRelativeIntervalParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.ScheduleUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Deletes a schedule from the job, identified by the job id and the schedule's name.
		/// </summary>
		public static void DeleteJobSchedule(Server server, Job job, Schedule schedule)
		{
			string commandText = "msdb..sp_delete_jobschedule";

			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;
					SqlParameter nameParameter = new SqlParameter("@name", schedule.ScheduleName);

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = commandText;

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);
					command.Parameters.Add(nameParameter);

					// If this is the last schedule for this job, we need 'keep_schedule' set to 1
					// (but only on SQL 2005 instances).
					if (server.Version.Major >= 9 && schedule.GetJobInformation().Count == 1)
					{
						SqlParameter keepScheduleParameter = new SqlParameter("@keep_schedule", 1);
						command.Parameters.Add(keepScheduleParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.ScheduleUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Adds a job step with sp_add_jobstep. Values left at zero or empty are not sent, so the
		/// procedure's defaults apply; for example a StepId of 0 leaves the step number to the
		/// server. on_success_action, on_fail_action and retry_attempts are always sent.
		/// </summary>
		internal static void AddJobStep(Server server, Job job, JobStep step)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_add_jobstep";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);

					if (step.StepId != 0)
					{
						SqlParameter stepIDParameter = new SqlParameter("@step_id", step.StepId);
						command.Parameters.Add(stepIDParameter);
					}

					if (!string.IsNullOrEmpty(step.StepName))
					{
						SqlParameter stepNameParameter = new SqlParameter("@step_name", step.StepName);
						command.Parameters.Add(stepNameParameter);
					}

					if (!string.IsNullOrEmpty(step.Subsystem))
					{
						SqlParameter subsystemParameter = new SqlParameter("@subsystem", step.Subsystem);
						command.Parameters.Add(subsystemParameter);
					}

					if (!string.IsNullOrEmpty(step.Script))
					{
						SqlParameter commandParameter = new SqlParameter("@command", step.Script);
						command.Parameters.Add(commandParameter);
					}

					if (step.CommandExecutionSuccessCode != 0)
					{
						SqlParameter cmdexecSuccessCodeParameter = new SqlParameter("@cmdexec_success_code", step.CommandExecutionSuccessCode);
						command.Parameters.Add(cmdexecSuccessCodeParameter);
					}

					// The actions are sent as tinyint, so their enum values must fit in a byte.
					SqlParameter successParameter = new SqlParameter("@on_success_action", (byte) step.OnSuccessAction);
					command.Parameters.Add(successParameter);

					if (step.OnSuccessStepId != 0)
					{
						SqlParameter successStepParameter = new SqlParameter("@on_success_step_id", step.OnSuccessStepId);
						command.Parameters.Add(successStepParameter);
					}

					SqlParameter failParameter = new SqlParameter("@on_fail_action", (byte) step.OnFailAction);
					command.Parameters.Add(failParameter);

					if (step.OnFailStepID != 0)
					{
						SqlParameter successStepParameter = new SqlParameter("@on_fail_step_id", step.OnFailStepID);
						command.Parameters.Add(successStepParameter);
					}

					if (!string.IsNullOrEmpty(step.DatabaseName))
					{
						SqlParameter databaseNameParameter = new SqlParameter("@database_name", step.DatabaseName);
						command.Parameters.Add(databaseNameParameter);
					}

					if (!string.IsNullOrEmpty(step.DatabaseUserName))
					{
						SqlParameter databaseUserNameParameter = new SqlParameter("@database_user_name", step.DatabaseUserName);
						command.Parameters.Add(databaseUserNameParameter);
					}

					SqlParameter retryAttemptsParameter = new SqlParameter("@retry_attempts", step.RetryAttempts);
					command.Parameters.Add(retryAttemptsParameter);

					if (step.RetryInterval > 0)
					{
						SqlParameter retryIntervalsParameter = new SqlParameter("@retry_interval", step.RetryInterval);
						command.Parameters.Add(retryIntervalsParameter);
					}

					if (step.OsRunPriority > 0)
					{
						SqlParameter osRunPriorityParameter = new SqlParameter("@os_run_priority", step.OsRunPriority);
						command.Parameters.Add(osRunPriorityParameter);
					}

					if (!string.IsNullOrEmpty(step.OutputFileName))
					{
						SqlParameter outputFilenameParameter = new SqlParameter("@output_file_name", step.OutputFileName);
						command.Parameters.Add(outputFilenameParameter);
					}

					if (step.Flags != 0)
					{
						SqlParameter flagsParameter = new SqlParameter("@flags", step.Flags);
						command.Parameters.Add(flagsParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobStepUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Sends only the step properties present in items to sp_update_jobstep, identified by job
		/// id and step id. Action values must be boxed ints, which are narrowed to byte; the other
		/// numbers must be boxed ints and the texts strings.
		/// </summary>
		public static void UpdateJobStep(Server server, Job job, JobStep step, Hashtable items)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					SqlParameter stepIDParameter = new SqlParameter("@step_id", SqlDbType.Int);
					stepIDParameter.Value = step.StepId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_update_jobstep";

					// Work out what will be updated and build the command up
					command.Parameters.Add(jobIDParameter);
					command.Parameters.Add(stepIDParameter);

					if (items.ContainsKey(JobStep.JobStepStepNameProperty))
					{
						SqlParameter newNameParameter = new SqlParameter("@step_name", (items[JobStep.JobStepStepNameProperty] as string));
						command.Parameters.Add(newNameParameter);
					}

					if (items.ContainsKey(JobStep.JobStepSubSystemProperty))
					{
						SqlParameter subsystemParameter = new SqlParameter("@subsystem", (items[JobStep.JobStepSubSystemProperty] as string));
						command.Parameters.Add(subsystemParameter);
					}

					if (items.ContainsKey(JobStep.JobStepScriptProperty))
					{
						SqlParameter commandParameter = new SqlParameter("@command", (items[JobStep.JobStepScriptProperty] as string));
						command.Parameters.Add(commandParameter);
					}

					if (items.ContainsKey(JobStep.JobStepCommandExecutionSuccessCode))
					{
						SqlParameter cmdexecSuccessCodeParameter =
							new SqlParameter("@cmdexec_success_code", (int) items[JobStep.JobStepCommandExecutionSuccessCode]);
						command.Parameters.Add(cmdexecSuccessCodeParameter);
					}

					if (items.ContainsKey(JobStep.JobStepOnSuccessActionProperty))
					{
						SqlParameter successParameter = new SqlParameter("@on_success_action", (byte) (int) items[JobStep.JobStepOnSuccessActionProperty]);
						command.Parameters.Add(successParameter);
					}

					if (items.ContainsKey(JobStep.JobStepOnSuccessIdProperty))
					{
						SqlParameter successStepIdParameter = new SqlParameter("@on_success_step_id", (int) items[JobStep.JobStepOnSuccessIdProperty]);
						command.Parameters.Add(successStepIdParameter);
					}

					if (items.ContainsKey(JobStep.JobStepOnFailActionProperty))
					{
						SqlParameter failParameter = new SqlParameter("@on_fail_action", (byte) (int) items[JobStep.JobStepOnFailActionProperty]);
						command.Parameters.Add(failParameter);
					}

					if (items.ContainsKey(JobStep.JobStepOnFailStepIdProperty))
					{
						SqlParameter failIdParameter = new SqlParameter("@on_fail_step_id", (int) items[JobStep.JobStepOnFailStepIdProperty]);
						command.Parameters.Add(failIdParameter);
					}

					// Hashtable.Contains and ContainsKey test the same thing, so these checks work
					// like the others.
					if (items.Contains(JobStep.JobStepDatabaseNameProperty))
					{
						SqlParameter databaseNameParameter = new SqlParameter("@database_name", (items[JobStep.JobStepDatabaseNameProperty] as string));
						command.Parameters.Add(databaseNameParameter);
					}

					if (items.Contains(JobStep.JobStepDatabaseUserNameProperty))
					{
						SqlParameter databaseUserNameParameter =
							new SqlParameter("@database_user_name", (items[JobStep.JobStepDatabaseUserNameProperty] as string));
						command.Parameters.Add(databaseUserNameParameter);
					}

					if (items.ContainsKey(JobStep.JobStepRetryAttemptsProperty))
					{
						SqlParameter retryAttemptsParameter = new SqlParameter("@retry_attempts", (int) items[JobStep.JobStepRetryAttemptsProperty]);
						command.Parameters.Add(retryAttemptsParameter);
					}

					if (items.ContainsKey(JobStep.JobStepRetryIntervalsProperty))
					{
						SqlParameter retryIntervalsParameter =
							new SqlParameter("@retry_interval", (int) items[JobStep.JobStepRetryIntervalsProperty]);
						command.Parameters.Add(retryIntervalsParameter);
					}

					if (items.ContainsKey(JobStep.JobStepOsRunPriorityProperty))
					{
						SqlParameter osRunPriorityParameter =
							new SqlParameter("@os_run_priority", (int) items[JobStep.JobStepOsRunPriorityProperty]);
						command.Parameters.Add(osRunPriorityParameter);
					}

					if (items.Contains(JobStep.JobStepOutputFilenameProperty))
					{
						SqlParameter outputFileParameter =
							new SqlParameter("@output_file_name", (items[JobStep.JobStepOutputFilenameProperty] as string));
						command.Parameters.Add(outputFileParameter);
					}

					if (items.ContainsKey(JobStep.JobStepFlagsProperty))
					{
						SqlParameter flagsParameter = new SqlParameter("@flags", (int) items[JobStep.JobStepFlagsProperty]);
						command.Parameters.Add(flagsParameter);
					}

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobStepUpdateFailed);
					}
				}
			}
		}

		/// <summary>
		/// Deletes the step by job id and step id; any value returned by sp_delete_jobstep is
		/// treated as failure.
		/// </summary>
		public static void DeleteJobStep(Server server, Job job, JobStep item)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand())
				{
					command.CommandTimeout = server.CommandTimeout;
					SqlParameter jobIDParameter = new SqlParameter("@job_id", SqlDbType.UniqueIdentifier);
					jobIDParameter.Value = job.JobId;

					SqlParameter stepIDParameter = new SqlParameter("@step_id", SqlDbType.Int);
					stepIDParameter.Value = item.StepId;

					command.Connection = connection;
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "msdb..sp_delete_jobstep";

					command.Parameters.Add(jobIDParameter);
					command.Parameters.Add(stepIDParameter);

					if (command.ExecuteScalar() != null)
					{
						throw new SQLBackupEngineException(ErrorText.JobStepUpdateFailed);
					}
				}
			}
		}

		#endregion

		#region backup file methods

		/// <summary>
		/// Learns what it can about a backup file on the server. It checks existence, then the
		/// header bytes, encryption and password, and the file type. It reads the header text and
		/// file list only when the type check passes and the password is right. Any exception
		/// leaves InformationValid false with whatever was already set.
		/// </summary>
		[DoNotCaptureVariables]
		public static void GetRemoteFileInformation(Server server, string fileName, Password password, out BackupFileInformation info)
		{
			string plainPassword = password != null ? password.Decrypted : string.Empty;

			if (server == null || string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentException();
			}

			info = new BackupFileInformation();

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					// These locals feed the summary fields at the end, so their initial values
					// decide the result when a step is skipped.
					int exists = 0;
					int encrypted = 0;
					int passwordCorrect = 0;
					string notSqbFileMessage = null;

					// A negative result marks the file as partly present; the header and later
					// checks run only for a positive result.
					SQBUtility(connection, UtilityFunctionNumbers.CheckFileExists, fileName, out exists);

					if (exists > 0)
					{
						string headerDetails;
						SQBUtility(connection, UtilityFunctionNumbers.GetHeaderDetails, fileName, plainPassword, out headerDetails);

						if (!string.IsNullOrEmpty(headerDetails))
						{
							try
							{
								byte[] headerBytes = Convert.FromBase64String(headerDetails);
								// The reply is base64. The four ASCII bytes at offset 508 are
								// compared with a fixed marker, and only a match sets
								// RequiredProductLevel.
								if (Encoding.ASCII.GetString(headerBytes, 508, 4) == "SSBF")
								{
									info.RequiredProductLevel = new System.Version(5, 5);
									if (headerBytes.Length > 512)
									{
										// The byte is split into tens and units, so 57 gives
										// version 5.7.
										byte productLevel = headerBytes[981];
										int major = productLevel / 10;
										int minor = productLevel % 10;
										info.RequiredProductLevel = new System.Version(major, minor);
									}
								}
							}
							catch (Exception e)
							{
								// Problems decoding the header are logged and do not stop the
								// remaining checks.
								Logging.LogInformation(e);
							}
						}

						SQBUtility(connection, UtilityFunctionNumbers.IsFileEncrypted, fileName, out encrypted);

						// For an encrypted file the server tests the password. An unencrypted file
						// counts as a match only when no password was given.
						if (encrypted > 0)
						{
							string testPassword = plainPassword;
							if (testPassword == null)
							{
								testPassword = string.Empty;
							}
							SQBUtility(connection, UtilityFunctionNumbers.TestPassword, fileName, testPassword, out passwordCorrect);
						}
						else if (string.IsNullOrEmpty(plainPassword))
						{
							passwordCorrect = 1;
						}
						else
						{
							passwordCorrect = 0;
						}

						// An empty message from this call means the file passed the type check;
						// any text is the reason it failed.
						SQBUtility(connection, UtilityFunctionNumbers.IsSqbFile, fileName, out notSqbFileMessage);

						if (string.IsNullOrEmpty(notSqbFileMessage) && passwordCorrect != 0)
						{
							BackupFileHeaderInformation headerInformation;
							if (ReadRemoteBackupFileHeader(server, connection, fileName, password, out headerInformation))
							{
								info.Date = headerInformation.StartDate;
								info.BackupType = headerInformation.BackupType;
								info.ServerName = headerInformation.ServerName;
								info.DatabaseName = headerInformation.DatabaseName;
								info.DatabaseVersion = headerInformation.DatabaseVersion;
								info.FirstLSN = headerInformation.FirstLSN;
								info.LastLSN = headerInformation.LastLSN;
								info.CheckpointLSN = headerInformation.CheckpointLSN;
								info.DifferentialBaseLSN = headerInformation.DifferentialBaseLSN;
								info.GroupID = headerInformation.BackupGroupID;
								info.FileNumber = headerInformation.FileNumber;
								info.FileCount = headerInformation.FileCount;
								info.HeaderInformationValid = true;
							}

							try
							{
								List<IFileGroupDescription> fileGroups;
								// A SqlException from the file list is kept as FileGroupsError
								// instead of ending the method, so header data already read is
								// still returned.
								if (ReadRemoteBackupDatabaseFileList(server, connection, fileName, password, out fileGroups))
								{
									info.FileGroups = fileGroups;
									info.FileGroupsValid = true;
								}
							}
							catch (SqlException e)
							{
								info.FileGroupsError = e.Message;
							}
						}
					}

					// Existence is recorded even for files that failed later checks, because this
					// block runs whenever no exception occurred.
					if (exists < 0)
					{
						info.Exists = TriState.Partial;
					}
					else if (exists > 0)
					{
						info.Exists = TriState.True;
					}
					else
					{
						info.Exists = TriState.False;
					}

					info.IsEncrypted = encrypted > 0;
					info.IsPasswordCorrect = passwordCorrect != 0;
					info.IsSQLBackupFile = string.IsNullOrEmpty(notSqbFileMessage);
					info.InformationValid = true;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns the header text from RESTORE SQBHEADERONLY, one line per row. The file name is
		/// escaped twice because it sits inside a quoted string within the N'...' argument, and a
		/// password adds a WITH PASSWORD clause. A connection opened here is disposed in finally; a
		/// supplied one is left open.
		/// </summary>
		[DoNotCaptureVariables]
		private static string ReadRemoteBackupFileHeader(Server server, SqlConnection connection, string fileName, Password password)
		{
			if (server == null || string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentException();
			}

			string header = string.Empty;
			bool ownsConnection = false;

			if (connection == null)
			{
				connection = server.GetConnection();
				ownsConnection = true;
			}

			try
			{
				string query;
				if (password == null)
				{
					query = string.Format("exec master..sqlbackup N'-SQL \"RESTORE SQBHEADERONLY FROM DISK=''{0}''\"'",
					                      EngineUtilities.DoubleEscapeSQLLiteral(fileName));
				}
				else
				{
					query = string.Format("exec master..sqlbackup N'-SQL \"RESTORE SQBHEADERONLY FROM DISK=''{0}'' WITH PASSWORD=''{1}''\"'",
					                      EngineUtilities.DoubleEscapeSQLLiteral(fileName), EngineUtilities.EscapePassword(password.Decrypted));
				}

				using (SqlCommand command = new SqlCommand(query, connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							// The first column of each row becomes one line ending in CRLF, and
							// the field patterns look for labels after a newline.
							header = header + Convert.ToString(reader.GetValue(0)) + "\r\n";
						}
					}
				}
			}
			finally
			{
				if (ownsConnection)
				{
					connection.Dispose();
				}
			}

			return header;
		}

		/// <summary>
		/// Parses the header text with one regex per field. A field that is missing or fails to
		/// convert keeps its default, and the method returns true whenever any header text came
		/// back. "File number : 2 of 3" sets FileNumber 2 and FileCount 3.
		/// </summary>
		private static bool ReadRemoteBackupFileHeader(Server server, SqlConnection connection, string fileName, Password password, out BackupFileHeaderInformation info)
		{
			info = new BackupFileHeaderInformation();

			string header = ReadRemoteBackupFileHeader(server, connection, fileName, password);
			if (string.IsNullOrEmpty(header))
			{
				return false;
			}

			Match match = new Regex(@"\nBackup type\s+:\s(?<backuptype>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					// The numbers map to types as written: 1 full, 2 log, 4 filegroup, 5
					// differential, 6 filegroup differential, 7 partial, 8 partial differential.
					// Other numbers leave the default.
					switch (Convert.ToInt32(match.Groups["backuptype"].Value))
					{
						case 1:
							info.BackupType = BackupTypes.Full;
							break;
						case 2:
							info.BackupType = BackupTypes.TransactionLog;
							break;
						case 4:
							info.BackupType = BackupTypes.FileGroup;
							break;
						case 5:
							info.BackupType = BackupTypes.Differential;
							break;
						case 6:
							info.BackupType = BackupTypes.FileGroupDifferential;
							break;
						case 7:
							info.BackupType = BackupTypes.Partial;
							break;
						case 8:
							info.BackupType = BackupTypes.PartialDifferential;
							break;
					}
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nBackup start\s+:\s(?<date>[^\r\n]+)").Match(header);
			if (match.Success)
			{
				try
				{
					// DateTime.Parse uses the current culture, so the date text must be in a form
					// this process's culture accepts.
					info.StartDate = DateTime.Parse(match.Groups["date"].Value);
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nBackup end\s+:\s(?<date>[^\r\n]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.EndDate = DateTime.Parse(match.Groups["date"].Value);
				}
				catch (Exception)
				{
					// An end date that cannot be read falls back to the start date parsed above,
					// which is why the start is parsed first.
					info.EndDate = info.StartDate;
				}
			}

			match = new Regex(@"\nFirst LSN\s+:\s(?<lsn>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.FirstLSN = Convert.ToDecimal(match.Groups["lsn"].Value);
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nLast LSN\s+:\s(?<lsn>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.LastLSN = Convert.ToDecimal(match.Groups["lsn"].Value);
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nCheckpoint LSN\s+:\s(?<lsn>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.CheckpointLSN = Convert.ToDecimal(match.Groups["lsn"].Value);
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nDifferential base LSN\s+:\s(?<lsn>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.DifferentialBaseLSN = Convert.ToDecimal(match.Groups["lsn"].Value);
				}
				catch (Exception)
				{
				}
			}

			match = new Regex(@"\nServer name\s+:\s(?<name>[^\r\n]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.ServerName = match.Groups["name"].Value;
				}
				catch (Exception)
				{
					info.ServerName = string.Empty;
				}
			}

			match = new Regex(@"\nDatabase name\s+:\s(?<name>[^\r\n]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.DatabaseName = match.Groups["name"].Value;
				}
				catch (Exception)
				{
					info.DatabaseName = string.Empty;
				}
			}

			match = new Regex(@"\nDatabase version\s+:\s(?<version>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.DatabaseVersion = Convert.ToInt32(match.Groups["version"].Value);
				}
				catch (Exception)
				{
					info.DatabaseVersion = 0;
				}
			}

			match = new Regex(@"\nBackup group ID\s+:\s(?<groupid>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.BackupGroupID = Convert.ToInt32(match.Groups["groupid"].Value);
				}
				catch (Exception)
				{
					info.BackupGroupID = 0;
				}
			}

			match = new Regex(@"\nFile number\s+:\s(?<number>[0-9]+)\s+of\s+(?<count>[0-9]+)").Match(header);
			if (match.Success)
			{
				try
				{
					info.FileNumber = Convert.ToInt32(match.Groups["number"].Value);
					info.FileCount = Convert.ToInt32(match.Groups["count"].Value);
				}
				catch (Exception)
				{
					info.FileNumber = 0;
					info.FileCount = 0;
				}
			}

			return true;
		}

		/// <summary>
		/// Sorts the list in place with the restore comparer, putting the files in the order
		/// ValidateBackupsForRestore checks them.
		/// </summary>
		public static void SortBackupsForRestore(List<BackupFile> backupFiles)
		{
			backupFiles.Sort(BackupFileRestoreComparer.Default);
		}

		/// <summary>
		/// Checks a set of backup files without contacting the server, in passes over a sorted
		/// copy. The passes cover type counts, file type, matching database and version, duplicate
		/// names, complete sets, duplicate set members and LSN order. It stops at the first error
		/// and adds its text to errors; instance-name mismatches only add warnings.
		/// </summary>
		public static bool ValidateBackupsForRestore(IEnumerable<BackupFile> backupFiles, List<string> errors, List<string> warnings)
		{
			// A null or empty input returns false without adding any error text.
			if (backupFiles == null)
			{
				return false;
			}

			List<BackupFile> sortedFiles = new List<BackupFile>();
			foreach (BackupFile backupFile in backupFiles)
			{
				sortedFiles.Add(backupFile);
			}

			if (sortedFiles.Count == 0)
			{
				return false;
			}

			// The copy is sorted so the input order does not matter and the later LSN pass sees
			// files in restore order.
			SortBackupsForRestore(sortedFiles);

			// Count the backup sets of each type
			int fullCount = 0;
			int differentialCount = 0;
			int logCount = 0;
			int fileGroupCount = 0;
			int fileGroupDifferentialCount = 0;
			int otherCount = 0;
			List<string> countedGroups = new List<string>();

			// Files that share a DistinctGroupID are counted once, so a three-file full backup set
			// counts as one full. Files without an id are each counted.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (countedGroups.Contains(backupFile.DistinctGroupID))
				{
					continue;
				}

				if (!string.IsNullOrEmpty(backupFile.DistinctGroupID))
				{
					countedGroups.Add(backupFile.DistinctGroupID);
				}

				switch (BackupType.GetPrimaryBackupType(backupFile.BackupType))
				{
					case BackupTypes.Full:
						fullCount++;
						break;
					case BackupTypes.Differential:
						differentialCount++;
						break;
					case BackupTypes.TransactionLog:
						logCount++;
						break;
					case BackupTypes.FileGroup:
						fileGroupCount++;
						break;
					case BackupTypes.FileGroupDifferential:
						fileGroupDifferentialCount++;
						break;
					default:
						otherCount++;
						break;
				}
			}

			// Any type outside the five counted kinds rejects the whole selection.
			if (otherCount > 0)
			{
				errors.Add("Only full, differential, transaction log and filegroup backups can be restored.");
				return false;
			}
			if (fullCount > 1)
			{
				errors.Add("Only one full backup can be restored at one time.");
				return false;
			}
			if (differentialCount > 1)
			{
				errors.Add("Only one differential backup can be restored at one time.");
				return false;
			}
			if (fileGroupCount > 1)
			{
				errors.Add("Only one filegroup backup can be restored at one time.");
				return false;
			}
			if (fileGroupDifferentialCount > 1)
			{
				errors.Add("Only one filegroup differential backup can be restored at one time.");
				return false;
			}
			// Database-level backups (full, differential, log) cannot be mixed with filegroup
			// backups; one full plus one filegroup backup fails here.
			if (fullCount + differentialCount + logCount != 0 && fileGroupCount + fileGroupDifferentialCount != 0)
			{
				errors.Add("Filegroup backups cannot be restored at the same time as other backup types.");
				return false;
			}

			// Every file must have passed the file-type check; the first one that did not is named
			// in the error.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (!backupFile.IsSQLBackupFile)
				{
					errors.Add(string.Format("{0} is not a valid SQL Backup file.", backupFile.FileName));
					return false;
				}
			}

			// All files must come from the same database with a compatible structure version
			string serverName = string.Empty;
			string databaseName = string.Empty;
			int databaseVersion = 0;
			List<string> seenFileNames = new List<string>();

			// The first non-empty server name, first non-empty database name and first nonzero
			// version become the reference values for the later files.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (serverName == string.Empty)
				{
					serverName = backupFile.ServerNameFromFileHeader;
				}
				if (databaseName == string.Empty)
				{
					databaseName = backupFile.DatabaseNameFromFileHeader;
				}
				if (databaseVersion == 0)
				{
					databaseVersion = backupFile.DatabaseVersionFromFileHeader;
				}

				// A different source instance is only a warning, while a different database below
				// is an error.
				if (backupFile.ServerNameFromFileHeader != serverName)
				{
					warnings.Add(string.Format("{0} is a backup from instance {1}; one more more other files are backups from instance {2}.",
					                           backupFile.FileName, backupFile.ServerNameFromFileHeader, serverName));
				}

				if (backupFile.DatabaseNameFromFileHeader != databaseName)
				{
					errors.Add(string.Format("{0} is a backup from database {1}; one or more other files are backups from database {2}.",
					                         backupFile.FileName, backupFile.DatabaseNameFromFileHeader, databaseName));
					return false;
				}

				if (databaseVersion != 0 && backupFile.DatabaseVersionFromFileHeader != 0
				    && backupFile.DatabaseVersionFromFileHeader != databaseVersion)
				{
					errors.Add(string.Format("{0} has on-disk structure version {1}; one or more other files have on-disk structure version {2}.",
					                         backupFile.FileName, backupFile.DatabaseVersionFromFileHeader, databaseVersion));
					return false;
				}

				// A version above what the hosting server supports cannot be restored; a zero on
				// either side skips the check.
				if (databaseVersion != 0 && backupFile.HostingServerDatabaseVersion != 0
				    && databaseVersion > backupFile.HostingServerDatabaseVersion)
				{
					errors.Add(string.Format("{0} has on-disk structure version {1}. The server supports version {2} and cannot restore or upgrade this database.",
					                         backupFile.FileName, databaseVersion, backupFile.HostingServerDatabaseVersion));
					return false;
				}

				// Duplicate file names are found ignoring case, so "A.sqb" and "a.SQB" count as
				// the same file.
				foreach (string seenFileName in seenFileNames)
				{
					if (StringComparer.InvariantCultureIgnoreCase.Compare(seenFileName, backupFile.FileName) == 0)
					{
						errors.Add(string.Format("{0} is included more than once.", backupFile.FileName));
						return false;
					}
				}

				seenFileNames.Add(backupFile.FileName);
			}

			// Every member of a multi-file backup set must be present: [found, expected]
			Dictionary<string, int[]> setCounts = new Dictionary<string, int[]>();
			// For each set id, counts[0] is the number of files present and counts[1] the expected
			// total from the first file seen. Two of three set members give [2, 3] and report one
			// missing file.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (string.IsNullOrEmpty(backupFile.DistinctGroupID))
				{
					continue;
				}

				int[] counts;
				if (!setCounts.TryGetValue(backupFile.DistinctGroupID, out counts))
				{
					counts = new int[2];
					counts[0] = 1;
					counts[1] = backupFile.FileCount;
					setCounts.Add(backupFile.DistinctGroupID, counts);
				}
				else
				{
					counts[0]++;
				}
			}

			foreach (KeyValuePair<string, int[]> setCount in setCounts)
			{
				int[] counts = setCount.Value;
				// Only sets with fewer files than expected fail; the first file of the set found
				// in sorted order is named in the error.
				if (counts[0] < counts[1])
				{
					int missing = counts[1] - counts[0];
					foreach (BackupFile backupFile in sortedFiles)
					{
						if (backupFile.DistinctGroupID == setCount.Key)
						{
							errors.Add(string.Format("{0} is one of {1} files in a backup set. {2} other files are required to restore this backup.",
							                         backupFile.FileName, counts[1], missing));
							return false;
						}
					}
				}
			}

			// No member of a backup set may appear twice
			Dictionary<string, BackupFile> setMembers = new Dictionary<string, BackupFile>();
			// Keys such as "id#2" catch two files that claim the same position in one set.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (string.IsNullOrEmpty(backupFile.DistinctGroupID))
				{
					continue;
				}

				string memberKey = string.Format("{0}#{1}", backupFile.DistinctGroupID, backupFile.FileNumber);
				BackupFile existing;
				if (!setMembers.TryGetValue(memberKey, out existing))
				{
					setMembers.Add(memberKey, backupFile);
				}
				else
				{
					errors.Add(string.Format("{0} and {1} are the same members ({2} of {3}) in a backup set.",
					                         backupFile.FileName, existing.FileName, backupFile.FileNumber, backupFile.FileCount));
					return false;
				}
			}

			// The backups must form an unbroken LSN sequence
			BackupFile previous = null;
			// Walks the sorted files, keeping the last file with a nonzero LastLSN. A LastLSN
			// lower than that file's means the backups cannot be applied in order.
			foreach (BackupFile backupFile in sortedFiles)
			{
				if (previous != null)
				{
					// Files with LastLSN 0 and further members of the same set ending at the same
					// LSN are skipped, so a set is checked once.
					if (backupFile.LastLSN == 0
					    || (backupFile.LastLSN == previous.LastLSN && backupFile.DistinctGroupID == previous.DistinctGroupID))
					{
						continue;
					}

					if (backupFile.LastLSN < previous.LastLSN)
					{
						errors.Add(string.Format("Backup files are not in sequence: {0} and {1}", previous.FileName, backupFile.FileName));
						return false;
					}
				}

				// Only files with a known LastLSN become the reference for the next comparison.
				if (backupFile.LastLSN != 0)
				{
					previous = backupFile;
				}
			}

			return true;
		}

		/// <summary>
		/// Sends the list of file names and the file=password lines to sqbutility for a check on
		/// the server. It splits the returned error and warning texts into non-empty lines and
		/// returns true when no error lines came back. Any exception adds a generic error and
		/// returns false.
		/// </summary>
		[DoNotCaptureVariables]
		public static bool ValidateBackupsForRestoreAtServer(Server server, IEnumerable<BackupFile> backupFiles, out List<string> errors, out List<string> warnings)
		{
			if (server == null)
			{
				throw new ArgumentException();
			}

			errors = new List<string>();
			warnings = new List<string>();

			try
			{
				using (SqlConnection connection = server.GetConnection())
				{
					string fileList = string.Empty;
					string passwordList = string.Empty;

					foreach (BackupFile backupFile in backupFiles)
					{
						// Each name ends with CRLF. Password lines use "file=password" and are
						// written only for files that have a password.
						fileList = fileList + backupFile.FileName + "\r\n";
						if (backupFile.Password != null)
						{
							passwordList += string.Format("{0}={1}\r\n", backupFile.FileName, backupFile.Password.Decrypted);
						}
					}

					string errorText;
					string warningText;
					int result;
					SQBUtility(connection, UtilityFunctionNumbers.ValidateFilelist, fileList, passwordList, out errorText, out warningText, out result);

					// A null text means no lines of that kind, and empty lines are dropped so they
					// do not count as errors.
					if (errorText != null)
					{
						StringReader reader = new StringReader(errorText);
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							if (line.Length > 0)
							{
								errors.Add(line);
							}
						}
						reader.Close();
					}

					if (warningText != null)
					{
						StringReader reader = new StringReader(warningText);
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							if (line.Length > 0)
							{
								warnings.Add(line);
							}
						}
						reader.Close();
					}

					return errors.Count == 0;
				}
			}
			catch (Exception)
			{
				errors.Add("Unable to validate backup files.");
				return false;
			}
		}

		/// <summary>
		/// Reads the database file list with RESTORE FILELISTONLY and groups the files by filegroup
		/// name, creating each group the first time it appears. Quoting and connection ownership
		/// work as in the header reader. SqlExceptions propagate to the caller; other exceptions
		/// give false.
		/// </summary>
		[DoNotCaptureVariables]
		public static bool ReadRemoteBackupDatabaseFileList(Server server, SqlConnection connection, string fileName, Password password, out List<IFileGroupDescription> fileGroups)
		{
			if (server == null || string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentException();
			}

			fileGroups = new List<IFileGroupDescription>();

			bool ownsConnection = false;
			if (connection == null)
			{
				connection = server.GetConnection();
				ownsConnection = true;
			}

			try
			{
				string query;
				if (password == null)
				{
					query = string.Format("exec master..sqlbackup N'-SQL \"RESTORE FILELISTONLY FROM DISK=''{0}''\"'",
					                      EngineUtilities.DoubleEscapeSQLLiteral(fileName));
				}
				else
				{
					query = string.Format("exec master..sqlbackup N'-SQL \"RESTORE FILELISTONLY FROM DISK=''{0}'' WITH PASSWORD=''{1}''\"'",
					                      EngineUtilities.DoubleEscapeSQLLiteral(fileName), EngineUtilities.EscapePassword(password.Decrypted));
				}

				using (SqlCommand command = new SqlCommand(query, connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						bool hasPresenceColumns;
						int isPresentIndex = -1;
						int typeIndex = -1;

						// Some replies lack the IsPresent and Type columns. GetOrdinal then throws
						// IndexOutOfRangeException, and no presence filtering is done.
						try
						{
							isPresentIndex = reader.GetOrdinal("IsPresent");
							typeIndex = reader.GetOrdinal("Type");
							hasPresenceColumns = true;
						}
						catch (IndexOutOfRangeException)
						{
							hasPresenceColumns = false;
						}

						// With presence columns, a non-log file whose IsPresent is NULL or 0 is
						// skipped; files of type L are always kept.
						while (reader.Read())
						{
							// Skip data files that are not present in the backup
							if (hasPresenceColumns
							    && !reader.IsDBNull(typeIndex)
							    && Convert.ToString(reader.GetValue(typeIndex)) != "L"
							    && (reader.IsDBNull(isPresentIndex) || Convert.ToInt32(reader.GetValue(isPresentIndex)) == 0))
							{
								continue;
							}

							DatabaseFile databaseFile = new DatabaseFile();

							// Columns used: 0 logical name, 1 physical name, 3 filegroup, 4 size
							// and 5 maximum size. NULLs become empty strings or 0.
							if (reader.IsDBNull(0))
							{
								databaseFile.DisplayName = string.Empty;
							}
							else
							{
								databaseFile.DisplayName = Convert.ToString(reader.GetValue(0));
							}

							if (reader.IsDBNull(1))
							{
								databaseFile.FileName = string.Empty;
							}
							else
							{
								databaseFile.FileName = Convert.ToString(reader.GetValue(1));
							}

							if (reader.IsDBNull(4))
							{
								databaseFile.Size = 0;
							}
							else
							{
								databaseFile.Size = Convert.ToDouble(reader.GetValue(4));
							}

							if (reader.IsDBNull(5))
							{
								databaseFile.MaxSize = 0;
							}
							else
							{
								databaseFile.MaxSize = Convert.ToDouble(reader.GetValue(5));
							}

							string fileGroupName = string.Empty;
							if (!reader.IsDBNull(3))
							{
								fileGroupName = Convert.ToString(reader.GetValue(3));
							}
							// A literal "NULL" text is treated like a missing filegroup, so such
							// files join the group with the empty name.
							if (fileGroupName == "NULL")
							{
								fileGroupName = string.Empty;
							}

							IFileGroupDescription fileGroup = null;
							// A linear search keeps the groups in the order they first appear in
							// the reply.
							foreach (IFileGroupDescription existing in fileGroups)
							{
								if (existing.Name == fileGroupName)
								{
									fileGroup = existing;
									break;
								}
							}

							if (fileGroup == null)
							{
								fileGroup = new FileGroup();
								(fileGroup as FileGroup).Name = fileGroupName;
								fileGroups.Add(fileGroup);
							}

							(fileGroup as FileGroup).AddFile(databaseFile);
						}
					}
				}

				return true;
			}
			catch (SqlException)
			{
				throw;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				if (ownsConnection)
				{
					connection.Dispose();
				}
			}
		}

		#endregion

		#region sqbutility calls

		/// <summary>
		/// Calls sqbutility with the function number and one NVarChar(4000) output. As in every
		/// overload here, the parameters are unnamed and matched by position, so their order must
		/// follow what the procedure expects for that function.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, out string output)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter outputParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				outputParameter.Direction = ParameterDirection.Output;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(outputParameter);

				// The scalar result is checked for the error marker before any output is read.
				HandleERRSQB(command.ExecuteScalar(), connection);
				output = Convert.ToString(outputParameter.Value);
			}
		}

		/// <summary>
		/// Two string outputs; AddWithValue infers the type of the function-number parameter from
		/// the enum value.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, out string output, out string out2)
		{
			using (SqlCommand command = new SqlCommand())
			{
				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.AddWithValue("", settings);

				SqlParameter outputParameter = command.Parameters.Add("", SqlDbType.NVarChar, 4000);
				SqlParameter output2Parameter = command.Parameters.Add("", SqlDbType.NVarChar, 4000);
				outputParameter.Direction = ParameterDirection.Output;
				output2Parameter.Direction = ParameterDirection.Output;

				HandleERRSQB(command.ExecuteScalar(), connection);
				output = Convert.ToString(outputParameter.Value);
				out2 = Convert.ToString(output2Parameter.Value);
			}
		}

		/// <summary>
		/// One int output; a NULL output value would make Convert.ToInt32 throw
		/// InvalidCastException.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, out int output)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter outputParameter = new SqlParameter("", SqlDbType.Int);
				outputParameter.Direction = ParameterDirection.Output;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(outputParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				output = Convert.ToInt32(outputParameter.Value);
			}
		}

		/// <summary>
		/// An int input with a VarChar(4000) output, used by the upload cancel call.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, int input, out string output)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter inputParameter = new SqlParameter("", SqlDbType.Int) { Value = input };
				SqlParameter outputParameter = new SqlParameter("", SqlDbType.VarChar, 4000) { Direction = ParameterDirection.Output };

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(inputParameter);
				command.Parameters.Add(outputParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				output = Convert.ToString(outputParameter.Value);
			}
		}

		/// <summary>
		/// Five VarChar inputs followed by an int status and a text output, used by the hosted
		/// storage test.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, string input3, string input4, string input5, out int output1, out string output2)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input3Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input4Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input5Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output1Parameter = new SqlParameter("", SqlDbType.Int);
				SqlParameter output2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);

				input1Parameter.Value = input1;
				input2Parameter.Value = input2;
				input3Parameter.Value = input3;
				input4Parameter.Value = input4;
				input5Parameter.Value = input5;
				output1Parameter.Direction = ParameterDirection.Output;
				output2Parameter.Direction = ParameterDirection.Output;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(input3Parameter);
				command.Parameters.Add(input4Parameter);
				command.Parameters.Add(input5Parameter);
				command.Parameters.Add(output1Parameter);
				command.Parameters.Add(output2Parameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				output1 = Convert.ToInt32(output1Parameter.Value);
				output2 = Convert.ToString(output2Parameter.Value);
			}
		}

		/// <summary>
		/// Five VarChar(4000) outputs after the function number, with no inputs.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, out string output1, out string output2, out string output3, out string output4, out string output5)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter output1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output3Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output4Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output5Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);

				output1Parameter.Direction = ParameterDirection.Output;
				output2Parameter.Direction = ParameterDirection.Output;
				output3Parameter.Direction = ParameterDirection.Output;
				output4Parameter.Direction = ParameterDirection.Output;
				output5Parameter.Direction = ParameterDirection.Output;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(output1Parameter);
				command.Parameters.Add(output2Parameter);
				command.Parameters.Add(output3Parameter);
				command.Parameters.Add(output4Parameter);
				command.Parameters.Add(output5Parameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				output1 = Convert.ToString(output1Parameter.Value);
				output2 = Convert.ToString(output2Parameter.Value);
				output3 = Convert.ToString(output3Parameter.Value);
				output4 = Convert.ToString(output4Parameter.Value);
				output5 = Convert.ToString(output5Parameter.Value);
			}
		}

		/// <summary>
		/// Eight VarChar(4000) outputs, used by both licence information callers, which read
		/// different positions.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, out string output1, out string output2, out string output3, out string output4, out string output5, out string output6, out string output7, out string output8)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter output1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output3Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output4Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output5Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output6Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output7Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter output8Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);

				output1Parameter.Direction = ParameterDirection.Output;
				output2Parameter.Direction = ParameterDirection.Output;
				output3Parameter.Direction = ParameterDirection.Output;
				output4Parameter.Direction = ParameterDirection.Output;
				output5Parameter.Direction = ParameterDirection.Output;
				output6Parameter.Direction = ParameterDirection.Output;
				output7Parameter.Direction = ParameterDirection.Output;
				output8Parameter.Direction = ParameterDirection.Output;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(output1Parameter);
				command.Parameters.Add(output2Parameter);
				command.Parameters.Add(output3Parameter);
				command.Parameters.Add(output4Parameter);
				command.Parameters.Add(output5Parameter);
				command.Parameters.Add(output6Parameter);
				command.Parameters.Add(output7Parameter);
				command.Parameters.Add(output8Parameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				output1 = Convert.ToString(output1Parameter.Value);
				output2 = Convert.ToString(output2Parameter.Value);
				output3 = Convert.ToString(output3Parameter.Value);
				output4 = Convert.ToString(output4Parameter.Value);
				output5 = Convert.ToString(output5Parameter.Value);
				output6 = Convert.ToString(output6Parameter.Value);
				output7 = Convert.ToString(output7Parameter.Value);
				output8 = Convert.ToString(output8Parameter.Value);
			}
		}

		/// <summary>
		/// Five VarChar(4000) inputs and one text response, used by the test email call.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, string input3, string input4, string input5, out string response)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input3Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input4Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input5Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter responseParameter = new SqlParameter("", SqlDbType.VarChar, 4000);

				responseParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;
				input3Parameter.Value = input3;
				input4Parameter.Value = input4;
				input5Parameter.Value = input5;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(input3Parameter);
				command.Parameters.Add(input4Parameter);
				command.Parameters.Add(input5Parameter);
				command.Parameters.Add(responseParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				response = Convert.ToString(responseParameter.Value);
			}
		}

		/// <summary>
		/// Two NVarChar inputs with an int result, used for the file checks that also take a
		/// password.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, out int returnValue)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter returnParameter = new SqlParameter("", SqlDbType.Int);

				returnParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(returnParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				returnValue = Convert.ToInt32(returnParameter.Value);
			}
		}

		/// <summary>
		/// A VarChar input and an int input with an int result, such as a setting name and its
		/// integer value.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, int input2, out int returnValue)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.Int);
				SqlParameter returnParameter = new SqlParameter("", SqlDbType.Int);

				returnParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(returnParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				returnValue = Convert.ToInt32(returnParameter.Value);
			}
		}

		/// <summary>
		/// One NVarChar input and an NVarChar(4000) output; a conversion failure gives an empty
		/// string.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, out string returnValue)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter returnParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);

				returnParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(returnParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);

				try
				{
					returnValue = Convert.ToString(returnParameter.Value);
				}
				catch (InvalidCastException)
				{
					returnValue = string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns the open reader from ExecuteReader without checking for the error marker. The
		/// caller must read and dispose it while the connection is still open.
		/// </summary>
		private static SqlDataReader SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter inputParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				inputParameter.Value = input;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(inputParameter);

				return command.ExecuteReader();
			}
		}

		/// <summary>
		/// Two NVarChar inputs and one NVarChar(4000) output, used for header details and template
		/// lookups.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, out string returnValue)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter returnParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);

				returnParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(returnParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);

				try
				{
					returnValue = Convert.ToString(returnParameter.Value);
				}
				catch (InvalidCastException)
				{
					returnValue = string.Empty;
				}
			}
		}

		/// <summary>
		/// Two NVarChar inputs and two NVarChar outputs. Each output is converted separately, so a
		/// failure in one does not lose the other.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, out string returnValue1, out string returnValue2)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter return1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter return2Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);

				return1Parameter.Direction = ParameterDirection.Output;
				return2Parameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(return1Parameter);
				command.Parameters.Add(return2Parameter);

				HandleERRSQB(command.ExecuteScalar(), connection);

				try
				{
					returnValue1 = Convert.ToString(return1Parameter.Value);
				}
				catch (InvalidCastException)
				{
					returnValue1 = string.Empty;
				}

				try
				{
					returnValue2 = Convert.ToString(return2Parameter.Value);
				}
				catch (InvalidCastException)
				{
					returnValue2 = string.Empty;
				}
			}
		}

		/// <summary>
		/// One NVarChar input whose NVarChar output must hold digits: "1" gives 1, while text that
		/// is not a number throws FormatException.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, out int returnValue)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter returnParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);

				returnParameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(returnParameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				returnValue = Convert.ToInt32(returnParameter.Value);
			}
		}

		/// <summary>
		/// Service status call with an int code, a text and a Windows error code. The text and
		/// Windows error are read only when the code is nonzero; code 0 returns empty text and 0.
		/// </summary>
		private static void SQBUtility(SqlConnection conn, UtilityFunctionNumbers status, out int code, out string text, out int winerrorcode)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter statusParameter = new SqlParameter("", status);
				SqlParameter codeParameter = new SqlParameter("", SqlDbType.Int);
				SqlParameter textParameter = new SqlParameter("", SqlDbType.NVarChar, 4000);
				SqlParameter winErrorParameter = new SqlParameter("", SqlDbType.Int);

				codeParameter.Direction = ParameterDirection.Output;
				textParameter.Direction = ParameterDirection.Output;
				winErrorParameter.Direction = ParameterDirection.Output;

				command.Connection = conn;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(statusParameter);
				command.Parameters.Add(codeParameter);
				command.Parameters.Add(textParameter);
				command.Parameters.Add(winErrorParameter);

				HandleERRSQB(command.ExecuteScalar(), conn);

				code = Convert.ToInt32(codeParameter.Value);
				if (code != 0)
				{
					text = Convert.ToString(textParameter.Value);
					winerrorcode = Convert.ToInt32(winErrorParameter.Value);
				}
				else
				{
					text = string.Empty;
					winerrorcode = 0;
				}
			}
		}

		/// <summary>
		/// Two VarChar inputs with two text responses and an int result, used for server-side file
		/// list validation.
		/// </summary>
		private static void SQBUtility(SqlConnection connection, UtilityFunctionNumbers settings, string input1, string input2, out string response1, out string response2, out int response3)
		{
			using (SqlCommand command = new SqlCommand())
			{
				SqlParameter settingsParameter = new SqlParameter("", settings);
				SqlParameter input1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter input2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter response1Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter response2Parameter = new SqlParameter("", SqlDbType.VarChar, 4000);
				SqlParameter response3Parameter = new SqlParameter("", SqlDbType.Int);

				response1Parameter.Direction = ParameterDirection.Output;
				response2Parameter.Direction = ParameterDirection.Output;
				response3Parameter.Direction = ParameterDirection.Output;
				input1Parameter.Value = input1;
				input2Parameter.Value = input2;

				command.Connection = connection;
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = "master..sqbutility";
				command.Parameters.Add(settingsParameter);
				command.Parameters.Add(input1Parameter);
				command.Parameters.Add(input2Parameter);
				command.Parameters.Add(response1Parameter);
				command.Parameters.Add(response2Parameter);
				command.Parameters.Add(response3Parameter);

				HandleERRSQB(command.ExecuteScalar(), connection);
				response1 = Convert.ToString(response1Parameter.Value);
				response2 = Convert.ToString(response2Parameter.Value);
				response3 = Convert.ToInt32(response3Parameter.Value);
			}
		}

		/// <summary>
		/// Looks for "ERRSQB:" in the scalar result and returns quietly when it is absent. A result
		/// such as "ERRSQB: 5145 (text)" is split into a number and a text, with 5145 given a fixed
		/// message, and raised through ServerComponentErrors. A marker without that shape is raised
		/// with the whole result text.
		/// </summary>
		private static void HandleERRSQB(object result, SqlConnection connection)
		{
			string resultText = Convert.ToString(result);
			if (string.IsNullOrEmpty(resultText) || resultText.IndexOf("ERRSQB:") < 0)
			{
				return;
			}

			Regex errorPattern = new Regex(@"ERRSQB:\s*(?<number>[0-9]+)\s*\((?<text>[^\)]*)\)");
			Match match = errorPattern.Match(resultText);
			if (match.Success)
			{
				// The number group holds only digits, but a very long run of digits would make
				// Convert.ToInt32 throw OverflowException.
				int errorNumber = Convert.ToInt32(match.Groups["number"].Value);
				string errorText;
				if (errorNumber == 5145)
				{
					errorText = "The SQL Backup Agent service cannot start, or is taking too long to start up.";
				}
				else
				{
					errorText = Convert.ToString(match.Groups["text"].Value);
				}

				ServerComponentErrors.RaiseServerComponentError(connection, errorNumber, errorText);
			}

			ServerComponentErrors.RaiseServerComponentError(connection, resultText);
		}

		/// <summary>
		/// The property name is formatted into the query text, and every caller here passes a
		/// literal name. The result uses "as string", giving null for NULL or a non-string value.
		/// </summary>
		private static void GetServerProperty(Server server, string property, out string value)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(string.Format("SELECT SERVERPROPERTY('{0}')", property), connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					value = command.ExecuteScalar() as string;
				}
			}
		}

		/// <summary>
		/// Integer variant that converts the scalar result with Convert.ToInt32.
		/// </summary>
		private static void GetServerProperty(Server server, string property, out int value)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(string.Format("SELECT SERVERPROPERTY('{0}')", property), connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					object result = command.ExecuteScalar();
					value = Convert.ToInt32(result);
				}
			}
		}

		/// <summary>
		/// IS_SRVROLEMEMBER returns 1, 0 or NULL, and a result that cannot be converted, such as
		/// NULL, becomes -1.
		/// </summary>
		private static void CheckServerRoleMemebership(Server server, string role, out int value)
		{
			using (SqlConnection connection = server.GetConnection())
			{
				using (SqlCommand command = new SqlCommand(string.Format("SELECT IS_SRVROLEMEMBER(N'{0}')", role), connection))
				{
					command.CommandTimeout = server.CommandTimeout;
					object result = command.ExecuteScalar();

					try
					{
						value = Convert.ToInt32(result);
					}
					catch (Exception)
					{
						value = -1;
					}
				}
			}
		}

		#endregion
	}
}
