/*
 * Holds one backup or restore entry from the activity history. Most values are fixed at
 * construction, from the constructor's arguments or from the current row of an
 * ActivityHistoryReader; Status is the one value callers can change later. The file list loads
 * asynchronously. RequestLoadFileList clears the list and asks DataManager for file rows,
 * ProcessFileList turns each row into a BackupFile and asks it to update, and BackupFile_Updated
 * counts those updates down. When the count reaches zero, IsFileListLoaded turns true and
 * FileListLoaded is raised; until then Files yields an empty list. The Get*List methods find the
 * server by ServerIdentity and pass the request on to DataManager.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
	///<summary>
	/// An item in the activity history
	///</summary>
	public class ActivityHistoryItem
	{
		private readonly ActivityHistoryBackupApplication m_backupApplication;
		private readonly BackupType m_backupType;
		private readonly long m_compressedSize;
		private readonly int m_compressionLevel;
		private readonly double m_compressionRatio;
		private readonly string m_database;
		private readonly int m_databaseIdentity;
		private readonly DateTime m_date;
		private readonly TimeSpan m_duration;
		private readonly ActivityHistoryEncryption m_encryption;
		private readonly int m_entryId;
		private readonly int m_fileCount;
		/// <summary>
		/// Set only when the pending count reaches zero; RequestLoadFileList clears it before each
		/// reload, and Files reads it to choose between m_Files and an empty list.
		/// </summary>
		private bool m_FileListLoaded;
		/// <summary>
		/// Stays null until ProcessFileList reads its first row, so a result with no rows leaves it
		/// null and Files returns a new empty list.
		/// </summary>
		private List<BackupFile> m_Files;
		private readonly long m_fileSize;
		/// <summary>
		/// Number of BackupFile objects whose Updated event has not yet arrived; it is changed only
		/// inside lock (this).
		/// </summary>
		private int m_FilesLoading;
		/// <summary>
		/// One delegate instance is kept, so the handler removed in BackupFile_Updated is the same
		/// one that ProcessFileList added.
		/// </summary>
		private EventHandler m_FileUpdatedEventHandler;
		private readonly bool m_hasWarnings;
		private readonly bool m_isSuccessful;
		private readonly int m_itemID;
		private readonly string m_server;
		private readonly int m_serverIdentity;
		private readonly string m_userName;
		private readonly bool m_UsesHostedAmazonStorage;
		private readonly bool m_UsesHostedStorage;
		private readonly bool m_UsesNetworkCopy;

		public ActivityHistoryItem(
			int itemID,
			int entryId,
			string server,
			int serverIdentity,
			string database,
			int databaseIdentity,
			DateTime date,
			BackupType backupType,
			TimeSpan duration,
			int fileCount,
			long filesize,
			int compressionLevel,
			long compressedSize,
			double compressionRatio,
			string username,
			bool successful,
			bool hasWarnings,
			ActivityHistoryEncryption encryption,
			ActivityHistoryBackupApplication backupApplication,
			bool usesHostedStorage,
			bool usesHostedAmazonStorage
			)
		{
			m_itemID = itemID;
			m_entryId = entryId;
			m_server = server;
			m_serverIdentity = serverIdentity;
			m_database = database;
			m_databaseIdentity = databaseIdentity;
			m_date = date;
			m_backupType = backupType;
			m_duration = duration;
			m_fileCount = fileCount;
			m_fileSize = filesize;
			m_compressionLevel = compressionLevel;
			m_compressedSize = compressedSize;
			m_compressionRatio = compressionRatio;
			m_isSuccessful = successful;
			m_hasWarnings = hasWarnings;
			m_encryption = encryption;
			m_userName = username;
			m_backupApplication = backupApplication;
			// Items built from these arguments start with unknown status and no verification types
			// or failures.
			Status = AHItemStatus.unknown;
			VerificationFailures = VerificationTypes.None;
			VerificationTypes = VerificationTypes.None;
			m_UsesHostedStorage = usesHostedStorage;
			m_UsesHostedAmazonStorage = usesHostedAmazonStorage;
		}

		/// <summary>
		/// Reads every value from the reader's current row, so the caller must already have called
		/// Read and got true.
		/// </summary>
		public ActivityHistoryItem(ActivityHistoryReader reader)
		{
			m_itemID = reader.ID;
			m_entryId = reader.EntryID;
			m_server = reader.Server;
			m_serverIdentity = reader.ServerIdentity;
			m_database = reader.DatabaseName;
			m_databaseIdentity = reader.DatabaseIdentity;
			m_date = reader.StartTime;
			m_backupType = reader.BackupType;
			m_duration = reader.Duration;
			m_fileCount = reader.FileCount;
			m_fileSize = reader.Size;
			m_compressionLevel = reader.CompressionLevel;
			m_compressedSize = reader.CompressedSize;
			m_compressionRatio = reader.CompressionRatio;
			m_isSuccessful = reader.IsSuccessful;
			m_hasWarnings = reader.HasWarnings;
			m_encryption = reader.Encryption;
			m_userName = reader.UserName;
			m_backupApplication = reader.BackupApplication;
			Status = reader.Status;
			VerificationTypes = reader.VerificationTypes;
			VerificationFailures = reader.VerificationFailures;
			m_UsesHostedStorage = reader.UsesHostedStorage;
			m_UsesHostedAmazonStorage = reader.UsesHostedAmazonStorage;
			m_UsesNetworkCopy = reader.UsesNetworkCopy;
		}

		/// <summary>
		/// The id of entry in the activity history.
		/// </summary>
		public int ID => m_itemID;

		/// <summary>
		/// The id of the underlying entry in backup_log or restore_log.
		/// </summary>
		public int EntryId => m_entryId;

		public string Server => m_server;

		public string Database => m_database;

		public int ServerIdentity => m_serverIdentity;

		public int DatabaseIdentity => m_databaseIdentity;

		public DateTime Date => m_date;

		public BackupType BackupType => m_backupType;

		public TimeSpan TimeSpan => m_duration;

		public int FileCount => m_fileCount;

		public long FileSize => m_fileSize;

		public long CompressionLevel => m_compressionLevel;

		public long CompressedSize => m_compressedSize;

		public double CompressionRatio => m_compressionRatio;

		public bool IsSuccessful => m_isSuccessful;

		public bool UsesHostedStorage => m_UsesHostedStorage;

		public bool UsesHostedAmazonStorage => m_UsesHostedAmazonStorage;

		public bool UsesNetworkCopy => m_UsesNetworkCopy;

		/// <summary>
		/// A property that if true, indicates this item has one or more items on the warining list 
		/// </summary>
		public bool HasWarnings => m_hasWarnings;

		public ActivityHistoryEncryption Encryption => m_encryption;

		public ActivityHistoryBackupApplication BackupApplication => m_backupApplication;

		/// <summary>
		/// returns the username this artifact was taken under
		/// </summary>
		public string UserName => m_userName;

		/// <summary>
		/// Returns the list of files this backup set
		/// </summary>
		public IEnumerable<BackupFile> Files
		{
			get
			{
				// While loading is pending this returns a fresh empty list, so a list that is
				// still being filled is not handed out here.
				if (m_FileListLoaded) return m_Files ?? new List<BackupFile>();
				return new List<BackupFile>();
			}
		}

		/// <summary>
		/// Returns the status of the item.
		/// </summary>
		public AHItemStatus Status { get; set; }

		public bool IsFileListLoaded => m_FileListLoaded;

		public VerificationTypes VerificationFailures { get; }

		public VerificationTypes VerificationTypes { get; }

		public void GetWarningList(ProcessDataDelegate callBack)
		{
			// If the identity is unknown or does not resolve to a Server, the callback still gets
			// an empty reader and a new Guid, so the caller learns the request finished. A null
			// callback turns this into a silent return.
			var server = PhysicalHierarchyItem.GetByIdentity(ServerIdentity) as Server;

			if (server == null)
			{
				if (callBack != null)
				{
					callBack(new ProcessDataEventArgs(new EmptyDataReader(), Guid.NewGuid(), null));
				}
				return;
			}

			// The type code is 'B' for a backup entry and 'R' for anything else; it goes to
			// DataManager together with EntryId.
			DataManager.GetWarningList(server, EntryId, BackupType.IsBackup ? 'B' : 'R', callBack);
		}

		public void GetFileList(ProcessDataDelegate callBack, object tag)
		{
			var server = PhysicalHierarchyItem.GetByIdentity(ServerIdentity) as Server;

			if (server == null)
			{
				if (callBack != null)
				{
					callBack(new ProcessDataEventArgs(new EmptyDataReader(), Guid.NewGuid(), null));
				}
				return;
			}
			DataManager.GetFileList(server, EntryId, BackupType.IsBackup ? 'B' : 'R', callBack, tag);
		}

		public void GetBackupFileList(ProcessDataDelegate callBack, object tag)
		{
			var server = PhysicalHierarchyItem.GetByIdentity(ServerIdentity) as Server;
		
			if (server == null)
			{
				if (callBack != null)
				{
					callBack(new ProcessDataEventArgs(new EmptyDataReader(), Guid.NewGuid(), null));
				}
				return;
			}
			// Unlike the two methods above, this call passes no backup/restore type code.
			DataManager.GetBackupFileList(server, EntryId, callBack, tag);
		}

		public void RequestLoadFileList()
		{
			// Clearing the flag and the list under the lock means Files reports an empty list from
			// here until the new load completes.
			lock (this)
			{
				m_FileListLoaded = false;
				m_Files = null;
				// When the server cannot be found, GetFileList calls ProcessFileList at once with
				// an empty reader, and the load ends with no files.
				GetFileList(ProcessFileList, null);
			}
		}

		private void ProcessFileList(ProcessDataEventArgs e)
		{
			var tellEveryoneWereDone = false;

			lock (this)
			{
				// The count restarts at zero for each result; every row adds one and every Updated
				// event takes one away.
				m_FilesLoading = 0;

				if (m_FileUpdatedEventHandler == null)
				{
					m_FileUpdatedEventHandler = BackupFile_Updated;
				}

				// If the server is no longer found, no rows are read and the load completes
				// immediately with no files.
				var localServer = PhysicalHierarchyItem.GetByIdentity(m_serverIdentity) as Server;

				if (localServer != null)
				{
					while (e.DataReader.Read())
					{
						var file = new BackupFile(localServer, e.DataReader.FileName);

						if (m_Files == null) m_Files = new List<BackupFile>();
						m_Files.Add(file);
						file.ActivityHistoryItem = this;
						m_FilesLoading++;
						// The handler is attached before RequestUpdate, so the update this request
						// produces is counted.
						file.Updated += m_FileUpdatedEventHandler;
						file.RequestUpdate();
					}
				}

				// An empty result or a missing server leaves the count at zero, so completion is
				// signalled here rather than by any BackupFile.
				if (m_FilesLoading == 0)
				{
					tellEveryoneWereDone = true;
				}
			}

			// The flag and the event are set after the lock is released, so FileListLoaded
			// handlers run without holding this item's lock.
			if (tellEveryoneWereDone)
			{
				m_FileListLoaded = true;
				FileListLoaded?.Invoke(this, EventArgs.Empty);
			}
		}

		private void BackupFile_Updated(object sender, EventArgs e)
		{
			var tellEveryoneWereDone = false;

			lock (this)
			{
				(sender as BackupFile).Updated -= m_FileUpdatedEventHandler;

				// Each file's handler was just detached, so a file decrements the count only once,
				// and Math.Max stops the count from going below zero. With three files the count
				// goes 3, 2, 1, 0, and the third update raises FileListLoaded.
				m_FilesLoading = Math.Max(0, m_FilesLoading - 1);
				
				if (m_FilesLoading == 0)
				{
					tellEveryoneWereDone = true;
				}
			}
			if (tellEveryoneWereDone)
			{
				m_FileListLoaded = true;
				FileListLoaded?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when the file list of this item has been loaded.
		/// </summary>
		public event EventHandler FileListLoaded;
	}
}
