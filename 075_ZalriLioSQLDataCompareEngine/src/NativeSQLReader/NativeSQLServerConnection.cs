namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// A connection through the ODBC driver manager, for the native command and reader: the
    /// connection string is an ODBC one (Driver=...;Server=...;Database=...). Read-only use: no
    /// transactions and no change of database.
    /// </summary>
    public class NativeSQLServerConnection : IDbConnection
    {
        private NativeSQLHandle m_Environment;
        private NativeSQLHandle m_Connection;

        public NativeSQLServerConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public int ConnectionTimeout
        {
            get { return 15; }
        }

        public string Database
        {
            get
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
                object database;
                return builder.TryGetValue("Database", out database) ? (string)database : string.Empty;
            }
        }

        public ConnectionState State
        {
            get { return m_Connection != null && m_Connection.IsValid ? ConnectionState.Open : ConnectionState.Closed; }
        }

        public void Open()
        {
            if (State == ConnectionState.Open)
                throw new NativeSQLException("Connection is already open");
            try
            {
                NativeSQLServerBindings.Connect(ConnectionString, out m_Environment, out m_Connection);
            }
            catch
            {
                Close();
                throw;
            }
        }

        public void Close()
        {
            if (m_Connection != null)
            {
                if (m_Connection.IsValid)
                    NativeSQLServerBindings.SQLDisconnect(m_Connection.m_Handle);
                m_Connection.Dispose();
                m_Connection = null;
            }
            if (m_Environment != null)
            {
                m_Environment.Dispose();
                m_Environment = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        internal IntPtr GetConnectionHandle()
        {
            return m_Connection == null ? IntPtr.Zero : m_Connection.m_Handle;
        }

        public IDbCommand CreateCommand()
        {
            return new NativeSQLServerCommand(this);
        }

        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException("Transactions are not supported.");
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException("Transactions are not supported.");
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("ChangeDatabase is not supported.");
        }
    }
}
