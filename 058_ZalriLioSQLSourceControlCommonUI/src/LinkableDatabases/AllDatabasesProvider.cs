/*
 * Lists the databases on the server named by a DatabaseId that are online and writable, and
 * returns each one as a LinkableDatabaseModel. First it reads the authentication method from the
 * connection string. If the connection factory does not support that method, it logs a warning and
 * returns an empty sequence without connecting. Otherwise it opens a connection, queries
 * sys.databases, and reads every row into a list before the reader, command and connection are
 * disposed, so callers never enumerate a closed reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.Engine.Database;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.LinkableDatabases
{
    internal sealed class AllDatabasesProvider : IDatabasesProvider
    {
        public IEnumerable<LinkableDatabaseModel> GetDatabases(DatabaseId databaseId)
        {
            // The DatabaseId is needed for its connection string, and its server name is stamped
            // onto every result.
            if (databaseId == null)
            {
                throw new ArgumentNullException("databaseId");
            }
            var logger = LogManager.GetLogger<AllDatabasesProvider>();
            var connectionString = databaseId.ConnectionString;
            var authenticationMethod = SqlConnectionStringHelper.GetAuthenticationMethod(connectionString);
            // An unsupported method ends the call with an empty result instead of an exception, so
            // the caller sees no databases.
            if (!DbConnectionFactory.IsSqlAuthenticationMethodSupported(authenticationMethod))
            {
                logger.Warn(string.Format("Unsupported authentication method: {0}.", authenticationMethod));
                return Enumerable.Empty<LinkableDatabaseModel>();
            }
            using (var connection = DbConnectionFactory.CreateSqlServerConnection(connectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // In sys.databases, state 0 means ONLINE, and is_read_only = 0 drops read-only
                    // databases. Sorting by name gives callers an alphabetical list.
                    command.CommandText = @"SELECT [database_id], [name] FROM sys.databases WHERE [state] = 0 AND [is_read_only] = 0 ORDER BY [name] ASC";
                    using (var reader = command.ExecuteReader())
                    {
                        // The list is filled completely while the reader is open. Returning a lazy
                        // query over the reader would fail once the using blocks close it.
                        var dbList = new List<LinkableDatabaseModel>();
                        while (reader.Read())
                        {
                            var id = reader.GetInt32(0);
                            var name = reader.GetString(1);
                            // Every model carries the same server name and the same connection
                            // string that came in. Only the numeric id and the name differ from
                            // row to row.
                            var model = new LinkableDatabaseModel
                            {
                                ServerName = databaseId.ServerAndInstanceName,
                                DatabaseId = id,
                                DatabaseName = name,
                                ConnectionString = connectionString,
                            };
                            dbList.Add(model);
                        }
                        return dbList;
                    }
                }
            }
        }
    }
}
