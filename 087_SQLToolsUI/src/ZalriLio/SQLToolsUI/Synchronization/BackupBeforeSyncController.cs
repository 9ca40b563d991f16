/*
 * Holds the settings for backing up the target database before a synchronization, and runs that
 * backup. The target is whichever project data source the direction points at, as long as it is a
 * live database. Its connection properties feed both the generated BACKUP DATABASE statement and
 * DoBackup, which runs it on a fresh connection. Several settings load in the constructor from
 * per-user registry values, clamped to fixed ranges, and their setters write back at once. The
 * folder-browsing helpers run server-side extended procedures over a held connection, locking on
 * it, and return null or false when it isn't open or a query fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.IO;

using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.Synchronization
{

    /// <summary>
    /// BackupBeforeSyncController
    /// </summary>
    public sealed partial class BackupBeforeSyncController : IDisposable
    {
        /// <summary>
        /// Read on every access, so later changes to the direction or the data sources are picked
        /// up.
        /// </summary>
        private readonly IProject project;

        private bool isInitialized;
        private SqlConnection sqlConnection;
        private SqlBackupLicenseType sqlBackupLicenseType;
        private int sqbVersion;
        private string m_Folder;
        private string m_Filename;
        /// <summary>
        /// Cleared whenever Folder is set to a different value.
        /// </summary>
        private bool m_isFolderValid;
    	private readonly string regKeyPathString;
    	private string remoteServerName;
    	private string remoteBackupFolder;
        private bool nameFileAutomatically;
        private bool overwriteIfExists;
        private int compressionLevel;
        /// <summary>
        /// Kept in memory only; unlike the other settings, its setter does not write to the
        /// registry.
        /// </summary>
        private string m_Password;
        private int threadCount;
        private readonly IDictionary<string, IEnumerable<ShareEntry>> sharedFoldersCache;
        private readonly IDictionary<string, bool> folderExistsCache;

        /// <summary>
        /// Initializes a new instance of the BackupBeforeSyncController class 
        /// </summary>
        public BackupBeforeSyncController(IProject project)
        {
            m_Filename = string.Empty;
            sharedFoldersCache = new Dictionary<string, IEnumerable<ShareEntry>>();
            folderExistsCache = new Dictionary<string, bool>();
            // A per-user key such as Software\ZalriLio\<product> 3\UI for major version 3. Each
            // setting is stored in it as a string value named Backup_ plus the setting's name.
            this.regKeyPathString = string.Format(@"Software\ZalriLio\{0} {1}\UI", ApplicationConfiguration.ProductName,
                                                  ApplicationConfiguration.AssemblyVersion.Major);
			// Each read falls back to the default when the value is missing, unreadable or not an
			// integer, and then clamps it: a stored Type of 7 becomes 2, and a stored ThreadCount
			// of -4 becomes 0.
			this.backupTarget = (BackupTargetInfo)GetRegistryPropertyAsInt32("Type", 0, 0, 2);
			// Booleans are stored as 0 or 1, so any stored value above 1 clamps to 1 and reads as
			// true.
			this.nameFileAutomatically = GetRegistryPropertyAsInt32("NameAutomatically", 1, 0, 1) == 1;
            this.overwriteIfExists = GetRegistryPropertyAsInt32("OverwriteIfExists", 0, 0, 1) == 1;
			this.compressionLevel = GetRegistryPropertyAsInt32("CompressionLevel", 0, 0, 3);
			this.encryptionLevel = (EncryptionOptions)GetRegistryPropertyAsInt32("EncryptionLevel", 0, 0, 2);
            this.threadCount = GetRegistryPropertyAsInt32("ThreadCount", 1, 0, 32);

			this.project = project;
        }

        /// <summary>
        /// Turns NOEXEC back off so statements after this point run again, undoing the state that
        /// GetErrorCheckSQL sets after an error.
        /// </summary>
        public static string GetPostSQL()
        {
            return
                "\n-- Restore the setting of NOEXEC, if it was previously set\n" +
                "SET NOEXEC OFF";
        }

        public static string GetErrorCheckSQL()
        {
            // @@ERROR holds the status of the statement just before it, so this check must
            // directly follow the statement it guards. Once NOEXEC is on, SQL Server compiles
            // later statements without running them.
            return "IF (@@ERROR<>0) SET NOEXEC ON";
        }

        /// <summary>
        /// Builds, for example, a comment line and then BACKUP DATABASE [Sales] TO
        /// DISK='C:\Bak\Sales.bak' WITH INIT. WITH INIT is added only when OverwriteIfExists is
        /// set; without it, SQL Server appends a new backup set to an existing file.
        /// </summary>
        private string GetSql()
        {
            StringBuilder sb = new StringBuilder();
			sb.AppendFormat("-- {0}\n", Strings.BackupBeforeSyncNativeBackupSQLComment());
			sb.Append("BACKUP DATABASE ");
			sb.AppendFormat("[{0}]", EscapeIdentifier(TargetConnection.DatabaseName));
			sb.AppendFormat(" TO DISK='{0}'", EscapePath(Folder, Filename));
            if (OverwriteIfExists)
            {
                sb.Append(" WITH INIT");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Doubles closing brackets, so a name such as a]b becomes a]]b and stays inside the
        /// surrounding brackets. Null gives an empty name.
        /// </summary>
        private static string EscapeIdentifier(string identifier)
        {
            if (identifier == null)
            {
                return string.Empty;
            }
            return identifier.Replace("]", "]]");
        }

        /// <summary>
        /// Joins folder and file with exactly one backslash, and doubles single quotes for the
        /// T-SQL literal. Folder C:\Bak with file O'Neil.bak gives C:\Bak\O''Neil.bak, and folder
        /// C:\Bak\ with the same file gives the same result.
        /// </summary>
        private static string EscapePath(string folder, string filename)
        {
            if (folder == null) folder = string.Empty;
            if (filename == null) filename = string.Empty;

            if (!folder.EndsWith("\\"))
            {
            	return string.Format("{0}\\{1}", folder, filename).Replace("'", "''");
            }
            else
            {
            	return string.Format("{0}{1}", folder, filename).Replace("'", "''");
            }
        }

		/// <summary>
		/// True only while the held connection exists and is open; each browsing helper makes the
		/// same check before it queries.
		/// </summary>
		public bool CanBrowseRemoteFolders
		{
			get { return (sqlConnection != null) && (sqlConnection.State == ConnectionState.Open); }			
		}

		/// <summary>
		/// Lists the drives that the SQL Server machine reports through xp_fixeddrives, so the
		/// names are from the server's side, not this client's. Null means there is no open
		/// connection or a SQL error occurred, while an empty list means the server returned no
		/// drives.
		/// </summary>
		public IList<string> GetFixedDriveLetters()
		{
			List<string> drives = new List<string>();

			var connection = TargetSqlConnection;
			if (connection == null || connection.State != ConnectionState.Open)
				return null;

			// Locking on the shared connection keeps one command and reader at a time on it.
			// SqlClient allows only one open reader per connection unless multiple active result
			// sets are enabled.
			lock (connection)
			{
				try
				{
					using (var sqlCommand = connection.CreateCommand())
					{
						sqlCommand.CommandText = "EXECUTE master.dbo.xp_fixeddrives";
						using (var sqlReader = sqlCommand.ExecuteReader())
						{
							while (sqlReader.Read())
							{
								int drive = sqlReader.GetOrdinal(@"drive");
								if (!sqlReader.IsDBNull(drive))
								{
									drives.Add(sqlReader.GetString(drive));
								}
							}
						}
					}
				}
				catch (SqlException)
				{
					return null;
				}
				return drives;
			}
		}

		/// <summary>
		/// Asks the server whether a path exists as a file or a directory, using the first row from
		/// xp_fileexist. False covers no open connection, no rows, and any SQL error.
		/// </summary>
		private bool XP_FileExist(string path)
		{
			var connection = TargetSqlConnection;
			if (connection == null || connection.State != ConnectionState.Open)
				return false;

			lock (connection)
			  {
			    try
			    {
			      using (var sqlCommand = connection.CreateCommand())
			      {
			        sqlCommand.CommandText = @"EXECUTE master.dbo.xp_fileexist @path";
			        sqlCommand.Parameters.AddWithValue("@path", path);
			        using (var sqlReader = sqlCommand.ExecuteReader())
			        {
			          while (sqlReader.Read())
			          {
			            int isFolder = sqlReader.GetOrdinal("File is a Directory");
			            int fileExist = sqlReader.GetOrdinal("File Exists");
			            // Returning from inside the loop means only the first row is read; the
			            // reader, the command and the lock are released on the way out.
			            return sqlReader.GetByte(isFolder) == 1 || sqlReader.GetByte(fileExist) == 1;
			          }
			        }
			      }
			    }
				catch (SqlException)
				{
				}
            }
            return false;
		}

		/// <summary>
		/// Lists the immediate subfolders of a path on the server: xp_dirtree with depth 1 and file
		/// flag 0 returns only directories one level down. As with the drive letters, null means
		/// failure and an empty list means none were found.
		/// </summary>
		public IList<string> GetSubfolders(string path)
		{
			List<string> subfolders = new List<string>();

			var connection = TargetSqlConnection;
			if (connection == null || connection.State != ConnectionState.Open)
                return null;

			lock (connection)
			{
				try
				{
					using (var sqlCommand = connection.CreateCommand())
					{
						sqlCommand.CommandText = "EXECUTE master.dbo.xp_dirtree @path, 1, 0";
						sqlCommand.Parameters.AddWithValue("@path", path);
						using (var sqlReader = sqlCommand.ExecuteReader())
						{
							while (sqlReader.Read())
							{
								int subdirectory = sqlReader.GetOrdinal(@"subdirectory");
								if (!sqlReader.IsDBNull(subdirectory))
								{
									subfolders.Add(sqlReader.GetString(subdirectory));
								}
							}
						}
					}
				}
				catch (SqlException)
				{
					return null;
				}
				return subfolders;
			}
		}

        public bool Initialised
        {
            get { return isInitialized; }
        }

        internal BackupTargetInfo BackupTarget
        {
            get { return backupTarget; }
        }

		/// <summary>
		/// Null when the data source on the target side is not a LiveDatabaseSource. Each access
		/// builds fresh properties from the current project.
		/// </summary>
		private ConnectionProperties TargetConnection
		{
			get
			{
				LiveDatabaseSource destinationDatabase;
				if (project.Direction == UISyncDirection.From1To2)
					destinationDatabase = project.DataSource2 as LiveDatabaseSource;
				else
					destinationDatabase = project.DataSource1 as LiveDatabaseSource;

				if (destinationDatabase == null)
				{
					return null;
				}

				return destinationDatabase.ToConnectionProperties();
			}
		}

		/// <summary>
		/// Uses the same side selection as TargetConnection but only tests the type, and it also
		/// gives false when there is no project.
		/// </summary>
		public bool DestinationIsLiveDatabase
		{
			get
			{
				if (project == null)
				{
					return false;
				}

				LiveDatabaseSource destinationDatabase;
				if (project.Direction == UISyncDirection.From1To2)
					destinationDatabase = project.DataSource2 as LiveDatabaseSource;
				else
					destinationDatabase = project.DataSource1 as LiveDatabaseSource;

				return (destinationDatabase != null);
			}
		}
		
		/// <summary>
		/// Null whenever there is no live target database.
		/// </summary>
		public string TargetDatabaseName
		{
			get
			{
				var target = TargetConnection;
				return target != null ? target.DatabaseName : null;
			}
		}

		private SqlConnection TargetSqlConnection
        {
            get { return sqlConnection; }
        }

        /// <summary>
        /// Writes a string value under HKEY_CURRENT_USER. The subkey is opened writable rather than
        /// created, so it must already exist.
        /// </summary>
        internal static void WriteRegistryValue(string sRegKey, string sRegValue, string sDefault)
        {
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(sRegKey, true))
            {
                regKey.SetValue(sRegValue, sDefault);
            }
        }

        /// <summary>
        /// When the value is absent, writes the default through a separate writable handle, then
        /// reads it back through the first handle. A missing key or a non-string value ends in an
        /// exception, which GetRegistryProperty turns into its default.
        /// </summary>
        internal static string ReadOrCreateRegistryValue(string sRegKey, string sRegValue, string sDefault)
        {
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(sRegKey))
            {

                if (regKey.GetValue(sRegValue) == null)
                {
                    WriteRegistryValue(sRegKey, sRegValue, sDefault);
                }
                return (string)regKey.GetValue(sRegValue);
            }
        }

		/// <summary>
		/// Any registry error returns the caller's default instead of throwing.
		/// </summary>
		private string GetRegistryProperty(string name, string def)
		{
			try
			{
				return ReadOrCreateRegistryValue(regKeyPathString, string.Format("Backup_{0}", name), def);
			}
			catch (Exception)
			{
				return def;
			}
		}

		/// <summary>
		/// A stored value such as abc fails to parse and gives the default.
		/// </summary>
		private int GetRegistryPropertyAsInt32(string name, int def)
		{
			string valueStr = GetRegistryProperty(name, def.ToString());
			int value;
			if (!int.TryParse(valueStr, out value))
				return def;
			return value;
		}

		/// <summary>
		/// Clamps rather than rejects: with the range 0 to 3, a value of 5 gives 3 and -1 gives 0.
		/// The default goes through the same clamp.
		/// </summary>
		private int GetRegistryPropertyAsInt32(string name, int def, int min, int max)
		{
			int value = GetRegistryPropertyAsInt32(name, def);
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

    	/// <summary>
    	/// Errors are swallowed, so a failed write leaves the field changed but the registry
    	/// unchanged. A null value fails inside the try block, and the write is skipped.
    	/// </summary>
    	private void SetRegistryProperty(string name, object value)
        {
            try
            {
                WriteRegistryValue(regKeyPathString, string.Format("Backup_{0}", name), value.ToString());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Puts the delimiter between the characters but not after the last, so with ", " the
        /// characters a, b, c read "a, b, c". ValidateFilename uses it to list the characters a
        /// file name may not contain.
        /// </summary>
        private static string ToDelimitedString(char[] array, string delimiter)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				sb.Append(array[i].ToString());
				if (i < array.Length - 1)
				{
					sb.Append(delimiter);
				}
			}
			return sb.ToString();
		}
	
		/// <summary>
		/// Lists a server's shares through the Windows network share API at info level 1, asking
		/// for all entries in one call. Only plain disk shares (type 0) are yielded, as remote
		/// folders named server\share; administrative shares carry an extra flag bit, so they are
		/// left out. Because this is an iterator, the API is called only when the result is
		/// enumerated.
		/// </summary>
		private static IEnumerable<ShareEntry> GetSharedFolders(string serverName)
		{
			int entriesRead = 0;
			int totalEntries = 0;
			int resumeHandle = 0;
			int structSize = Marshal.SizeOf(typeof(ShareInfo));
			IntPtr bufferPointer = IntPtr.Zero;
			StringBuilder serverNameBuilder = new StringBuilder(serverName);

			int netStatus = Native.NetShareEnum(
			  serverNameBuilder,
			  1,
			  ref bufferPointer,
			  0xFFFFFFFF,
			  ref entriesRead,
			  ref totalEntries,
			  ref resumeHandle);

			// Any nonzero status ends the sequence with no entries.
			if (netStatus == 0)
			{
				IntPtr currentPointer = bufferPointer;
				try
				{
				for (int index = 0; index < entriesRead; index++)
				{
					ShareInfo currentShare = (ShareInfo)Marshal.PtrToStructure(currentPointer, typeof(ShareInfo));
					if (currentShare.ShareType == 0)
					{
						yield return new ShareEntry(new DirectoryInfo(String.Format(@"{0}{1}{2}", serverName, Path.DirectorySeparatorChar, currentShare.NetName)), FolderType.Remote);    
					}
					// Steps by the managed size of ShareInfo, which matches the native level-1
					// record, so each step lands on the next entry in the buffer.
					currentPointer = new IntPtr(currentPointer.ToInt64() + structSize);
				}
				}
				finally
				{
				// Freed when the loop ends, an error occurs or the enumerator is disposed early.
				Native.NetApiBufferFree(bufferPointer);
				}
			}
		}

    	/// <summary>
        /// Validates the filename to ensure it contains no invalid characters
        /// </summary>
        public string ValidateFilename()
        {
        	// Returns an error message, or null when the name is valid. With no live target there
        	// is no backup file, so there is nothing to check.
        	if (!DestinationIsLiveDatabase)
        	{
        		return null;
        	}

        	if (string.IsNullOrEmpty(this.Filename))
        	{
        		return Strings.BackupBeforeSyncFileNotEmpty();
        	}

        	// Checks only the file name, not the folder. The message lists every invalid
        	// character, separated by commas.
        	if (Filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        	{
        		return string.Format(Strings.BackupBeforeSyncFileInvalidCharacters(), ToDelimitedString(Path.GetInvalidFileNameChars(), ", "));
        	}

        	return null;
        }

        /// <summary>
        /// The server's own backup of the target, as the backup page set it up: the backup
        /// statement runs on the target's server before the synchronization, and a failure stops it.
        /// </summary>
        public static void DoBackup()
        {
            // Takes the instance held by the global controller, so the backup uses that instance's
            // settings. It opens its own connection rather than the browsing one.
            BackupBeforeSyncController controller = ApplicationConfiguration.Controller.BackupBeforeSyncController;
            using (SqlConnection connection = new SqlConnection(controller.TargetConnection.ConnectionString))
            using (SqlCommand command = new SqlCommand(controller.GetSql(), connection))
            {
                // A timeout of 0 means no limit, since a large backup can run far longer than the
                // default.
                command.CommandTimeout = 0;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Dispose resources used
        /// </summary>
        public void Dispose()
        {
            // Errors on close are ignored so the connection is still disposed. Clearing the field
            // makes a second call do nothing and turns CanBrowseRemoteFolders false.
            if (sqlConnection != null)
            {
                try
                {
                    if (sqlConnection.State != ConnectionState.Closed)
                        sqlConnection.Close();
                }
                catch
                {
                }
                sqlConnection.Dispose();
            }

            sqlConnection = null;
        }

        public SqlBackupLicenseType SqlBackupLicenseType
        {
            get { return sqlBackupLicenseType; }
        }

        public int SqbVersion
        {
            get { return sqbVersion; }
        }

        /// <summary>
        /// Never returns null. Every set is written to the registry, even one with the same value,
        /// but only a different value clears the validity flag.
        /// </summary>
        public string Folder
        {
            get { return m_Folder ?? string.Empty; }
            set
            {
                if (m_Folder != value)
                {
                    m_isFolderValid = false;
                }
                m_Folder = value;
                SetRegistryProperty("Folder", value);
            }
        }

		/// <summary>
		/// Null reads back as empty text. The getter also replaces a null field with empty text.
		/// </summary>
		public string Filename
		{
			get
			{
				if (m_Filename == null)
				{
					m_Filename = string.Empty;
				}
				return m_Filename;
			}
			set
			{
				m_Filename = value;
				SetRegistryProperty("Filename", value);
			}
		}

        public bool NameFileAutomatically
        {
            get { return nameFileAutomatically; }
            set
            {
            	this.nameFileAutomatically = value;
                SetRegistryProperty("NameAutomatically", value ? 1 : 0);
            }
        }

        public bool OverwriteIfExists
        {
            get { return overwriteIfExists; }
            set
            {
                overwriteIfExists = value;
                SetRegistryProperty("OverwriteIfExists", value ? 1 : 0);
            }
        }

        /// <summary>
        /// The setter stores any value as given; the 0 to 3 clamp applies only when reading from
        /// the registry at construction.
        /// </summary>
        public int CompressionLevel
        {
            get { return compressionLevel; }
            set 
			{ 
				compressionLevel = value;
				SetRegistryProperty("CompressionLevel", value);
			}
        }

        internal EncryptionOptions EncryptionLevel
        {
            get { return encryptionLevel; }
        }

        public string Password
        {
            set { m_Password = value; }
            get { return m_Password; }
        }

        /// <summary>
        /// As with CompressionLevel, the 0 to 32 clamp applies only to the value read at
        /// construction, not to values set here.
        /// </summary>
        public int ThreadCount
        {
        	get { return threadCount; }
        	set
        	{
        		threadCount = value;
        		SetRegistryProperty("ThreadCount", value);
			}
        }

        internal partial class ShareEntry
        {
        	private readonly DirectoryInfo info;

        	/// <summary>
        	/// Name is the last segment of the wrapped directory's path, so server\share gives
        	/// share.
        	/// </summary>
        	internal ShareEntry(DirectoryInfo di, FolderType dt)
            {
                info = di;
                sourceKind = dt;
            }

            public string Name
            {
                get { return info.Name; }
            }

            public FolderType Type
            {
                get { return sourceKind; }
            }

            internal DirectoryInfo GetDirectory
            {
                get { return info; }
            }
        }

	    /// <summary>
	    /// Must match the native level-1 share record in field order and Unicode strings, so that
	    /// PtrToStructure and the pointer stepping in GetSharedFolders read each entry correctly.
	    /// </summary>
	    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	    private struct ShareInfo
	    {
		    public readonly string NetName;
		    public readonly uint ShareType;
		    public string Remark;

		    public override string ToString()
		    {
			    return NetName;
		    }
	    }

	    [StructLayout(LayoutKind.Sequential)]
	    internal class NativeDataBlock
	    {
		    internal uint Status;
		    internal uint Kind;
		    internal uint Length;
		    internal uint Reserved;
		    internal string Path;
		    internal string Label;
		    internal string Owner;
		    internal string Comment;

		    public NativeDataBlock() 
		    { 
		    }
	    }
    }
}
