using System;
using System.Data.SqlClient;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Utilities to query the database.
    /// </summary>
    static class QueryUtils
    {
        /// <summary>
        /// Gets the server.DB name for a connection.
        /// </summary>
        /// <param name="connection">The connection to a DB server.</param>
        /// <param name="serverName">The name of the server of the DB server.</param>
        /// <param name="databaseName">The name of the connected DB.</param>
        public static void GetConnectionDetails(SqlConnection connection, out string serverName, out string databaseName)
        {
            // For case information see this article:
            // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/tsqlref/ts_ser-seq_8mld.asp

            string sql = @"SELECT COALESCE(CAST(SERVERPROPERTY ('MachineName') AS NVARCHAR) + (CASE WHEN SERVERPROPERTY ('InstanceName') IS NOT NULL THEN '\' +  CAST(SERVERPROPERTY ('InstanceName') AS NVARCHAR) ELSE '' END), '.'), db_name()";
            // The query returns "machine\instance", or just the machine for a default instance, or
            // "." when the machine name is null, together with the current database.
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                // CommandTimeout is in seconds, so 6000 allows up to 100 minutes.
                command.CommandTimeout = 6000;
                using (SqlDataReader r = command.ExecuteReader())
                {
                    // A query without a FROM always returns one row, so no row means the read
                    // failed.
                    if (!r.Read())
                        throw new Exception(ExceptionErrorMessages.ErrorGettingServerAndDatabaseNames);
                    serverName = r.GetString(0);
                    databaseName = r.GetString(1);
                }
            }
        }
    }
}
