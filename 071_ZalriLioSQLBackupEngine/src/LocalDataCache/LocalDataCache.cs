/*
 * Keeps a set of SQLite cache files, a default one and one per server, creates them on first use
 * and upgrades older schema versions in place. CreateAndUpgrade either builds a fresh schema
 * stamped with Cache.SQLITEDB_CURRENT_VERSION or runs a chain of per-version steps inside one
 * transaction, each step handing on to the next until the version number is rewritten.
 * Cache.VerifyLocalDataCache scans the cache folder, upgrades each .dat file whose stored version
 * differs, and deletes files that fail to upgrade; if the default file fails, it deletes every
 * .dat file. Connections are handed out per hierarchy item under a per-server monitor that covers
 * only file creation, while GetLock hands out separate per-server reader-writer locks that are
 * created lazily.
 */
namespace ZalriLio.SQLBackup.Engine.LocalDataCache
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;

	class CreateAndUpgrade
	{
		#region Delegates
		/// <summary>
		/// Shared signature of every UpgradeFromDbVerN step, so DoUpgradeStep can run any of them
		/// inside its transaction; returning false aborts the upgrade before the commit.
		/// </summary>
		private delegate bool UpgradeStepDelegate(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection);
		#endregion

		/// <summary>
		/// Runs each schema statement in turn on an already open connection; the version row is
		/// written last, so a new file reports the current version and VerifyLocalDataCache will
		/// not try to upgrade it.
		/// </summary>
		private static void CreateTables(LockedSqliteConnection connection)
		{
			using (var cmd = SqlQueries.SQLITE_CreateActivityHistoryTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateFilesTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_CreateIndexFilesEntryId.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateLogTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateIdentityTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateUniqueEntryIndex.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLite_SQL_TimeIndicies.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLite_SQL_identities_name.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLite_SQL_LatestDBIndex.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateMaxIdsTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateVersionTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateCopyListTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_UpdateFileStatTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_UpdateUsesHostedStorageTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_UpdateUsesNetworkCopyTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_CreateRemindersTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = SqlQueries.SQLITE_UpdateUsesHostedAmazonStorageTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			// The current version is formatted into the insert text, so a new file is stamped 18
			// directly and never passes through the upgrade chain.
			using (var cmd = String.Format(Engine.Properties.Resources.SQLIte_SQL_InsertVersionNumber, Cache.SQLITEDB_CURRENT_VERSION).CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Always starts from an empty file: an existing database at the path is deleted first, and
		/// the folder is created if it is missing, before the tables are built.
		/// </summary>
		public static void CreateDatabase(string path)
		{
			if (SQLiteUtilities.DatabaseExists(path))
				File.Delete(path);

			if (!Directory.Exists(Path.GetDirectoryName(path)))
				Directory.CreateDirectory(Path.GetDirectoryName(path));

			// An empty file is created and its handle closed at once, so only the SQLite
			// connection holds the file while the tables are made.
			if (!File.Exists(path))
				File.Create(path).Close();

			// CreateConnection returns a connection that still has to be opened, as the explicit
			// Open call here shows.
			using (var connection = SQLiteUtilities.CreateConnection(path))
			{
				connection.Open();
				CreateTables(connection);
			}
		}

		#region Upgrade routines
		/// <summary>
		/// Picks the single entry step for the stored version; most steps then call the next one
		/// themselves, so the whole chain runs in one DoUpgradeStep transaction. For example,
		/// version 13 runs 13, 14, 15 and 16, and the version 16 step then writes 18. Any version
		/// without a case, such as 7 or the -1 returned for an unreadable file, throws here.
		/// </summary>
		public static void UpgradeDatabase(string path, int fromVersion, UpgradeDataAndProgressCallback dataAndProgressCallback, bool compact)
		{
			Logging.LogInformation("Upgrading " + path + " from version " + fromVersion);

			switch (fromVersion)
			{
				case 6:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer6);
					break;
				case 10:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer10);
					break;
				case 11:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer11);
					break;
				case 12:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer12);
					break;
				case 13:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer13);
					break;
				case 14:
					DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer14);
                    break;
                case 15:
                    DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer15);
                    break;
                case 16:
                    DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer16);
                    break;
                case 17:
                    DoUpgradeStep(path, dataAndProgressCallback, UpgradeFromDbVer17);
                    break;
                default:
					throw new ArgumentOutOfRangeException("Unknown database version " + fromVersion);
			}

			// Compaction runs only after DoUpgradeStep has committed and closed its connection,
			// because VACUUM cannot run inside an open transaction.
			if (compact)
			{
				Logging.LogInformation("Compacting ");
				if (!UpgradeCompact(path, dataAndProgressCallback))
				{
					// This throw happens after the upgrade has already committed, but
					// Cache.UpgradeDatabase still reports it as a failed upgrade.
					throw new Exception("Unable to compact database");
				}
			}

			// Signals the callback that all steps are done; its return value is not checked here.
			dataAndProgressCallback.NextStep(UpgradeStep.None);
			Logging.LogInformation("Complete");
		}

		/// <summary>
		/// Opens its own connection and transaction for the whole step chain. If a step returns
		/// false, or the callback declines the commit notice, the exception is thrown before
		/// Commit, so the transaction is disposed without being committed.
		/// </summary>
		private static void DoUpgradeStep(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, UpgradeStepDelegate step)
		{
			using (var connection = SQLiteUtilities.CreateConnection(path))
			{
				connection.Open();

				using (var transaction = connection.BeginTransaction())
				{
					if (!step(path, dataAndProgressCallback, connection))
					{
						throw new Exception("Error performing upgrade step");
					}
					if (!dataAndProgressCallback.NextStep(UpgradeStep.Commiting))
					{
						throw new Exception("Error invoking progress callback");
					}
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// The longest step: it rebuilds indexes, strips old data, adds the max-ids, copy-list and
		/// time-index structures, and then continues with the version 10 step. Before most of these
		/// stages it asks the callback to proceed, and a false answer returns false, which aborts
		/// the whole chain.
		/// </summary>
		private static bool UpgradeFromDbVer6(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Dropping old indicies");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.OldIndexes))
			{
				return false;
			}
			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_DropIndicies.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Dropping unusable data");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.OldData))
			{
				return false;
			}
			using (var cmd = Engine.Properties.Resources.SQLite_SQL_UpgradeMSDBEntries.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Creating new Unique Index");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.NewIndex))
			{
				return false;
			}
			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateUniqueEntryIndex.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Creating new Maxids table");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.Maxids))
			{
				return false;
			}
			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateMaxIdsTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Populating new Maxids table");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.Populate))
			{
				return false;
			}
			using (var cmd = Engine.Properties.Resources.SQLite_SQL_PopulateMaxIdsTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Creating time indexes");
			// The time index and new trigger stages have no NextStep call of their own, so they
			// are reported as part of the stage before them.
			using (var cmd = Engine.Properties.Resources.SQLite_SQL_TimeIndicies.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Creating new copy tables");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.NewLogShipTables))
			{
				return false;
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateCopyListTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_CreateCopyListLog.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Fixing status sort");
			if (!dataAndProgressCallback.NextStep(UpgradeStep.FixStatusSort))
			{
				return false;
			}

			using (var cmd = SqlQueries.SQLITE_RedoStatusSortOnUpgrade.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			Logging.LogInformation("Adding new trigger");
			using (var cmd = SqlQueries.SQLITE_UpdateFileStatTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			// Continues the chain in the same transaction, so a 6-to-18 upgrade commits all or
			// nothing.
			return UpgradeFromDbVer10(path, dataAndProgressCallback, connection);
		}

		private static bool UpgradeFromDbVer10(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Updating type sort");

			using (var cmd = SqlQueries.SQLITE_UpdateTypeSortOnUpgrade.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			// Hands on to the version 11 step, which adds the reminders table.
			return UpgradeFromDbVer11(path, dataAndProgressCallback, connection);
		}

		private static bool UpgradeFromDbVer11(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Creating reminders tables");
			using (var cmd = SqlQueries.SQLITE_CreateRemindersTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			// Hands on straight to the version 13 step.
			return UpgradeFromDbVer13(path, dataAndProgressCallback, connection);
		}

		/// <summary>
		/// Entered only from the version 12 case; it alters the existing reminders table and then
		/// joins the chain at version 13.
		/// </summary>
		private static bool UpgradeFromDbVer12(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Adding database column to reminders tables");
			using (var cmd = SqlQueries.SQLITE_AddDatabaseColumnToRemindersTable.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

			return UpgradeFromDbVer13(path, dataAndProgressCallback, connection);
		}

		private static bool UpgradeFromDbVer13(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Adding verification columns to history table");
			using (var cmd = SqlQueries.SQLITE_ActivityHistory_UpdateVerifications.CreateCommand(connection))
			{ 
				cmd.ExecuteNonQuery();
			}

			return UpgradeFromDbVer14(path, dataAndProgressCallback, connection);
		}

		/// <summary>
		/// The file-stat trigger is dropped and created again so that it replaces the earlier
		/// definition. The two new triggers are added after their history columns.
		/// </summary>
		private static bool UpgradeFromDbVer14(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
		{
			Logging.LogInformation("Adding hosted storage columns to history table");
			using (var cmd = SqlQueries.SQLITE_ActivityHistory_AddHostedSorageAndNetworkColumns.CreateCommand(connection))
			{ 
				cmd.ExecuteNonQuery();
			}
			Logging.LogInformation("Adding trigger for hosted storage");
			using (var cmd = SqlQueries.SQLITE_UpdateUsesHostedStorageTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}
			Logging.LogInformation("Adding trigger for network copy");
			using (var cmd = SqlQueries.SQLITE_UpdateUsesNetworkCopyTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}
			Logging.LogInformation("Re-create trigger for copylist");
			using (var cmd = SqlQueries.SQLITE_DropFileStatTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}
			using (var cmd = SqlQueries.SQLITE_UpdateFileStatTrigger.CreateCommand(connection))
			{
				cmd.ExecuteNonQuery();
			}

            return UpgradeFromDbVer15(path, dataAndProgressCallback, connection);
		}

        /// <summary>
        /// The network-copy trigger is dropped before it is created again, so the new definition
        /// replaces the one added by the version 14 step.
        /// </summary>
        private static bool UpgradeFromDbVer15(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
        {
            Logging.LogInformation("Add index to files table");
            using (var cmd = SqlQueries.SQLITE_CreateIndexFilesEntryId.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            Logging.LogInformation("Update network copy triggers");
            using (var cmd = SqlQueries.SQLITE_DropUsesNetworkCopyTrigger.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            using (var cmd = SqlQueries.SQLITE_UpdateUsesNetworkCopyTrigger.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            return UpgradeFromDbVer16(path, dataAndProgressCallback, connection);
        }

        /// <summary>
        /// Last link of the chain: every upgrade path from version 6 through 16 ends here, and only
        /// this step, besides the version 17 step, writes the new version number.
        /// </summary>
        private static bool UpgradeFromDbVer16(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
        {
            Logging.LogInformation("Adding hosted storage columns to history table");
            using (var cmd = SqlQueries.SQLITE_ActivityHistory_AddHostedAmazonStorage.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            Logging.LogInformation("Adding trigger for hosted storage");
            using (var cmd = SqlQueries.SQLITE_UpdateUsesHostedAmazonStorageTrigger.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }

            UpdateVersionNumber(connection);
            return true;
        }

		#endregion

        #region Obsolete
        /// <summary>
        /// Only the version 17 case in the upgrade switch reaches this step.
        /// </summary>
        private static bool UpgradeFromDbVer17(string path, UpgradeDataAndProgressCallback dataAndProgressCallback, LockedSqliteConnection connection)
        {
            // Does the same trigger rebuild as the version 15 step, then stamps the version
            // directly, since the later columns are already present at version 17.
            Logging.LogInformation("Update network copy triggers");
            using (var cmd = SqlQueries.SQLITE_DropUsesNetworkCopyTrigger.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            using (var cmd = SqlQueries.SQLITE_UpdateUsesNetworkCopyTrigger.CreateCommand(connection))
            {
                cmd.ExecuteNonQuery();
            }
            UpdateVersionNumber(connection);
            return true;
        }
        #endregion
   

		/// <summary>
		/// Sets the stored version through the named "version" parameter to
		/// SQLITEDB_CURRENT_VERSION; it runs inside the upgrade transaction, so the new number is
		/// written only if the commit succeeds.
		/// </summary>
		private static void UpdateVersionNumber(LockedSqliteConnection connection)
		{
			Logging.LogInformation("Setting new version number");
			using (var cmd = Engine.Properties.Resources.SQLIte_SQL_UpdateVersionNumber.CreateCommand(connection))
			{
				cmd.Parameters.AddWithValue("version", Cache.SQLITEDB_CURRENT_VERSION);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns false if the callback declines the Compact stage or if VACUUM throws; the
		/// exception is logged as a warning rather than passed on.
		/// </summary>
		private static bool UpgradeCompact(string path, UpgradeDataAndProgressCallback dataAndProgressCallback)
		{
			if (!dataAndProgressCallback.NextStep(UpgradeStep.Compact))
			{
				return false;
			}
			try
			{
				using (var connection = SQLiteUtilities.CreateConnection(path))
				{
					connection.Open();
					using (var cmd = "VACUUM;".CreateCommand(connection))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				Logging.LogWarning("Failed to compact a database: " + e.Message);
				return false;
			}
			return true;
		}
	}

    /// <summary>
    /// Default ICacheLocation. Both file names end in ".dat", which is the suffix
    /// VerifyLocalDataCache and DeleteAllDatFiles filter on.
    /// </summary>
    internal class CacheLocation : ICacheLocation
    {
        public string RootDatabaseFileName
        {
            get
            {
                return "localDataCache.dat";
            }
        }
    
        #region ICacheLocation Members
        public string GetDefaultDataPath()
        {
            return Path.Combine(DataLocationManager.ActivityCacheDataFolderPath, RootDatabaseFileName);
        }
        public string GetServerDataPath(Server server)
        {
            // One file per server, named from server.Identity; for example, an identity of "abc"
            // gives "abc.dat" in the activity cache folder.
            return Path.Combine(DataLocationManager.ActivityCacheDataFolderPath, server.Identity + ".dat");
        }
        #endregion
    }

	/// <summary>
	/// Deals with the process of caching and storing data
	/// so as to not have to always query the server
	/// </summary>
    internal class Cache
    {
        #region Fields

		/// <summary>
		/// Descriptor of where the cache database is and how to connect to it
		/// </summary>
		public static ICacheLocation CacheLocation { get; set; }

		/// <summary>
		/// Version written into new files and into upgraded ones; any .dat file reporting a
		/// different number, higher or lower, is treated as needing an upgrade.
		/// </summary>
		public static readonly int SQLITEDB_CURRENT_VERSION = 18;

		//Database lock objects
        private static readonly PrioritizedReaderWithYeildableWriteLock m_databaseLock = new PrioritizedReaderWithYeildableWriteLock();
        /// <summary>
        /// Per-server reader-writer locks, created on first request in GetServerLock while holding
        /// the typeof(DataManager) monitor.
        /// </summary>
        private static readonly Dictionary<Server, PrioritizedReaderWithYeildableWriteLock> m_databaseLocks = new Dictionary<Server, PrioritizedReaderWithYeildableWriteLock>();
		/// <summary>
		/// Per-server monitor objects used by GetLocalDataConnection; they are created lazily while
		/// this dictionary itself is locked.
		/// </summary>
		private static readonly Dictionary<Server, object> m_databaseConnectionLocks = new Dictionary<Server, object>();	
        #endregion

		/// <summary>
		/// Sets the default location before any member is used; because the property is settable,
		/// another ICacheLocation can replace it later.
		/// </summary>
		static Cache()
		{
			CacheLocation = new CacheLocation();
		}

		#region Verification
		/// <summary>
		/// Go through the current cache checking the sqllite database versions
		/// are the latest
		/// </summary>
		public static bool VerifyLocalDataCache(UpgradeType upgradeType, UpgradeDataAndProgressCallback dataAndProgressCallback)
		{
			// Set only when the default root file fails to upgrade; the scan then stops, and all
			// .dat files are deleted after the loop.
			bool wasCorrupted = false;
			if (Directory.Exists(DataLocationManager.ActivityCacheDataFolderPath))
			{
				string[] files = Directory.GetFiles(DataLocationManager.ActivityCacheDataFolderPath);
				// Counts every file in the folder, including those that are not .dat, and each one
				// is reported to NextFile exactly once unless the scan ends early.
				dataAndProgressCallback.TotalFiles = files.Length;

				foreach (string path in files)
				{
					if(path.EndsWith(".dat"))
					{
						// Returns -1 if the file is not a database or cannot be read. That value
						// has no upgrade case, so such a file fails to upgrade and is deleted.
						int v = GetDatabaseVersionNumber(path);
						if (v != SQLITEDB_CURRENT_VERSION)
						{
							if (upgradeType == UpgradeType.VerifyOnly)
							{
								// In verify-only mode, the first outdated file ends the scan with
								// false and nothing is changed on disk.
								return false;
							}
							bool upgraded = UpgradeDatabase(path, v, dataAndProgressCallback, upgradeType == UpgradeType.UpgradeAndCompact);
							if (!upgraded)
							{
								if (!dataAndProgressCallback.NextFile(false))
								{
									return false;
								}
								// If the default file fails, every cache file is discarded. If a
								// server file fails, only that file is deleted, and it is
								// recreated empty on the next GetLocalDataConnection.
								if (Path.GetFileName(path) == CacheLocation.RootDatabaseFileName)
								{
									wasCorrupted = true;
									break;
								}
								File.Delete(path);
								continue;
							}
						}
					}

					// Reached both for files that are not .dat and for files already current or
					// successfully upgraded.
					if (!dataAndProgressCallback.NextFile(true))
					{
						return false;
					}
				}
			}
			// Also reached when the folder is missing; then nothing is scanned, the callback is
			// never called, and the method returns true.
			if (wasCorrupted)
            {
                DeleteAllDatFiles(DataLocationManager.ActivityCacheDataFolderPath);
			}
			return true;
		}

		/// <summary>
		/// Turns any exception from the upgrade chain, an unknown version or a failed compaction
		/// into a logged warning and a false result.
		/// </summary>
		public static bool UpgradeDatabase(string path, int versionNumber, UpgradeDataAndProgressCallback progress, bool compact)
		{
			try
			{
				CreateAndUpgrade.UpgradeDatabase(path, versionNumber, progress, compact);

				return true;
			}
			catch (Exception thrown)
			{
				Logging.LogWarning("Error upgrading databases: " + thrown);
				return false;
			}
		}
		#endregion

		#region Public Cache Functions

		/// <summary>
		/// Get connection to the appropriate database for the item passed in.
		/// Note that on some implementations of the LockedSqliteConnections there is actually a
		/// locking mechanism to make it thread safe.  Caution should be taken when not using the leased
		/// object as the lock is removed on the SqliteConnection.Dispose()
		/// </summary>
		/// <param name="updateRequest"></param>
		/// <returns></returns>
		public static LockedSqliteConnection GetLocalDataConnection(UpdateRequest updateRequest)
		{
			return GetLocalDataConnection(updateRequest.HierarchyItem);
		}

		public static LockedSqliteConnection GetLocalDataConnection(DataRequest dataRequest)
		{
			return GetLocalDataConnection(dataRequest.HierarchyItem);
		}

		/// <summary>
		/// The monitor is held only while the file path is resolved and the file is created if
		/// missing. It is released before the caller uses the connection, which is returned
		/// unopened.
		/// </summary>
		public static LockedSqliteConnection GetLocalDataConnection(BaseHierarchyItem item)
		{
			// DataManager as an object contains all the different server caches
			// So take the lock for the appropriate server... (GetServerLocalConnectionLock allows for this)

			object o;
			if (item == null)
			{
				// A null item shares the same global monitor that GetServerLocalConnectionLock
				// returns for items that are neither Server nor Database. Both cases map to the
				// default data file.
				o = typeof(DataManager);
			}
			else
			{
				o = GetServerLocalConnectionLock(item);
			}
			try
			{
				Monitor.Enter(o);
				string path = GetDataFilePath(item);
				if (!File.Exists(path))
				{
					CreateAndUpgrade.CreateDatabase(path);
				}
				return SQLiteUtilities.CreateConnection(path);
			}
			finally
			{
				Monitor.Exit(o);
			}
		}

		/// <summary>
		/// Gets the lock for the database or server depending on the request
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public static PrioritizedReaderWithYeildableWriteLock GetLock(DataRequest request)
		{
			if (request == null || request.HierarchyItem == null)
			{
				return m_databaseLock;
			}
			else if (request.HierarchyItem is Server)
			{
				return GetServerLock(request.HierarchyItem as Server);
			}
			else if (request.HierarchyItem is Database)
			{
				return GetServerLock((request.HierarchyItem as Database).Server);
			}

			return m_databaseLock;
		}

		public static PrioritizedReaderWithYeildableWriteLock GetLock(UpdateRequest request)
		{
			if (request == null || request.HierarchyItem == null)
			{
				return m_databaseLock;
			}
			else if (request.HierarchyItem is Server)
			{
				return GetServerLock(request.HierarchyItem as Server);
			}
			else if (request.HierarchyItem is Database)
			{
				return GetServerLock((request.HierarchyItem as Database).Server);
			}

			return m_databaseLock;
		}

		/// <summary>
		/// Lazily adds the lock under the typeof(DataManager) monitor, so two threads asking for a
		/// new server at once cannot both call Add, which throws on a duplicate key.
		/// </summary>
		public static PrioritizedReaderWithYeildableWriteLock GetServerLock(Server s)
		{
			lock (typeof(DataManager))
			{
				if (!m_databaseLocks.ContainsKey(s))
				{
					m_databaseLocks.Add(s, new PrioritizedReaderWithYeildableWriteLock());
				}

				return m_databaseLocks[s];
			}
		}
		#endregion

		#region Private Cache Functions
		/// <summary>
		/// Deletes only names ending in ".dat"; other files in the folder are left alone.
		/// </summary>
		private static void DeleteAllDatFiles(string folder)
		{
			if (Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder);
				foreach (string path in files)
				{
					if (path.EndsWith(".dat"))
					{
						File.Delete(path);
					}
				}
			}
		}
		
		/// <summary>
		/// Any failure, such as a missing DatabaseVersion table, is logged and turned into -1, and
		/// that value sends the file down the failed-upgrade path.
		/// </summary>
		private static int GetDatabaseVersionNumber(string path)
		{
			try
			{
				if (!SQLiteUtilities.DatabaseExists(path))
				{
					return -1;
				}
				using (var cn = SQLiteUtilities.CreateConnection(path))
				{
					cn.Open();
					using (var cmd = "SELECT versionNumber FROM DatabaseVersion".CreateCommand(cn))
					{
						// ExecuteScalar returns the first column of the first row, so only one
						// version row is read.
						return Convert.ToInt32(cmd.ExecuteScalar());
					}
				}
			}
			catch (Exception e)
			{
				Logging.LogWarning("Error verifying databases: " + e);
				return -1;
			}
		}

		/// <summary>
		/// Database items resolve to their Server, so a server and all its databases serialise file
		/// creation on one object. Other item types return typeof(DataManager).
		/// </summary>
		private static object GetServerLocalConnectionLock(BaseHierarchyItem item)
		{
			// This function is here as we want different data caches for multiple servers
			Server s;
			if (item is Server)
			{
				s = item as Server;
			}
			else if (item is Database)
			{
				s = (item as Database).Server;
			}
			else
			{
				return typeof(DataManager);
			}

			lock (m_databaseConnectionLocks)
			{
				object o;
				if (!m_databaseConnectionLocks.TryGetValue(s, out o))
				{
					o = new object();
					m_databaseConnectionLocks[s] = o;
				}
				return o;
			}
		}

		/// <summary>
		/// Get file path for data of current item.
		/// </summary>
		/// <param name="item">Hierarchy item to get data for.</param>
		/// <returns>Path as a string.</returns>
		private static string GetDataFilePath(BaseHierarchyItem item)
		{
			if (item is Server)
			{
				Server server = item as Server;
				return CacheLocation.GetServerDataPath(server);
			}
			if (item is Database)
			{
				Database db = item as Database;
				var server = db.Server;
				return CacheLocation.GetServerDataPath(server);

			}
			return CacheLocation.GetDefaultDataPath();
		}


		#endregion

		/// <summary>
		/// Passes each acquire and release straight to a single ReaderWriterLock. Each release must
		/// come from the thread that made the matching acquire.
		/// </summary>
		internal class PrioritizedReaderWithYeildableWriteLock
		{
			private readonly ReaderWriterLock m_readerWriterLock;

			internal PrioritizedReaderWithYeildableWriteLock()
			{
				m_readerWriterLock = new ReaderWriterLock();
			}

			public void AcquireWriterLock()
			{
				// A timeout of -1 means an infinite wait, so the call blocks until the writer lock
				// is granted.
				m_readerWriterLock.AcquireWriterLock(-1);
			}

			public void ReleaseWriterLock()
			{
				m_readerWriterLock.ReleaseWriterLock();
			}

			public void AcquireReaderLock()
			{
				// Also waits without limit for the reader lock.
				m_readerWriterLock.AcquireReaderLock(-1);
			}

			public void ReleaseReaderLock()
			{
				m_readerWriterLock.ReleaseReaderLock();
			}

			#region Lock Debugging Code
			/// <summary>
			/// Calls to this method are kept only in builds that define LOCK_DEBUG. Each message is
			/// written to Trace, prefixed with the managed thread id and a tab.
			/// </summary>
			[System.Diagnostics.Conditional("LOCK_DEBUG")]
			private static void LockMessage(string s)
			{
				System.Diagnostics.Trace.WriteLine(String.Format("{0}\t{1}", Thread.CurrentThread.ManagedThreadId, s));
			}
			#endregion
		}
    }
}
