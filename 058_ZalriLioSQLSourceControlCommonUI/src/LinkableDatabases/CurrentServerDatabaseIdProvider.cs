/*
 * Builds a DatabaseId for the server behind the node currently selected in the SSMS session. It
 * keeps that server's connection string but switches its initial catalog to master, so the id
 * identifies the server rather than one user database. It returns null when nothing is selected,
 * and the caller treats that as having no databases.
 */
using System;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal sealed class CurrentServerDatabaseIdProvider : ICurrentServerDatabaseIdProvider
    {
        private readonly ISsmsSession m_SsmsSession;
        public CurrentServerDatabaseIdProvider(ISsmsSession ssmsSession)
        {
            if (ssmsSession == null)
            {
                throw new ArgumentNullException("ssmsSession");
            }
            m_SsmsSession = ssmsSession;
        }

        public DatabaseId GetServerDatabaseId()
        {
            var serverNode = m_SsmsSession.CurrentServerNode;
            // NoSelectedNode stands for an empty selection. Returning null here is what
            // LinkableDatabasesCallbacks checks for.
            if (serverNode is NoSelectedNode)
            {
                return null;
            }
            var databaseConnection = serverNode.DatabaseConnection;
            var serverConnectionString = databaseConnection.ServerConnection.ConnectionString;
            // master is used only as a catalog that every SQL Server instance has. The id is used
            // to query the server as a whole.
            var dummyCatalog = "master";
            var builder = new SqlConnectionStringBuilder(serverConnectionString)
            {
                InitialCatalog = dummyCatalog
            };
            // The server and instance name comes from the node's own DatabaseId, while the
            // connection string is the rebuilt one with the master catalog.
            return new DatabaseId(builder.ConnectionString, databaseConnection.DatabaseId.ServerAndInstanceName, dummyCatalog);
        }
    }
}
