/*
 * Represents a selected database in Object Explorer, holding its connection, the service to notify
 * and a stretch flag fixed at construction. Interaction is reported to the connection service with
 * this node's connection. Disconnect notices are ignored, unlike ServerNode, which forwards them.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>
    /// PURPOSE - We get a new instance of DatabaseNode every time one is selected.
    /// FULL LIFE CYCLE - Should probably never be stored.
    /// </summary>
    public class DatabaseNode : ISocObjectExplorerNode
    {
        readonly IDatabaseConnection m_DatabaseConnection;
        readonly IDatabaseConnectionService m_DatabaseConnectionService;
        /// <summary>
        /// Defaults to false when the caller omits it, and nothing in this class changes it
        /// afterwards.
        /// </summary>
        readonly bool m_StretchEnabled;

        public DatabaseNode(IDatabaseConnection databaseConnection, IDatabaseConnectionService databaseConnectionService, bool stretchEnabled = false)
        {
            if (databaseConnection == null)
                throw new ArgumentNullException("databaseConnection");
            if (databaseConnectionService == null)
                throw new ArgumentNullException("databaseConnectionService");
            m_DatabaseConnection = databaseConnection;
            m_DatabaseConnectionService = databaseConnectionService;
            m_StretchEnabled = stretchEnabled;
        }

        /// <summary>
        /// Always true. NodeComparison.AreInSameDatabase uses this flag to keep database nodes from
        /// matching server nodes.
        /// </summary>
        public bool IsDatabaseNode
        {
            get { return true; }
        }

        public bool IsStretchEnabled
        {
            get { return m_StretchEnabled; }
        }

        public IDatabaseConnection DatabaseConnection
        {
            get { return m_DatabaseConnection; }
        }

        /// <summary>
        /// Does nothing, so a disconnect on a database node never reaches the connection service.
        /// </summary>
        public void NotifyDisconnected()
        {
        }

        public void NotifyInteractedWith()
        {
            // Passes this node's own connection so the service knows which database was used.
            m_DatabaseConnectionService.NotifyInteractedWith(DatabaseConnection);
        }
    }
}
