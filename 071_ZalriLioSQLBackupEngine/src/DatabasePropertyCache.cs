/*
 * Holds per-database properties in a plain settable entry: state flags, creation date, file name,
 * collation, data and log sizes, recovery model, version and publication flags. A name-keyed
 * lookup of such entries is filled once at construction by
 * ServerUtilities.GetDatabasePropertiesCache for one Server. The class itself never refills the
 * lookup, so it reflects the server at the moment it was built.
 */
using System;
using System.Collections.Generic;
namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Each property is a bare field with no validation. The state flags are independent, so this
	/// class does not keep IsOnline and IsOffline, for example, consistent with each other.
	/// </summary>
	public class DatabasePropertyCacheEntry
	{
		private string m_databaseName;

		private bool m_isSystemDatabase;

		private bool m_isInLoad;

		private bool m_isInStandby;

		private bool m_isOnline;

		private bool m_isOffline;

		private bool m_isRestoring;

		private bool m_isRecovering;

		private bool m_isSuspect;

		private bool m_isEmergency;

		private bool m_isReadOnly;

		/// <summary>
		/// Holds DateTime.MinValue until set.
		/// </summary>
		private DateTime m_creationDate;

		private string m_fileName;

		private string m_collation;

		private long m_dataSize;

		private long m_logSize;

		private RecoveryModel m_recoveryModel;

		private int m_databaseVersion;

		private bool m_published;

		private bool m_subscribed;

		public string DatabaseName
		{
			get
			{
				return this.m_databaseName;
			}
			set
			{
				this.m_databaseName = value;
			}
		}

		public bool IsSystemDatabase
		{
			get
			{
				return this.m_isSystemDatabase;
			}
			set
			{
				this.m_isSystemDatabase = value;
			}
		}

		public bool IsInLoad
		{
			get
			{
				return this.m_isInLoad;
			}
			set
			{
				this.m_isInLoad = value;
			}
		}

		public bool IsInStandby
		{
			get
			{
				return this.m_isInStandby;
			}
			set
			{
				this.m_isInStandby = value;
			}
		}

		public bool IsOnline
		{
			get
			{
				return this.m_isOnline;
			}
			set
			{
				this.m_isOnline = value;
			}
		}

		public bool IsOffline
		{
			get
			{
				return this.m_isOffline;
			}
			set
			{
				this.m_isOffline = value;
			}
		}

		public bool IsRestoring
		{
			get
			{
				return this.m_isRestoring;
			}
			set
			{
				this.m_isRestoring = value;
			}
		}

		public bool IsRecovering
		{
			get
			{
				return this.m_isRecovering;
			}
			set
			{
				this.m_isRecovering = value;
			}
		}

		public bool IsSuspect
		{
			get
			{
				return this.m_isSuspect;
			}
			set
			{
				this.m_isSuspect = value;
			}
		}

		public bool IsEmergency
		{
			get
			{
				return this.m_isEmergency;
			}
			set
			{
				this.m_isEmergency = value;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.m_isReadOnly;
			}
			set
			{
				this.m_isReadOnly = value;
			}
		}

		public DateTime CreationDate
		{
			get
			{
				return this.m_creationDate;
			}
			set
			{
				this.m_creationDate = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.m_fileName;
			}
			set
			{
				this.m_fileName = value;
			}
		}

		public string Collation
		{
			get
			{
				return this.m_collation;
			}
			set
			{
				this.m_collation = value;
			}
		}

		public long DataSize
		{
			get
			{
				return this.m_dataSize;
			}
			set
			{
				this.m_dataSize = value;
			}
		}

		public long LogSize
		{
			get
			{
				return this.m_logSize;
			}
			set
			{
				this.m_logSize = value;
			}
		}

		public RecoveryModel RecoveryModel
		{
			get
			{
				return this.m_recoveryModel;
			}
			set
			{
				this.m_recoveryModel = value;
			}
		}

		public int DatabaseVersion
		{
			get
			{
				return this.m_databaseVersion;
			}
			set
			{
				this.m_databaseVersion = value;
			}
		}

		public bool IsPublished
		{
			get
			{
				return this.m_published;
			}
			set
			{
				this.m_published = value;
			}
		}

		public bool IsSubscribed
		{
			get
			{
				return this.m_subscribed;
			}
			set
			{
				this.m_subscribed = value;
			}
		}
	}
	internal class DatabasePropertyCache : IDatabasePropertyCache
	{
		/// <summary>
		/// This readonly reference is assigned once in the constructor, and the class exposes no
		/// way to add, remove or refresh entries.
		/// </summary>
		private readonly Dictionary<string, DatabasePropertyCacheEntry> m_databasePropertyEntries;

		/// <summary>
		/// Uses the Dictionary indexer, so an unknown name throws KeyNotFoundException and a null
		/// name throws ArgumentNullException. Whether names match case-insensitively depends on the
		/// dictionary's comparer.
		/// </summary>
		public DatabasePropertyCacheEntry this[string value]
		{
			get
			{
				return this.m_databasePropertyEntries[value];
			}
		}

		/// <summary>
		/// All properties are fetched eagerly here, and the Server is not kept.
		/// </summary>
		public DatabasePropertyCache(Server s)
		{
			this.m_databasePropertyEntries = ServerUtilities.GetDatabasePropertiesCache(s);
		}
	}
}
