using System;
using System.Data;
using System.Data.SqlClient;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// How to reach a live database: its name, its server's name, and a function that opens a
    /// connection to any database of that server by name (so that master or another database on
    /// the same server can be read as well).
    /// </summary>
    public sealed class LiveConnectionInstructions
    {
        private readonly Func<string, IDbConnection> m_ConnectToDatabase;

        public LiveConnectionInstructions(string databaseName, Func<string, IDbConnection> connectToDatabase, string serverName)
        {
            if (connectToDatabase == null)
                throw new ArgumentNullException(nameof(connectToDatabase));
            DatabaseName = databaseName;
            ServerName = serverName;
            m_ConnectToDatabase = connectToDatabase;
        }

        public string DatabaseName { get; }

        public string ServerName { get; }

        /// <summary>
        /// A new connection to the named database of this server; the caller opens and disposes it.
        /// </summary>
        public IDbConnection ConnectToDatabase(string databaseName)
        {
            return m_ConnectToDatabase(databaseName);
        }

        /// <summary>
        /// Instructions for the database and server a SQL Server connection string names; other
        /// databases are reached by replacing its initial catalog.
        /// </summary>
        public static LiveConnectionInstructions FromConnectionString(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            return new LiveConnectionInstructions(builder.InitialCatalog, databaseName =>
            {
                var forDatabase = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = databaseName };
                return new SqlConnection(forDatabase.ConnectionString);
            }, builder.DataSource);
        }
    }
}
