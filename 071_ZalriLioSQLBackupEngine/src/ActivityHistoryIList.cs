/*
 * Presents the activity history of a database or server as a paged list whose rows are fetched
 * asynchronously from DataManager, covering either all history or only restorable backups
 * depending on a flag fixed at construction. The base class requests a row count and pages through
 * RequestRowCount and RequestRows, each returning a Guid for the request. The page callback finds
 * the page range recorded under the callback's session ID, fills the cache from the reader and
 * raises an update. A change notification from the owning server reinitializes the list, and
 * Dispose unsubscribes and makes later callbacks no-ops.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// An IList that loads an individual item's activity history from the server
    /// </summary>
    public class ActivityHistoryIList : DataManagerBasedIList<ActivityHistoryItem>, IDisposable
    {
        /// <summary>
        /// Set once in the constructor, this flag decides between the restorable-backup queries and
        /// the general DataManager queries for every count, page and index request.
        /// </summary>
        private readonly bool m_restorableBackupsOnly;
        private bool m_disposed;

        public ActivityHistoryIList(BaseHierarchyItem item)
            : this(item, false, false)
        {
        }

        /// <summary>
        /// For a Database the subscription is on its Server's event, so any history change on that
        /// server reinitializes this list. Other item types get no subscription. With
        /// delayInitialize true, no load is started here.
        /// </summary>
        public ActivityHistoryIList(BaseHierarchyItem item, bool restorableBackupsOnly, bool delayInitialize)
            : base(item)
        {
            m_restorableBackupsOnly = restorableBackupsOnly;
            if (item is Database)
            {
                (item as Database).Server.ActivityHistoryChanged += DataManagerBasedIList_ActivityHistoryChanged;
            }
            else if (item is Server)
            {
                (item as Server).ActivityHistoryChanged += DataManagerBasedIList_ActivityHistoryChanged;
            }
            if (!delayInitialize)
            {
                InitializeList();
            }
        }

        public bool RestorableBackupsOnly
        {
            get
            {
                return m_restorableBackupsOnly;
            }
        }

        protected override bool Disposed
        {
            get
            {
                return m_disposed;
            }
        }

        /// <summary>
        /// Uses the same restorable filter and sort columns as RequestRows, so the index returned
        /// through callBack matches a position in this list.
        /// </summary>
        public void GetIndexFromID(long id, ProcessDataDelegate callBack)
        {
            if (!m_restorableBackupsOnly)
            {
                DataManager.GetIndexFromID(m_item, SortOrderCols, SortOrderAsc, id, callBack);
            }
            else
            {
                DataManager.GetRestorableBackupIndexFromID(m_item, SortOrderCols, SortOrderAsc, id, callBack);
            }
        }

        protected override Guid RequestRowCount()
        {
            return m_restorableBackupsOnly
                       ? DataManager.GetRestorableBackupRowCount(m_item, ProcessRowCountCallBack)
                       : DataManager.GetRowCount(m_item, ProcessRowCountCallBack);
        }

        protected override Guid RequestRows(long firstRow, long rowsToLoad)
        {
            return m_restorableBackupsOnly
                       ? DataManager.GetRestorableBackupRows(m_item, firstRow, rowsToLoad, SortOrderCols, SortOrderAsc,
                                                             ProcessDataCallback)
                       : DataManager.GetRows(m_item, firstRow, rowsToLoad, SortOrderCols, SortOrderAsc, ProcessDataCallback);
        }

        private void ProcessDataCallback(ProcessDataEventArgs args)
        {
            // Callbacks that arrive after disposal are dropped, and FireRequestRemoved is not
            // raised for them.
            if (m_disposed)
            {
                return;
            }
            lock (this)
            {
                var sessionID = args.SessionID;
                // The entry is removed so each session ID is consumed once. Element 0 is the start
                // page and element 1 is the end page.
                long[] range = RequestIDs[sessionID];
                RequestIDs.Remove(sessionID);
                long startPage = range[0];
                long endPage = range[1];
                // Rows go to absolute list positions. With a PageSize of 50 and a startPage of 3,
                // the first row lands at 150, then 151, and so on.
                long insertPosition = PageSize*startPage;
                var activityHistoryReader = new ActivityHistoryReader(args.DataReader);
                var rowCount = 0;
                while (activityHistoryReader.Read())
                {
                    var activityHistoryItem = new ActivityHistoryItem(activityHistoryReader);
                    InsertCacheItem(GetCacheOffset(insertPosition),
                                    new CacheItem<ActivityHistoryItem>(insertPosition, activityHistoryItem));
                    insertPosition++;
                    rowCount++;
                }
                FireDataUpdated("Updated pages " + startPage + " to " + endPage);
            }
            // This is raised outside the lock, after the cache has been updated.
            FireRequestRemoved();
        }

        /// <summary>
        /// Calls InitializeList on every notification, whatever time or item the event args carry.
        /// </summary>
        private void DataManagerBasedIList_ActivityHistoryChanged(object sender, PhysicalHierarchyItemTimeEventArgs e)
        {
            InitializeList();
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ActivityHistoryIList()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the explicit Dispose path unsubscribes from the server event, because the finalizer
        /// path must not touch other managed objects. Both paths set m_disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_item is Database)
                    {
                        (m_item as Database).Server.ActivityHistoryChanged -=
                            DataManagerBasedIList_ActivityHistoryChanged;
                    }
                    else if (m_item is Server)
                    {
                        (m_item as Server).ActivityHistoryChanged -= DataManagerBasedIList_ActivityHistoryChanged;
                    }
                }
                m_disposed = true;
            }
        }
        #endregion
    }
}
