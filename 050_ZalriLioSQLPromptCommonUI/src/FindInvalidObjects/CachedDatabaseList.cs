/*
 * Returns the names of the databases on a server, cached per instance by server name. GetDatabases
 * answers from the cache when the server's cached list already holds the requested database.
 * Otherwise it opens a new connection, picks a catalog query by the server's major version through
 * IsConnectionSQL2000, and reads every name. It then appends the requested database if it is
 * absent and stores the array as that server's new entry.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    internal class CachedDatabaseList
    {
        /// <summary>
        /// Maps a server name to the last array of database names read for it; each query
        /// overwrites the server's entry.
        /// </summary>
        private readonly Dictionary<string, string[]> _cachedList = new Dictionary<string, string[]>();

        /// <summary>
        /// Takes the text before the first dot of ServerVersion as the major version; "10.50.1600"
        /// gives 10 and returns false. int.Parse throws if that text is not an integer.
        /// </summary>
        private static bool IsConnectionSQL2000(DbConnection conn)
        {
            return int.Parse(conn.ServerVersion.Split('.')[0]) <= 8;
        }

        public string[] GetDatabases(ConnectionProperties connectionProperties, IConnectionFactory connectionFactory)
        {
            // A cached list is reused only if it contains the requested database, so asking for a
            // database missing from the list forces a new query.
            if (connectionProperties.Server != null && _cachedList.ContainsKey(connectionProperties.Server) &&
                _cachedList[connectionProperties.Server].Contains(connectionProperties.Database))
            {
                return _cachedList[connectionProperties.Server];
            }

            // Works on a new properties object with Database emptied, so the caller's object keeps
            // its own Database value.
            var tempConnectionProperties = new ConnectionProperties(connectionProperties)
            {
                Database = ""
            };

            var databaseList = new List<string>();

            using (var conn = (DbConnection)connectionFactory.CreateMsDataConnection(tempConnectionProperties))
            {
                conn.Open();
                try
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        if (IsConnectionSQL2000(conn))
                        {
                            cmd.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
                        }
                        else
                        {
                            cmd.CommandText =
                                "SELECT name FROM sys.databases ORDER BY name" + "\r\nUSE master";
                        }

                        using (var reader = cmd.ExecuteReader())
                        {
                            var index = reader.GetOrdinal("name");

                            while (reader.Read())
                            {
                                databaseList.Add(reader.GetString(index));
                            }
                        }
                    }
                }
                finally
                {
                    // Only a SqlException from this USE master is swallowed, so it cannot replace
                    // an exception from the query or fail a read that succeeded.
                    if (conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            using (var cmd = conn.CreateCommand())
                            {
                                cmd.CommandText = "USE master";
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (SqlException)
                        {
                        }
                    }
                }
            }

            // Appending the requested database lets the next call for it hit the cache: if a
            // server lists A and B and C is requested, A, B, C is stored.
            if (!string.IsNullOrEmpty(connectionProperties.Database) &&
                (!databaseList.Contains(connectionProperties.Database)))
            {
                databaseList.Add(connectionProperties.Database);
            }

            var list = databaseList.ToArray();
            _cachedList[connectionProperties.Server] = list;

            return list;
        }
    }
}
