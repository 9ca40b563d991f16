/*
 * Keeps a per-server list of running backup, restore and upload operations up to date by polling
 * the server and reconciling each poll with the list. ServerInProgressItem holds one operation's
 * details and a process-wide unique ID. ServerInProgressItems.Update fetches the current items,
 * merges them into the list using IsSameTask as the identity test, and marks items missing from
 * the poll as finished. Finished non-upload items are checked against the database's activity
 * history, where RemoveInProgressItem drops the tracked item whose start is closest to each
 * history entry. Finished uploads are dropped in the same Update; other finished items are dropped
 * after about 30 seconds.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    ///     Represents an operation that is in progress on a <see cref="Server" />.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Returns an object that contains a (non-exhaustive) selection of
    ///         details about a <see cref="Server" />'s in-progress operation, such
    ///         as an upload or backup of a database.
    ///     </para>
    /// </remarks>
    /// <seealso cref="Server.GetInProgressItems"/>
    public class ServerInProgressItem
    {
        /// <summary>
        /// Shared by all instances and read-and-incremented under m_LockNextID, so each item
        /// created in the process gets a distinct ID starting at 1. The ID is not part of
        /// IsSameTask.
        /// </summary>
        private static int m_NextID = 1;
        private static readonly object m_LockNextID = new object();

        private readonly int m_ID;
        /// <summary>
        /// Defaults to an Unknown type rather than null; Update skips any polled item whose
        /// BackupType is null.
        /// </summary>
        private BackupType m_BackupType = new BackupType(true, BackupTypes.Unknown);
        private long m_CompressedBytes;
        private int m_CompressionLevel;
        private int m_DatabaseIdentity;
        private ActivityHistoryEncryption m_Encryption;
        private DateTime m_EndDate;
        private bool m_IsFinished;
        private bool m_IsUpload;
        private string m_Login;
        private long m_ProcessedBytes;
        private Server m_Server;
        private DateTime m_StartDate;

        /// <summary>
        ///     Creates a new <see cref="ServerInProgressItem" />
        /// </summary>
        public ServerInProgressItem()
        {
            lock (m_LockNextID)
            {
                m_ID = m_NextID++;
            }
        }

        /// <summary>
        /// Set by RemoveInProgressItemsIfTimedOut on the first pass that finds the item finished,
        /// not when the server last reported it. The item is removed once this stamp is more than
        /// 30 seconds old.
        /// </summary>
        public DateTime? LastSeen { get; set; }

        /// <summary>
        ///     Returns the numeric ID that represents this in progress item.
        /// </summary>
        public int ID
        {
            get { return m_ID; }
        }

        /// <summary>
        ///     Returns or sets the <see cref="Server" /> on which this operation is in progress.
        /// </summary>
        public Server Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }

        /// <summary>
        ///     Returns the DatabaseIdentity of the database on which this operation is in progress.
        /// </summary>
        public int DatabaseIdentity
        {
            get { return m_DatabaseIdentity; }
            set { m_DatabaseIdentity = value; }
        }

        /// <summary>
        ///     Returns the login on which this operation is in progress.
        /// </summary>
        public string Login
        {
            get { return m_Login; }
            set { m_Login = value; }
        }

        /// <summary>
        ///     Returns the number of bytes that SQL Backup has processed so far.
        /// </summary>
        public long ProcessedBytes
        {
            get { return m_ProcessedBytes; }
            set { m_ProcessedBytes = value; }
        }

        /// <summary>
        ///     Returns the number of bytes that SQL Backup has compressed so far.
        /// </summary>
        public long CompressedBytes
        {
            get { return m_CompressedBytes; }
            set { m_CompressedBytes = value; }
        }


        /// <summary>
        ///     Returns the backup type of this operation.
        /// </summary>
        public BackupType BackupType
        {
            get { return m_BackupType; }
            set { m_BackupType = value; }
        }

        /// <summary>
        ///     Returns the compression level that has been used for this operation.
        /// </summary>
        public int CompressionLevel
        {
            get { return m_CompressionLevel; }
            set { m_CompressionLevel = value; }
        }


        /// <summary>
        ///     Returns the <see cref="ActivityHistoryEncryption" /> (if any) that was used for this operation.
        /// </summary>
        public ActivityHistoryEncryption Encryption
        {
            get { return m_Encryption; }
            set { m_Encryption = value; }
        }

        /// <summary>
        ///     Returns the start date/time of this operation.
        /// </summary>
        public DateTime StartDate
        {
            get { return m_StartDate; }
            set
            {
                // Setting the start also resets the end to the same value, so Duration is zero
                // until EndDate is set. EndDate must be assigned after StartDate, or it is
                // overwritten.
                m_StartDate = value; 
                m_EndDate = value;
            }
        }

        /// <summary>
        ///     Returns the end date/time of this operation.
        /// </summary>
        public DateTime EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }


        /// <summary>
        ///     Returns the duration of this operation.
        /// </summary>
        public TimeSpan Duration
        {
            get { return EndDate - StartDate; }
        }

        /// <summary>
        ///     Returns whether or not this operation has finished.
        /// </summary>
        public bool IsFinished
        {
            get { return m_IsFinished; }
            set { m_IsFinished = value; }
        }

        public bool IsUpload
        {
            get { return m_IsUpload; }
            set { m_IsUpload = value; }
        }

        /// <summary>
        /// Copied from each poll in Update unless the tracked item's status is "Cancelling", which
        /// is kept.
        /// </summary>
        public string UploadStatus { get; set; }

        /// <summary>
        /// Compared in IsSameTask only when the item is an upload.
        /// </summary>
        public string FileName { get; set; }

        public int UploadId { get; set; }

        /// <summary>
        ///     Returns a string representation of this <see cref="ServerInProgressItem" />.
        /// </summary>
        public override string ToString()
        {
            // Reads the fields directly; Server, BackupType and Encryption are formatted with
            // their own ToString.
            return string.Format(
                "#{0} on {1} Database={2}\r\n" +
                "Login: {3}\r\n" +
                "Processed: {4} bytes\r\n" +
                "Compressed: {5} bytes\r\n" +
                "Type: {6}\r\n" +
                "Compression Level: {7}\r\n" +
                "Encryption: {8}\r\n" +
                "Start: {9}\r\n" +
                "End: {10}",
                m_ID, m_Server, m_DatabaseIdentity, m_Login, m_ProcessedBytes, m_CompressedBytes, m_BackupType,
                m_CompressionLevel,
                m_Encryption, m_StartDate, m_EndDate);
        }
    }

    /// <summary>
    ///     Tracks the operations that are in progress on a <see cref="Server" />.
    /// </summary>
    public class ServerInProgressItems
    {
        /// <summary>
        /// Tolerance used when matching activity-history entries to tracked items by start time,
        /// and when widening the activity-history query window on both sides.
        /// </summary>
        private const int SAME_ITEM_THRESHOLD_MS = 999; //less than 1000ms

        private static readonly TimeSpan SAME_ITEM_THRESHOLD_TIMESPAN = new TimeSpan(0, 0, 0, 0, SAME_ITEM_THRESHOLD_MS);
        private readonly Server m_Server;

        private readonly List<ServerInProgressItem> m_Items = new List<ServerInProgressItem>();
        /// <summary>
        /// Earliest StartDate among tracked items, or MaxValue when there are none; it lets
        /// RemoveInProgressItem return early. It is lowered on add and recomputed after
        /// RemoveInProgressItem, but not after the timeout and upload removals. It can therefore
        /// lie earlier than the true minimum, which only makes the early return rarer.
        /// </summary>
        private DateTime m_minTime = DateTime.MaxValue;

        public ServerInProgressItems(Server server)
        {
            m_Server = server;
        }

        public IList<ServerInProgressItem> Items
        {
            get
            {
                // Returns a copy taken under the lock, so callers can enumerate it while Update
                // changes the list.
                lock (this)
                {
                    return new List<ServerInProgressItem>(m_Items);
                }
            }
        }

        public int ItemCount
        {
            get
            {
                lock (this)
                {
                    return m_Items.Count;
                }
            }
        }

        /// <summary>
        /// Identity test across polls. It compares the fields that stay fixed for one operation:
        /// server by reference, database, exact start time, backup kind and type, compression,
        /// encryption, the upload flag and, for uploads, the file name. It ignores progress fields
        /// such as the byte counts, EndDate and UploadStatus, which change between polls. Two null
        /// BackupTypes count as equal.
        /// </summary>
        public static bool IsSameTask(ServerInProgressItem a, ServerInProgressItem b)
        {
            if (!ReferenceEquals(a.Server, b.Server))
            {
                return false;
            }
            if (a.DatabaseIdentity != b.DatabaseIdentity)
            {
                return false;
            }
            if (a.StartDate != b.StartDate)
            {
                return false;
            }
            if (a.BackupType != null)
            {
                if (b.BackupType == null)
                {
                    return false;
                }
                if (a.BackupType.IsBackup != b.BackupType.IsBackup)
                {
                    return false;
                }
                if (a.BackupType.Type != b.BackupType.Type)
                {
                    return false;
                }
            }
            else if (b.BackupType != null)
            {
                return false;
            }
            if (a.CompressionLevel != b.CompressionLevel)
            {
                return false;
            }
            if (a.Encryption != b.Encryption)
            {
                return false;
            }
            if (a.IsUpload != b.IsUpload)
            {
                return false;
            }
            if (a.IsUpload && a.FileName != b.FileName)
            {
                return false;
            }
            return true;
        }

        internal void Update()
        {
            // Fetched before taking the lock, so the call to the server is not made while holding
            // it.
            var newItems = m_Server.GetInProgressItems();
            lock (this)
            {
                foreach (var newItem in newItems)
                {
                    // Polled items with no type, and restore-file-list, restore-header and verify
                    // operations, are never tracked.
                    if (newItem.BackupType == null ||
                        newItem.BackupType.Type == BackupTypes.RestoreFileList ||
                        newItem.BackupType.Type == BackupTypes.RestoreHeader ||
                        newItem.BackupType.Type == BackupTypes.Verify)
                    {
                        continue;
                    }
                    var sameTaskAlreadyInList = false;
                    // Every matching known item is updated, not just the first one found.
                    foreach (var knownItem in m_Items)
                    {
                        if (IsSameTask(newItem, knownItem))
                        {
                            if (newItem.IsUpload)
                            {
                                // Keeps a local "Cancelling" status from being overwritten by the
                                // server's report.
                                if (knownItem.UploadStatus != "Cancelling")
                                {
                                    knownItem.UploadStatus = newItem.UploadStatus;
                                }
                            }
                            else
                            {
                                knownItem.ProcessedBytes = newItem.ProcessedBytes;
                                knownItem.CompressedBytes = newItem.CompressedBytes;
                                knownItem.EndDate = newItem.EndDate;
                            }
                            sameTaskAlreadyInList = true;
                        }
                    }
                    if (sameTaskAlreadyInList) continue;
                    // A new operation is appended, and m_minTime is lowered if this start is
                    // earlier.
                    m_Items.Add(newItem);
                    if (newItem.StartDate < m_minTime)
                    {
                        m_minTime = newItem.StartDate;
                    }
                }
                // Iterates a copy because the activity-history callback below can call
                // RemoveInProgressItem, which removes entries from m_Items. Monitor locks are
                // re-entrant, so that call can take the lock again on the same thread.
                foreach (var knownItem in new List<ServerInProgressItem>(m_Items))
                {
                    var isInNewItems = false;
                    foreach (var newItem in newItems)
                    {
                        if (IsSameTask(knownItem, newItem))
                        {
                            isInNewItems = true;
                        }
                    }
                    if (isInNewItems)
                    {
                        continue;
                    }
                    // An upload that vanished from the poll is only marked finished;
                    // RemoveFinishedUploads then drops it before Update returns.
                    if (knownItem.IsUpload)
                    {
                        knownItem.IsFinished = true;
                        continue;
                    }
                    var db = (Database) PhysicalHierarchyItem.GetByIdentity(knownItem.DatabaseIdentity);
                    // This happens only the first time an item goes missing. The history is
                    // queried from 999 ms before its start to 999 ms after its last known end, and
                    // each history row found removes the closest matching tracked item. Either
                    // way, the item is then marked finished and left to the timeout.
                    if (!knownItem.IsFinished)
                    {
                        db.GetActivityHistory(knownItem.StartDate - SAME_ITEM_THRESHOLD_TIMESPAN,
                                              knownItem.EndDate + SAME_ITEM_THRESHOLD_TIMESPAN,
                                              RemoveInProgressItemsThatAreInActivityHistory);
                    }
                    knownItem.IsFinished = true;
                }
                // Runs after all items have been marked, so an item finished in this pass only
                // gets LastSeen stamped now; it is removed on a later Update more than 30 seconds
                // on.
                RemoveInProgressItemsIfTimedOut();
                RemoveFinishedUploads();
            }
        }

        internal void RemoveInProgressItem(DateTime startDate, int databaseIdentity, BackupType backupType,
                                           int compressionLevel, ActivityHistoryEncryption encryption)
        {
            lock (this)
            {
                // Nothing can match if the list is empty or the start is more than 999 ms before
                // the earliest tracked start.
                if (m_Items.Count == 0 || startDate.Ticks < (m_minTime - SAME_ITEM_THRESHOLD_TIMESPAN).Ticks)
                {
                    return;
                }
                ServerInProgressItem closestItem = null;
                long closestDiff = 0;
                foreach (var item in m_Items)
                {
                    // Matches on database, compression, encryption and backup-versus-restore. The
                    // exact backup type is compared only for backups, so a restore entry can match
                    // a restore item of any type.
                    if (item.DatabaseIdentity == databaseIdentity &&
                        item.BackupType != null &&
                        item.BackupType.IsBackup == backupType.IsBackup &&
                        item.CompressionLevel == compressionLevel && item.Encryption == encryption &&
                        (!item.BackupType.IsBackup || item.BackupType.Type == backupType.Type))
                    {
                        var diff = startDate - item.StartDate;
                        var diffAbs = Math.Abs((long) diff.TotalMilliseconds);
                        // Keeps the candidate with the smallest absolute start difference within
                        // 999 ms, with milliseconds truncated toward zero. For an entry at
                        // 10:00:00.500, items at 10:00:00.000 (500 ms) and 10:00:01.200 (700 ms)
                        // both qualify, and the first is chosen. On a tie the earlier one in the
                        // list wins, and at most one item is removed per call.
                        if (diffAbs <= SAME_ITEM_THRESHOLD_MS &&
                            (closestItem == null || closestDiff > diffAbs))
                        {
                            closestItem = item;
                            closestDiff = diffAbs;
                        }
                    }
                }
                if (closestItem != null)
                {
                    m_Items.Remove(closestItem);
                    // Recomputes the earliest start from scratch; it returns to MaxValue if the
                    // list is now empty.
                    m_minTime = DateTime.MaxValue;
                    foreach (var item in m_Items)
                    {
                        if (item.StartDate < m_minTime)
                        {
                            m_minTime = item.StartDate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from Update under its lock. It collects the items first and then removes them,
        /// because a List cannot be changed while it is being enumerated.
        /// </summary>
        private void RemoveFinishedUploads()
        {
            var itemsToRemove = new List<ServerInProgressItem>();
            foreach (var item in m_Items)
            {
                if (item.IsUpload && item.IsFinished)
                {
                    itemsToRemove.Add(item);
                }
            }
            foreach (var itemToRemove in itemsToRemove)
            {
                m_Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Called under Update's lock. A finished item gets LastSeen set to now on the first pass;
        /// on a later pass, once that stamp is more than 30 seconds old, the item is removed.
        /// </summary>
        private void RemoveInProgressItemsIfTimedOut()
        {
            var itemsToRemove = new List<ServerInProgressItem>();
            foreach (var item in m_Items)
            {
                if (item.IsFinished)
                {
                    if (!item.LastSeen.HasValue)
                    {
                        item.LastSeen = DateTime.Now;
                    }
                    else if (item.LastSeen.Value < DateTime.Now - new TimeSpan(0,0,30))
                    {
                        itemsToRemove.Add(item);
                    }
                }
            }
            foreach (var itemToRemove in itemsToRemove)
            {
                m_Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Callback passed to GetActivityHistory in Update. Each history row is turned into an
        /// ActivityHistoryItem and passed to RemoveInProgressItem, so every row can remove at most
        /// one tracked item.
        /// </summary>
        private void RemoveInProgressItemsThatAreInActivityHistory(ProcessDataEventArgs args)
        {
            var reader = new ActivityHistoryReader(args.DataReader);
            while (reader.Read())
            {
                var item = new ActivityHistoryItem(reader);
                RemoveInProgressItem(item.Date, item.DatabaseIdentity, item.BackupType, (int) item.CompressionLevel, item.Encryption);
            }
        }
    }
}
