/*
 * Represents a selected server in Object Explorer. It is never a database node, forwards
 * disconnect notices with its own connection to the connection service, and ignores interaction
 * notices. This is the reverse of DatabaseNode.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>
    /// PURPOSE - We get a new instance of ServerNode every time one is selected.
    /// FULL LIFE CYCLE - Should probably never be stored.
    /// </summary>
    public class ServerNode : ISocObjectExplorerNode
    {
        readonly IDatabaseConnection m_DatabaseConnection;
        readonly IDatabaseConnectionService m_DatabaseConnectionService;

        public ServerNode(IDatabaseConnection databaseConnection, IDatabaseConnectionService databaseConnectionService)
        {
            // Both arguments are required, and construction throws ArgumentNullException for
            // either one.
            if (databaseConnection == null)
                throw new ArgumentNullException("databaseConnection");
            if (databaseConnectionService == null)
                throw new ArgumentNullException("databaseConnectionService");
            m_DatabaseConnection = databaseConnection;
            m_DatabaseConnectionService = databaseConnectionService;
        }

        public bool IsDatabaseNode
        {
            // Always false, so AreInSameDatabase never matches a server node with a DatabaseNode.
            get { return false; }
        }

        public IDatabaseConnection DatabaseConnection
        {
            get { return m_DatabaseConnection; }
        }

        public void NotifyDisconnected()
        {
            // Passes this node's own connection so the service knows which server was
            // disconnected.
            m_DatabaseConnectionService.NotifyDisconnected(DatabaseConnection);
        }

        /// <summary>
        /// Does nothing, so interaction with a server node is never reported to the service.
        /// </summary>
        public void NotifyInteractedWith()
        {
        }
    }
}
