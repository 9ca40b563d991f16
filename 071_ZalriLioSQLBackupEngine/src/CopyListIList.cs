/*
 * Serves copy list items for a database or server as a paged, cached list whose rows come from
 * DataManager requests. The two request overrides pass callbacks into DataManager, and
 * ProcessDataCallback stores each returned row in the cache at its absolute row position before
 * notifying listeners. A change in the server's activity history reinitializes the list, and
 * disposing detaches that handler.
 */
using System;
using System.Data.SqlTypes;
using ZalriLio.SQLBackup.Engine;

namespace ZalriLio.SQLBackup.Engine
{
    public class CopyListIList : DataManagerBasedIList<CopyListItem>, IDisposable
    {
        private bool m_disposed;
        private readonly Server m_server;

        public CopyListIList(BaseHierarchyItem item) : base(item)
        {
            // The server comes from either a database or a server item; for any other item it
            // stays null and no handler is attached.
            if (item is Database database) m_server = database.Server;
            else if (item is Server server) m_server = server;

            if (m_server != null)
            {
                m_server.ActivityHistoryChanged += DataManagerBasedIList_ActivityHistoryChanged;
            }
        }

        protected override bool Disposed
        {
            get => m_disposed;
        }

        protected override Guid RequestRowCount()
        {
            return DataManager.GetCopyListCount(m_item, ProcessRowCountCallBack);
        }

        protected override Guid RequestRows(long firstRow, long rowsToLoad)
        {
            return DataManager.GetCopyListRows(m_item, firstRow, rowsToLoad, SortOrderCols, SortOrderAsc, ProcessDataCallback);
        }

        private void ProcessDataCallback(ProcessDataEventArgs args)
        {
            // Rows that arrive after disposal are dropped without touching the cache.
            if (m_disposed) return;

            lock (this)
            {
                var sessionId = args.SessionID;
                // The session's entry holds the begin and end page of the request and is removed
                // once used.
                var requestCache = RequestIDs[sessionId];
                RequestIDs.Remove(sessionId);
                var beginPage = requestCache[0];
                var endPage = requestCache[1];
                // With a PageSize of 100 and a begin page of 3, the first row goes to position 300
                // and each later row goes to the next position.
                var pos = (long)PageSize * beginPage;

                while (args.DataReader.Read())
                {
                    var newItem = new CopyListItem(args.DataReader);

                    InsertCacheItem(GetCacheOffset(pos), new CacheItem<CopyListItem>(pos, newItem));

                    pos += 1;
                }
                
                // update listeners that data is loaded.
                FireDataUpdated(string.Format("Updated pages {0} to {1}", beginPage, endPage));
            }

            // update listeners that there are less requests
            FireRequestRemoved();
        }

        private void DataManagerBasedIList_ActivityHistoryChanged(object sender, PhysicalHierarchyItemTimeEventArgs e)
        {
            InitializeList();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CopyListIList()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // This mirrors the constructor's subscription and runs only on explicit
                    // Dispose, not from the finalizer.
                    if (m_item is Database) (m_item as Database).Server.ActivityHistoryChanged -= DataManagerBasedIList_ActivityHistoryChanged;
                    else if (m_item is Server) (m_item as Server).ActivityHistoryChanged -= DataManagerBasedIList_ActivityHistoryChanged;
                }
                m_disposed = true;
            }
        }
        #endregion
    }
}
