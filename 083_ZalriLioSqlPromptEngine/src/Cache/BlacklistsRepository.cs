using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// The process-wide list of servers and databases the cache could not get at (no credentials,
    /// no permission to read the version), so later requests fail fast. Names compare ignoring case.
    /// </summary>
    internal sealed class BlacklistsRepository
    {
        private static readonly BlacklistsRepository s_Instance = new BlacklistsRepository();
        private readonly HashSet<string> m_Servers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_Databases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal static BlacklistsRepository GetInstance()
        {
            return s_Instance;
        }

        private static string Key(string server, string database)
        {
            return server + "\n" + database;
        }

        internal void AddServerToBlacklist(string server)
        {
            lock (m_Servers) m_Servers.Add(server);
        }

        internal void RemoveServerFromBlacklist(string server)
        {
            lock (m_Servers) m_Servers.Remove(server);
        }

        internal void AddDatabaseToBlacklist(string server, string database)
        {
            lock (m_Servers) m_Databases.Add(Key(server, database));
        }

        internal void RemoveDatabaseFromBlacklist(string server, string database)
        {
            lock (m_Servers) m_Databases.Remove(Key(server, database));
        }

        /// <summary>True when the database, or its whole server, is on the list.</summary>
        internal bool IsDatabaseBlacklisted(string server, string database)
        {
            lock (m_Servers) return m_Servers.Contains(server) || m_Databases.Contains(Key(server, database));
        }
    }
}
