/*
 * Keeps a local SQLite cache of backup and restore history for registered SQL Server instances,
 * and answers read requests against that cache on background thread pools. Callers queue data
 * requests such as counts, row pages, file and log lists, restore chains and row positions. These
 * run on a pool of three workers. Update requests pull new rows from each server, through the
 * remote sqbdata call and msdb queries, into the cache on a second pool of four workers. A data
 * request waits in a per-server list while its server is connecting or updating, and event
 * handlers re-queue it when that ends; date-range and count requests first trigger an update and
 * re-queue themselves from its callback. The class also keeps per-item backup durations and an
 * activity flag, and maps server and database names to integer identities stored in the same
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using System.Threading;
using ZalriLio.SQLiteWrapper;
using ZalriLio.SQLBackup.Engine.LocalDataCache;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Every member is static, so the state is shared by all callers on all threads. Each static
    /// dictionary is guarded by locking on the dictionary object itself, and code that reads or
    /// writes one must take that same lock.
    /// </summary>
    internal class DataManager
    {
        /// <summary>
        /// Holds the summary kept for one server or database, stored in m_physicalHierarchyItemData
        /// under the item's identity. Callers touch it only while holding that dictionary's lock;
        /// the class has no locking of its own.
        /// </summary>
        private class PhysicalHierarchyItemData
        {
            /// <summary>
            /// Maps a primary backup type to the length of the newest successful backup of that
            /// type. SetMostRecentBackupDurationAndStartDate fills it from the cache after each
            /// refresh.
            /// </summary>
            private readonly Dictionary<BackupTypes, TimeSpan> m_mapBackupTypeToDuration = new Dictionary<BackupTypes, TimeSpan>();
            /// <summary>
            /// Start times of the same newest backups, keyed the same way as the durations so that
            /// the two maps stay paired per type.
            /// </summary>
            private readonly Dictionary<BackupTypes, DateTime> m_mapBackupTypeToStart = new Dictionary<BackupTypes, DateTime>();

            /// <summary>
            /// Set by SetHasOwnActivityHistory from RefreshActivityHistoryCount: true when the
            /// cache holds at least one activity history row under this item's identity filter.
            /// </summary>
            public bool HasOwnActivityHistory
            { get; set; }

            /// <summary>
            /// Setters and getters both normalise the type through GetPrimaryBackupType, so a value
            /// stored under one variant of a type is read back under any other variant that
            /// normalises to the same primary type.
            /// </summary>
            public void SetLastBackupDuration(BackupTypes backupType, TimeSpan duration)
            {
                backupType = BackupType.GetPrimaryBackupType(backupType);
                m_mapBackupTypeToDuration[backupType] = duration;
            }

            public TimeSpan GetLastBackupDuration(BackupTypes backupType)
            {
                backupType = BackupType.GetPrimaryBackupType(backupType);
                TimeSpan result;
                // A type with no recorded backup reads as TimeSpan.Zero.
                // GetMostRecentBackupDuration passes that on unchanged, so callers see zero both
                // for "no backup yet" and for a recorded zero-length backup.
                if (!m_mapBackupTypeToDuration.TryGetValue(backupType, out result))
                {
                    result = TimeSpan.Zero;
                }
                return result;
            }

            public void SetLastBackupStartTime(BackupTypes backupType, DateTime start)
            {
                backupType = BackupType.GetPrimaryBackupType(backupType);
                m_mapBackupTypeToStart[backupType] = start;
            }

            public DateTime GetLastBackupStartTime(BackupTypes backupType)
            {
                backupType = BackupType.GetPrimaryBackupType(backupType);
                DateTime result;
                // An unknown type reads as DateTime.MinValue, the same value
                // GetMostRecentBackupDate returns for an unknown item.
                if (!m_mapBackupTypeToStart.TryGetValue(backupType, out result))
                {
                    result = DateTime.MinValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Debug and error log used by the request-queueing helpers and the update error paths;
        /// most other tracing goes through DataManagerMessage at verbose level.
        /// </summary>
        private static readonly log4backup.ILog s_Log = log4backup.LogManager.GetLogger("DataManager");
        /// <summary>
        /// Data requests parked per server identity while that server is updating or connecting.
        /// QueueIfUpdating and QueueIfConnectingOrQueueAndConnectIfNot add to it, and the two
        /// server event handlers remove a whole list at once and re-queue its contents. Whether a
        /// list exists for an identity is also how a second request learns that a connect is
        /// already under way.
        /// </summary>
        private static readonly Dictionary<int, List<DataRequest>> s_pendingRequestsByServer = new Dictionary<int, List<DataRequest>>();
        /// <summary>
        /// Used when a request gives no sort columns, when GetSortClause fails, and for request
        /// types that carry no sort columns at all. It puts the newest end time first.
        /// </summary>
        private static readonly string DefaultSortClause = "ORDER BY end DESC";
        /// <summary>
        /// Written only by the static constructor. False means the identity table could not be
        /// loaded; in that case ProcessDataRequest answers each request with an empty reader and
        /// ProcessUpdateRequest returns before touching the cache.
        /// </summary>
        private static readonly bool m_databaseAvailible;
        /// <summary>
        /// Registered servers, each mapped to the set of date ranges that CanFillDataRequest
        /// checks. Whether a key exists is what IsServerRegistered tests, so register and
        /// unregister change which requests get real data.
        /// </summary>
        private static readonly Dictionary<Server, DateRangeSet> m_serverData;
        /// <summary>
        /// Per-item summaries keyed by identity. Servers and databases draw identities from the
        /// same counter in FetchOrCreateIdentity, so their keys do not collide here.
        /// </summary>
        private static readonly Dictionary<int, PhysicalHierarchyItemData> m_physicalHierarchyItemData =
            new Dictionary<int, PhysicalHierarchyItemData>();
        /// <summary>
        /// Prefix for temporary table names. GetActivityHistorySelectCommand appends a fresh GUID
        /// in "N" form (32 hex digits, no dashes), so each request gets its own table name.
        /// </summary>
        private const string c_PredefinedValueTableName = "BB";
        /// <summary>
        /// Separator placed between the lowercased server name and the database name in identity
        /// keys. A server key is the name followed by this separator with nothing after it.
        /// GetDatabaseKey replaces an empty database name with a placeholder, so a database key
        /// cannot equal its server's key.
        /// </summary>
        private const string Delimiter = "|-->|";


        /// <summary>
        /// Raised whenever one or more items have had changes to their data source
        /// </summary>
        public static event EventHandler DataSourceChanged;


        /// <summary>
        /// Called by ProcessUpdateRequest after an update that inserted rows. The general
        /// DataSourceChanged event goes out with a null sender and empty arguments, so its handlers
        /// cannot tell which item changed. The item-specific range goes only to the item's own
        /// FireActivityHistoryChanged, and a null item skips that part.
        /// </summary>
        public static void OnDataSourceChanged(
            PhysicalHierarchyItem item,
            DateTime startTime,
            DateTime endTime)
        {
            // Raise the main DataSourceChanged event (applies to all items).
            if (DataSourceChanged != null)
                DataSourceChanged(null, EventArgs.Empty);

            // Directly invoke the item's event if supplied.
            if (item != null)
            {
                item.FireActivityHistoryChanged(startTime, endTime);
            }
        }

        /// <summary>
        /// Runs once, before first use of the class. Any exception while preparing the cache,
        /// including a failed identity load, is logged and leaves m_databaseAvailible false rather
        /// than escaping, since an exception thrown out of a static constructor would make the
        /// whole type unusable.
        /// </summary>
        static DataManager()
        {
            try
            {
                // Builds the path of a file named localDataStore.dat in the directory above the
                // default data path, and deletes the file if it is present before the cache is
                // opened.
                string oldLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(LocalDataCache.Cache.CacheLocation.GetDefaultDataPath()), "localDataStore.dat");
                if (System.IO.File.Exists(oldLocation)) System.IO.File.Delete(oldLocation);

                // Identities have to be loaded before any update inserts rows, because
                // FetchOrCreateIdentity hands out new numbers starting just above the highest
                // loaded identity.
                LoadIdentities();
                m_databaseAvailible = true;
            }
            catch (Exception ex)
            {
                Logging.LogError(ex);
                m_databaseAvailible = false;
            }
            
            // Created outside the try so the registration dictionary exists even when the cache is
            // unusable; registering and unregistering servers still works in that state.
            m_serverData = new Dictionary<Server, DateRangeSet>();
        }

        /// <summary>
        /// Private and empty so that no instance can be made; the class is used only through its
        /// static members.
        /// </summary>
        private DataManager()
        {
        }

        /// <summary>
        /// Registers a server with the data manager so that it may maintain suitable data about that server.
        /// </summary>
        /// <param name="s"></param>
        public static void RegisterServer(Server s)
        {
            lock (m_serverData) // Lock on the datastruct being modified to allow other data structs to be independant
            {
                // Dictionary.Add throws ArgumentException if the same server is registered twice
                // without an UnregisterServer in between.
                m_serverData.Add(s, new DateRangeSet());
            }

            lock (m_physicalHierarchyItemData)
            {
                // Any existing summary for the server and for each of its databases is replaced by
                // a blank one. Re-registering a server therefore resets its cached durations and
                // activity flags until the next count refresh.
                if (m_physicalHierarchyItemData.ContainsKey(s.Identity))
                    m_physicalHierarchyItemData.Remove(s.Identity);
                m_physicalHierarchyItemData.Add(s.Identity, new PhysicalHierarchyItemData());

                // Only databases the server lists at registration time get entries here. Databases
                // found later get an entry created on demand by SetHasOwnActivityHistory or
                // SetMostRecentBackupDurationAndStartDate.
                foreach (Database database in s.Databases)
                {
                    if (m_physicalHierarchyItemData.ContainsKey(database.Identity))
                        m_physicalHierarchyItemData.Remove(database.Identity);
                    m_physicalHierarchyItemData.Add(database.Identity, new PhysicalHierarchyItemData());
                }
            }


        }


        /// <summary>
        /// Removing a server that is not registered does nothing. Requests already queued for it
        /// still run later, but IsServerRegistered then fails, so data requests receive an empty
        /// reader and update requests are discarded.
        /// </summary>
        public static void UnregisterServer(Server s)
        {
            lock (m_serverData)
            {
                m_serverData.Remove(s);
            }

            lock (m_physicalHierarchyItemData)
            {
                if (m_physicalHierarchyItemData.ContainsKey(s.Identity))
                    m_physicalHierarchyItemData.Remove(s.Identity);

                foreach (Database database in s.Databases)
                {
                    if (m_physicalHierarchyItemData.ContainsKey(database.Identity))
                        m_physicalHierarchyItemData.Remove(database.Identity);
                }
            }
        }

        /// <summary>
        /// A null server counts as not registered, so AddDataRequest and the other callers need no
        /// separate null check.
        /// </summary>
        public static bool IsServerRegistered(Server server)
        {
            if (server == null)
            {
                return false;
            }
            lock (m_serverData)
            {
                return m_serverData.ContainsKey(server);
            }
        }
        
        /// <summary>
        /// A database counts as recognised when its owning server is registered. Any other item
        /// type, including a server group or null, falls through and throws ArgumentException after
        /// the lock is released.
        /// </summary>
        public static bool IsPhysicalHierarchyItemRecognised(PhysicalHierarchyItem item)
        {
            lock (m_serverData)
            {
                if (item is Server)
                {
                    return m_serverData.ContainsKey(item as Server);
                }
                if (item is Database)
                {
                    return m_serverData.ContainsKey((item as Database).Server);
                }
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Request an update for a particular time range. If you don't want to use a time range, pass 
        ///  as many record insert updates as you want, it will consolidate them for you
        /// </summary>
        /// <param name="server"></param>
        public static void RequestUpdate(Server server)
        {
            // A disconnected server gets no update and no notice. The overloads below take a
            // callback and call it at once in the same case, so that waiting code is not left
            // hanging.
            if (server.ConnectionState.State != ConnectionStates.Successful)
                return;

            // A whole-history update (no date range) with no callback, queued at normal priority.
            QueueUpdateRequest(new UpdateRequest(server, null), false);
        }

        /// <summary>
        /// Request an update providing a delegate which will be invoked when the request is completed
        /// </summary>
        public static void RequestUpdate(Server server, ProcessUpdateDelegate callback, bool doAsap)
        {
            // The request object is built first so that, when the server is not connected, the
            // callback still receives the unexecuted request at once on the caller's thread.
            // ProcessDataRequest depends on this: its re-queue callbacks run and the data request
            // proceeds even when the update cannot.
            UpdateRequest ur = new UpdateRequest(server, callback);
            if (server.ConnectionState.State != ConnectionStates.Successful)
            {
                DataManagerMessage("DataManager: Binning UpdateReq {0}", server.Name);

                if (callback != null)
                    callback(ur);
            }
            else
            {
                QueueUpdateRequest(ur, doAsap);
            }
        }

        /// <summary>
        /// Builds a partial update limited to start..end, which QueueUpdateRequest may merge with
        /// other pending partial requests for the same server by widening the range.
        /// </summary>
        public static void RequestUpdate(Server server, DateTime start, DateTime end, ProcessUpdateDelegate callback)
        {
            UpdateRequest ur = new UpdateRequest(server, start, end, callback);
            if (server.ConnectionState.State != ConnectionStates.Successful)
            {
                DataManagerMessage("DataManager: Binning UpdateReq {0}", server.Name);

                if (callback != null)
                    callback(ur);
            }
            else
            {
                QueueUpdateRequest(ur, false);
            }
        }

        /// <summary>
        /// Returns Guid.Empty when the server is not registered; otherwise it returns the session
        /// id that comes back in the ProcessDataEventArgs given to the callback, which lets a
        /// caller match replies to requests.
        /// </summary>
        public static Guid Get(Server server , DateTime startDate, DateTime endDate, ProcessDataDelegate callback)
        {
            return AddActivityHistoryByDatesDataRequest(server, startDate, endDate, callback, null);
        }

        /// <summary>
        /// A database resolves to its owning server for registration and connection checks; the
        /// cache query then filters on the database's identity.
        /// </summary>
        public static Guid Get(Database database, DateTime startDate, DateTime endDate, ProcessDataDelegate callback)
        {
            return AddActivityHistoryByDatesDataRequest(database, startDate, endDate, callback, null);
        }

        /// <summary>
        /// Sent with no parameters. On first processing, ProcessDataRequest turns a count request
        /// into a high-priority full update and queues the count again when that update finishes.
        /// </summary>
        public static Guid GetRowCount(
            BaseHierarchyItem item,
            ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.ActivityHistoryCount, new object[] { }, callback, null );
        }

        /// <summary>
        /// The parameter order {start, length, sortCols, ascending} is relied on by index:
        /// positions 0 and 1 become the LIMIT offset and row count, and GetSortClause reads
        /// positions 2 and 3.
        /// </summary>
        public static Guid GetRows(BaseHierarchyItem item, long start, long length, string[] sortCols, bool ascending, ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.ActivityHistoryRows, new object[] { start, length, sortCols, ascending }, callback, null);
        }


        /// <summary>
        /// Counts copy list entries of backups with status A or P; the query applies the same
        /// filters as GetCopyListRows so that counts and pages agree.
        /// </summary>
        public static Guid GetCopyListCount(BaseHierarchyItem item, ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.CopyListCount, new object[] { }, callback, null);
        }

        /// <summary>
        /// Same parameter layout as GetRows. For copy lists, GetSortClause returns no ORDER BY at
        /// all when the column array is empty, instead of the default sort.
        /// </summary>
        public static Guid GetCopyListRows(BaseHierarchyItem item, long start, long length, string[] sortCols, bool ascending, ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.CopyListRows, new object[] { start, length, sortCols, ascending }, callback, null);
        }

        /// <summary>
        /// Counts backups that ProcessDataRequest treats as restorable: backups whose file set is
        /// still the newest for every file name, with no error code of 500 or above and no SQL
        /// error.
        /// </summary>
        public static Guid GetRestorableBackupRowCount(
            BaseHierarchyItem item,
            ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.ActivityHistoryRestorableBackupRowCount, new object[] { }, callback, null );
        }

        /// <summary>
        /// Pages through the same restorable set as the count above, with the GetRows parameter
        /// layout.
        /// </summary>
        public static Guid GetRestorableBackupRows(BaseHierarchyItem item, long start, long length, string[] sortCols, bool ascending, ProcessDataDelegate callback)
        {
            return AddDataRequest(item, DataRequest.Type.ActivityHistoryRestorableBackupRows, new object[] { start, length, sortCols, ascending }, callback, null);
        }

        /// <summary>
        /// Throws ArgumentException for backup types that need no earlier backups. Otherwise it
        /// queues a request whose reply holds the earlier backups a restore of that type at that
        /// date depends on; the tag comes back on the request.
        /// </summary>
        public static Guid GetRequiredPreceedingRestorableBackupRows(Database database, BackupType backupType,
            DateTime date, ProcessDataDelegate callback, object tag)
        {
            if (!BackupTypeRequiresPreceedingRestorableBackupRows(backupType))
            {
                throw new ArgumentException();
            }

            return AddDataRequest(database, DataRequest.Type.ActivityHistoryRequiredPreceedingRestorableBackupRows,
                new object[] {backupType, date}, callback, tag);
        }

        /// <summary>
        /// Restores always return false. Of backups, only differential, transaction log and
        /// filegroup differential types return true; full and other types do not depend on earlier
        /// backups here.
        /// </summary>
        public static bool BackupTypeRequiresPreceedingRestorableBackupRows(BackupType backupType)
        {
            if (!backupType.IsBackup)
            {
                return false;
            }
            switch (backupType.Type)
            {
                case BackupTypes.Differential:
                case BackupTypes.TransactionLog:
                case BackupTypes.FileGroupDifferential:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false for an item with no summary, as well as for one whose last count was zero;
        /// the flag changes only when RefreshActivityHistoryCounts runs after an update.
        /// </summary>
        public static bool GetHasOwnActivityHistory(PhysicalHierarchyItem item)
        {
            lock (m_physicalHierarchyItemData)
            {
                PhysicalHierarchyItemData physicalHierarchyItemData;
                if (!m_physicalHierarchyItemData.TryGetValue(item.Identity, out physicalHierarchyItemData))
                {
                    return false;
                }
                return physicalHierarchyItemData.HasOwnActivityHistory;
            }
        }


        /// <summary>
        /// Parameters are {entryType, itemId, server identity}. The entry type picks the item_type
        /// column in the files table, and only rows with file_type 'P' are returned.
        /// </summary>
        public static Guid GetFileList( Server server, int itemId, char entryType, ProcessDataDelegate callback, object tag)
        {
            return AddDataRequest(server, DataRequest.Type.FileList, new object[] { (char)entryType, itemId, server.Identity }, callback, tag);
        }

        /// <summary>
        /// Same parameter layout as GetFileList, but the query reads the log table and keeps only
        /// rows whose entry_type is 1.
        /// </summary>
        public static Guid GetWarningList( Server server, int itemId, char entryType, ProcessDataDelegate callBack)
        {
            return AddDataRequest(server, DataRequest.Type.WarningList, new object[] { (char)entryType, itemId, server.Identity }, callBack, null);
        }

        /// <summary>
        /// The parameter order here is {sortCols, ascending, id}, unlike the row requests, and
        /// GetSortClause reads positions 0 and 1 for this type. The reply is the position of the
        /// row with that id under the given sort.
        /// </summary>
        internal static Guid GetIndexFromID( BaseHierarchyItem item, string[] sortOrderCols, bool ascSortOrder, long id, ProcessDataDelegate processDataDelegate)
        {
            return AddDataRequest(item, DataRequest.Type.GetIndexFromID, new object[] { sortOrderCols, ascSortOrder, id }, processDataDelegate, null);
        }


        /// <summary>
        /// Like GetIndexFromID, but the position is counted within the restorable backup set built
        /// by GetActivityHistoryRestorableBackupRowQuery.
        /// </summary>
        internal static Guid GetRestorableBackupIndexFromID(BaseHierarchyItem item, string[] sortOrderCols, bool ascSortOrder, long id, ProcessDataDelegate processDataDelegate)
        {
            return AddDataRequest(item, DataRequest.Type.GetRestorableBackupIndexFromID, new object[] { sortOrderCols, ascSortOrder, id }, processDataDelegate, null);
        }


        /// <summary>
        /// Parameters are {itemId, server identity}; the query binds position 1 to server_identity
        /// and position 0 to entry_id.
        /// </summary>
        public static Guid GetBackupFileList(Server server, int itemId, ProcessDataDelegate callback, object tag)
        {
            return AddDataRequest(server, DataRequest.Type.BackupFileList, new object[] { itemId, server.Identity }, callback, tag);
        }

        /// <summary>
        /// Perform the actual data request. This is called by multiple threads
        /// </summary>
        /// <param name="state">The data request for the object. This allows for concurrent data fetching from the one data manager source</param>
        static void ProcessDataRequest(object state)
        {
            // Steps run in a fixed order: resolve the server, answer with empty data if the cache
            // or registration is missing, park the request if the server is updating, turn
            // first-pass date-range and count requests into updates, and only then query the cache
            // under its reader lock.
            DataRequest request = state as DataRequest;
            if (request == null)
            {
                throw new ArgumentException("State object was not a DataRequest");
            }

            // Items that resolve to no single server, such as server groups, return here, and in
            // that case the callback is not invoked.
            Server server = ItemAsServer( request.HierarchyItem );
            if (server == null)
            {
                return;
            }
            DataManagerMessage("DataManager: EXEC DataReq {0} {1} on {2}", request.RequestType, request.GetHashCode(), server);

            // Clearing the local variable sends an unregistered server down the same empty-result
            // path as an unavailable cache just below.
            if (!IsServerRegistered(server))
            {
                DataManagerMessage("DataManager: Ignoring (and returning empty data for) data request {0} for unregistered server {1}.", request.GetHashCode() , server);
                server = null;
            }

            if (!m_databaseAvailible || server == null)
            {
                // The caller is always answered on this path: the callback gets an
                // ObjectArrayReader built from null, with the request's session id.
                if (request.ProcessDataDelegate != null)
                {
                    request.ProcessDataDelegate(new ProcessDataEventArgs(new ObjectArrayReader(null), request.SessionID, request));
                }
                return;
            }

            // While an update is running the request is parked and this call returns;
            // server_ServerStopedUpdating queues it again, and it then comes back through this
            // method from the start.
            if (QueueIfUpdating(server, request))
                return;

            if (request.RequestType == DataRequest.Type.ActivityHistoryByDates)
            {
                // PreProcessed is set before any update is requested, so that when the request is
                // queued again it skips this block and goes straight to the cache query.
                ActivityHistoryByDatesDataRequest ahRequest = request as ActivityHistoryByDatesDataRequest;
                if (ahRequest != null && ahRequest.PreProcessed == false)
                {
                    bool canFill = CanFillDataRequest(server, ahRequest.StartTime, ahRequest.EndTime);
                    DataManagerMessage("DataManager: XFORM AHByDates to UpdateReq for DataReq {0} on {1}", ahRequest.GetHashCode(), server.Name);
                    ahRequest.PreProcessed = true;

                    // When the cached ranges already cover the request, an update with no callback
                    // is queued and execution falls through, so the caller gets current cached
                    // rows now rather than waiting.
                    if (canFill)
                        RequestUpdate( server, ahRequest.StartTime, ahRequest.EndTime , null );
                    else
                    {
                        // When the range is not covered, the request waits: the update's callback
                        // queues the data request again, and this pass returns without answering.
                        // If the server is disconnected, RequestUpdate calls the callback at once,
                        // so the request still comes back.
                        RequestUpdate( server, ahRequest.StartTime, ahRequest.EndTime , delegate( UpdateRequest ureq ) 
                        {
                            DataManagerMessage("DataManager: XFORM UpdateReq {0} to DataReq {1} on {2}", ureq.GetHashCode(), ahRequest.GetHashCode(), server.Name);
                            QueueDataRequest( ahRequest );
                        });
                        return;
                    }
                }
            }
            else if (request.RequestType == DataRequest.Type.ActivityHistoryCount ||
                     request.RequestType == DataRequest.Type.ActivityHistoryRestorableBackupRowCount)
            {
                // Count requests on their first pass always force a full, high-priority update
                // before counting, so a count reflects history fetched from the server rather than
                // only what is already cached.
                GenericDataRequest ahRequest = request as GenericDataRequest;
                if (ahRequest != null && ahRequest.PreProcessed == false)
                {
                    DataManagerMessage("DataManager: XFORM AHCount to UpdateReq for DataReq {0} on {1}", ahRequest.GetHashCode(), server.Name);
                    ahRequest.PreProcessed = true;
                    RequestUpdate( server, delegate( UpdateRequest ureq ) 
                    {
                        DataManagerMessage("DataManager: XFORM UpdateReq {0} to DataReq {1} on {2}", ureq.GetHashCode(), ahRequest.GetHashCode(), server.Name);
                        QueueDataRequest( ahRequest );
                    }, true );
                    return;
                }
            }

            // The reader lock is held across the query and the callback, so writers such as update
            // inserts wait until the callback returns; a callback must not block on an update for
            // the same cache.
            LocalDataCache.Cache.GetLock(request).AcquireReaderLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection( request ) )
                {
                    localDataConnection.Open();

                    // Try to set the journaling mode off
                    try
                    {
                        // Failure to turn the SQLite rollback journal off is only logged; the
                        // query below runs either way.
                        using (SQLiteCommandWrapper pragmaCommand = SQLiteUtilities.CreateCommand(localDataConnection))
                        {
                            pragmaCommand.CommandText = @"PRAGMA journal_mode = OFF";
                            pragmaCommand.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DataManagerMessage(string.Format("Failed journal mode SQL: {0} '{1}", server, ex.Message));
                    }

                    
                    // A null command means GetActivityHistorySelectCommand already ran the request
                    // and invoked the callback itself, as it does for restore chains and
                    // restorable-row indexes.
                    using (SQLiteCommandWrapper command = GetActivityHistorySelectCommand(request, localDataConnection))
                    {
                        if (command != null)
                        {
                            try
                            {
                                DataManagerMessage(string.Format("DM: {1} SQL: {0}", command.CommandText, server));

                                using (IDataReader reader = command.ExecuteReader())
                                {
                                    // The reader is disposed as soon as the callback returns, so
                                    // the callback has to read all rows it needs before returning.
                                    OnDataRequestComplete(request, reader);
                                }
                            }
                            finally
                            {
                                command.Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetLock(request).ReleaseReaderLock();
            }
        }

        /// <summary>
        /// The updating flag is read again inside the lock because the update may have finished
        /// between the first test and taking the lock. True means the request now belongs to the
        /// pending list and the caller must not run it.
        /// </summary>
        private static bool QueueIfUpdating(Server server, DataRequest toqueue)
        {
            if (server.IsUpdating == Server.UpdatingType.None)
                return false;

            server.ServerStopedUpdating += new ServerStopedUpdatingEvent(server_ServerStopedUpdating);

            lock (s_pendingRequestsByServer)
            {
                if (server.IsUpdating == Server.UpdatingType.None)
                    return false;

                List<DataRequest> pendingRequests;
                if (s_pendingRequestsByServer.TryGetValue(server.Identity, out pendingRequests) == false)
                {
                    pendingRequests = new List<DataRequest>();
                    s_pendingRequestsByServer[server.Identity] = pendingRequests;
                }
                pendingRequests.Add(toqueue);
                return true;
            }
        }

        /// <summary>
        /// Returns false, so the caller queues normally, when the server needs no connection or is
        /// in the Error state. Otherwise the request is parked. Only the request that creates the
        /// list for this identity subscribes to the connection event and starts the connect, and it
        /// does so outside the lock; later requests just join the list.
        /// </summary>
        private static bool QueueIfConnectingOrQueueAndConnectIfNot(Server server, DataRequest toqueue)
        {
            if (server.NeedsConnecting == false || server.ConnectionState.State == ConnectionStates.Error)
            {
                return false;
            }
            List<DataRequest> pendingRequests = null;
            bool needsConnect = false; 
            lock (s_pendingRequestsByServer)
            {
                if (s_pendingRequestsByServer.TryGetValue(server.Identity, out pendingRequests) == false)
                {
                    pendingRequests = new List<DataRequest>();
                    s_pendingRequestsByServer[server.Identity] = pendingRequests;
                    needsConnect = true;
                }
                pendingRequests.Add(toqueue);
            }

            if (needsConnect )
            {
                server.ConnectionStateChanged += new ConnectionStateChangedEvent(server_ConnectionStateChanged);
                server.BeginOpenConnection();
            }

            return true;
        }

        /// <summary>
        /// The handler unsubscribes and takes the whole list under the lock, then queues the
        /// requests again after the lock is released. Each one passes through QueueDataRequest and
        /// ProcessDataRequest again, so it may be parked anew if another update has already
        /// started.
        /// </summary>
        static void server_ServerStopedUpdating(Server server)
        {
            List<DataRequest> queuedData = null;
            lock (s_pendingRequestsByServer)
            {
                server.ServerStopedUpdating -= new ServerStopedUpdatingEvent(server_ServerStopedUpdating);
                if (s_pendingRequestsByServer.TryGetValue(server.Identity, out queuedData) == false)
                {
                    return;
                }
                // Remove from the queue as we'll requeue now.
                s_pendingRequestsByServer.Remove(server.Identity);
            }

            if (queuedData != null)
            {
                foreach (DataRequest request in queuedData)
                {
                    QueueDataRequest(request);
                }
            }
        }

        /// <summary>
        /// Intermediate connection states are ignored; only Successful or Error ends the wait, and
        /// the handler stays subscribed until one of them arrives.
        /// </summary>
        static void server_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs args)
        {
            Server server = args.Server;

            if (server.ConnectionState.State != ConnectionStates.Successful && server.ConnectionState.State != ConnectionStates.Error)
            {
                return;
            }

            List<DataRequest> queuedData = null;
            lock (s_pendingRequestsByServer)
            {
                server.ConnectionStateChanged -= new ConnectionStateChangedEvent(server_ConnectionStateChanged);
                if (s_pendingRequestsByServer.TryGetValue(server.Identity, out queuedData) == false)
                {
                    return;
                }
                // Remove from the queue as we'll requeue now.
                s_pendingRequestsByServer.Remove(server.Identity);
            }

            // On success each parked request is queued again for real processing. On error each
            // callback receives an empty reader, so no caller is left waiting for a connection
            // that failed.
            if (queuedData != null)
            {
                //If it's successful, re-queue for processing. If not then do the bail out.
                if (server.ConnectionState.State == ConnectionStates.Successful)
                {
                    foreach (DataRequest request in queuedData)
                    {
                        DataManagerMessage("DM: Requeue DR {0} on {1} now connected", request.GetHashCode(), request.HierarchyItem);

                        QueueDataRequest(request);
                    }
                }
                else
                {
                    foreach (DataRequest request in queuedData)
                    {
                        DataManagerMessage("DM: Dump and callbac DR {0} on {1} now not connected", request.GetHashCode(), request.HierarchyItem);
                        if (request.ProcessDataDelegate != null)
                            request.ProcessDataDelegate(new ProcessDataEventArgs(new ObjectArrayReader(null), request.SessionID, request));

                    }




                }

            }
        }

        /// <summary>
        /// Builds the cache query for a request. The where filter and sort clause are computed
        /// first; GetSortClause may create an index on this connection as a side effect. Server
        /// groups leave serverIdentity invalid, and the restorable request types then throw
        /// InvalidOperationException. A null return means the request was fully handled here.
        /// </summary>
        private static SQLiteCommandWrapper GetActivityHistorySelectCommand(DataRequest request,
                                                                            LockedSqliteConnection connection)
        {
            string whereFilter = GetWhereFilter(request);
            string sortClause = GetSortClause(request, connection);
            int serverIdentity = PhysicalHierarchyItem.InvalidIdentity;

            if (request.HierarchyItem is Server)
            {
                serverIdentity = (request.HierarchyItem as Server).Identity;
            }
            else if (request.HierarchyItem is Database)
            {
                serverIdentity = (request.HierarchyItem as Database).Server.Identity;
            }

            SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand(connection);
            switch (request.RequestType)
            {
                case DataRequest.Type.ActivityHistoryByDates:
                    ActivityHistoryByDatesDataRequest dR = request as ActivityHistoryByDatesDataRequest;
                    // Keeps rows whose interval overlaps the requested one: end after the
                    // requested start and start before the requested end. For a 10:00–11:00
                    // request, a backup from 09:50 to 10:05 is returned, but one ending exactly at
                    // 10:00 is not.
                    command.CommandText =
                        String.Format( "SELECT * FROM activityhistory WHERE end > {0} and start < {1} and {2} ORDER BY end DESC",
                            SQLMarshaller.MarshalDateTimeToString(dR.StartTime), SQLMarshaller.MarshalDateTimeToString(dR.EndTime), whereFilter );
                    break;
                case DataRequest.Type.ActivityHistoryCount:
                    // The count is aliased Count, and RefreshActivityHistoryCount reads it as
                    // column 0.
                    command.CommandText =  
                        String.Format(
                            "SELECT Count(*) Count FROM activityhistory WHERE {0}", whereFilter);
                    break;
                case DataRequest.Type.ActivityHistoryRows:
                    sortClause = GetSortClause(request, connection);
                    GenericDataRequest rREquest = request as GenericDataRequest;
                    // The shared query text takes the where filter, sort clause, row offset and
                    // row count in that order; the last two come from request parameters 0 and 1
                    // as longs.
                    command.CommandText = string.Format(SqlQueries.SQLITE_ActivityHistoryWithFileStatusQuery,
                        whereFilter, sortClause, (long)rREquest.RequestParams[0], (long)rREquest.RequestParams[1]);
                    break;
                case DataRequest.Type.CopyListCount:
                    // Counts only backup rows ('B') whose copy status is A or P, leaving out
                    // destinations that start with either of two excluded prefixes. These filters
                    // have to match the CopyListRows query or paging will not line up with the
                    // count.
                    command.CommandText =
                        String.Format(
                            "SELECT COUNT(*) FROM copylist cl INNER JOIN activityhistory ah ON cl.backup_id = ah.entry_id "
                            + "WHERE ah.item_type='B' AND cl.status IN ('A','P') AND copyto not like '(HostedStorage):%' AND copyto not like '(AWS S3:%' AND  {0}", whereFilter);
                    break;
                case DataRequest.Type.CopyListRows:
                    GenericDataRequest req = request as GenericDataRequest;

                    // In SQLite, "LIMIT a , b" skips a rows and returns up to b. For example,
                    // start 50 and length 25 return the 51st to 75th rows in sort order.
                    command.CommandText = string.Format("SELECT cl.entry_id,cl.backup_id,dbname,name,copyto,status,created,"
                        + "lastattempt,ah.database_identity,ah.server_identity FROM copylist cl INNER JOIN activityhistory ah "
                        + "ON cl.backup_id = ah.entry_id WHERE ah.item_type='B' AND cl.status in ('A','P') AND copyto NOT LIKE '(HostedStorage):%' AND copyto not like '(AWS S3:%' AND {0} " +
                        "{1}  LIMIT {2} , {3}", whereFilter, sortClause, (long)req.RequestParams[0], (long)req.RequestParams[1]);
                    break;
                case DataRequest.Type.ActivityHistoryRestorableBackupRowCount:
                    // The restorable query narrows files by server_identity, so it needs one
                    // server; a server group has none and throws here.
                    if (serverIdentity == PhysicalHierarchyItem.InvalidIdentity)
                    {
                        throw new InvalidOperationException();
                    }
                    // Only the columns change for the count form: no sort, no limit and no table
                    // prefix are passed.
                    command.CommandText = string.Format(GetActivityHistoryRestorableBackupRowQuery("COUNT(*) Count", whereFilter, "", "",
                        serverIdentity, ""));
                    break;
                case DataRequest.Type.ActivityHistoryRestorableBackupRows:
                    GenericDataRequest restReq = request as GenericDataRequest;
                    if (serverIdentity == PhysicalHierarchyItem.InvalidIdentity)
                    {
                        throw new InvalidOperationException();
                    }
                    // The limit clause is built with a leading space so that it joins cleanly
                    // after the sort clause inside the script.
                    command.CommandText = string.Format(GetActivityHistoryRestorableBackupRowQuery("*", whereFilter, sortClause,
                        string.Format(" LIMIT {0}, {1}", (long) restReq.RequestParams[0], (long) restReq.RequestParams[1]),
                        serverIdentity, ""));
                    break;
                case DataRequest.Type.ActivityHistoryRequiredPreceedingRestorableBackupRows:
                    GenericDataRequest preceedingsRequest = request as GenericDataRequest;
                    // Positions 0 and 1 hold the BackupType and the DateTime supplied by
                    // GetRequiredPreceedingRestorableBackupRows.
                    BackupType backupType = preceedingsRequest.RequestParams[0] as BackupType;
                    DateTime date = (DateTime) preceedingsRequest.RequestParams[1];
                    if (serverIdentity == PhysicalHierarchyItem.InvalidIdentity)
                    {
                        throw new InvalidOperationException();
                    }

                    // A type that needs no earlier backups is answered with an empty reader, and
                    // the command is discarded so that ProcessDataRequest runs nothing more.
                    if (!BackupTypeRequiresPreceedingRestorableBackupRows(backupType))
                    {
                        command.Dispose();
                        command = null;
                        OnDataRequestNoResults(preceedingsRequest);
                        break;
                    }

                    // Each request gets its own temporary table name, so concurrent requests
                    // cannot collide over one table name.
                    string tableName = c_PredefinedValueTableName + Guid.NewGuid().ToString("N");
                        
                    // Create a backing table containing all of the restore table candidates - this can help performance
                    // by speeding up the IN selection that finds all of the file rows that all contain a matching
                    // entry_id
                    command.CommandText = string.Format(GetActivityHistoryRestorableBackupRowQuery("*", whereFilter, string.Empty,
                        string.Empty, serverIdentity, string.Format("CREATE TEMPORARY TABLE {0} AS ", tableName)));
                    // The intoClause is placed just before the script's final SELECT, so running
                    // the script stores the candidate restorable backups in the temporary table
                    // before the helper tables are dropped.
                    command.ExecuteNonQuery();
                    command.Dispose();
                    
                    command = SQLiteUtilities.CreateCommand(connection);
                    // The chain query reads only from the temporary table. It returns null for
                    // types it has no chain for, and the caller then gets an empty reader.
                    command.CommandText = GetActivityHistoryRequiredPreceedingRestorableBackupRowsQuery( tableName, backupType, date);

                    if (!String.IsNullOrEmpty(command.CommandText))
                    {
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            OnDataRequestComplete(preceedingsRequest, reader);
                        }
                    }
                    else
                    {
                        OnDataRequestNoResults(preceedingsRequest);
                    }

                    // The command is set to null because the reader has already been handed to the
                    // callback; ProcessDataRequest skips a null command.
                    command.Dispose();
                    command = null;
                    break;
                case DataRequest.Type.FileList:
                    GenericDataRequest g = request as GenericDataRequest;
                    command.CommandText = string.Format("SELECT * FROM files WHERE item_type = '{0}' AND entry_id = {1} AND server_identity = {2} AND file_type = 'P'", 
                        (char)g.RequestParams[0], (int)g.RequestParams[1], (int)g.RequestParams[2] );
                    break;
                case DataRequest.Type.WarningList:
                    GenericDataRequest w = request as GenericDataRequest;
                    command.CommandText = string.Format("SELECT * FROM log WHERE item_type = '{0}' AND entry_id = {1} AND server_identity = {2} AND entry_type = 1", 
                        (char)w.RequestParams[0], (int)w.RequestParams[1], (int)w.RequestParams[2] );
                    break;
                case DataRequest.Type.GetIndexFromID:
                    GenericDataRequest indexFromIDRequest = request as GenericDataRequest;

                    Guid sid = Guid.NewGuid();
                    // Copies the ids in sorted order into a new temporary table, then reads the
                    // rowid (OID) of the row with the wanted id. Rows get rowids in insertion
                    // order, so that value is the row's 1-based position; for sorted ids 42, 17
                    // and 9, id 17 gives 2.
                    command.CommandText = string.Format("CREATE TEMPORARY TABLE a{0} AS "
                        + "SELECT id FROM activityhistory WHERE {1} {2};\r\n"
                        + " SELECT OID FROM a{0} WHERE id={3}", sid.ToString("N"), whereFilter, sortClause, (long)indexFromIDRequest.RequestParams[2]);
                    break;
                case DataRequest.Type.GetRestorableBackupIndexFromID:
                    GenericDataRequest rGetIndexFromIDRequest = request as GenericDataRequest;

                    // The id is read before the server check, so a malformed parameter fails with
                    // a cast error first.
                    long id = (long) rGetIndexFromIDRequest.RequestParams[2];
                    if (serverIdentity == PhysicalHierarchyItem.InvalidIdentity)
                    {
                        throw new InvalidOperationException();
                    }
                    
                    string newTableName = c_PredefinedValueTableName + Guid.NewGuid().ToString("N");

                    // Create a backing table containing all of the restore table candidates - this can help performance
                    // by speeding up the number of entries that are returned by the row index query. Without this table
                    // the query becomes quite slow.
                    command.CommandText = string.Format(GetActivityHistoryRestorableBackupRowQuery("*", whereFilter, sortClause, string.Empty,
                        serverIdentity, string.Format("CREATE TEMPORARY TABLE {0} AS ", newTableName)));
                    command.ExecuteNonQuery();
                    command.Dispose();
                    
                    command = SQLiteUtilities.CreateCommand(connection);
                    // Because the temporary table was filled in the sort order, the rowid of the
                    // matching row is its position among restorable backups.
                    command.CommandText = string.Format("SELECT OID FROM {0} WHERE id={1}", newTableName, id);

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        OnDataRequestComplete(rGetIndexFromIDRequest, reader);
                    }

                    command.Dispose();
                    command = null;
                    break;

                // In SQLite a unary + before a column keeps the query planner from using an index
                // for that term; it has the same effect in the where filter for server groups.
                case DataRequest.Type.MostRecentBackupDurationAll:
                    // Select the most recent successful backup of each type for each database. The maximum id is
                    // found first and then joined back, so only one row is selected per database and backup type.
                    command.CommandText = @"
SELECT database_identity, backup_type, start, end
  FROM activityhistory, 
	   (SELECT MAX(id) as MAXID
		  FROM activityhistory 
			   WHERE item_type = 'B'
					 AND +max_error_no < 500 
					 AND +max_sql_error_no = 0
			   GROUP BY database_identity, item_type, backup_type
			   ORDER BY database_identity, end DESC
		) a
  WHERE activityhistory.id = a.MAXID;";
                    break;

                case DataRequest.Type.BackupFileList:
                    GenericDataRequest bfreq = request as GenericDataRequest;
                    // The left outer join keeps files that have no copy list entry, with copyto
                    // and status coming back null. Only file types P, C and F are returned.
                    command.CommandText = string.Format( "SELECT f.name, f.size, f.compressed_size, f.file_type, cl.copyto, cl.status FROM files f LEFT OUTER JOIN copylist cl ON f.entry_id = cl.backup_id "
                                                        + "AND f.name = cl.name WHERE f.server_identity = {0} AND f.entry_id = {1} AND f.item_type = 'B' AND f.file_type IN ('P','C','F')", (int)bfreq.RequestParams[1], (int)bfreq.RequestParams[0]);

                    break;
            }

            return command;
        }

        /// <summary>
        /// The delegate's declaring type and method name are logged before the call, which ties
        /// slow or failing callbacks in verbose logs to their code. Without a callback the reader
        /// is simply closed by the caller.
        /// </summary>
        private static void OnDataRequestComplete(DataRequest request, IDataReader reader)
        {
            if (request.ProcessDataDelegate != null)
            {
                Logging.LogVerbose("Process delegate is: " + request.ProcessDataDelegate.Method.DeclaringType.Name + "::" +
                                   request.ProcessDataDelegate.Method.Name);
                request.ProcessDataDelegate(new ProcessDataEventArgs(reader, request.SessionID, request));
            }
        }

        /// <summary>
        /// Gives the callback an empty reader in the same shape as a real result; the reader is
        /// disposed once the callback returns.
        /// </summary>
        private static void OnDataRequestNoResults(DataRequest request)
        {
            using (IDataReader dataReader = new EmptyDataReader())
            {
                if (request.ProcessDataDelegate != null)
                {
                    request.ProcessDataDelegate( new ProcessDataEventArgs(dataReader, request.SessionID, request));
                }
            }
        }

        /// <summary>
        /// Builds a script that finds backup entries whose every 'P' file is still the newest copy
        /// of that file name on this server. It counts files per entry, takes the highest entry_id
        /// for each file name, and keeps entries where the two counts match. It then selects
        /// matching activity rows with error code below 500 and no SQL error, and drops its helper
        /// tables.
        /// </summary>
        private static string GetActivityHistoryRestorableBackupRowQuery(string columns, string whereClause,
            string orderByClause, string limitClause, int serverIdentity, string intoClause)
        {
            // Worked case: backup 5 wrote a and b, and backup 7 later wrote b again. The newest
            // entry per name is a→5 and b→7. Entry 5 has 2 files but is newest for only 1, so it
            // is dropped; entry 7 has 1 file and is newest for 1, so it is kept. The placeholders
            // are: {0} columns, {1} where, {2} order, {3} limit, {4} server identity, {5} the text
            // placed before the final SELECT.
            return string.Format(
                @"
CREATE TEMPORARY TABLE NumberOfFilesInEachMediaSet
(
	entry_id INT,
	COUNT_entry_id INT
);


CREATE TEMPORARY TABLE LatestMediaSetForEachFile 
(
	entry_id INT
);

CREATE TEMPORARY TABLE b
(
	entry_id INT,
	count INT
);

INSERT INTO NumberOfFilesInEachMediaSet         SELECT 
            entry_id,
            COUNT(*) AS COUNT_entry_id
        FROM
            files
        WHERE 
            item_type = 'B'
        AND
            server_identity = {4}
		AND
			file_type = 'P'
        GROUP BY 
            entry_id;

INSERT INTO LatestMediaSetForEachFile 
            SELECT
                MAX(entry_id) AS entry_id
            FROM 
                files
            WHERE
                item_type = 'B'
			AND
				server_identity = {4}
			AND
				file_type = 'P'
            GROUP BY
                name;


CREATE INDEX LatestMediaSetForEachFileID ON LatestMediaSetForEachFile(entry_id);
CREATE INDEX NumberOfFilesInEachMediaSetId ON NumberOfFilesInEachMediaSet(entry_id);

INSERT INTO b     SELECT
        NumberOfFilesInEachMediaSet.entry_id AS entry_id,
        NumberOfFilesInEachMediaSet.COUNT_entry_id as [Files]
    FROM
	    NumberOfFilesInEachMediaSet
    INNER JOIN 
    (
        SELECT 
            entry_id, 
            COUNT(*) AS NumberOfFilesInMediaSet
        FROM
	        LatestMediaSetForEachFile     
        GROUP BY
            entry_id
    ) NumberOfFilesInSuspectedLatestMediaSet
    ON
        NumberOfFilesInEachMediaSet.entry_id = NumberOfFilesInSuspectedLatestMediaSet.entry_id
    WHERE
        NumberOfFilesInEachMediaSet.COUNT_entry_id = NumberOfFilesInSuspectedLatestMediaSet.NumberOfFilesInMediaSet;

CREATE INDEX b_index ON b(entry_id);

{5}

SELECT
    {0}
FROM
    activityhistory a
INNER JOIN 
	b
ON
    a.entry_id = b.entry_id
WHERE 
    {1}
AND
    a.item_type = 'B'
AND
	a.max_error_no < 500
AND
	a.max_sql_error_no = 0
{2}
{3};

DROP TABLE NumberOfFilesInEachMediaSet;
DROP TABLE LatestMediaSetForEachFile;
DROP TABLE b;",
                columns,
                whereClause,
                orderByClause,
                limitClause,
                serverIdentity,
                intoClause
                );
        }

        /// <summary>
        /// Returns the backups that must come before a backup of the given type at the given date.
        /// Every part limits itself to rows that ended before that date; types other than log and
        /// differential get null.
        /// </summary>
        private static string GetActivityHistoryRequiredPreceedingRestorableBackupRowsQuery(string tableName,
            BackupType backupType, DateTime date)
        {
            switch (backupType.Type)
            {
                case BackupTypes.TransactionLog:
                    // For a log, three sets are joined with UNION, which removes duplicates: the
                    // newest full 'D', the newest differential 'I' if it is newer than that full,
                    // and the 'L' logs after the newest full or differential. Example with date
                    // 04:30: full 01:00, differential 03:00, logs 02:00, 04:00, 05:00 gives the
                    // full, the differential and the 04:00 log.
                    return string.Format(@"
-- Include the latest differential backup, if it's more recent than the latest full backup
SELECT {0}.* FROM {0}, 
	(
		-- Need to only include the latest differential 'I' backup if it's more recent than the latest full 'D' backup.
		SELECT * FROM {0} Differentials WHERE backup_type='I' AND end < {1} AND end >
		(SELECT end FROM {0} Fulls WHERE backup_type='D' AND Fulls.end < {1} ORDER BY end DESC LIMIT 1) 
		ORDER BY end DESC LIMIT 1
	) as Bob
	WHERE {0}.ID = Bob.ID

UNION

-- Include the latest full backup
SELECT {0}.* FROM {0},
	(SELECT * FROM {0} WHERE backup_type='D' AND end < {1} ORDER BY end DESC LIMIT 1) as Bob
	WHERE {0}.ID = Bob.ID

UNION

-- Include the most recent transaction logs since the latest full or differential backup
SELECT {0}.* FROM {0},
	(SELECT * FROM {0} WHERE backup_type = 'L' AND end < {1} AND end > 
		(SELECT end FROM {0} WHERE (backup_type ='D' OR backup_type='I') AND end < {1} ORDER BY end DESC LIMIT 1)
	) AS Bob
	WHERE {0}.ID = Bob.ID
",
                        tableName,
                        SQLMarshaller.MarshalDateTimeToString(date));
                // A differential needs only the newest full backup that ended before the date.
                case BackupTypes.Differential:
                    return string.Format(@"
-- Include the latest full backup
SELECT * FROM {0} WHERE backup_type = 'D' AND end < {1} ORDER BY end DESC LIMIT 1
",
                        tableName,
                        SQLMarshaller.MarshalDateTimeToString(date));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every column gets the same direction. For {"end","dbname"} and asc false the result is
        /// "ORDER BY end DESC, dbname DESC". An empty array would give a bare "ORDER BY ", which is
        /// why callers return earlier on empty input.
        /// </summary>
        private static string BuildSortClause(string [] sortCols, bool asc)
        {
            
            StringBuilder sortClause = new StringBuilder("ORDER BY ");

            for (int j =0; j <sortCols.Length; j++)
            {
                if (j > 0)
                {
                    sortClause.Append(", ");
                }
                sortClause.Append(sortCols[j]).Append(asc ? " ASC" : " DESC");
            }
            return sortClause.ToString();
        }

        /// <summary>
        /// Reads the sort columns from whichever request parameters hold them for this request
        /// type, builds the clause, and may create a supporting index first. Any exception is
        /// logged and the default clause is returned, so a bad column name costs only the ordering.
        /// </summary>
        internal static string GetSortClause(DataRequest request, ICommandExecutable connection)
        {
            try
            {
                string[] sortCols = null;
                bool asc = false;
                if (request.RequestType == DataRequest.Type.CopyListRows)
                {
                    GenericDataRequest cReq = request as GenericDataRequest;
                    // Copy list requests return early. When the parameters are missing or of the
                    // wrong type, or the array is empty, they get no ORDER BY at all, and no index
                    // is created for them.
                    if (cReq.RequestParams[2] is string[] && cReq.RequestParams[3] is bool)
                    {
                        sortCols = cReq.RequestParams[2] as string[];
                        asc = (bool) cReq.RequestParams[3];

                        if (sortCols.Length == 0)
                        {
                            return string.Empty;
                        }
                        
                        return BuildSortClause(sortCols, asc);
                    }
                    return string.Empty;
                }
                if (request.RequestType == DataRequest.Type.ActivityHistoryRows ||
                    request.RequestType == DataRequest.Type.ActivityHistoryRestorableBackupRows)
                {
                    GenericDataRequest ahReq = request as GenericDataRequest;
                    sortCols = ahReq.RequestParams[2] as string[];
                    asc = (bool)ahReq.RequestParams[3];
                }
                // Index requests keep their sort columns at positions 0 and 1, ahead of the id at
                // position 2.
                if (request.RequestType == DataRequest.Type.GetIndexFromID ||
                    request.RequestType == DataRequest.Type.GetRestorableBackupIndexFromID)
                {
                    GenericDataRequest ahReq = request as GenericDataRequest;
                    sortCols = ahReq.RequestParams[0] as string[];
                    asc = (bool)ahReq.RequestParams[1];
                }
                // Request types with no sort columns, such as counts, file lists and duration
                // queries, fall back to the default clause.
                if (sortCols == null || sortCols.Length == 0)
                {
                    return DefaultSortClause;
                }

                // Index creation is skipped when any sort column is "filestat"; the ORDER BY is
                // still built from the same columns.
                if (!Array.Exists(sortCols, delegate(string o) { return o == "filestat"; }))
                {
                    string prefix;
                    string indexCols;
                    // For a database the index is prefixed with database_identity, matching the
                    // equality filter from GetWhereFilter, so the filter and the sort can both use
                    // it.
                    if (request.HierarchyItem is Database)
                    {
                        prefix = "di";
                        indexCols = "database_identity,";
                    }
                    else
                    {
                        prefix = string.Empty;
                        indexCols = string.Empty;
                    }


                    // A leading "data_presort" column is left out of the index name but still
                    // indexed. For a database sorted by {"data_presort","dbname"} the statement is
                    // "CREATE INDEX IF NOT EXISTS ah_di_dbname ON activityhistory(
                    // database_identity, data_presort,dbname );"; for a server the name becomes
                    // ah__dbname.
                    int startIndex = sortCols[0] == "data_presort" ? 1 : 0;
                    // Dynamically create an index to support the sort columns
                    string indexName =
                        string.Join("_", sortCols, startIndex, sortCols.Length - startIndex);
                    string indexQuery =
                        string.Format("CREATE INDEX IF NOT EXISTS ah_{0}_{1} ON activityhistory( {2} {3} );",
                                      prefix, indexName, indexCols, string.Join(",", sortCols));

                    // IF NOT EXISTS makes repeat sorts cost only the lookup. The index stays in
                    // the cache file after the request ends.
                    connection.CreateAndExecuteNonQueryCommand(indexQuery);
                }

                return BuildSortClause(sortCols, asc);

            }
            catch (Exception ex)
            {
                // Protect against SQL sort clause errors. It's better to fallback and leave the ordering 
                // to SQL by default than having nothing and crashing.
                Logging.LogWarning(ex, "Exception getting sort clause");
            }
            return DefaultSortClause;

        }

        /// <summary>
        /// Returns a fragment with a leading space that selects rows by identity. For example,
        /// database 12 gives " database_identity = 12", and a group holding servers 3 and 5 gives "
        /// +server_identity IN (3,5)". Any other item type throws.
        /// </summary>
        private static string GetWhereFilter(DataRequest request)
        {
            Database database = request.HierarchyItem as Database;
            Server server = request.HierarchyItem as Server;
            ServerGroup group = request.HierarchyItem as ServerGroup;

            // For the restorable row and count requests the columns are qualified with "a.", the
            // alias the restorable script gives activityhistory.
            string columnUnderModifiedItem = "{0}";
            if (request.RequestType == DataRequest.Type.ActivityHistoryRestorableBackupRows || 
                request.RequestType == DataRequest.Type.ActivityHistoryRestorableBackupRowCount)
            {
                columnUnderModifiedItem = "a.{0}";
            }

            if (database != null)
            {
                return string.Format(" {1} = {0}", database.Identity, string.Format(columnUnderModifiedItem, "database_identity"));
            }
            if (server != null)
            {
                return string.Format(" {1} = {0}", server.Identity, string.Format(columnUnderModifiedItem, "server_identity"));
            }
            if (group != null)
            {
                return string.Format(" +{1} IN ({0})", GetIDServerList(group) , string.Format(columnUnderModifiedItem, "server_identity"));
            }
            throw new InvalidOperationException("Unknown base hierarchy item");
        }

        /// <summary>
        /// Walks nested groups recursively and joins server identities with commas. An empty group
        /// gives "-1", which no identity can match because FetchOrCreateIdentity counts up from 1.
        /// </summary>
        static string GetIDServerList(BaseHierarchyItem item)
        {
            if (item is Server)
            {
                return String.Format("{0}", (item as Server).Identity);
            }
            else if (item is ServerGroup)
            {
                ServerGroup gp = item as ServerGroup;
                StringBuilder ids = new StringBuilder();
                if (gp.Children.Count == 0)
                    return "-1";
                foreach(BaseHierarchyItem child in gp.Children)
                {
                    ids.Append(GetIDServerList(child));
                    ids.Append(",");
                }

                // Drops the trailing comma left by the loop; the early return for empty groups
                // ensures there is at least one character to remove.
                ids.Remove(ids.Length-1, 1);
                return ids.ToString();
            }

            return String.Empty;

        }


        /// <summary>
        /// Recomputes, under the server's reader lock and on one connection, the activity flag for
        /// the server and for each of its current databases, then the per-database newest backup
        /// durations.
        /// </summary>
        private static void RefreshActivityHistoryCounts(Server server)
        {
            try
            {
                LocalDataCache.Cache.GetServerLock(server).AcquireReaderLock();
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    localDataConnection.Open();
                    RefreshActivityHistoryCount(localDataConnection, server);
                    foreach (Database database in server.Databases)
                    {
                        RefreshActivityHistoryCount(localDataConnection, database);
                    }
                    RefreshMostRecentBackupDurationAll(server, localDataConnection);
                }

            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseReaderLock();
            }
        }

        /// <summary>
        /// The duration query covers the whole cache with no server filter, so each row's database
        /// is looked up and applied only when it belongs to this server.
        /// </summary>
        private static void RefreshMostRecentBackupDurationAll(Server server, 
            LockedSqliteConnection localDataConnection)
        {
            using (SQLiteCommandWrapper command = GetActivityHistorySelectCommand(new GenericDataRequest( server, 
                DataRequest.Type.MostRecentBackupDurationAll, null,null, null), localDataConnection))
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int identity = Convert.ToInt32(reader.GetValue(0));                        
                        BackupTypes backupType = DelphiMarshaller.RawBackupTypeToBackupTypes(Convert.ToString(reader.GetValue(1)));
                        DateTime start = SQLMarshaller.MarshalLongToDateTime(Convert.ToInt64(reader.GetValue(2)));
                        // The duration is the stored end minus the stored start; for example,
                        // 10:00:00 to 10:02:30 gives 150 seconds.
                        TimeSpan duration = SQLMarshaller.MarshalLongToDateTime(Convert.ToInt64(reader.GetValue(3))) - start;

                        Database database = PhysicalHierarchyItem.GetByIdentity(identity) as Database;
                        if (database != null && database.Server == server)
                        {
                            SetMostRecentBackupDurationAndStartDate(database, backupType, duration, start);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the summary on demand, stores the new duration and start time, and notifies the
        /// item only when the duration changed; a change in start time alone raises nothing. A new
        /// entry starts at zero, so its first non-zero duration does raise the notification.
        /// </summary>
        private static void SetMostRecentBackupDurationAndStartDate(PhysicalHierarchyItem item, BackupTypes backupType, TimeSpan duration, DateTime start)
        {

            lock (m_physicalHierarchyItemData)
            {
                PhysicalHierarchyItemData physicalHierarchyItemData;
                if (!m_physicalHierarchyItemData.TryGetValue(item.Identity, out physicalHierarchyItemData))
                {
                    physicalHierarchyItemData = new PhysicalHierarchyItemData();
                    m_physicalHierarchyItemData[item.Identity] = physicalHierarchyItemData;
                }

                TimeSpan oldTimeSpan = physicalHierarchyItemData.GetLastBackupDuration(backupType);

                physicalHierarchyItemData.SetLastBackupDuration(backupType, duration);
                physicalHierarchyItemData.SetLastBackupStartTime(backupType, start);

                // The callback runs while the summary lock is held, so it must not wait on another
                // thread that needs GetMostRecentBackupDuration, GetHasOwnActivityHistory or any
                // other method taking this lock.
                if (oldTimeSpan != duration)
                {
                    if (item is IDataManagerUpdateCallback)
                    {
                        (item as IDataManagerUpdateCallback).OnMostRecentBackupDurationChanged(backupType, oldTimeSpan,
                                                                                               duration);
                    }
                }
            }
        }

        /// <summary>
        /// Returns TimeSpan.Zero for items with no summary and for backup types with none recorded.
        /// </summary>
        internal static TimeSpan GetMostRecentBackupDuration(PhysicalHierarchyItem item, BackupTypes backupType)
        {
            lock (m_physicalHierarchyItemData)
            {
                PhysicalHierarchyItemData physicalHierarchyItemData;
                if (!m_physicalHierarchyItemData.TryGetValue(item.Identity, out physicalHierarchyItemData))
                {
                    return TimeSpan.Zero;
                }
                TimeSpan result = physicalHierarchyItemData.GetLastBackupDuration(backupType);
                return result;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue for items or types with no recorded backup.
        /// </summary>
        internal static DateTime GetMostRecentBackupDate(PhysicalHierarchyItem item, BackupTypes backupType)
        {
            lock (m_physicalHierarchyItemData)
            {
                PhysicalHierarchyItemData physicalHierarchyItemData;
                if (!m_physicalHierarchyItemData.TryGetValue(item.Identity, out physicalHierarchyItemData))
                {
                    return DateTime.MinValue;
                }
                DateTime result = physicalHierarchyItemData.GetLastBackupStartTime(backupType);
                return result;
            }
        }


        /// <summary>
        /// Runs the same count query a caller's count request would run. For a server the filter is
        /// server_identity, so the server's flag is true when any of its rows are cached.
        /// </summary>
        private static void RefreshActivityHistoryCount(LockedSqliteConnection localDataConnection, PhysicalHierarchyItem item)
        {
            using (SQLiteCommandWrapper command = GetActivityHistorySelectCommand(new GenericDataRequest(item, DataRequest.Type.ActivityHistoryCount, new object[] { }, null,null), localDataConnection))
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // The count is read as a 32-bit integer from column 0, the aliased Count.
                        int count = reader.GetInt32(0);
                        SetHasOwnActivityHistory(item, count > 0);
                    }
                    else
                    {
                        SetHasOwnActivityHistory(item, false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the summary on demand, so an item that was never registered still gets an
        /// activity flag once counts are refreshed.
        /// </summary>
        private static void SetHasOwnActivityHistory(PhysicalHierarchyItem item, bool value)
        {
            lock (m_physicalHierarchyItemData)
            {
                PhysicalHierarchyItemData physicalHierarchyItemData;
                if (!m_physicalHierarchyItemData.TryGetValue(item.Identity, out physicalHierarchyItemData))
                {
                    physicalHierarchyItemData = new PhysicalHierarchyItemData();
                    m_physicalHierarchyItemData[item.Identity] = physicalHierarchyItemData;
                }
                physicalHierarchyItemData.HasOwnActivityHistory = value;
            }
        }

        /// <summary>
        /// Server identity mapped to whether the sync check has run. A missing entry or false makes
        /// the next update run PerformLocalDataSourceSyncCheck; RecheckServerSync sets it back to
        /// false.
        /// </summary>
        private static readonly Dictionary<int, bool> s_SyncChecked = new Dictionary<int, bool>();
        /// <summary>
        /// Update counter per requested item, used to run the msdb import on the first update and
        /// then on every tenth one after that.
        /// </summary>
        private static readonly Dictionary<BaseHierarchyItem, int> s_Counts = new Dictionary<BaseHierarchyItem, int>();

        /// <summary>
        /// Pool sizes and priorities. Reads and updates use separate pools, so long remote imports
        /// do not hold up queries against data that is already cached.
        /// </summary>
        static readonly int DATA_REQUEST_THREADS = 3;
        static readonly ThreadPriority DATA_REQUEST_PRIORITY = ThreadPriority.BelowNormal;
        static readonly bool DATA_REQUEST_IS_BACKGROUND = true;
        static readonly int UPDATE_REQUEST_THREADS = 4;
        static readonly ThreadPriority UPDATE_REQUEST_PRIORITY = ThreadPriority.BelowNormal;
        static readonly bool UPDATE_REQUEST_IS_BACKGROUND = true;

        /// <summary>
        /// Three below-normal worker threads for data requests, with their threads flagged as
        /// background.
        /// </summary>
        private static readonly ConfigurableThreadPool m_pendingDataRequestQueue =
            new ConfigurableThreadPool(DATA_REQUEST_THREADS, DATA_REQUEST_PRIORITY, DATA_REQUEST_IS_BACKGROUND, "Data Request Manager", "Data Request Worker");

        /// <summary>
        /// Four below-normal worker threads for update requests. The lock(server) test-and-set in
        /// ProcessUpdateRequest still allows only one update per server at a time.
        /// </summary>
        private static readonly ConfigurableThreadPool m_pendingUpdateRequestQueue =
            new ConfigurableThreadPool(UPDATE_REQUEST_THREADS, UPDATE_REQUEST_PRIORITY, UPDATE_REQUEST_IS_BACKGROUND,"Update Request Manager", "Update Request Worker");

        /// <summary>
        /// Update requests queued but not yet started, per server. ProcessUpdateRequest skips a
        /// pool item whose request is no longer listed, which is how a merge cancels a queued
        /// request.
        /// </summary>
        private static readonly MultiDictionary<Server, UpdateRequest> s_PendingUpdateRequests =
                                    new MultiDictionary<Server, UpdateRequest>();

        /// <summary>
        /// Merges a new update into what is already pending for its server, or adds it and queues
        /// it on the pool. When the new request is full, every pending partial request is removed
        /// and its callbacks move to the new one. The removed ones still come off the pool later
        /// but stop at once.
        /// </summary>
        private static void QueueUpdateRequest(UpdateRequest request, bool doAsap)
        {
            if (request.IsPartial)
            {
                DataManagerMessage("DataManager: Queueing UpdateReq {0} on {1} from {2} to {3}", request.GetHashCode(),
                                   request.HierarchyItem, request.RequestStart, request.RequestEnd);
            }
            else
            {
                DataManagerMessage("DataManager: Queueing UpdateReq {0} on {1} ", request.GetHashCode(),
                                   request.HierarchyItem);
            }

            lock (s_PendingUpdateRequests)
            {
                Server s = ItemAsServer(request.HierarchyItem);
                // Server groups resolve to a null key here, since updates are handled per single
                // server.
                IList<UpdateRequest> requests = s_PendingUpdateRequests.Get(s);

                // If there is no other requests for this server, then all we need to do is add this request.
                // If there are other requests for this server queued, then we can merge this request with it if:
                // *) The existing request is not partial - the callbacks of this one are added to the existing.
                // *) This request is not partial and the existing one is - the existing one is removed and its callbacks added to this.
                // *) Both are partial - the existing request is widened to cover both time ranges and the callbacks merged.

                List<UpdateRequest> toRemove = new List<UpdateRequest>();
                // The loop returns on the first pending full request, or on the first
                // partial-into-partial merge, so at most one existing request absorbs the new one.
                foreach (UpdateRequest existingRequest in requests)
                {
                    if (!existingRequest.IsPartial)
                    {
                        DataManagerMessage("DataManager: Mergeing new UpdateReq {0} into {1} on {2}", request.GetHashCode(), existingRequest.GetHashCode(), s);

                        existingRequest.AddCallbacks(request);
                        request.ClearCallbacks();
                        return;
                    }
                    if (!request.IsPartial)
                    {
                        DataManagerMessage("DataManager: Mergeing existing UpdateReq {0} into {1} on {2}", existingRequest.GetHashCode(), request.GetHashCode(), s);
                        request.AddCallbacks(existingRequest);
                        toRemove.Add(existingRequest);
                        continue;
                    }
                    // Widens the pending range to the union of both. For example, pending
                    // 10:00–11:00 and new 09:30–10:15 give 09:30–11:00, and the new request is
                    // never queued.
                    existingRequest.RequestStart = new DateTime(Math.Min(request.RequestStart.Ticks, existingRequest.RequestStart.Ticks));
                    existingRequest.RequestEnd = new DateTime(Math.Max(request.RequestEnd.Ticks, existingRequest.RequestEnd.Ticks));
                    DataManagerMessage("DataManager: Merging UpdateReq {0} on {1} to request {2} so it's now from {3} to {4}",
                                       request.GetHashCode(), s, existingRequest.GetHashCode(),
                                       existingRequest.RequestStart, existingRequest.RequestEnd);
                    existingRequest.AddCallbacks(request);
                    // Don't actually queue it, the existing request now carries this request's callbacks
                    return;
                }
                foreach (UpdateRequest ur in toRemove)
                {
                    s_PendingUpdateRequests.Remove(s, ur);
                }
                s_PendingUpdateRequests.Add(s, request);
            }
            // The pool item is queued after the lock is released. doAsap maps to High queue
            // priority and everything else to Normal.
            m_pendingUpdateRequestQueue.BeginInvoke(new WaitCallback(ProcessUpdateRequest), new object[] {request},
                                                    doAsap ? ConfigurableThreadPool.QueuePriority.High : ConfigurableThreadPool.QueuePriority.Normal);
        }

        /// <summary>
        /// Requests with a single server may wait for a connection first. Server groups go straight
        /// to the pool, where ProcessDataRequest returns early for them.
        /// </summary>
        internal static void QueueDataRequest(DataRequest request)
        {
            Server server = ItemAsServer(request.HierarchyItem);

            if (server != null && QueueIfConnectingOrQueueAndConnectIfNot(server, request))
            {
                DataManagerMessage("DataManager: Queued data request pending connection " + request.GetHashCode());

                return;
            }
            DataManagerMessage("DataManager: Queueing data request {0} on {1}", request.GetHashCode(), server);

            // Data requests are always queued at normal priority; only update requests use the
            // high priority level.
            m_pendingDataRequestQueue.BeginInvoke(new WaitCallback(ProcessDataRequest), new object[] {request}, ConfigurableThreadPool.QueuePriority.Normal);

        }


        /// <summary>
        /// Returns null for server groups and any other item that is neither a server nor a
        /// database.
        /// </summary>
        private static Server ItemAsServer(BaseHierarchyItem item)
        {
            if (item is Server)
            {
                return (item as Server);
            }
            if (item is Database)
            {
                return (item as Database).Server;
            }
            return null;
        }

        /// <summary>
        /// Returns Guid.Empty and queues nothing when the item has no single server or the server
        /// is not registered, so callers can test the result before waiting for a reply.
        /// </summary>
        static Guid AddDataRequest(BaseHierarchyItem item, DataRequest.Type requestType, Object[] requestParams, ProcessDataDelegate callback, object tag)
        {
            Server server = ItemAsServer(item);
            if (server == null || !IsServerRegistered(server) )
                return Guid.Empty;

            GenericDataRequest dataRequest = new GenericDataRequest(item, requestType, requestParams, callback, tag);
            QueueDataRequest(dataRequest);
            return dataRequest.SessionID;
        }

        /// <summary>
        /// Same checks as AddDataRequest, with logging. The date range is carried by a separate
        /// request type so that ProcessDataRequest can decide whether an update must come first.
        /// </summary>
        static Guid AddActivityHistoryByDatesDataRequest(BaseHierarchyItem item, DateTime starttime, DateTime endTime, ProcessDataDelegate callback, object tag)
        {
            Server server = ItemAsServer(item);
            if (server == null || !IsServerRegistered(server))
            {
                s_Log.DebugFormat("Can't queue request - {0} of type {1} is not registered", server == null ? "null" : server.Name, item.GetType().FullName);
                return Guid.Empty;
            }
            ActivityHistoryByDatesDataRequest dataRequest = new ActivityHistoryByDatesDataRequest(item, starttime, endTime, callback, tag);
            s_Log.Debug(String.Format("Queueing data request for {0} - {1}", starttime, endTime));
            QueueDataRequest(dataRequest);
            return dataRequest.SessionID;
        }

        /// <summary>
        /// Returns false for an unregistered server; otherwise it asks the server's range set
        /// whether it covers the whole requested start..end range.
        /// </summary>
        static bool CanFillDataRequest(Server servers, DateTime startDate, DateTime endDate)
        {
            DateRangeSet dataRange;
            lock (m_serverData)
            {
                if (m_serverData.TryGetValue(servers, out dataRange) == false)
                {
                    return false; //New request for an unspecified server
                }
            }

            DateRange requestRange = new DateRange(startDate, endDate);
            return dataRange.Covers(requestRange);
        }

        /// <summary>
        /// Formats and writes at verbose level. Callers that pass text already built and no
        /// arguments still go through String.Format.
        /// </summary>
        static void DataManagerMessage(string message, params object[] args)
        {
            Logging.LogVerbose(String.Format(message, args));
        }

        /// <summary>
        /// Items waiting on the data request pool, reported by the pool itself.
        /// </summary>
        internal static int DataRequestQueueCount
        {
            get { return m_pendingDataRequestQueue.PendingItemCount; }
        }

        internal static int DataUpdateQueueCount
        {
            get
            {
                return m_pendingUpdateRequestQueue.PendingItemCount;
            }
        }

        /// <summary>
        /// Makes the next update for this server run the full sync check again; a null server
        /// throws ArgumentNullException.
        /// </summary>
        public static void RecheckServerSync(Server server)
        {
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }
            lock (s_SyncChecked)
            {
                s_SyncChecked[server.Identity] = false;
            }
        }

        /// <summary>
        /// Runs one update on an update-pool thread. In order, it drops requests that were merged
        /// away, skips servers that are unavailable, sets the server's updating flag, checks sync
        /// once per server, imports each table, refreshes counts, clears the flag, reports the
        /// changed range, and then runs the callbacks.
        /// </summary>
        private static void ProcessUpdateRequest(object state)
        {
            UpdateRequest request = state as UpdateRequest;
            if (request == null)
            {
                return;
            }

            Server server = request.HierarchyItem as Server;
            if (server == null)
            {
                return;
            }

            DataManagerMessage("DataManager: EXEC UpdateReq {0} on {1}", request.GetHashCode(), server);
            // Removing the request under the same lock used by QueueUpdateRequest means no later
            // merge can attach callbacks to a request that has already started.
            lock (s_PendingUpdateRequests)
            {   // If the request is no longer in our list of pending requests to be executed, then it has been
                // merged with another one, and we should quit now
                if (!s_PendingUpdateRequests.Get(server).Contains(request))
                {
                    DataManagerMessage("DataManager: Aborting cancelled update request {0}", request.GetHashCode());
                    return;
                }
                s_PendingUpdateRequests.Remove(server, request);
            }

            if (!m_databaseAvailible)
            {
                return;
            }
            if (!IsServerRegistered(server))
            {
                DataManagerMessage("DataManager: Discarding UpdateReq {0} for {1} which is unregistered.", request, server);
                return;
            }

            if (server.ConnectionState.State != ConnectionStates.Successful)
                return;

            // if this request goes out of scope (and thus is finalised), callbacks are executed from the finaliser thread
            bool callBackOnComplete = true;

            try
            {
                bool requeue = false;


                // Need to check to make sure we're not stomping on another asynch 
                lock (server)
                {
                    DataManagerMessage("{0} is updating is {1}",server, server.IsUpdating);

                    // Test and set of IsUpdating happen under lock(server), so only one update per
                    // server writes at a time. When a full update is running the new request
                    // returns, and its callbacks still run in the outer finally. When a partial
                    // update is running the request is queued again instead.
                    if (server.IsUpdating != Server.UpdatingType.None)
                    {
                        if (server.IsUpdating == Server.UpdatingType.Partial)
                        {
                            requeue = true;
                        }
                        else
                        {
                            return;
                        }

                    }
                    else
                        server.IsUpdating = request.IsPartial ? Server.UpdatingType.Partial : Server.UpdatingType.Full;

                }

                // A queued-again request keeps its callbacks for the later run, so
                // callBackOnComplete is cleared first. A full request goes back at high priority
                // and a partial one at normal.
                if (requeue)
                {
                    // If we're just updating then just return
                    // Or if this update request is partial its asap.
                    DataManagerMessage("{0} requeueing" ,server, server.IsUpdating);
                    callBackOnComplete = false;
                    QueueUpdateRequest(request, !request.IsPartial);
                    return;
                }


                try
                {
                    DataManagerMessage("{0} continuing updating", server, server.IsUpdating);

                    // Check that the local data matches the source data. We may need to recreate the local datastore.
                    lock (server.SyncRoot) //Prevent backups or restores from re-importing/fetching this bit of data while the local datastore is checked and if it's out of date while the local datastore is wiped
                    {
                        if (!LocalDatasourceSyncCheckPerformed(server))
                        {
                            DataManagerMessage("{0} checking sync", server, server.IsUpdating);
                            PerformLocalDataSourceSyncCheck(server);
                        }
                    }


                    // Decides whether this update also imports from msdb. The first update for an
                    // item creates a counter of 1 and imports; updates 2 to 10 raise the counter
                    // to 10; the eleventh sees 10, imports, and resets it to 1. Imports therefore
                    // happen on updates 1, 11, 21 and so on.
                    bool shouldFireBulkUpdateEvent = false;

                    lock (s_Counts)
                    {
                        int count;
                        if (s_Counts.TryGetValue(request.HierarchyItem, out count))
                        {
                            if (count % 10 == 0)
                            {
                                shouldFireBulkUpdateEvent = true;
                                s_Counts[request.HierarchyItem] = 1;
                            }
                            else
                            {
                                s_Counts[request.HierarchyItem]++;
                            }
                        }
                        else
                        {
                            shouldFireBulkUpdateEvent = true;
                            s_Counts.Add(request.HierarchyItem, 1);
                        }
                    }
                    

                    // Update in progress items
                    server.UpdateInProgressItems();

                    // Fetch new entries in the database
                    DateTime beginUpdate = DateTime.Now;
                    Logging.LogVerbose(String.Format("DM: About to update {0} ", server.Name));
                    bool shouldRefreshBackupCummulativeStats = true;

                    // One remote connection serves every table import in this update. Partial
                    // updates touch only the two history tables; full updates also import files,
                    // logs and the copy list.
                    using (SqlConnection connection = server.GetConnection())
                    {
                        if (!request.IsPartial)
                        {
                            UpdateLocalTable(connection, request, LocalTables.BackupFiles, shouldFireBulkUpdateEvent);
                            UpdateLocalTable(connection, request, LocalTables.BackupLog, shouldFireBulkUpdateEvent);
                        }
                        shouldRefreshBackupCummulativeStats |= UpdateLocalTable(connection, request, LocalTables.BackupHistory,
                                                                                shouldFireBulkUpdateEvent);
                        if (!request.IsPartial)
                        {
                            UpdateLocalTable(connection, request, LocalTables.RestoreFiles, shouldFireBulkUpdateEvent);
                            UpdateLocalTable(connection, request, LocalTables.RestoreLog, shouldFireBulkUpdateEvent);
                        }
                        shouldRefreshBackupCummulativeStats |= UpdateLocalTable(connection, request, LocalTables.RestoreHistory,
                                                                                shouldFireBulkUpdateEvent);

                        if (!request.IsPartial)
                        {
                            DateTime beginCopyListUpdate = DateTime.Now;

                            shouldRefreshBackupCummulativeStats |= UpdateCopyListTable(connection, request);
                                

                            TimeSpan copyListTime = DateTime.Now - beginCopyListUpdate;
                            Logging.LogVerbose(String.Format("DM: Updated copylist {0} in {1} secs ", server.Name, copyListTime.TotalSeconds));
                        }

                    }
                    
                    DateTime beginCountRefresh = DateTime.Now;

                    if (shouldRefreshBackupCummulativeStats)
                    {
                        RefreshActivityHistoryCounts(server);
                    }

                    DateTime endUpdate = DateTime.Now;
                    TimeSpan time = endUpdate - beginUpdate;
                    TimeSpan timeForData = endUpdate - beginCountRefresh;

                    Logging.LogVerbose(String.Format("DM: Updated {0} in {1} secs (counts took {2} secs)", server.Name, time.TotalSeconds, timeForData.TotalSeconds ));

                    if (shouldRefreshBackupCummulativeStats)
                    {
                        // Partial updates report their requested end time; full updates report
                        // DateTime.MaxValue.
                        server.FireUpdated(request.IsPartial ? request.RequestEnd : DateTime.MaxValue);
                    }

                }
                catch (SqlException ex)
                {
                    // Each exception is handed to the server rather than rethrown, so the pool
                    // thread survives and the finally below still clears the updating flag.
                    server.HandleException(ex);
                }
                catch (SQLBackupEngineException ex)
                {
                    server.HandleException(ex);
                }
                catch (Exception ex)
                {
                    s_Log.Error("Unhandled exception", ex);
                    server.HandleException(ex);
                }
                finally
                {
                    // The flag is cleared under the same lock that set it, so the next request for
                    // this server can start; requests parked by QueueIfUpdating are released
                    // through the server's ServerStopedUpdating event.
                    lock (server)
                    {
                        server.IsUpdating = Server.UpdatingType.None;
                        DataManagerMessage("{0} is updating is {1}", server, server.IsUpdating);
                    }
                }



                // The insert hooks widen the request's StartTime and EndTime to cover every
                // inserted row, so a change from the default means rows arrived. For rows from
                // 10:15:20 to 10:40:00, listeners are told about 10:15:19 to 10:40:01.
                if (request.StartTime != UpdateRequest.DefaultStartTime)
                {
                    DateTime actualRequestStart = request.StartTime;
                    // Widen the range by one second either side to allow for the server's datetime precision.
                    actualRequestStart = actualRequestStart.AddSeconds(-1);
                    DateTime endTime = DateTime.MaxValue;
                    if (request.EndTime != UpdateRequest.DefaultEndTime)
                    {
                        endTime = request.EndTime.AddSeconds(1);
                    }
                    if (request.HierarchyItem is PhysicalHierarchyItem)
                    {
                        OnDataSourceChanged(request.HierarchyItem as PhysicalHierarchyItem,
                                            actualRequestStart, endTime);
                    }

                }



            }
            finally
            {
                // This request has request complete. The callbacks of it are now invalid but are probably in the data structure of another one so
                // just clear out the list for safety
                if (callBackOnComplete ) 
                    request.DoCallbacks();
            }

        }

        /// <summary>
        /// Reads the copy list watermark, stored as ticks under type 'C' in maxids. With no row,
        /// ExecuteScalar gives null, Convert.ToInt64 turns that into 0, and new DateTime(0) is
        /// DateTime.MinValue, the same value returned for a DBNull.
        /// </summary>
        private static DateTime GetLatestCopyListTime(UpdateRequest request)
        {
            LocalDataCache.Cache.GetLock(request).AcquireReaderLock(); 
            DateTime latest = DateTime.MinValue;
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                {
                    localDataConnection.Open();
                    using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("SELECT id FROM maxids WHERE type='C'", localDataConnection))
                    {
                        object local = command.ExecuteScalar();
                        if (local != DBNull.Value)
                        {
                            latest = new DateTime(Convert.ToInt64(local));
                        }
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetLock(request).ReleaseReaderLock();
            }
            return latest;
        }

        /// <summary>
        /// Imports copy list rows changed since the watermark, inside one local transaction. It
        /// returns true when at least one row was read. Servers without the required installation
        /// flag or a service application major version of at least 6 are skipped and return false.
        /// </summary>
        static bool UpdateCopyListTable(SqlConnection connection, UpdateRequest request)
        {
            Server serverItem = request.HierarchyItem as Server;

            if (serverItem == null)
                return false;

            if (!serverItem.BackupInstallationInformation.IsSQLBackup5Installed || serverItem.BackupInstallationInformation.ServiceApplicationVersion == null || serverItem.BackupInstallationInformation.ServiceApplicationVersion.Major < 6)
                return  false;

            DateTime latest = GetLatestCopyListTime(request);

            // An empty cache during a full update starts from the server's msdb import date, so
            // the first import spans the same period as history.
            if (latest == DateTime.MinValue && ! request.IsPartial )           
            {
                latest = serverItem.ConnectionInformation.ImportMsdbFromDate;
            }


            DateTime firstInprogressEntry = DateTime.MinValue;
            bool performedUpdate = false;

            // The remote reader is opened before the local writer lock is taken, so the wait for
            // the server's first rows does not block cache readers; rows are then streamed and
            // inserted while the lock is held.
            using (SqlCommand remoteCommand = GetCopyListData(connection, latest))
            {
                try
                {
                    using (SqlDataReader reader = remoteCommand.ExecuteReader())
                    {

                        LocalDataCache.Cache.GetLock(request).AcquireWriterLock();
                        try
                        {
                            using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                            {   
                                localDataConnection.Open();
                                using (IDbTransaction transaction = localDataConnection.BeginTransaction())
                                {
                                    using (SQLiteCommandWrapper localDataCommand = GetCopyListInsertCommand(localDataConnection))
                                    {
                                        while (reader.Read())
                                        {
                                            bool isInprogress;
                                            // The returned time is column 9, the value bound to
                                            // @lastupdated. It advances the watermark and tracks
                                            // the earliest in-progress row.
                                            DateTime created = SetCopyListInsertCommandParamaters(localDataCommand,
                                                                                                  reader,
                                                                                                  out isInprogress);

                                            localDataCommand.ExecuteNonQuery();

                                            if (created > latest)
                                            {
                                                latest = created;
                                            }

                                            // Rows with status A or P are still in progress. The
                                            // earliest of them is remembered so that the next
                                            // import starts there and reads them again until they
                                            // settle.
                                            if (isInprogress)
                                            {
                                                if (firstInprogressEntry == DateTime.MinValue)
                                                {
                                                    firstInprogressEntry = created;
                                                }
                                                else if (created < firstInprogressEntry)
                                                {
                                                    firstInprogressEntry = created;
                                                }
                                            }
                                            performedUpdate = true;
                                        }
                                    }

                                    // We need the earliest copy list table entry to determine if we need to delete the local history and re-import. Only needed during an individiual query however.
                                    if (performedUpdate)
                                    {
                                        // The stored watermark is the earliest in-progress time if
                                        // there is one, otherwise the newest time read. For rows
                                        // at 10:00 (done), 10:05 (P) and 10:10 (A), 10:05 is
                                        // stored and both open rows are fetched again next time.
                                        using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("INSERT OR REPLACE INTO maxids (type,id) VALUES (@type,@val)", 
                                                                                                            localDataConnection))
                                        {
                                            command.Parameters.AddWithValue("type", "C");
                                            command.Parameters.AddWithValue("val",
                                                                            (firstInprogressEntry == DateTime.MinValue)
                                                                                ? latest.Ticks
                                                                                : firstInprogressEntry.Ticks);
                                            command.ExecuteNonQuery();
                                        }
                                    }
                                    transaction.Commit();
                                }
                            }
                        }
                        finally
                        {
                            LocalDataCache.Cache.GetLock(request).ReleaseWriterLock();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The remote query text is logged and the exception rethrown, so
                    // ProcessUpdateRequest's handlers pass it to the server.
                    s_Log.Error("Failed to execute command " + remoteCommand.CommandText, ex);
                    throw;
                }
            }
            return performedUpdate;
        }

        /// <summary>
        /// Binds reader columns 0 to 9 in order to the ten insert parameters. A null column 8 is
        /// stored as the marshalled DateTime.MinValue, and columns 7 and 9 must not be null.
        /// </summary>
        private static DateTime SetCopyListInsertCommandParamaters(SQLiteCommandWrapper command, SqlDataReader reader,
                                                                   out bool isInprogress)
        {

            command.Parameters[0].Value = reader.GetInt32(0);
            command.Parameters[1].Value = reader.GetInt32(1);
            command.Parameters[2].Value = reader.GetString(2);
            command.Parameters[3].Value = reader.GetString(3);

            string status = reader.GetString(4);
            command.Parameters[4].Value = status;

            command.Parameters[5].Value = reader.GetInt32(5);
            command.Parameters[6].Value = reader.GetInt32(6);

            command.Parameters[7].Value = SQLMarshaller.MarshalDateTimeToLong(reader.GetDateTime(7));
            if (reader.IsDBNull(8))
            {
                command.Parameters[8].Value = SQLMarshaller.MarshalDateTimeToLong(DateTime.MinValue);
            }
            else
            {
                command.Parameters[8].Value = SQLMarshaller.MarshalDateTimeToLong(reader.GetDateTime(8));
            }
            command.Parameters[9].Value = SQLMarshaller.MarshalDateTimeToLong(reader.GetDateTime(9));

            // The same status values A and P that the copy list count and rows queries list are
            // treated as in progress here.
            isInprogress = (status == "A" || status == "P");

            return reader.GetDateTime(9);
        }

        /// <summary>
        /// Parameters are bound by position, not by name, so they must be added in the order the
        /// shared insert text uses: id, backupid, name, copyto, status, count, retrycount, created,
        /// lastattempt, lastupdated.
        /// </summary>
        private static SQLiteCommandWrapper GetCopyListInsertCommand(LockedSqliteConnection connection)
        {
            SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand(SqlQueries.SQLITE_InsertCopyList, connection);
  
            // @id,@backupid,@name,@copyto,@status,@count,@retrycount,@created,@lastattempt,@lastupdated);";
            command.Parameters.Add("@id", DbType.UInt64);
            command.Parameters.Add("@backupid", DbType.UInt64);
            command.Parameters.Add("@name", DbType.String);
            command.Parameters.Add("@copyto", DbType.String);
            command.Parameters.Add("@status", DbType.String);
            command.Parameters.Add("@count", DbType.UInt32);
            command.Parameters.Add("@retrycount", DbType.UInt32);
            command.Parameters.Add("@created", DbType.UInt64);
            command.Parameters.Add("@lastattempt", DbType.UInt64);
            command.Parameters.Add("@lastupdated", DbType.UInt64);

            return command;
        }


        private static SqlCommand GetCopyListData( SqlConnection connection, DateTime latest)
        {
            // SqlDateTime.MinValue is 1 January 1753, the earliest value SQL Server's datetime can
            // hold, so an empty watermark asks for the whole remote copy list.
            if (latest == DateTime.MinValue)
            {
                // This date time represents the earliest possible SqlDatetime - so that if the copylist is empty the
                // whole copylist is imported.
                SqlDateTime min = SqlDateTime.MinValue;
                latest = min.Value;
            }

            SqlCommand commandFromRemote = new SqlCommand(string.Format(SqlQueries.SQB_SelectFromCopyList,
                                                SQLMarshaller.DateToSqlString(latest)),
                                                connection);

            return commandFromRemote;
        }

        /// <summary>
        /// Throws on null; returns false when the server has no entry yet, so a server's first
        /// update always runs the check.
        /// </summary>
        private static bool LocalDatasourceSyncCheckPerformed(Server server)
        {
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }

            lock (s_SyncChecked)
            {
                if (!s_SyncChecked.ContainsKey(server.Identity))
                {
                    return false;
                }
                return s_SyncChecked[server.Identity];
            }
        }

        /// <summary>
        /// Local and remote watermarks are compared in order to choose between wiping the store and
        /// trimming old rows. A remote read failure ends the check without changing the store, so
        /// the check runs again on a later update.
        /// </summary>
        private static void PerformLocalDataSourceSyncCheck(Server server)
        {
            // Gathers local watermarks under the reader lock and then the remote ones on a
            // separate remote connection. No local lock is held while waiting on the server.
            long localMaxBackupID = 0;
            long localMaxRestoreID = 0;
            long remoteMaxBackupID = 0;
            long remoteMaxRestoreID = 0;
            long remoteMinBackupID = 0;
            long remoteMinRestoreID = 0;
            long maxBackupIDFromMaxIDs = 0;
            long maxRestoreIDFromMaxIDs = 0;

            DateTime latestLocalCopyListEntry = DateTime.MinValue;
            DateTime earliestLocalCopyListEntry = DateTime.MinValue;
            DateTime latestRemoteCopyListEntry = DateTime.MinValue;
            DateTime earliestRemoteCopyListEntry = DateTime.MinValue;

            LocalDataCache.Cache.GetServerLock(server).AcquireReaderLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    localDataConnection.Open();

                    localMaxBackupID = MaxLocalBackupId(localDataConnection);
                    localMaxRestoreID = MaxLocalRestoreId(localDataConnection);

                    MaxBackupAndRestoreIdFromMaxids(localDataConnection, ref maxBackupIDFromMaxIDs, ref maxRestoreIDFromMaxIDs);

                    EarliestAndLatestLocalCopyListEntry(localDataConnection, ref latestLocalCopyListEntry,
                                                        ref earliestLocalCopyListEntry);
                }
            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseReaderLock();
            }

            using (SqlConnection remoteConnection = server.GetConnection())
            {
                try
                {
                    MaxMinRemoteBackupId(remoteConnection, ref remoteMaxBackupID, ref remoteMinBackupID);

                    MaxMinRemoteRestoreId(remoteConnection, ref remoteMaxRestoreID, ref remoteMinRestoreID);

                    EarliestLatestRemoteCopyListEntry(remoteConnection, ref latestRemoteCopyListEntry,
                                                      ref earliestRemoteCopyListEntry);
                }
                catch (SqlException)
                {
                    // Only a SqlException ends the check quietly. Other exceptions rethrown by the
                    // remote helpers escape to ProcessUpdateRequest, where the server handles
                    // them.
                    return;
                }
            }
            
            // If there is a mismatch between the latest and the earliest actual records, clear the local data store out of date tables
            // We can then forget that we've done the sync check as well: all the data will be fetched as for an initial population.
            // (Note initial populations check backup type dates, update populations don't: so we don't "lose" backup/restore history).
            //
            // Using max backup and restore ids from maxids is reliable, in that if there were no new ids it must contain the maximum ids of
            // the backup and restore history tables. But if there *were* new ids it may not be the latest.
            if (localMaxRestoreID > remoteMaxRestoreID
                || localMaxBackupID > remoteMaxBackupID
                || maxBackupIDFromMaxIDs != localMaxBackupID
                || maxRestoreIDFromMaxIDs != localMaxRestoreID
                || latestLocalCopyListEntry > latestRemoteCopyListEntry)
            {
                // The store is wiped when local ids run past remote ones, when maxids disagrees
                // with the rows actually cached, or when the local copy list is newer than the
                // remote one. For example, a local backup id of 120 against a remote maximum of
                // 100 wipes it, as does maxids B=95 against a cached maximum of 100.
                Logging.LogVerbose(
                    "Clearing store MLRI {0} MRRI {1} MLBI {2} MRBI {3} MBIFM {4}, MRIFM {5} LLCL {6} LRCL {7}",
                    localMaxRestoreID, remoteMaxRestoreID, localMaxBackupID, remoteMaxBackupID,
                    maxBackupIDFromMaxIDs, maxRestoreIDFromMaxIDs, latestLocalCopyListEntry.Ticks,
                    latestRemoteCopyListEntry.Ticks);

                // After the wipe the next imports start from zero watermarks and repopulate the
                // cache from the msdb import date.
                DeleteLocalDataFromOutOfDateTables(server);
            }
            else
            {
                // NB for restore history anything NOT in the remote set is not guaranteed to be start-only,
                // so it is possible that the local history has got out of step even if the book-end values match!
                //
                // However, for backup history it IS true. So we can just delete all backup entries before
                // the minimum remote ID, i.e. the first or oldest entry remotely.
                //
                // Note that we also have to preserve entry_id=0 entries as we don't poll for those always.
                // That requires that we pass the second clause to protect against negative indexes on the server.
                if (remoteMinBackupID > 0)
                    DeleteOldLocalBackupHistory(server, remoteMinBackupID);

                // Restore rows below the oldest remote restore id are trimmed as well. A minimum
                // of 0, which is what an empty remote table reads as, trims nothing.
                if (remoteMinRestoreID > 0)
                    DeleteOldLocalRestoreHistory(server, remoteMinRestoreID);

                // If the earliest remote copy list entry is newer than the earliest local entry then the older local
                // entries have to be deleted.
                if (earliestRemoteCopyListEntry > earliestLocalCopyListEntry)
                {
                    // Both times stay at DateTime.MinValue for empty tables, so an empty remote
                    // copy list never causes a delete.
                    DeleteOldLocalCopyListData(server, earliestRemoteCopyListEntry);
                }
            }


            
            // The flag is set on both branches, so the wipe path also counts as checked.
            lock (s_SyncChecked)
            {
                // Once the flag is set, no further check runs until RecheckServerSync.
                s_SyncChecked[server.Identity] = true;
            }
        }

        private static void EarliestLatestRemoteCopyListEntry(SqlConnection conn, ref DateTime latestRemoteCopyListEntry, ref DateTime earliestRemoteCopyListEntry)
        {
            // The SELECT is passed as a quoted string to master..sqbdata on the server. Null
            // results, meaning an empty table, leave DateTime.MinValue.
            using (SqlCommand command = new SqlCommand("master..sqbdata " +
                "'SELECT MAX(lastupdated), MIN(lastupdated) FROM backupfiles_copylist'", conn))
            {
                try
                {
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            latestRemoteCopyListEntry = dataReader.IsDBNull(0) ? DateTime.MinValue : dataReader.GetDateTime(0);
                            earliestRemoteCopyListEntry = dataReader.IsDBNull(1) ? DateTime.MinValue : dataReader.GetDateTime(1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    s_Log.Error("Failed to execute command " + command.CommandText, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads both bounds in one round trip, each read with a default of 0; the caller treats a
        /// minimum of 0 as nothing to trim.
        /// </summary>
        private static void MaxMinRemoteRestoreId(SqlConnection conn, ref long maxRemoteRestoreId, ref long minRemoteRestoreId)
        {
            using (SqlCommand command = new SqlCommand("master..sqbdata 'SELECT MAX(id), MIN(id) FROM restorehistory'", conn))
            {
                try
                {
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            maxRemoteRestoreId = dataReader.GetLongWithDefault(0, 0L);
                            minRemoteRestoreId = dataReader.GetLongWithDefault(1, 0L);
                        }
                    }
                }
                catch (Exception ex)
                {
                    s_Log.Error("Failed to execute command " + command.CommandText, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same pattern for backup history. Errors are logged with the command text and rethrown
        /// for the sync check to handle.
        /// </summary>
        private static void MaxMinRemoteBackupId(SqlConnection conn, ref long maxRemoteBackupId, ref long minRemoteBackupId)
        {
            using (SqlCommand command = new SqlCommand("master..sqbdata 'SELECT MAX(id), MIN(id) FROM backuphistory'", conn))
            {
                try
                {
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        if (dataReader.Read())
                        {
                            maxRemoteBackupId = dataReader.GetLongWithDefault(0, 0L);
                            minRemoteBackupId = dataReader.GetLongWithDefault(1, 0L);
                        }
                    }
                }
                catch (Exception ex)
                {
                    s_Log.Error("Failed to execute command " + command.CommandText, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The local copy list times are read back as tick counts, the same unit
        /// DeleteOldLocalCopyListData compares against. Only the maximum is tested for null, since
        /// MIN and MAX are null together exactly when the table is empty.
        /// </summary>
        private static void EarliestAndLatestLocalCopyListEntry(LockedSqliteConnection localDataConnection, ref DateTime latestLocalCopyListEntry, ref DateTime earliestLocalCopyListEntry)
        {

            using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("SELECT MAX(lastupdated), MIN(lastupdated) FROM copylist", localDataConnection))
            {
                using (IDataReader dataReader = command.ExecuteReader())
                {
                    dataReader.Read();
                    if (!dataReader.IsDBNull(0))
                    {
                        long val = dataReader.GetInt64(0);
                        latestLocalCopyListEntry = new DateTime(val);
                        earliestLocalCopyListEntry = new DateTime(dataReader.GetInt64(1));
                    }
                }
            }
        }

        /// <summary>
        /// Only the 'B' and 'R' watermarks matter here; rows of other types, such as 'C' and 'V',
        /// and rows with a null id are skipped. A missing row leaves the caller's value at 0.
        /// </summary>
        private static void MaxBackupAndRestoreIdFromMaxids(LockedSqliteConnection localDataConnection, ref long maxBackupIdFromMaxids, ref long maxRestoreIdFromMaxids)
        {
            using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("SELECT * FROM maxids", localDataConnection))
            {
                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        if (!dataReader.IsDBNull(1))
                        {
                            string type = dataReader.GetString(0);
                            long id = dataReader.GetInt64(1);
                            switch (type)
                            {
                                case "B":
                                    maxBackupIdFromMaxids = id;
                                    break;
                                case "R":
                                    maxRestoreIdFromMaxids = id;
                                    break;                                        
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The maximum includes msdb-imported rows, whose entry_id is 0, so a cache holding only
        /// those rows reports 0, the same as an empty one.
        /// </summary>
        private static long MaxLocalRestoreId(LockedSqliteConnection localDataConnection)
        {            
            using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("SELECT MAX(entry_id) FROM activityhistory WHERE item_type='R'", localDataConnection))
            {
                using (IDataReader dataReader = command.ExecuteReader())
                {
                    dataReader.Read();
                    if (dataReader.IsDBNull(0))
                    {
                        return 0;
                    }
                    return Convert.ToInt64(dataReader.GetInt32(0));
                }
            }
        }
        /// <summary>
        /// The backup counterpart; the sync check compares it with both the remote maximum and the
        /// 'B' watermark in maxids.
        /// </summary>
        private static long MaxLocalBackupId(LockedSqliteConnection localDataConnection)
        {
            using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("SELECT MAX(entry_id) FROM activityhistory WHERE item_type='B'",
                                                                localDataConnection))
            {
                using (IDataReader dataReader = command.ExecuteReader())
                {
                    dataReader.Read();
                    if (dataReader.IsDBNull(0))
                    {
                        return 0;
                    }
                    return Convert.ToInt64(dataReader.GetInt64(0));
                }
            }
        }

        /// <summary>
        /// Clears every history-related table under the writer lock. The Identities table is not
        /// touched, so server and database identities survive a wipe.
        /// </summary>
        private static void DeleteLocalDataFromOutOfDateTables(Server server)
        {
            LocalDataCache.Cache.GetServerLock(server).AcquireWriterLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    localDataConnection.Open();
                    // Each delete is its own statement with no enclosing transaction, so a failure
                    // partway through leaves the earlier tables already emptied.
                    using (SQLiteCommandWrapper command =
                        SQLiteUtilities.CreateCommand("DELETE FROM activityhistory", localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (SQLiteCommandWrapper command =
                        SQLiteUtilities.CreateCommand("DELETE FROM log", localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (SQLiteCommandWrapper command =
                        SQLiteUtilities.CreateCommand("DELETE FROM files", localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (SQLiteCommandWrapper command =
                        SQLiteUtilities.CreateCommand("DELETE FROM maxids", localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    using (SQLiteCommandWrapper command =
                        SQLiteUtilities.CreateCommand("DELETE FROM copylist", localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseWriterLock();
            }
        }

        private static void DeleteOldLocalCopyListData(Server server, DateTime earliestRemoteCopyListEntry)
        {
            LocalDataCache.Cache.GetServerLock(server).AcquireWriterLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    localDataConnection.Open();
                    // Deletes copy list rows last updated before the oldest remote entry,
                    // comparing raw tick values.
                    using (SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand(string.Format("DELETE FROM copylist WHERE lastupdated < {0}", earliestRemoteCopyListEntry.Ticks), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseWriterLock();
            }
        }

        private static void DeleteOldLocalRestoreHistory(Server server, long minRemoteRestoreId)
        {
            LocalDataCache.Cache.GetServerLock(server).AcquireWriterLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    // Example: an oldest remote restore id of 50 removes local restore rows 1 to
                    // 49 from all three tables, while keeping msdb rows with entry_id 0 and rows
                    // from 50 upward.
                    localDataConnection.Open();
                    // Don't allow zero or negative row deletes in case the SQB server command returns empty sets
                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM activityhistory WHERE item_type = 'R' AND entry_id < {0}  AND entry_id > 0",
                                    minRemoteRestoreId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM log WHERE item_type = 'R' AND entry_id < {0} AND entry_id > 0",
                                    minRemoteRestoreId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM files WHERE item_type = 'R' AND entry_id < {0} AND entry_id > 0",
                                    minRemoteRestoreId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                }    
            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseWriterLock();
            }
        }

        private static void DeleteOldLocalBackupHistory(Server server, long minRemoteBackupId)
        {
            LocalDataCache.Cache.GetServerLock(server).AcquireWriterLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(server))
                {
                    // The same trim for backups; the entry_id > 0 bound keeps msdb-imported
                    // backups, which are not fetched again on every update.
                    localDataConnection.Open();
                    // Don't allow negative row deletes in case the SQB server command returns empty sets
                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM activityhistory WHERE item_type = 'B' AND entry_id < {0} AND entry_id > 0",
                                    minRemoteBackupId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM log WHERE item_type = 'B' AND entry_id < {0} AND entry_id > 0",
                                    minRemoteBackupId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    using (
                        SQLiteCommandWrapper command =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "DELETE FROM files WHERE item_type = 'B' AND entry_id < {0} AND entry_id > 0",
                                    minRemoteBackupId), localDataConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                   
                }
            }
            finally
            {
                LocalDataCache.Cache.GetServerLock(server).ReleaseWriterLock();
            }
        }


        //return true if the local cache has any new entries in it
        private static bool UpdateLocalTable(SqlConnection connection, UpdateRequest request, LocalTables table, bool updateFromMsdb)
        {
            // Returns true when either source read at least one row. Rows read count even when
            // INSERT OR IGNORE skipped them, so true means "something came back", not "something
            // was stored".
            bool updated = false;
            // The msdb import runs only on the updates chosen by the s_Counts cycle in
            // ProcessUpdateRequest.
            if (updateFromMsdb)
            {
                updated |= (UpdateLocalTableFromMsdb(connection, request, table) != 0);
            }

            // Only servers with the server components installed have history to fetch from sqbdata.
            if (((request.HierarchyItem as Server).BackupInstallationInformation.IsSQLBackup5Installed))
            {
                bool fromSqbdata = (UpdateLocalTableFromSqbdata(connection, request, table) != 0);
                updated |= fromSqbdata;
            }
            return updated;
        }

        /// <summary>
        /// Imports rows newer than the later of the newest msdb-imported start and the server's
        /// import date. For example, with an import date of 1 January and a newest cached msdb row
        /// of 10 March, it asks from 10 March. An import date of DateTime.MaxValue turns the import
        /// off.
        /// </summary>
        private static int UpdateLocalTableFromMsdb(SqlConnection connection, UpdateRequest request, LocalTables table)
        {
            DateTime latestDateTime = GetLatestLocalRecordStartDate(request, table);
            DateTime importMsdbFromDate = GetImportMsdbFromDate(request);
            int count = 0;
            if (importMsdbFromDate == DateTime.MaxValue)
            {
                // Import of msdb dates is not allowed
                return count;
            }
            DateTime startDate;
            if (latestDateTime > importMsdbFromDate)
                startDate = latestDateTime;
            else
                startDate = importMsdbFromDate;

            DataManagerMessage("DM: {0} Latest Stored {1}  Asking since {2}" , GetServerDisplayName(request), latestDateTime, startDate);
            // Only the history tables have msdb queries. For other tables the reader is null, and
            // a using statement skips disposing a null resource, so they return 0 here.
            using (SqlDataReader dataReader = GetRemoteMsdbData(connection, request, table, startDate))
            {
                if (dataReader == null)
                {
                    return count;
                }
                LocalDataCache.Cache.GetLock(request).AcquireWriterLock(); 
                try
                {
                    using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                    {
                        localDataConnection.Open();
                        using (IDbTransaction transaction = localDataConnection.BeginTransaction())
                        {
                            using (SQLiteCommandWrapper command = GetLocalTableMsdbInsertCommand(request, localDataConnection, table))
                            {
                                // The transaction is attached to the prepared command, so the
                                // whole batch commits together or not at all.
                                command.Transaction = transaction;
                                while (dataReader.Read())
                                {
                                    ++count;
                                    SetLocalTableMsdbParameters(request, command, dataReader, table);
                                    // Widens the request's time range before the insert, so
                                    // ProcessUpdateRequest can report the span that changed.
                                    OnInsertingMsdb(request, command, table);
                                    command.ExecuteNonQuery();
                                }
                                transaction.Commit();
                                DataManagerMessage(string.Format("DM: {0} - MSDB Update retrieved {1} rows for {2}", GetServerDisplayName(request), count, GetLocalTableRemoteName(table)));
                            }
                        }
                    }
                }
                finally
                {
                    LocalDataCache.Cache.GetLock(request).ReleaseWriterLock();
                }
            }
            return count;
        }

        private static void SetLocalTableMsdbParameters(UpdateRequest request, SQLiteCommandWrapper command, SqlDataReader dataReader, LocalTables table)
        {
            switch (table)
            {
                case LocalTables.BackupHistory:
                    SetBackupHistoryMSDBParameters(request, command, dataReader, table);
                    break;
                case LocalTables.RestoreHistory:
                    SetRestoreHistoryMSDBParameters(request, command, dataReader, table);
                    break;
            }
        }


        /// <summary>
        /// The caller owns the returned reader and must dispose it; a table with no msdb query
        /// returns null.
        /// </summary>
        private static SqlDataReader GetRemoteMsdbData(SqlConnection connection, UpdateRequest request, LocalTables table, DateTime latestDateTime)
        {
            using (SqlCommand remoteCommand = GetCommandForMsdbGetData(connection, request, table, latestDateTime))
            {
                if (remoteCommand != null)
                {
                    try
                    {
                        return remoteCommand.ExecuteReader();
                    }
                    catch (Exception ex)
                    {
                        s_Log.Error("Failed to execute command " + remoteCommand.CommandText, ex);
                        throw;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Partial updates compare the number of cached rows overlapping the range with the remote
        /// count. Equal counts mean nothing new; otherwise every remote row in the range is
        /// fetched, and existing ones are ignored on insert. For example, 4 cached against 5 remote
        /// fetches all 5. Full updates fetch ids above the stored watermark.
        /// </summary>
        private static int UpdateLocalTableFromSqbdata(SqlConnection connection, UpdateRequest request, LocalTables table)
        {
            // For a partial request on a history table this is the cached overlap count, not an
            // id; see GetLatestLocalRecordId.
            int latestID = GetLatestLocalRecordId(request, table);
            bool matched = false;
            if (request.IsPartial)
            {
                using (SqlDataReader dataReader = GetRemoteTableData(connection, request, table, 0, true, ""))
                {
                    if (dataReader.Read())
                    {
                        object val = dataReader[0];
                        if ((val != null) && (val != DBNull.Value))
                        {
                            DataManagerMessage("DataManager: UReq {0} on {1} local count {2} remote {3}", request.GetHashCode(), request.HierarchyItem, latestID, Convert.ToInt32(val));
                            if (latestID == Convert.ToInt32(val))
                            {
                                matched = true;
                            }
                        }
                    }
                }
                // Reset to 0 so that the fetch below selects by the date range alone rather than
                // above a count that is not an id.
                latestID = 0; // Need to now fetch all of the data ...
            }

            if (matched)
            {
                DataManagerMessage("DataManager: UReq {0} on {1} local count matches. No new data to get", request.GetHashCode(), request.HierarchyItem);
                return 0;
            }

            string orClauseForMaxid = string.Empty;
            
            // Backups that have been verified by a later 'V' restore also need to be fetched again.
            if (!request.IsPartial && table == LocalTables.BackupHistory)
            {
                // Get the latest restore id from the server
                int maxRemoteId = 0;
                // Full backup history updates also fetch backups again when a 'V' restore newer
                // than the last recorded 'V' watermark refers to them, so their verification state
                // gets refreshed.
                using (
                    SqlCommand command =
                        connection.CreateCommand())
                {
                    // A null maximum, meaning no restores at all, reads as 0.
                    command.CommandText =
                        "exec master..sqbdata 'SELECT max(id) FROM restorehistory'";
                    try
                    {
                        using (
                            SqlDataReader dataReader =
                                command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                maxRemoteId = dataReader.GetIntWithDefault(
                                    0, 0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        s_Log.Error("Failed to execute command " + command.CommandText, ex);
                        throw;
                    }
                }

                // Get the restore id recorded last time, and store the new one.
                // If there are no maxids for V there are no restores in the db, and thus we should not clear any
                int latestSuccessfulVerifyRestoreIdFromMaxIds = 0;
                LocalDataCache.Cache.GetLock(request).AcquireWriterLock(); 
                try
                {
                    using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                    {
                        localDataConnection.Open();
                        // One command reads the old 'V' watermark and then replaces it with the
                        // new remote maximum; the reader loop sees the SELECT's value, so the old
                        // mark is kept for the clause below.
                        using (
                            SQLiteCommandWrapper command =
                                SQLiteUtilities.CreateCommand(
                                    "SELECT id FROM maxids WHERE type=@type;INSERT OR REPLACE INTO maxids (type,id) VALUES (@type,@val)", localDataConnection))
                        {
                            command.Parameters.AddWithValue("type", "V");
                            command.Parameters.AddWithValue("val", maxRemoteId);
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    latestSuccessfulVerifyRestoreIdFromMaxIds = Convert.ToInt32(dataReader[0]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    LocalDataCache.Cache.GetLock(request).ReleaseWriterLock();
                }

                // Example: an old watermark of 200 adds backups referenced by 'V' restores with
                // ids above 200. The quotes are doubled because the clause ends up inside the
                // quoted string sent to sqbdata.
                orClauseForMaxid = string.Format(
                    " OR id IN ( SELECT backup_id FROM restorehistory WHERE id > {0}  AND restore_type=''V'')", latestSuccessfulVerifyRestoreIdFromMaxIds);

            }

            int count = 0;
            // The remote reader is opened before the writer lock is taken, as in
            // UpdateCopyListTable.
            using (SqlDataReader dataReader = GetRemoteTableData(connection, request, table, latestID, false, orClauseForMaxid))
            {

                LocalDataCache.Cache.GetLock(request).AcquireWriterLock(); 
                try
                {
                    using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                    {
                        localDataConnection.Open();
                        // The id watermark is written in the same transaction as the rows, so a
                        // failed import leaves neither the rows nor the raised watermark behind.
                        using (IDbTransaction transaction = localDataConnection.BeginTransaction())
                        {
                            // Track the highest id retrieved so it can be recorded in maxids
                            int maxLocalIDFromRestores = latestID;
                            // Only need to perform the maximum buffering for complete requests
                            bool prefillPresortWithZeroForAh = !request.IsPartial  &&
                                                               (table == LocalTables.BackupHistory ||
                                                                table == LocalTables.RestoreHistory);
                            using (
                                SQLiteCommandWrapper command = GetLocalTableDataInsertCommand(request, localDataConnection, table))
                            {
                                command.Transaction = transaction;

                                while (dataReader.Read())
                                {
                                    ++count;
                                    SetLocalTableDataParameters(request, command, dataReader, table);
                                    OnInsertingSqbData(request, command, table);
                                    // The watermark is the highest column 0 id read in a full
                                    // history import. For example, from 100 with rows 101 to 120
                                    // plus a re-fetched backup 40, it becomes 120.
                                    if (prefillPresortWithZeroForAh)
                                    {
                                        int localID = Convert.ToInt32(dataReader[0]);
                                        if (localID > maxLocalIDFromRestores)
                                            maxLocalIDFromRestores = localID;
                                    }

                                    command.ExecuteNonQuery();
                                }
                                DataManagerMessage(string.Format("DM: {2} - Update retrieved {0} rows for {1}", count, GetLocalTableRemoteName(table), GetServerDisplayName(request)));
                            }

                            // Partial imports leave the watermark untouched, since they fetch by
                            // date and may skip ids.
                            if (prefillPresortWithZeroForAh)
                            {
                                // We've processed a full AH table entry (including restores),
                                // so it's safe to mark all prior history entries as complete
                                using (
                                    SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand(localDataConnection))
                                {
                                    command.CommandText =
                                    "INSERT OR REPLACE INTO maxids (type,id) VALUES (@type,@val)";
                                    command.Parameters.AddWithValue("type",
                                        GetLocalTableLocalItemType(table));
                                    command.Parameters.AddWithValue("val",
                                        maxLocalIDFromRestores);
                                    command.ExecuteNonQuery();
                                }
                            }

                            transaction.Commit();
                            return count;
                        }
                    }
                }
                finally
                {
                    LocalDataCache.Cache.GetLock(request).ReleaseWriterLock();
                }

            }


        }

        /// <summary>
        /// Returns DateTime.MinValue when the item is not a server or has no connection
        /// information.
        /// </summary>
        private static DateTime GetImportMsdbFromDate(UpdateRequest request)
        {
            DateTime importMsdbFromDate = DateTime.MinValue;
            Server requestedItem = request.HierarchyItem as Server;
            if (requestedItem != null && requestedItem.ConnectionInformation != null)
            {
                importMsdbFromDate = requestedItem.ConnectionInformation.ImportMsdbFromDate;
            }
            return importMsdbFromDate;
        }

        /// <summary>
        /// Used only in log messages; "(None)" stands in when there is no server name.
        /// </summary>
        private static string GetServerDisplayName(UpdateRequest request)
        {
            Server requestedItem = request.HierarchyItem as Server;
            if (requestedItem != null && requestedItem.ConnectionInformation != null)
            {
                return requestedItem.ConnectionInformation.ServerName;
            }
            return "(None)";
        }

        /// <summary>
        /// The returned value means different things by case. For partial history requests it is
        /// the count of cached rows overlapping the range. For full history requests it is the
        /// maxids watermark. For files and logs it is MAX(entry_id) of that item type. A missing
        /// value gives 0, which later callers treat as a first import.
        /// </summary>
        private static int GetLatestLocalRecordId(UpdateRequest request, LocalTables table)
        {
            Server server = request.HierarchyItem as Server;
            if (server == null)
                return 0;

            LocalDataCache.Cache.GetLock(request).AcquireReaderLock(); 
            try
            {
                using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                {
                    localDataConnection.Open();

                    object result;
                    if (table == LocalTables.BackupHistory || table == LocalTables.RestoreHistory)
                    {
                        if (request.IsPartial)
                        {
                            using (
                                SQLiteCommandWrapper getCommand =
                                    SQLiteUtilities.CreateCommand(
                                        "SELECT COUNT(entry_id) FROM activityhistory WHERE item_type=@type and start<@end and end>@start",
                                        localDataConnection))
                            {
                                getCommand.Parameters.AddWithValue("type", GetLocalTableLocalItemType(table));
                                getCommand.Parameters.AddWithValue("end", request.RequestEnd.Ticks);
                                getCommand.Parameters.AddWithValue("start", request.RequestStart.Ticks);
                                result = getCommand.ExecuteScalar();
                                DataManagerMessage("DM: {0} getting latest local partial" , server);
                            }
                        }
                        else
                        {
                            using (SQLiteCommandWrapper cmd =
                                SQLiteUtilities.CreateCommand(
                                    "SELECT id FROM maxids WHERE type=@type",
                                    localDataConnection))
                            {
                                cmd.Parameters.AddWithValue("type", GetLocalTableLocalItemType(table));
                                result = cmd.ExecuteScalar();
                            }
                        }

                    }
                    else
                    {

                        using (SQLiteCommandWrapper cmd =
                            SQLiteUtilities.CreateCommand(string.Format(
                                "SELECT MAX(entry_id) FROM {0} WHERE item_type = '{1}'",
                                GetLocalTableLocalName(table),
                                GetLocalTableLocalItemType(table)), localDataConnection))
                        {
                            result = cmd.ExecuteScalar();
                        }
                    }

                    // ExecuteScalar returns null when maxids has no row. null is not DBNull, so
                    // Convert.ToInt32(null) runs and gives 0, the same as the fall-through below.
                    if (result != DBNull.Value)
                    {
                        int latestID = Convert.ToInt32(result);
                        DataManagerMessage(string.Format("DM: {2} - Updating {0}, latest {3} is {1}", GetLocalTableRemoteName(table), latestID, GetServerDisplayName(request), (request.IsPartial)?"count":"local entry_id" ));
                        return latestID;
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetLock(request).ReleaseReaderLock();
            }
            return 0;
        }

        /// <summary>
        /// Finds the newest start among msdb-imported rows of the table's item type. Non-history
        /// tables and non-server items return DateTime.MinValue.
        /// </summary>
        private static DateTime GetLatestLocalRecordStartDate(UpdateRequest request, LocalTables table)
        {
            if (!(request.HierarchyItem is Server))
            {
                return DateTime.MinValue;
            }
            LocalDataCache.Cache.GetLock(request).AcquireReaderLock(); 
            try
            {
                if (table == LocalTables.BackupHistory || table == LocalTables.RestoreHistory)
                {
                    using (LockedSqliteConnection localDataConnection = LocalDataCache.Cache.GetLocalDataConnection(request))
                    {
                        localDataConnection.Open();

                        // Entries imported from msdb have an entry_id of 0, so their latest start date is tracked separately
                        // from the history fetched through sqbdata.
                        using (SQLiteCommandWrapper getCommand =
                            SQLiteUtilities.CreateCommand(
                                string.Format(
                                    "SELECT MAX(start) FROM {0} WHERE item_type = '{1}' AND entry_id = 0",
                                    GetLocalTableLocalName(table),
                                    GetLocalTableLocalItemType(table)),
                                localDataConnection))
                        {
                            object result = getCommand.ExecuteScalar();
                            if (result == null || result is DBNull)
                            {
                                return DateTime.MinValue;
                            }
                            return SQLMarshaller.MarshalLongToDateTime(Convert.ToInt64(result));
                        }
                    }
                }
                return DateTime.MinValue;
            }
            finally
            {
                LocalDataCache.Cache.GetLock(request).ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Opens the remote reader for a table. When no watermark exists and a record limit is set,
        /// the start id becomes the remote maximum minus the limit. For example, a maximum of
        /// 50,000 with a limit of 10,000 fetches ids above 40,000; a maximum of 3,000 gives 0,
        /// which fetches everything.
        /// </summary>
        private static SqlDataReader GetRemoteTableData(SqlConnection connection, UpdateRequest request, LocalTables table, int latestId, bool justCount, string additionalWhereClause)
        {

            if (!justCount && latestId == 0)
            {
                //Value to be fetched from the remote db
                int? maxNumberOfRecords = UserOptions.MaxNumberOfRecord;
                if (maxNumberOfRecords != null)
                {
                    try
                    {
                        latestId = (GetMaxValueForTable(connection, request, table, additionalWhereClause)) -
                                     maxNumberOfRecords.Value;

                        if (latestId < 0)
                        {
                            latestId = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed maximum lookup is only logged, and the fetch then runs from 0
                        // without the limit.
                        Logging.LogError(ex, String.Format("Failed to get max value for  command {0}", table));
                    }
                }
            }


            using (SqlCommand remoteCommand = GetCommandForGetData(connection, request, table, latestId, justCount, additionalWhereClause))
            {

                try
                {
                    return remoteCommand.ExecuteReader();
                }
                catch (SqlException ex)
                {
                    Logging.LogError( ex , "Failed to execute command " + remoteCommand.CommandText);
                    // SQL errors are wrapped with a message suggesting less history, which
                    // ProcessUpdateRequest hands to the server for display.
                    throw new SQLBackupEngineException(ex.Message + "Consider reducing your history" , ex);
                }
                catch (Exception ex)
                {
                    Logging.LogError(ex, "Failed to execute command " + remoteCommand.CommandText);
                    
                    throw;
                }
            }
        }

        /// <summary>
        /// Looks up the table's insert-command factory in s_LocalTableParameters; the matching
        /// parameter setter below must bind the same number and order of placeholders.
        /// </summary>
        private static SQLiteCommandWrapper GetLocalTableDataInsertCommand(UpdateRequest request, LockedSqliteConnection localDataConnection, LocalTables table)
        {
            return GetLocalTableGetInsertCommandDelegate(table)(request, localDataConnection);
        }

        /// <summary>
        /// Only the two history tables have msdb insert commands; other tables get null and are
        /// never reached, because their msdb reader is null first.
        /// </summary>
        private static SQLiteCommandWrapper GetLocalTableMsdbInsertCommand(UpdateRequest request, LockedSqliteConnection localDataConnection, LocalTables table)
        {
            switch (table)
            {
                case LocalTables.BackupHistory:
                    return GetBackupHistoryMSDBInsertCommand(request, localDataConnection, table);
                case LocalTables.RestoreHistory:
                    return GetRestoreHistoryMsdbInsertCommand(request, localDataConnection, table);
            }

            return null;

        }


        private static void SetLocalTableDataParameters(UpdateRequest request, SQLiteCommandWrapper command, SqlDataReader reader, LocalTables table)
        {
            GetLocalTableSetInsertParametersDelegate(table)(request, command, reader);
        }

        /// <summary>
        /// Asks the server for the highest id above 0, limited by the table's fixed filter and the
        /// extra clause. The closing quote of the sqbdata string is added after the extra clause,
        /// which therefore has to use doubled quotes.
        /// </summary>
        private static int GetMaxValueForTable(SqlConnection connection, UpdateRequest request, LocalTables table, string additionalWhereClause)
        {
            Server requestedItem = request.HierarchyItem as Server;

            string queryString = string.Format("master..sqbdata 'SELECT MAX({1}) FROM {0} WHERE {1} > 0 {2}",
                EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table)), 
                GetLocalTableRemoteIdColumn(table),
                GetLocalTableWhereClauseForGetRemoteData(table));

            queryString = queryString + additionalWhereClause + "'";

            DataManagerMessage(string.Format("About to execute query: {0}", queryString ));
            using (SqlCommand remoteCommand = new SqlCommand(queryString, connection))
            {
                remoteCommand.CommandTimeout = requestedItem.CommandTimeout;
                using (SqlDataReader dataReader = remoteCommand.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        object result = dataReader[0];
                        if ((result != null) && (result != DBNull.Value))
                        {
                            return Convert.ToInt32(result);
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the sqbdata query, for example "master..sqbdata 'SELECT * FROM backuphistory
        /// WHERE id &gt; 100 OR id IN (…)'". Partial history queries add an overlap test on the
        /// date range. A first full import adds a start-after-import-date filter, and files and
        /// logs then join their parent history on that date instead.
        /// </summary>
        private static SqlCommand GetCommandForGetData(SqlConnection connection, UpdateRequest request, LocalTables table, int latestId, bool justCount, string additionalWhereClause)
        {
            Server requestedItem = request.HierarchyItem as Server;
            string countColumn = justCount ? "COUNT(*)" : "*";
            string commandText = string.Format("master..sqbdata 'SELECT {0} FROM {1} WHERE {2} > {3} {4}",
                    countColumn, EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table)), GetLocalTableRemoteIdColumn(table),
                latestId, GetLocalTableWhereClauseForGetRemoteData(table));
            if (LocalTables.BackupHistory == table || LocalTables.RestoreHistory == table)
            {
                if (request.IsPartial)
                {
                    // Mirrors the local overlap test: rows that started before the requested end
                    // and ended after the requested start.
                    commandText += string.Format(" AND {0}_start < ''{1}'' AND {0}_end > ''{2}'' ",
                        (table == LocalTables.BackupHistory) ? "backup" : "restore",
                        SQLMarshaller.DateToSqlString(request.RequestEnd),
                        SQLMarshaller.DateToSqlString(request.RequestStart));
                }
                else if (LocalTables.BackupHistory == table && !request.IsPartial && latestId == 0)
                {
                    DataManagerMessage("BackupHistory, initial population");
                    commandText += string.Format(" AND backup_start > ''{0}'' ",
                        SQLMarshaller.DateToSqlString(requestedItem.ConnectionInformation.ImportMsdbFromDate));
                }
                else if (LocalTables.RestoreHistory == table && !request.IsPartial && latestId == 0)
                {
                    DataManagerMessage("RestoreHistory, initial population");
                    commandText += string.Format(" AND restore_start > ''{0}'' ",
                        SQLMarshaller.DateToSqlString(requestedItem.ConnectionInformation.ImportMsdbFromDate));
                }
                else if (latestId > 0 || LocalTables.RestoreHistory == table)
                {
                    // The verification clause is appended only once a watermark exists; during a
                    // first import the date filter is used instead.
                    commandText += additionalWhereClause;
                }
            }
            else if (LocalTables.BackupLog == table || LocalTables.BackupFiles == table)
            {
                if (!request.IsPartial && latestId == 0)
                {
                    DataManagerMessage("{0}, initial population", EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table)));
                    // For a first import of files or logs, the whole query is replaced by a join
                    // to backup history, so only rows belonging to backups after the import date
                    // are fetched.
                    commandText = string.Format("master..sqbdata 'SELECT {0} FROM {1} INNER JOIN backuphistory ON {1}.backup_id = backuphistory.id " +
                                                "WHERE backuphistory.backup_start > ''{2}''" 
                                                , countColumn
                                                , EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table))
                                                , SQLMarshaller.DateToSqlString(requestedItem.ConnectionInformation.ImportMsdbFromDate));
                }
            }
            else if (LocalTables.RestoreFiles == table || LocalTables.RestoreLog == table)
            {
                if (!request.IsPartial && latestId == 0)
                {
                    DataManagerMessage("{0}, initial population", EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table)));
                    commandText = string.Format("master..sqbdata 'SELECT {0} FROM {1} INNER JOIN restorehistory ON {1}.restore_id = restorehistory.id " +
                                                "WHERE restorehistory.restore_start > ''{2}''"
                                                , countColumn
                                                , EngineUtilities.EscapeSQLLiteral(GetLocalTableRemoteName(table))
                                                , SQLMarshaller.DateToSqlString(requestedItem.ConnectionInformation.ImportMsdbFromDate));
                }
            }

            // Closes the single-quoted SQL string passed to sqbdata; every branch leaves that
            // quote open.
            commandText += "'";
            DataManagerMessage(string.Format("About to execute query: {0}", commandText ));
            return new SqlCommand(commandText, connection)
            {
                CommandTimeout = requestedItem.CommandTimeout
            };

        }

        /// <summary>
        /// Builds parameterised msdb queries for the two history tables, with the start date
        /// clamped to the range of SQL Server's datetime type; other tables get null.
        /// </summary>
        private static SqlCommand GetCommandForMsdbGetData(SqlConnection connection, UpdateRequest request, LocalTables table, DateTime lastestDateTime)
        {
            switch (table)
            {
                case LocalTables.BackupHistory:
                    Server requestedItem = request.HierarchyItem as Server;
                    SqlCommand remoteCommand = new SqlCommand(SqlQueries.MSDB_GetEntriesCommand, connection)
                    {
                        CommandTimeout = requestedItem.CommandTimeout
                    };

                    // Clamp the date to be within datetime's range
                    if (lastestDateTime < new DateTime(1753, 01, 01, 0, 0, 0))
                    {
                        lastestDateTime = new DateTime(1753, 01, 01, 0, 0, 0);
                    }
                    else if (lastestDateTime > new DateTime(9999, 12, 31, 11, 59, 59))
                    {
                        lastestDateTime = new DateTime(9999, 12, 31, 11, 59, 59);
                    }
                        
                    SqlParameter parameter = new SqlParameter("@dt", lastestDateTime);
                    remoteCommand.Parameters.Add(parameter);
                    return remoteCommand;
                case LocalTables.RestoreHistory:
                    Server serverItem = request.HierarchyItem as Server;

                    SqlCommand restoreCommand = new SqlCommand(SqlQueries.MSDB_GetRestoreEntries, connection)
                    {
                        CommandTimeout = serverItem.CommandTimeout
                    };

                    // msdb tables use datetime to 1s precision, while the local store uses a much higher one, so the
                    // time is moved on by one second to avoid picking up the latest stored entry again.
                    if (DateTime.MaxValue.Subtract(lastestDateTime) > TimeSpan.FromSeconds(1))
                    {
                        // The MaxValue test keeps AddSeconds from overflowing; for example,
                        // 10:15:20 becomes 10:15:21.
                        lastestDateTime = lastestDateTime.AddSeconds(1);
                    }

                    // Clamp the date to be within datetime's range
                    if (lastestDateTime < new DateTime(1753, 01, 01, 0, 0, 0))
                    {
                        lastestDateTime = new DateTime(1753, 01, 01, 0, 0, 0);
                    }
                    else if (lastestDateTime > new DateTime(9999, 12, 31, 11, 59, 59))
                    {
                        lastestDateTime = new DateTime(9999, 12, 31, 11, 59, 59);
                    }

                    SqlParameter paramater = new SqlParameter("@dt", lastestDateTime);
                    restoreCommand.Parameters.Add(paramater);
                    return restoreCommand;
                default:
                    return null;

            }
        }

    
        /// <summary>
        /// Reads the start and end just bound to the msdb insert and widens the request's range to
        /// include them, so that the range reported afterwards covers the imported rows.
        /// </summary>
        private static void OnInsertingMsdb(UpdateRequest request, SQLiteCommandWrapper command, LocalTables table)
        {
            switch (table)
            {
                case LocalTables.BackupHistory:
                case LocalTables.RestoreHistory:
                    int offsetStart, offsetEnd;
                    if (table == LocalTables.BackupHistory)
                    {
                        offsetStart = BackupHistoryInsertMSDBParam.start;
                        offsetEnd = BackupHistoryInsertMSDBParam.end;
                    }
                    else
                    {
                        offsetStart = RestoreHistoryInsertMSDBParam.start;
                        offsetEnd = RestoreHistoryInsertMSDBParam.end;
                    }

                    // The offsets come from BackupHistoryInsertMSDBParam and
                    // RestoreHistoryInsertMSDBParam and have to match the positions the msdb
                    // setters bind.
                    DateTime start = SQLMarshaller.MarshalLongToDateTime( DataConvert.ToInt64(command, offsetStart ));
                    DateTime end = SQLMarshaller.MarshalLongToDateTime( DataConvert.ToInt64( command,offsetEnd  ));

                    if (request.StartTime.Ticks > start.Ticks)
                    {
                        request.StartTime = start;
                    }
                    if (end.Ticks > request.EndTime.Ticks)
                    {
                        request.EndTime = end;
                    }

                    break;
            }
        }

        /// <summary>
        /// Reads back the values just bound for a sqbdata history row, widens the request's time
        /// range, and passes a summary ActivityHistoryItem to the server when it implements
        /// IDataManagerUpdateCallback.
        /// </summary>
        private static void OnInsertingSqbData(UpdateRequest request, SQLiteCommandWrapper command, LocalTables table)
        {
            switch (table)
            {
                case LocalTables.BackupHistory:
                case LocalTables.RestoreHistory:
                    bool isBackup = (table == LocalTables.BackupHistory);
                    int offsetDbIdentity, offsetDbName, offsetBackupType, offsetEncryption, offsetCompressionLevel, offsetStart,
                        offsetEnd, offsetMaxError, offsetMaxSqlError;
                    if (table == LocalTables.BackupHistory)
                    {
                        offsetDbIdentity = BackupHistoryInsertDataParam.database_identity;
                        offsetDbName = BackupHistoryInsertDataParam.dbname;
                        offsetBackupType = BackupHistoryInsertDataParam.backup_type;
                        offsetEncryption = BackupHistoryInsertDataParam.encryption;
                        offsetCompressionLevel = BackupHistoryInsertDataParam.compression_level;
                        offsetStart = BackupHistoryInsertDataParam.start;
                        offsetEnd = BackupHistoryInsertDataParam.end;
                        offsetMaxError = BackupHistoryInsertDataParam.max_error_no;
                        offsetMaxSqlError = BackupHistoryInsertDataParam.max_sql_error_no;
                    }
                    else
                    {
                        offsetDbIdentity = RestoreHistoryInsertDataParam.database_identity;
                        offsetDbName = RestoreHistoryInsertDataParam.dbname;
                        offsetBackupType = RestoreHistoryInsertDataParam.backup_type;
                        offsetEncryption = RestoreHistoryInsertDataParam.encryption;
                        offsetCompressionLevel = RestoreHistoryInsertDataParam.compression_level;
                        offsetStart = RestoreHistoryInsertDataParam.start;
                        offsetEnd = RestoreHistoryInsertDataParam.end;
                        offsetMaxError = RestoreHistoryInsertDataParam.max_error_no;
                        offsetMaxSqlError = RestoreHistoryInsertDataParam.max_sql_error_no;
                    }

                    // The offsets from the Insert*DataParam classes have to match the positions
                    // used by the two sqbdata history setters.
                    int dbIndentity = DataConvert.ToInt32(command, offsetDbIdentity);
                    string dbName = DataConvert.ToString(command, offsetDbName);
                    BackupType backupType = new BackupType(isBackup,
                                                           DelphiMarshaller.RawBackupTypeToBackupTypes(
                                                               DataConvert.ToString(command, offsetBackupType)));
                    int encryption = DataConvert.ToInt32(command, offsetEncryption);
                    int compressionLevel = DataConvert.ToInt32(command, offsetCompressionLevel);
                    DateTime start = SQLMarshaller.MarshalLongToDateTime(DataConvert.ToInt64(command, offsetStart));
                    DateTime end = SQLMarshaller.MarshalLongToDateTime(DataConvert.ToInt64(command, offsetEnd));
                    int maxError = DataConvert.ToInt32(command, offsetMaxError);
                    int maxSqlError = DataConvert.ToInt32(command, offsetMaxSqlError);
                    // clearEntry is true for an error code below 500 with no SQL error; isSourceV4
                    // is true when either code is non-zero. For example, code 147 with SQL error 0
                    // gives true for both.
                    bool clearEntry = maxError < 500 && maxSqlError == 0;
                    bool isSourceV4 = maxError != 0 || maxSqlError != 0;

                    Server server = (Server)request.HierarchyItem;
                    // When the identity resolves to a known database, its current name replaces
                    // the stored one, which may have been lowercased by the setter.
                    Database database = PhysicalHierarchyItem.GetByIdentity(dbIndentity) as Database;
                    if (database != null)
                    {
                        dbName = database.Name;
                    }
					ActivityHistoryEncryption historyEncryption = DelphiMarshaller.RawEncryptionToEncryption(encryption);
                    if (request.StartTime.Ticks > start.Ticks)
                    {
                        request.StartTime = start;
                    }
                    if (end.Ticks > request.EndTime.Ticks)
                    {
                        request.EndTime = end;
                    }
                    // Most fields of the summary are zeros or empty; it carries the server,
                    // database, start, type, compression level, outcome and encryption.
                    ActivityHistoryItem ahi = new ActivityHistoryItem(0, 0,
						server.ConnectionInformation.ServerName, server.Identity, 
						dbName, dbIndentity, start, backupType, TimeSpan.FromSeconds(0),
						0, 0L, compressionLevel, 0L, 0d, string.Empty, clearEntry,
						isSourceV4, historyEncryption, ActivityHistoryBackupApplication.Unknown, false, false);

                    if (request.HierarchyItem is IDataManagerUpdateCallback)
                    {
                        ((IDataManagerUpdateCallback)request.HierarchyItem).OnInsertingSqbData(ahi);
                    }
                    break;
            }
        }

        /// <summary>
        /// The values index s_LocalTableParameters, so this order and the array's order must stay
        /// the same.
        /// </summary>
        private enum LocalTables
        {
            BackupFiles = 0,
            BackupLog = 1,
            BackupHistory = 2,
            RestoreFiles = 3,
            RestoreLog = 4,
            RestoreHistory = 5
        }

        /// <summary>
        /// Positions of the '?' placeholders in the sqbdata backup history insert, as bound by
        /// SetBackupHistoryDataParameters. OnInsertingSqbData reads values back by these positions.
        /// </summary>
        private static class BackupHistoryInsertDataParam
        {
            public const int entry_id = 0;
            public const int backup_set_uuid = 1;
            public const int start = 2;
            public const int end = 3;
            public const int backup_type = 4;
            public const int dbname = 5;
            public const int encryption = 6;
            public const int compression_ratio = 7;
            public const int compression_level = 8;
            public const int duration = 9;
            public const int size = 10;
            public const int compressed_size = 11;
            public const int speed = 12;
            public const int threads = 13;
            public const int file_count = 14;
            public const int user_name = 15;
            public const int database_identity = 16;
            public const int max_error_no = 17;
            public const int max_sql_error_no = 18;
            public const int verification_types = 19;
            public const int verification_failures = 23;
        }

        /// <summary>
        /// Positions of start and end in the msdb backup insert, as bound by SetNativeParameters.
        /// </summary>
        private static class BackupHistoryInsertMSDBParam
        {
            public const int start = 3;
            public const int end = 4;
        }

        /// <summary>
        /// Placeholder positions for the sqbdata restore insert, as bound by
        /// SetRestoreHistoryDataParameters.
        /// </summary>
        private static class RestoreHistoryInsertDataParam
        {
            public const int entry_id = 0;
            public const int start = 2;
            public const int end = 3;
            public const int backup_type = 4;
            public const int dbname = 5;
            public const int encryption = 6;
            public const int compression_level = 7;
            public const int duration = 8;
            public const int size = 9;
            public const int compressed_size = 10;
            public const int speed = 11;
            public const int file_count = 12;
            public const int user_name = 13;
            public const int recovery_state = 14;
            public const int database_identity = 15;
            public const int max_error_no = 16;
            public const int max_sql_error_no = 17;
            public const int verification_types = 21;
            public const int verification_failures = 22;
        }

        /// <summary>
        /// Positions of start and end in the msdb restore insert, as bound by
        /// SetRestoreHistoryMSDBParameters.
        /// </summary>
        private static class RestoreHistoryInsertMSDBParam
        {
            public const int start = 2;
            public const int end = 3;
        }

        /// <summary>
        /// Per-table settings used to build remote queries and local inserts. The extra where
        /// clause is placed inside the quoted sqbdata string, so any quotes in it have to be
        /// doubled.
        /// </summary>
        private class LocalTableParameters
        {
            public readonly string RemoteTableName;
            public readonly string LocalTableName;
            public readonly string LocalItemType;
            public readonly string RemoteIDColumn;
            public readonly string WhereClauseForGetRemoteData;
            public readonly LocalTableGetInsertCommandDelegate InsertCommandDelegate;
            public readonly LocalTableSetInsertParametersDelegate InsertParamsDelegate;

            public LocalTableParameters(string remoteTableName, string localTableName, string localItemType,
                string remoteIdColumn,
                LocalTableGetInsertCommandDelegate insertCommandDelegate,
                LocalTableSetInsertParametersDelegate insertParamsDelegate)
            {
                RemoteTableName = remoteTableName;
                LocalTableName = localTableName;
                LocalItemType = localItemType;
                RemoteIDColumn = remoteIdColumn;
                WhereClauseForGetRemoteData = string.Empty;
                InsertCommandDelegate = insertCommandDelegate;
                InsertParamsDelegate = insertParamsDelegate;
            }

            public LocalTableParameters(string remoteTableName, string localTableName, string localItemType,
                string remoteIdColumn,
                string whereClauseForGetRemoteData,
                LocalTableGetInsertCommandDelegate insertCommandDelegate,
                LocalTableSetInsertParametersDelegate insertParamsDelegate)
            {
                RemoteTableName = remoteTableName;
                LocalTableName = localTableName;
                LocalItemType = localItemType;
                RemoteIDColumn = remoteIdColumn;
                WhereClauseForGetRemoteData = whereClauseForGetRemoteData;
                InsertCommandDelegate = insertCommandDelegate;
                InsertParamsDelegate = insertParamsDelegate;
            }
        }

        private delegate SQLiteCommandWrapper LocalTableGetInsertCommandDelegate(UpdateRequest equest, LockedSqliteConnection connection);

        private delegate void LocalTableSetInsertParametersDelegate(UpdateRequest updateRequest,
                                                                    SQLiteCommandWrapper command,
                                                                    SqlDataReader reader);

        /// <summary>
        /// Indexed by LocalTables. Restore history leaves out restore types V, X_F, X_H and X_C
        /// when fetching from the server.
        /// </summary>
        private static readonly DataManager.LocalTableParameters[] s_LocalTableParameters = new LocalTableParameters[]
            {
                new LocalTableParameters("backupfiles", "files", "B", "backup_id", GetBackupFileDataInsertCommand, SetBackupFileDataParameters),
                new LocalTableParameters("backuplog", "log", "B", "backup_id", GetBackupLogDataInsertCommand, SetBackupLogDataParameters),
                new LocalTableParameters("backuphistory", "activityhistory", "B", "id",
                    GetBackupHistoryDataInsertCommand, SetBackupHistoryDataParameters),
                new LocalTableParameters("restorefiles", "files", "R", "restore_id", GetRestoreFileDataInsertCommand, SetRestoreFileDataParameters),
                new LocalTableParameters("restorelog", "log", "R", "restore_id", GetRestoreLogDataInsertCommand, SetRestoreLogDataParameters),
                new LocalTableParameters("restorehistory", "activityhistory", "R", "id", " AND restore_type NOT IN (''V'', ''X_F'', ''X_H'', ''X_C'')",
                    GetRestoreHistoryDataInsertCommand, SetRestoreHistoryDataParameters)
            };

        /// <summary>
        /// These accessors index the array by enum value without any check, so a new enum member
        /// needs a matching entry at the same position.
        /// </summary>
        private static string GetLocalTableRemoteName(LocalTables table) { return s_LocalTableParameters[(int)table].RemoteTableName; }

        private static string GetLocalTableLocalName(LocalTables table) { return s_LocalTableParameters[(int)table].LocalTableName; }

        private static string GetLocalTableLocalItemType(LocalTables table) { return s_LocalTableParameters[(int)table].LocalItemType; }

        private static string GetLocalTableRemoteIdColumn(LocalTables table) { return s_LocalTableParameters[(int)table].RemoteIDColumn; }

        private static string GetLocalTableWhereClauseForGetRemoteData(LocalTables table) { return s_LocalTableParameters[(int)table].WhereClauseForGetRemoteData; }

        private static LocalTableGetInsertCommandDelegate GetLocalTableGetInsertCommandDelegate(LocalTables table) { return s_LocalTableParameters[(int)table].InsertCommandDelegate; }

        private static LocalTableSetInsertParametersDelegate GetLocalTableSetInsertParametersDelegate(LocalTables table) { return s_LocalTableParameters[(int)table].InsertParamsDelegate; }

        /// <summary>
        /// The server name, item type and server identity are written into the SQL text. The five
        /// remaining '?' placeholders are bound by SetBackupLogDataParameters in order: entry id,
        /// code, SQL error code, message, entry type.
        /// </summary>
        private static SQLiteCommandWrapper GetBackupLogDataInsertCommand(UpdateRequest request, LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("INSERT INTO log (entry_id,server,item_type,code,sqlerrorcode,message,server_identity,entry_type) VALUES (?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"B\",?,?,?," + requestedItem.Identity + ",?)",
                                               connection);

            SQLiteParameterWrapper p0 = command.CreateParameter();
            SQLiteParameterWrapper p1 = command.CreateParameter();
            SQLiteParameterWrapper p2 = command.CreateParameter();
            SQLiteParameterWrapper p3 = command.CreateParameter();
            SQLiteParameterWrapper p4 = command.CreateParameter();

            command.Parameters.Add(p0);
            command.Parameters.Add(p1);
            command.Parameters.Add(p2);
            command.Parameters.Add(p3);
            command.Parameters.Add(p4);
            // Prepared once per import and reused for every row, with only the parameter values
            // changing.
            command.Prepare();

            return command;
        }

        private static SQLiteCommandWrapper GetRestoreLogDataInsertCommand(UpdateRequest request, LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("INSERT INTO log (entry_id,server,item_type,code,sqlerrorcode,message,server_identity,entry_type) VALUES (?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"R\",?,?,?," + requestedItem.Identity + ",?)",
                                               connection);

            SQLiteParameterWrapper p0 = command.CreateParameter();
            SQLiteParameterWrapper p1 = command.CreateParameter();
            SQLiteParameterWrapper p2 = command.CreateParameter();
            SQLiteParameterWrapper p3 = command.CreateParameter();
            SQLiteParameterWrapper p4 = command.CreateParameter();

            command.Parameters.Add(p0);
            command.Parameters.Add(p1);
            command.Parameters.Add(p2);
            command.Parameters.Add(p3);
            command.Parameters.Add(p4);
            command.Prepare();

            return command;
        }

        /// <summary>
        /// The six placeholders follow the column list: entry_id, name, size, compressed_size,
        /// last_lsn, file_type. The k-th value set by SetBackupFileDataParameters fills the k-th
        /// placeholder.
        /// </summary>
        private static SQLiteCommandWrapper GetBackupFileDataInsertCommand(UpdateRequest request,
                                                                           LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand("INSERT INTO files (entry_id,server,item_type,name,size,compressed_size,last_lsn,server_identity,file_type) VALUES (?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"B\",?,?,?,?," + requestedItem.Identity + ", ?)",
                                              connection);

            SQLiteParameterWrapper p0 = command.CreateParameter();
            SQLiteParameterWrapper p1 = command.CreateParameter();
            SQLiteParameterWrapper p2 = command.CreateParameter();
            SQLiteParameterWrapper p3 = command.CreateParameter();
            SQLiteParameterWrapper p4 = command.CreateParameter();
            SQLiteParameterWrapper p5 = command.CreateParameter();

            command.Parameters.Add(p0);
            command.Parameters.Add(p1);
            command.Parameters.Add(p2);
            command.Parameters.Add(p3);
            command.Parameters.Add(p4);
            command.Parameters.Add(p5);
            command.Prepare();

            return command;
        }


        private static SQLiteCommandWrapper GetRestoreFileDataInsertCommand(UpdateRequest request,
                                                                            LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand("INSERT INTO files (entry_id,server,item_type,name,size,compressed_size,last_lsn,server_identity,file_type) VALUES (?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"R\",?,?,?,?," + requestedItem.Identity + ", ?)",
                                              connection);

            SQLiteParameterWrapper p0 = command.CreateParameter();
            SQLiteParameterWrapper p1 = command.CreateParameter();
            SQLiteParameterWrapper p2 = command.CreateParameter();
            SQLiteParameterWrapper p3 = command.CreateParameter();
            SQLiteParameterWrapper p4 = command.CreateParameter();
            SQLiteParameterWrapper p5 = command.CreateParameter();

            command.Parameters.Add(p0);
            command.Parameters.Add(p1);
            command.Parameters.Add(p2);
            command.Parameters.Add(p3);
            command.Parameters.Add(p4);
            command.Parameters.Add(p5);
            command.Prepare();

            return command;
        }

        /// <summary>
        /// Partial imports use OR IGNORE so cached rows are left alone; full imports use OR REPLACE
        /// so re-fetched rows, such as newly verified backups, overwrite the old ones. There are 24
        /// placeholders; msdb_restore_history_id and recovery_state are fixed at -1 and source at
        /// 2.
        /// </summary>
        private static SQLiteCommandWrapper GetBackupHistoryDataInsertCommand(UpdateRequest request,
                                                                              LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand(String.Format("INSERT {0} INTO activityhistory (" +
                                                            "\tentry_id,server,item_type,msdb_restore_history_id,backup_set_uuid,start,end,backup_type," +
                                                            "dbname,encryption,compression_ratio,compression_level,duration,size,compressed_size," +
                                                            "speed,threads,file_count,user_name,recovery_state,server_identity,database_identity," +
                                                            "max_error_no,max_sql_error_no,source,verification_types,data_presort,status_sort,type_sort,verification_failures" +
                                                            ") VALUES(" +
                                                            "?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"B\",-1,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,-1," + requestedItem.Identity + ",?,?,?,2,?,?,?,?,?" +
                                                            ")", request.IsPartial ? "OR IGNORE" : "OR REPLACE"),
                                              connection);

            for (int i = 0; i <= 23; ++i)
            {
                SQLiteParameterWrapper param = command.CreateParameter();
                command.Parameters.Add(param);
            }

            command.Prepare();

            return command;
        }

        /// <summary>
        /// The restore counterpart has 23 placeholders, with backup_set_uuid and threads fixed at
        /// -1, compression_ratio at 0 and source at 2.
        /// </summary>
        private static SQLiteCommandWrapper GetRestoreHistoryDataInsertCommand(UpdateRequest request,
                                                                               LockedSqliteConnection connection)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand(String.Format("INSERT {0} INTO activityhistory (" +
                                                            "\tentry_id,server,item_type,msdb_restore_history_id,backup_set_uuid,start,end,backup_type," +
                                                            "dbname,encryption,compression_ratio,compression_level,duration,size,compressed_size," +
                                                            "speed,threads,file_count,user_name,recovery_state,server_identity,database_identity,max_error_no,max_sql_error_no,source,data_presort,status_sort,type_sort, verification_types, verification_failures" +
                                                            ") VALUES(" +
                                                            "?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"R\",?,-1,?,?,?,?,?,0,?,?,?,?,?,-1,?,?,?," + requestedItem.Identity + ",?,?,?,2,?,?,?,?,?" +
                                                            ")", request.IsPartial ? "OR IGNORE" : "OR REPLACE"),
                                              connection);


            for (int i = 0; i <= 22; ++i)
            {
                SQLiteParameterWrapper param = command.CreateParameter();
                command.Parameters.Add(param);
            }

            command.Prepare();

            return command;

        }

        /// <summary>
        /// Copies reader columns 0, 1, 3, 4, 5, 2 in that order into the six placeholders; the
        /// restore setter below uses the same order.
        /// </summary>
        private static void SetBackupFileDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                        SqlDataReader reader)
        {
            command.Parameters[0].Value = reader[0];        // entry_id
            command.Parameters[1].Value = reader[1];        // size
            command.Parameters[2].Value = reader[3];        // compressed_size
            command.Parameters[3].Value = reader[4];        // file_type
            command.Parameters[4].Value = reader[5];        // name
            command.Parameters[5].Value = reader[2];        // last_lsn
        }

        private static void SetRestoreFileDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                         SqlDataReader reader)
        {
            command.Parameters[0].Value = reader[0];        // entry_id
            command.Parameters[1].Value = reader[1];        // size
            command.Parameters[2].Value = reader[3];        // compressed_size
            command.Parameters[3].Value = reader[4];        // file_type
            command.Parameters[4].Value = reader[5];        // name
            command.Parameters[5].Value = reader[2];        // last_lsn
        }

        private static void SetBackupLogDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                 SqlDataReader reader)
        {
            command.Parameters[0].Value = reader[0];        // id
            command.Parameters[1].Value = reader[2];        // code
            command.Parameters[2].Value = reader[3];        // sqlerrorcode
            command.Parameters[3].Value = reader[4];        // message
            command.Parameters[4].Value = reader[1];        // entry_type
        }

        private static void SetRestoreLogDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                  SqlDataReader reader)
        {
            command.Parameters[0].Value = reader[0];        // id
            command.Parameters[1].Value = reader[2];        // code
            command.Parameters[2].Value = reader[3];        // sqlerrorcode
            command.Parameters[3].Value = reader[4];        // message
            command.Parameters[4].Value = reader[1];        // entry_type
        }

        /// <summary>
        /// Binds a sqbdata restore row by column name into the 23 placeholders of the restore
        /// insert.
        /// </summary>
        private static void SetRestoreHistoryDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                            SqlDataReader reader)
        {
            Server requestedItem = request.HierarchyItem as Server;
            command.Parameters[0].Value = reader["id"];
            command.Parameters[1].Value = reader["msdb_restore_history_id"];
            command.Parameters[2].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime) reader["restore_start"]);
            try
            {
                // A restore that has not ended has a null end, and the cast fails; the start is
                // stored as the end instead, giving a zero-length row.
                command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime) reader["restore_end"]);
            }
            catch (InvalidCastException)
            {
                // When a restore starts, the restore_end value becomes None
                command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime) reader["restore_start"]);
            }
            command.Parameters[4].Value = reader["restore_type"];
            // On servers that are not case sensitive the name is lowercased before it is stored
            // and before the identity lookup, so "Sales" and "sales" map to one identity.
            string dbName = reader["dbname"].ToString();
            if (requestedItem != null && !requestedItem.IsCaseSensitive)
            {
                // If the database name is not case sensitive,
                // make writing to and querying the database not case sensitive - lower case only.
                dbName = dbName.ToLowerInvariant();
            }
            command.Parameters[5].Value = dbName;
            command.Parameters[6].Value = reader["encryption"];
            command.Parameters[7].Value = reader["compression_level"];
            command.Parameters[8].Value = reader["duration"];
            command.Parameters[9].Value = reader["size"];
            command.Parameters[10].Value = reader["compressed_size"];
            command.Parameters[11].Value = reader["speed"];
            command.Parameters[12].Value = reader["file_count"];
            command.Parameters[13].Value = reader["user_name"];
            command.Parameters[14].Value = reader["recovery_state"];
            if (!String.IsNullOrEmpty(dbName))
            {
                // May create and save a new database identity inside this import; see
                // GetDatabaseIdentityAndSave.
                command.Parameters[15].Value = GetDatabaseIdentityAndSave(requestedItem, dbName, command.Transaction);
            }
            else
            {
                command.Parameters[15].Value = PhysicalHierarchyItem.InvalidIdentity;
            }
            int maxError = (int) reader["code"];
            int maxSqlError = (int) reader["sqlerrorcode"];
            command.Parameters[16].Value = maxError;
            command.Parameters[17].Value = maxSqlError;
            // Restore rows get data_presort -2; status_sort is 200 with no errors, 100 with no SQL
            // error and a code below 500, and 0 otherwise.
            command.Parameters[18].Value = -2;
            if (maxError == 0 && maxSqlError == 0)
            {
                command.Parameters[19].Value = 200; // OUTCOME=HighlySuccessful
            }
            else if (maxSqlError == 0 && maxError < 500)
            {
                command.Parameters[19].Value = 100; // OUTCOME= weaklysucessful
            }
            else
            {
                command.Parameters[19].Value = 0; // OUTCOME=unsuccessful
            }

            try
            {
                string type = reader["restore_type"].ToString();
                command.Parameters[20].Value = GetSortIndexForRawBackupType(type);
            }
            catch (Exception)
            {
                command.Parameters[20].Value = 0;
            }

            VerificationTypes verificationTypesBitMask = VerificationTypes.None;
            VerificationTypes verificationOrRestoreFailureTypesBitMask = VerificationTypes.None;

            #region Determine Verifications and restore verification failures

            // The xp_restore_* procedures return restorechecksum = 1 if checksum
            //                               and returns restorecheckdb = 1 if CheckDb option is specified
            if (reader.VisibleFieldCount > 20)
            {
                // These columns are read only when the reader has more than 20 fields. Non-zero
                // means the check was requested, and a negative value marks it as failed.
                int checksum = (int) reader["checksum"];
                if (checksum != 0)
                {
                    verificationTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                    if (checksum < 0)
                    {
                        verificationOrRestoreFailureTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                    }
                }


                int checkDb = (int) reader["checkdb"];
                if (checkDb != 0)
                {
                    verificationTypesBitMask |= VerificationTypes.RestoreWithCheckDb;
                    if (checkDb < 0)
                    {
                        verificationOrRestoreFailureTypesBitMask |= VerificationTypes.RestoreWithCheckDb;
                    }
                }
            }
            // SQL error 3183 is recorded as a failed checksum check, whether or not the checksum
            // column was present.
            if (maxSqlError == 3183)
            {
                verificationTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                verificationOrRestoreFailureTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
            }
            command.Parameters[22].Value = (int) verificationOrRestoreFailureTypesBitMask;
            command.Parameters[21].Value = (int) verificationTypesBitMask;

            #endregion
        }

        /// <summary>
        /// Binds a sqbdata backup row by column name into the 24 placeholders of the backup insert.
        /// </summary>
        private static void SetBackupHistoryDataParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                           SqlDataReader reader)
        {
            Server requestedItem = request.HierarchyItem as Server;


            command.Parameters[0].Value = reader["id"];
            command.Parameters[1].Value = reader["backup_set_uuid"];
            command.Parameters[2].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime) reader["backup_start"]);
            
            try
            {
                // A backup still running has a non-DateTime end and gets its start as end; the
                // catch below covers the same case for readers that throw instead.
                if (reader["backup_end"] is DateTime)
                {
                    command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime)reader["backup_end"]);
                }
                else
                {
                    command.Parameters[3].Value = command.Parameters[2].Value;
                }
            }
            catch (InvalidCastException)
            {
                // When a backup starts, the backup_end value becomes None
                command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong((DateTime) reader["backup_start"]);
            }
            command.Parameters[4].Value = reader["backup_type"];
            string dbName = reader["dbname"].ToString();
            if (requestedItem != null && !requestedItem.IsCaseSensitive)
            {
                // If the database name is not case sensitive,
                // make writing to and querying the database not case sensitive - lower case only.
                dbName = dbName.ToLowerInvariant();
            }
            command.Parameters[5].Value = dbName;
            command.Parameters[6].Value = reader["encryption"];
            command.Parameters[7].Value = reader["compression_ratio"];
            command.Parameters[8].Value = reader["compression_level"];
            command.Parameters[9].Value = reader["duration"];
            command.Parameters[10].Value = reader["size"];
            command.Parameters[11].Value = reader["compressed_size"];
            command.Parameters[12].Value = reader["speed"];
            command.Parameters[13].Value = reader["threads"];
            command.Parameters[14].Value = reader["file_count"];
            command.Parameters[15].Value = reader["user_name"];
            // Database names are lowercased for servers that are not case sensitive before the
            // identity lookup, as in the restore setter.
            if (!String.IsNullOrEmpty(dbName))
            {
                command.Parameters[16].Value = GetDatabaseIdentityAndSave(requestedItem, dbName, command.Transaction);
            }
            else
            {
                command.Parameters[16].Value = PhysicalHierarchyItem.InvalidIdentity;
            }


            int maxError = (int)reader["code"];
            int maxSqlError = (int)reader["sqlerrorcode"];
            command.Parameters[17].Value = maxError;
            command.Parameters[18].Value = maxSqlError;
            // data_presort and status_sort are paired: no errors give 1/200, code 147 with no SQL
            // error gives 1/125, other codes below 500 with no SQL error give 1/100, and anything
            // else gives 0/0.
            if (maxError == 0 && maxSqlError == 0)
            {
                command.Parameters[20].Value = 1;
                command.Parameters[21].Value = 200;
            }
            else if (maxSqlError == 0 && maxError == 147)
            {
                command.Parameters[20].Value = 1;
                command.Parameters[21].Value = 125;
            }
            else if (maxSqlError == 0 && maxError < 500)
            {
                command.Parameters[20].Value = 1;
                command.Parameters[21].Value = 100;
            }
            else
            {
                command.Parameters[20].Value = 0;
                command.Parameters[21].Value = 0;
            }

            try
            {
                string type = reader["backup_type"].ToString();
                command.Parameters[22].Value = GetSortIndexForRawBackupType(type);
            }
            catch (Exception)
            {
                command.Parameters[22].Value = 0;
            }

            VerificationTypes verificationTypesBitMask = VerificationTypes.None;
            VerificationTypes verificationFailureTypesBitMask = VerificationTypes.None;

            #region Determine Verifications and Verification Failures

            // xp_backup_database returns verified = 1 if a RESTORE VERIFYONLY is run,
            //             and returns checksum = 1 if checksum is specified
            int verified = (int)reader["verified"];
            // Non-zero verified means a verify was requested; negative marks it failed.
            if (verified != 0)
            {
                verificationTypesBitMask |= VerificationTypes.BackupWithVerify;
                if (verified < 0)
                {
                    verificationFailureTypesBitMask |= VerificationTypes.BackupWithVerify;
                }
            }

            if (reader.VisibleFieldCount > 20 && ((int) reader["checksum"]) != 0)
            {
                verificationTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                if (verified < 0)
                {
                    verificationFailureTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                }
            }
            // SQL error 3043 is recorded as a failed checksum check.
            if (maxSqlError == 3043)
            {
                verificationTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
                verificationFailureTypesBitMask |= VerificationTypes.BackupOrRestoreWithChecksum;
            }

            command.Parameters[19].Value = verificationTypesBitMask;
            command.Parameters[23].Value = verificationFailureTypesBitMask;

            #endregion
        }

        /// <summary>
        /// Every msdb backup row gets the native values; when the description in column 11 starts
        /// with a fixed application-name prefix, SetV4Parameters overwrites some of them with
        /// figures parsed from that description.
        /// </summary>
        private static void SetBackupHistoryMSDBParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                           SqlDataReader dataReader, LocalTables table)
        {
            string appName = string.Empty;
            if (!dataReader.IsDBNull(11)) //description
            {
                appName = dataReader.GetString(11);
            }
            SetNativeParameters(request, command, dataReader, table);

            if (appName.StartsWith("ZalriLio SQL Backup (4"))
            {
                SetV4Parameters(request, command, dataReader, table);
            }


        }

        private static void SetNativeParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                          SqlDataReader dataReader, LocalTables table)
        {
            Server requestedItem = request.HierarchyItem as Server;
            //insert a command into local store
            command.Parameters[0].Value = 0;
            // Parameter 0 is fixed at 0: an entry_id of 0 marks msdb-imported rows.
            // GetLatestLocalRecordStartDate finds them by that value, and the history trims keep
            // them.
            command.Parameters[1].Value = dataReader.GetInt32(0);
            command.Parameters[2].Value = dataReader.GetGuid(1);
            command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong(dataReader.GetDateTime(2));
            command.Parameters[4].Value = SQLMarshaller.MarshalDateTimeToLong(dataReader.GetDateTime(3));
            command.Parameters[5].Value = dataReader.GetString(4);
            command.Parameters[6].Value = dataReader.GetString(5);
            command.Parameters[7].Value = 0;
            command.Parameters[8].Value = 0;
            command.Parameters[9].Value = 0;
            // Duration in seconds is end minus start; for example, 10:00:00 to 10:01:30 gives 90.
            command.Parameters[10].Value = (dataReader.GetDateTime(3) - dataReader.GetDateTime(2)).TotalSeconds;
            command.Parameters[11].Value = (long) dataReader.GetDecimal(6);
            command.Parameters[12].Value = 0;
            command.Parameters[13].Value = 0;
            command.Parameters[14].Value = 0;
            command.Parameters[15].Value = 0;
            command.Parameters[16].Value = dataReader.GetString(7);

            string dbName = dataReader.GetString(5);
            if (!String.IsNullOrEmpty(dbName))
            {
                command.Parameters[17].Value = GetDatabaseIdentityAndSave(requestedItem, dbName, command.Transaction);
            }
            else
            {
                command.Parameters[17].Value = PhysicalHierarchyItem.InvalidIdentity;
            }
            // source 0 marks a native row; SetV4Parameters sets it to 1 when the description
            // matches.
            command.Parameters[18].Value = 0;
            command.Parameters[19].Value = 1;
            command.Parameters[20].Value = 200;
            try
            {
                string type = dataReader[4].ToString();
                command.Parameters[21].Value = GetSortIndexForRawBackupType(type);
            }
            catch (Exception)
            {
                command.Parameters[21].Value = 0;
            }
        }

        /// <summary>
        /// Reads the text after the first ':' as fixed-width hex fields: 0–15, 16–31, 32–39
        /// (milliseconds divided by 1000), 40–47, 48–49 and 50–51. A short or malformed string
        /// throws and lands in the outer catch, which keeps the native values and marks source 1.
        /// No colon, or a colon at index 0, returns with source still 0.
        /// </summary>
        private static void SetV4Parameters(UpdateRequest request, SQLiteCommandWrapper command,
                                            SqlDataReader dataReader, LocalTables table)
        {
            try
            {
                string description = string.Empty;
                if (!dataReader.IsDBNull(11))
                {
                    description = dataReader.GetString(11);
                }
                int locidx = description.IndexOf(':');
                if (locidx > 0)
                {
                    description = description.Substring(locidx + 1);
                }
                else
                {
                    return;
                }

                long originalSize = 0;
                long compressedSize = 0;
                decimal dur = 0;
                long cpuMs = 0;
                int cpuThreads = 0;
                int verified = 0;
                string dbname = dataReader.GetString(5);
                bool isVerifiedOnly = false;
                string desc = description;
                string closs = desc.Substring(50, 2);
                string cLevel = desc.Substring(48, 2);
                dur = (decimal) long.Parse(desc.Substring(32, 8), NumberStyles.HexNumber);
                dur = dur / new Decimal(1000);

                cpuMs = long.Parse(desc.Substring(40, 8), NumberStyles.HexNumber);
                originalSize = long.Parse(desc.Substring(0, 16), NumberStyles.HexNumber);
                compressedSize = long.Parse(desc.Substring(16, 16), NumberStyles.HexNumber);
                verified = int.Parse(desc.Substring(50, 2), NumberStyles.HexNumber);
                cpuThreads = int.Parse(cLevel, NumberStyles.HexNumber);
                // Bit 128 of the flags field is taken out and recorded separately as the
                // verify-only flag; the remaining bits are stored as they are.
                if ((verified & 128) == 128)
                {
                    verified = verified & ~128;
                    isVerifiedOnly = true;
                }

                command.Parameters[7].Value = (isVerifiedOnly) ? 1 : 0; //is verify
                try
                {
                    if (originalSize != 0)
                    {
                        // The ratio is the percentage saved; for example, 1000 original and 250
                        // compressed give 75. It is skipped when the original size is 0.
                        command.Parameters[8].Value = (1.0 - ((double) compressedSize / (double) originalSize))*100.0;
                    }
                }
                catch
                {
                }
                command.Parameters[9].Value = verified;
                command.Parameters[10].Value = cpuMs;
                command.Parameters[11].Value = originalSize;
                command.Parameters[12].Value = compressedSize;
                command.Parameters[13].Value = dur;
                command.Parameters[14].Value = cpuThreads;
                command.Parameters[15].Value = cpuThreads;
                command.Parameters[18].Value = 1; // source v4
            }
            catch
            {
                command.Parameters[18].Value = 1;
            }
        }

        /// <summary>
        /// Binds an msdb restore row into the 14 placeholders of the msdb restore insert, with
        /// entry_id 0, as for msdb backups.
        /// </summary>
        private static void SetRestoreHistoryMSDBParameters(UpdateRequest request, SQLiteCommandWrapper command,
                                                            SqlDataReader dataReader, LocalTables table)
        {
            Server requestedItem = request.HierarchyItem as Server;
            //insert a command into local store
            command.Parameters[0].Value = 0;
            command.Parameters[1].Value = dataReader.GetInt32(0);
            // Start and end both come from column 1, so msdb-imported restores are stored as
            // zero-length rows.
            command.Parameters[2].Value = SQLMarshaller.MarshalDateTimeToLong(dataReader.GetDateTime(1));
            command.Parameters[3].Value = SQLMarshaller.MarshalDateTimeToLong(dataReader.GetDateTime(1));
            command.Parameters[4].Value = dataReader.GetString(5);
            string dbName = string.Empty;
            if (!dataReader.IsDBNull(2))
            {
                dbName = dataReader.GetString(2);
            }
            command.Parameters[5].Value = dbName;
            command.Parameters[6].Value = 0;
            command.Parameters[7].Value = dataReader.GetString(3);
            command.Parameters[8].Value = dataReader.GetBoolean(7);

            if (!String.IsNullOrEmpty(dbName))
            {
                command.Parameters[9].Value = GetDatabaseIdentityAndSave(requestedItem, dbName, command.Transaction);
            }
            else
            {
                command.Parameters[9].Value = PhysicalHierarchyItem.InvalidIdentity;
            }
            command.Parameters[10].Value = 0;
            command.Parameters[11].Value = 0;
            command.Parameters[12].Value = 200;
            try
            {
                string type = dataReader[5].ToString();
                command.Parameters[13].Value = GetSortIndexForRawBackupType(type);
            }
            catch (Exception)
            {
                command.Parameters[13].Value = 0;
            }
        }

        /// <summary>
        /// OR IGNORE keeps rows that are already cached. The loop creates 22 parameters, and
        /// position 12 is replaced by an Int64 parameter holding null.
        /// </summary>
        private static SQLiteCommandWrapper GetBackupHistoryMSDBInsertCommand(UpdateRequest request,
                                                                              LockedSqliteConnection localDataConnection,
                                                                              LocalTables table)
        {
            Server requestedItem = request.HierarchyItem as Server;
            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand("INSERT OR IGNORE INTO activityhistory (" +
                                              "\tentry_id,server,item_type,msdb_restore_history_id,backup_set_uuid,start,end,backup_type," +
                                              "dbname,encryption,compression_ratio,compression_level,duration,size,compressed_size," +
                                              "speed,threads,file_count,user_name,recovery_state,server_identity,database_identity,source,data_presort,status_sort,type_sort" +
                                              ")" +
                                              "VALUES(" +
                                              "?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\",\"B\",?,?,?,?,?,?,?,?,?," +
                                              "?,?,?,?,?,?,?,?,-1," + requestedItem.Identity + ",?,?,?,?,?)",
                                              localDataConnection);

            // Where null is added, a new parameter must be created of unknown type
            for (int i = 0; i <= 21; i++)
            {
                SQLiteParameterWrapper param = command.CreateParameter();
                if (i == 12)
                {
                    param = new SQLiteParameterWrapper(DbType.Int64, null);
                }
                command.Parameters.Add(param);
            }

            command.Prepare();

            return command;
        }

        /// <summary>
        /// OR IGNORE with 14 placeholders; the columns this import cannot fill are fixed at 0 in
        /// the SQL text.
        /// </summary>
        private static SQLiteCommandWrapper GetRestoreHistoryMsdbInsertCommand(UpdateRequest request,
                                                                               LockedSqliteConnection localDataConnection,
                                                                               LocalTables table)
        {
            Server requestedItem = request.HierarchyItem as Server;

            SQLiteCommandWrapper command =
                SQLiteUtilities.CreateCommand("INSERT OR IGNORE INTO activityhistory (" +
                                              "\tentry_id,server,item_type,msdb_restore_history_id,backup_set_uuid,start,end,backup_type," +
                                              "dbname,encryption,compression_ratio,compression_level,duration,size,compressed_size," +
                                              "speed,threads,file_count,user_name,recovery_state,server_identity,database_identity,source,data_presort,status_sort,type_sort" +
                                              ") VALUES(" +
                                              "?,\"" + EngineUtilities.EscapeSQLLiteral(requestedItem.ConnectionInformation.ServerName) + "\"" +
                                              ",'R',?,-1,?,?,?,?,0,0,0,?,0,0,0,0,0,?,?," + requestedItem.Identity + ",?,?,?,?,?)",
                                              localDataConnection);

            for (int i = 0; i <= 13; i++)
            {
                SQLiteParameterWrapper param = command.CreateParameter();
                command.Parameters.Add(param);
            }

            command.Prepare();

            return command;
        }



        /// <summary>
        /// Maps raw type codes to the type_sort column, from D at 11 down to X_H at 2; any other
        /// code, including X_C, gives 0. A descending sort on type_sort lists D first.
        /// </summary>
        private static int GetSortIndexForRawBackupType(string rawBackupType)
        {
            switch (rawBackupType)
            {
                case "D":
                    return 11;
                case "I":
                    return 10;
                case "L":
                    return 9;
                case "F":
                    return 8;
                case "G":
                    return 7;
                case "P":
                    return 6;
                case "Q":
                    return 5;
                case "V":
                    return 4;
                case "X_F":
                    return 3;
                case "X_H":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// An empty name gives InvalidIdentity without touching the map. Otherwise the key is the
        /// lowercased name plus the delimiter, so "SQL01" and "sql01" share an identity. Saving is
        /// left to callers.
        /// </summary>
        internal static int GetServerIdentity(string serverName, out bool createdNew)
        {
            createdNew = false;
            if (String.IsNullOrEmpty(serverName))
            {
                return PhysicalHierarchyItem.InvalidIdentity;
            }
            
            return FetchOrCreateIdentity(GetServerKey(serverName), out createdNew);
        }

        /// <summary>
        /// Given a server and database get the database identity. Note The database name is NOT CHANGED is the server is not case sensitive: 
        /// A marshaller must convert database names to lowercase before setting datbase names before querying a data set obtained without marshalling 
        /// method using this method and the database names are case insensitive.
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="server"></param>
        /// <param name="createdNew">Whether a new database identity was created</param>
        /// <returns></returns>
        internal static int GetDatabaseIdentity(string databaseName, Server server, out bool createdNew)
        {
            // An empty name or null server throws ArgumentException; names made only of spaces are
            // allowed and reach the placeholder in GetDatabaseKey.
            if (String.IsNullOrEmpty(databaseName) || server == null)
                throw new ArgumentException();

            return FetchOrCreateIdentity(GetDatabaseKey(server, databaseName), out createdNew);
        }

        /// <summary>
        /// This method exists to reduce the number of calls to SaveIdentity (which performs
        /// a write) when a new database name is introduced.
        /// 
        /// This method only saves new databases so it is safe to call with existing databases or
        /// databases that already exist in the database list.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="databaseName"></param>
        /// <param name="transaction"></param>
        private static int GetDatabaseIdentityAndSave(Server server, string databaseName, IDbTransaction transaction)
        {
            if (server == null || databaseName == null)
                throw new ArgumentException();

            bool createdNew;
            int ident = GetDatabaseIdentity(databaseName, server, out createdNew);
            // The shared flag also covers identities created elsewhere, for example by
            // GetServerIdentity, that have not been written yet, so they are saved together with
            // this one.
            if (createdNew || s_needIdentitiySave)
            {
                SaveIdentity(ident, transaction);
                s_needIdentitiySave = false;
            }
            return ident;
        }

        /// <summary>
        /// Returns the existing identity or hands out the next number under the map's lock. Numbers
        /// come from a counter that only grows, and the map has no removal in this class.
        /// </summary>
        private static int FetchOrCreateIdentity(string key, out bool createdNew)
        {
            createdNew = false;
            lock (m_mapNameToIdentity)
            {

                int ident;
                if (m_mapNameToIdentity.TryGetValue(key, out ident) == false)
                {
                    // New Identity
                    ident = m_nextIdentity++;
                    m_mapNameToIdentity.Add(key, ident);
                    createdNew = true;
                    s_needIdentitiySave = true;
                }

                return ident;
            }
        }

        /// <summary>
        /// Example: "SQL01\Inst" becomes "sql01\inst|--&gt;|".
        /// </summary>
        private static string GetServerKey(string serverName)
        {
            serverName = serverName.ToLowerInvariant();            
            return serverName + Delimiter;
        }
        /// <summary>
        /// The server part is always lowercased, the database part only when the server is not case
        /// sensitive, and trailing spaces are trimmed. For example, a case-insensitive "SQL01" with
        /// "Sales  " gives "sql01|--&gt;|sales".
        /// </summary>
        private static string GetDatabaseKey(Server server, string databaseName)
        {
            string tServerName = server.ConnectionInformation.ServerName;
            tServerName = tServerName.ToLowerInvariant();
            if (!server.IsCaseSensitive)
            {
                databaseName = databaseName.ToLowerInvariant();
            }
            databaseName = databaseName.TrimEnd(' ');
            if (string.IsNullOrEmpty(databaseName))
            {
                // A name that trims to empty gets a fixed placeholder, so the key never equals the
                // server's own key.
                databaseName = "{C381430D-4194-416f-8101-D6559496E4D3}";
            }
            return tServerName + Delimiter + databaseName;
        }

        /// <summary>
        /// Load server and database identities from the local data cache, which is a SQLite file. Note:
        /// This is the same file as that used to store backup and restore history.
        /// </summary>
        private static void LoadIdentities()
        {
            // Rebuilds the map from the Identities table and sets the next identity one above the
            // highest loaded, so an empty table starts at 1. An exception propagates to the static
            // constructor, which marks the cache unavailable.
            try
            {
                LocalDataCache.Cache.GetLock((DataRequest)null).AcquireReaderLock();

                lock (m_mapNameToIdentity)
                {
                    int highestIdentity = 0;
                    m_mapNameToIdentity.Clear();

                    using (LockedSqliteConnection connection = LocalDataCache.Cache.GetLocalDataConnection((BaseHierarchyItem)null))
                    {
                        connection.Open();

                        using (SQLiteCommandWrapper command = GetLoadIdentitiesCommand(connection))
                        {
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    m_mapNameToIdentity[dataReader.GetString(0)] = dataReader.GetInt32(1);
                                    highestIdentity = Math.Max(highestIdentity, dataReader.GetInt32(1));
                                }
                            }
                        }
                    }
                    m_nextIdentity = highestIdentity + 1;
                }
            }
            finally
            {
                LocalDataCache.Cache.GetLock((DataRequest)null).ReleaseReaderLock();
            }
        }

        private static SQLiteCommandWrapper GetLoadIdentitiesCommand(LockedSqliteConnection connection)
        {
            return SQLiteUtilities.CreateCommand("SELECT Name, Identity FROM Identities", connection);
        }

        /// <summary>
        /// Writes every name and identity pair with REPLACE in one transaction, so the cost grows
        /// with the number of identities ever created rather than with the new ones.
        /// </summary>
        private static void SaveIdentities()
        {
            try
            {
                LocalDataCache.Cache.GetLock((DataRequest)null).AcquireWriterLock();

                lock (m_mapNameToIdentity)
                {
                    using (LockedSqliteConnection connection = LocalDataCache.Cache.GetLocalDataConnection((BaseHierarchyItem)null))
                    {
                        connection.Open();

                        // Call SaveIdentities within a SQLite transaction. When it 
                        // isn't, it may really slow down query response times while 
                        // waiting for the table to unlock it.
                        using (IDbTransaction transaction = connection.BeginTransaction())
                        {
                            // The command is created with no transaction set on it; the
                            // transaction opened just above is the one committed after the loop.
                            SQLiteCommandWrapper command = GetSaveIdentitiesCommand(connection, null);
                            try
                            {
                                foreach (KeyValuePair<string, int> item in m_mapNameToIdentity)
                                {
                                    command.Parameters[0].Value = item.Key;
                                    command.Parameters[1].Value = item.Value;
                                    command.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            finally
                            {
                                command.Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                LocalDataCache.Cache.GetLock((DataRequest)null).ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Two positional parameters for name and identity; the transaction is attached only when
        /// one is given.
        /// </summary>
        private static SQLiteCommandWrapper GetSaveIdentitiesCommand(LockedSqliteConnection connection, IDbTransaction transaction)
        {
            SQLiteCommandWrapper command = SQLiteUtilities.CreateCommand("REPLACE INTO Identities ([Name],[Identity]) VALUES (?,?);", connection);
            command.Parameters.Add(command.CreateParameter());
            command.Parameters.Add(command.CreateParameter());
            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            command.Prepare();
            return command;
        }


        /// <summary>
        /// Throws for InvalidIdentity; otherwise it writes the whole map through SaveIdentities
        /// rather than just this one identity.
        /// </summary>
        private static void SaveIdentity(int identity, IDbTransaction transaction)
        {
            if (identity == PhysicalHierarchyItem.InvalidIdentity)
            {
                throw new InvalidOperationException();
            }
            SaveIdentities();
        }

        /// <summary>
        /// Identity key mapped to its number; see GetServerKey and GetDatabaseKey for the key
        /// formats.
        /// </summary>
        private static readonly Dictionary<string, int> m_mapNameToIdentity = new Dictionary<string, int>();

        /// <summary>
        /// Reset by LoadIdentities to one above the highest stored identity.
        /// </summary>
        private static int m_nextIdentity = 1;

        /// <summary>
        /// Set when FetchOrCreateIdentity adds an entry and cleared after
        /// GetDatabaseIdentityAndSave saves, so new server identities get written on the next
        /// database save.
        /// </summary>
        private static bool s_needIdentitiySave = false;

    }
}
