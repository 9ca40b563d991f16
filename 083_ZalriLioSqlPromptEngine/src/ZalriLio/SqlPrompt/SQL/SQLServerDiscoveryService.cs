using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.SqlPrompt.SQL
{
    /// <summary>
    /// Finds out which databases a server holds, through 029's SQLServer.GetDatabases (which keeps
    /// each list it read); remembers which servers have been asked, since asking is slow.
    /// </summary>
    internal sealed class SQLServerDiscoveryService
    {
        private static readonly SQLServerDiscoveryService s_Instance = new SQLServerDiscoveryService();
        private readonly HashSet<string> m_Discovered = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal static SQLServerDiscoveryService GetInstance()
        {
            return s_Instance;
        }

        /// <summary>True once a database list of this server has been read.</summary>
        internal bool IsPotentiallyExpensiveDataCachedForConnection(string server)
        {
            lock (m_Discovered) return m_Discovered.Contains(server);
        }

        internal SQLServerMetaData DiscoverSQLServerMetaData(ConnectionProperties conn, bool forceRefresh, object state)
        {
            return DiscoverSQLServerMetaData(conn, forceRefresh, state, false);
        }

        /// <summary>Reads (or, without forceRefresh, reuses) the server's database list; throws SqlException when it can't connect.</summary>
        internal SQLServerMetaData DiscoverSQLServerMetaData(ConnectionProperties conn, bool forceRefresh, object state, bool cachedOnly)
        {
            if (cachedOnly && !forceRefresh && !IsPotentiallyExpensiveDataCachedForConnection(conn.Server)) return null;
            string[] names = ZalriLio.Shared.SQL.Server.SQLServer.GetDatabases(conn.Server, conn.UseIntegratedSecurity, conn.Username, conn.Password, forceRefresh);
            lock (m_Discovered) m_Discovered.Add(conn.Server);
            return new SQLServerMetaData(names);
        }
    }

    /// <summary>What discovery found on a server: its database names.</summary>
    internal sealed class SQLServerMetaData
    {
        private readonly string[] m_DatabaseNames;

        internal SQLServerMetaData(string[] databaseNames)
        {
            m_DatabaseNames = databaseNames;
        }

        internal bool DoesNameExist(string databaseName)
        {
            return Array.Exists(m_DatabaseNames, n => string.Equals(n, databaseName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
