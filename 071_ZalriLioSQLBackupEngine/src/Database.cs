/*
 * Represents one database under a Server in the hierarchy. It holds status flags, sizes and file
 * details that ServerUtilities fills in, and the file groups added through AddFileGroup. Backup
 * dates and activity history are asked of DataManager on each access rather than stored.
 * ProcessJobs filters a full job list down to the jobs that affect this database. It swaps the
 * result in under a lock on the instance, which GetJobInformation and HasOwnJobs also take.
 * SetStatus raises StatusChanged and then routes the same kind of event up the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLBackup.Engine.Jobs;
using ZalriLio.SQLBackup.Engine.Restore;

namespace ZalriLio.SQLBackup.Engine
{
	public class Database : PhysicalHierarchyItem, IJobInformationProvider
	{
		private bool m_IsDistributor;

		private bool m_published;

		private bool m_subscribed;

		private Server m_server;

		private readonly string m_databaseName;

		private SQLDatabaseStatus m_status;

		private int m_version;

		private readonly List<FileGroup> m_fileGroups = new List<FileGroup>();

		private IList<Job> m_jobs;

		private RecoveryModel m_recoveryModel;

		private bool m_isLoading;

		private bool m_isSystemDatabase;

		private bool m_isInStandby;

		private bool m_isOnline;

		private bool m_IsOffLine;

		private bool m_IsRestoring;

		private bool m_IsRecovering;

		private bool m_IsSuspect;

		private bool m_IsEmergency;

		private bool m_isReadOnly;

		private DateTime m_creationDate;

		private long m_dataSize;

		private long m_logSize;

		private string m_fileName;

		private string m_collation;

		private Dictionary<string, string> m_fileNames;

		private bool m_fileGroupInformationPopulated;

		private bool m_fileNamesPopulated;

		/// <summary>
		/// Upper limit for a database name, in characters.
		/// </summary>
		public static readonly int MaximumNameLength = 128;

		public Server Server => m_server;

		public string Name => m_databaseName;

		public RecoveryModel RecoveryModel
		{
			get
			{
				return m_recoveryModel;
			}
			internal set
			{
				m_recoveryModel = value;
			}
		}

		/// <summary>
		/// A database is always one level deeper than its server.
		/// </summary>
		public override int Level => m_server.Level + 1;

		public override BaseHierarchyItem Parent
		{
			get
			{
				return m_server;
			}
			set
			{
				// Only a Server is accepted as the parent; null also fails this test and throws.
				if (!(value is Server))
				{
					throw new NotSupportedException(ErrorText.DatabaseParentMustBeServer);
				}
				m_server = value as Server;
			}
		}

		public IEnumerable<FileGroup> FileGroups => m_fileGroups;

		public override bool HasOwnJobs
		{
			get
			{
				// This takes the same lock ProcessJobs uses when it replaces m_jobs, so the count
				// is read from one complete list.
				lock (this)
				{
					if (m_jobs != null)
					{
						return m_jobs.Count > 0;
					}
					return false;
				}
			}
		}

		public bool IsLoading => m_isLoading;

		/// <summary>
		/// This shares m_isLoading with IsLoading but adds an internal setter.
		/// </summary>
		public bool IsInLoad
		{
			get
			{
				return m_isLoading;
			}
			internal set
			{
				m_isLoading = value;
			}
		}

		public bool IsInStandby
		{
			get
			{
				return m_isInStandby;
			}
			internal set
			{
				m_isInStandby = value;
			}
		}

		public bool IsOnline
		{
			get
			{
				return m_isOnline;
			}
			internal set
			{
				m_isOnline = value;
			}
		}

		public bool IsOffLine
		{
			get
			{
				return m_IsOffLine;
			}
			internal set
			{
				m_IsOffLine = value;
			}
		}

		public bool IsRestoring
		{
			get
			{
				return m_IsRestoring;
			}
			internal set
			{
				m_IsRestoring = value;
			}
		}

		public bool IsRecovering
		{
			get
			{
				return m_IsRecovering;
			}
			internal set
			{
				m_IsRecovering = value;
			}
		}

		public bool IsSuspect
		{
			get
			{
				return m_IsSuspect;
			}
			internal set
			{
				m_IsSuspect = value;
			}
		}

		public bool IsEmergency
		{
			get
			{
				return m_IsEmergency;
			}
			internal set
			{
				m_IsEmergency = value;
			}
		}

		public bool IsSystemDatabase
		{
			get
			{
				return m_isSystemDatabase;
			}
			internal set
			{
				m_isSystemDatabase = value;
			}
		}

		public bool IsDistributor
		{
			get
			{
				return m_IsDistributor;
			}
			internal set
			{
				m_IsDistributor = value;
			}
		}

		public bool IsUserDatabase => !m_isSystemDatabase;

		public bool IsReadOnly
		{
			get
			{
				return m_isReadOnly;
			}
			internal set
			{
				m_isReadOnly = value;
			}
		}

		/// <summary>
		/// Each read queries DataManager again, so these backup dates are not cached on the object.
		/// </summary>
		public DateTime LastFullBackup => DataManager.GetMostRecentBackupDate(this, BackupTypes.Full);

		public DateTime LastDifferentialBackup => DataManager.GetMostRecentBackupDate(this, BackupTypes.Differential);

		public DateTime LastLogBackup => DataManager.GetMostRecentBackupDate(this, BackupTypes.TransactionLog);

		public DateTime LastFileBackup => DataManager.GetMostRecentBackupDate(this, BackupTypes.FileGroup);

		public int Version
		{
			get
			{
				return m_version;
			}
			internal set
			{
				m_version = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return m_creationDate;
			}
			internal set
			{
				m_creationDate = value;
			}
		}

		public long DataSize
		{
			get
			{
				return m_dataSize;
			}
			set
			{
				m_dataSize = value;
			}
		}

		public long LogSize
		{
			get
			{
				return m_logSize;
			}
			set
			{
				m_logSize = value;
			}
		}

		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public string Collation
		{
			get
			{
				return m_collation;
			}
			set
			{
				m_collation = value;
			}
		}

		public TriState AreFilegroupsSelected
		{
			get
			{
				// Only groups whose IsSelected is True are counted, and Partial groups count as
				// unselected. Example: 3 groups with 2 True give Partial. With no groups at all, 0
				// equals the count, so the result is True before the zero check is reached.
				int selectedCount = 0;
				foreach (FileGroup fileGroup in m_fileGroups)
				{
					if (fileGroup.IsSelected == TriState.True)
					{
						selectedCount++;
					}
				}
				if (selectedCount == m_fileGroups.Count)
				{
					return TriState.True;
				}
				if (selectedCount == 0)
				{
					return TriState.False;
				}
				return TriState.Partial;
			}
			set
			{
				// Every file in every group is set to selected only for True. Both False and
				// Partial clear them all.
				foreach (FileGroup fileGroup in m_fileGroups)
				{
					foreach (IDatabaseFileDescription fileDescription in fileGroup.FileDescriptions)
					{
						fileDescription.IsSelected = value == TriState.True;
					}
				}
			}
		}

		public bool IsFileGroupInformationPopulated => m_fileGroupInformationPopulated;

		public Dictionary<string, string> FileNames => m_fileNames;

		public bool IsFileNameInformationPopulated => m_fileNamesPopulated;

		public bool CanPopulateFileGroupInformation => CanSwitchToDatabase;

		/// <summary>
		/// Online, standby and read-only databases can be switched to;
		/// CanPopulateFileGroupInformation uses the same test.
		/// </summary>
		public bool CanSwitchToDatabase => m_isOnline || m_isInStandby || m_isReadOnly;

		public bool IsPublished
		{
			get
			{
				return m_published;
			}
			set
			{
				m_published = value;
			}
		}

		public bool IsSubscribed
		{
			get
			{
				return m_subscribed;
			}
			set
			{
				m_subscribed = value;
			}
		}

		public event DatabaseStatusChangedEventHandler StatusChanged;

		public Database(string databaseName, Server server, SQLDatabaseStatus status, bool isDistributor)
			: base(databaseName, server)
		{
			m_jobs = new List<Job>();
			// Parent is set through the property, so a null server throws NotSupportedException
			// here.
			Parent = server;
			m_server = server;
			m_databaseName = databaseName;
			m_status = status;
			m_IsDistributor = isDistributor;
			// This runs after the name, server, status and distributor flag are assigned.
			ServerUtilities.SetDatabaseProperties(server, this);
			m_fileNames = new Dictionary<string, string>();
		}

		public static bool BackupTypeRequiresPreceedingRestorableBackupRows(BackupType backupType)
		{
			return DataManager.BackupTypeRequiresPreceedingRestorableBackupRows(backupType);
		}

		public override string ToString()
		{
			return Name;
		}

		public override Guid GetActivityHistory(DateTime startTime, DateTime endTime, ProcessDataDelegate callback)
		{
			// A connection is started only when the server needs one and is not in the Error
			// state, so a failed connection is not retried from here. The DataManager query is
			// issued either way.
			if (Server.NeedsConnecting && Server.ConnectionState.State != ConnectionStates.Error)
			{
				Server.BeginOpenConnection();
			}
			return DataManager.Get(this, startTime, endTime, callback);
		}

		public Guid GetRequiredPreceedingRestorableBackups(ActivityHistoryItem item, ProcessDataDelegate callback, object tag)
		{
			return DataManager.GetRequiredPreceedingRestorableBackupRows(this, item.BackupType, item.Date, callback, tag);
		}

		/// <summary>
		/// A database is not kept in the saved tree: its server lists its databases again when it
		/// connects, so only the item's type and name are written and nothing is read back.
		/// </summary>
		public override void SaveXml(XmlPersistTarget target)
		{
			target["Type"] = "Database";
			target["Name"] = Name;
		}

		public override void LoadXml(XmlPersistSource source)
		{
		}

		public override IList<Job> GetJobInformation()
		{
			lock (this)
			{
				// This returns the list itself. ProcessJobs replaces the list rather than editing
				// it, so a list handed out here is not changed by later ProcessJobs calls.
				return m_jobs;
			}
		}

		public void ProcessJobs(IList<Job> jobs)
		{
			// Filtering runs outside the lock; only the swap of the reference is locked, and the
			// change event fires after the lock is released.
			List<Job> list = new List<Job>();
			foreach (Job job in jobs)
			{
				if (job.JobData.AffectsDatabase(this))
				{
					list.Add(job);
				}
			}
			lock (this)
			{
				m_jobs = list;
			}
			FireJobInformationChanged();
		}

		public void PopulateFileGroupInformation()
		{
			ServerUtilities.GetFileGroupInformation(this);
			// The flag is set only after the call returns, so an exception leaves it false.
			m_fileGroupInformationPopulated = true;
		}

		public void PopulateFileNames()
		{
			m_fileNames = ServerUtilities.GetDatabaseFileNames(Server, this);
			m_fileNamesPopulated = true;
		}

		internal void SetStatus(SQLDatabaseStatus status)
		{
			m_status = status;
			// The status is stored before the events fire, so handlers see the new value.
			FireStatusChanged();
		}

		internal void ClearFileGroups()
		{
			m_fileGroups.Clear();
		}

		internal void AddFileGroup(FileGroup fileGroup)
		{
			m_fileGroups.Add(fileGroup);
			// Sets the group's back-reference to this database as it is added.
			fileGroup.Database = this;
		}

		private void FireStatusChanged()
		{
			if (this.StatusChanged != null)
			{
				this.StatusChanged(this, new DatabaseStatusChangedEventArgs(this));
			}
			// After local StatusChanged handlers run, the change is also passed up the hierarchy
			// with its own event-args instance.
			RouteEventUpwards(this, HierarchyItemEventType.DatabaseStatusChanged, new DatabaseStatusChangedEventArgs(this));
		}
	}
}
