/*
 * Reads server-level collation data over an open SqlConnection. The server's default collation
 * decides case sensitivity. Every collation name the server offers is added to the given candidate
 * collection.
 */
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using log4net;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Cache
{
    public static class ServerLoader
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(ServerLoader).FullName);
        /// <summary>
        /// Returns one row per database with its name and its collation.
        /// </summary>
        public const string s_DatabasesQuery = "SELECT name , DATABASEPROPERTYEX(name, 'Collation') AS collation FROM sysdatabases;";

        internal static void LoadServerCollation(SqlConnection connection, ICandidateCollection<ICandidate> databases, out bool isCaseSensitive)
        {
            using (var loadServerCollation = new SqlCommand())
            {
                loadServerCollation.Connection = connection;
                // Two statements in one batch give two result sets: first the server default
                // collation, then all collation names.
                loadServerCollation.CommandText =
                    @"select SERVERPROPERTY('Collation') ;select name from ::fn_helpcollations ()";

                using (SqlDataReader collationReader = loadServerCollation.ExecuteReader())
                {
                    // The first result set is read as a single row whose column 0 holds the
                    // default collation name.
                    collationReader.Read();
                    string defaultServerCollationName = collationReader.GetString(0);
                    isCaseSensitive = DatabaseCandidateBase.GetIsCaseSensitive(defaultServerCollationName);
                    collationReader.NextResult();
                    while (collationReader.Read())
                    {
                        // Each name becomes a CollationCandidate, added through the collection's
                        // ITrie interface and keyed by the candidate name.
                        ICandidate candidate = new CollationCandidate(collationReader[0].ToString());
                        ((ITrie<ICandidate>) databases).Add(candidate.Name, candidate);
                    }
                    collationReader.Close();
                }
            }
        }
    }
}
