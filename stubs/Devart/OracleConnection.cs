// Stands in for Devart.Data.Oracle.OracleConnection. No Oracle server runs here: opening a
// connection fails with an OracleException, as the provider does when no server answers.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.Oracle
{
    public enum OracleConnectMode
    {
        Default,
        SysDba,
        SysOper,
    }

    public class OracleConnection : DbConnection
    {
        ConnectionState m_State = ConnectionState.Closed;

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public static OracleHomeCollection Homes => OracleHomeCollection.FromEnvironment();

        public override string ConnectionString { get; set; }
        public override string Database => string.Empty;
        public override string DataSource => new OracleConnectionStringBuilder(ConnectionString ?? string.Empty).Server;
        public override string ServerVersion => throw new InvalidOperationException("The connection is not open.");
        public override ConnectionState State => m_State;
        public bool Unicode { get; set; }

        public override void Open()
        {
            throw new OracleException(12541, "ORA-12541: TNS:no listener (" + DataSource + ")");
        }

        public override void Close()
        {
            m_State = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new InvalidOperationException("The connection is not open.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand { Connection = this };
        }
    }

    public class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        string Get(string key) => TryGetValue(key, out var value) ? value as string : null;

        public string Server { get => Get("Server") ?? Get("Data Source"); set => this["Server"] = value; }
        public string UserId { get => Get("User Id"); set => this["User Id"] = value; }
        public string Password { get => Get("Password"); set => this["Password"] = value; }
    }

    public class OracleException : DbException
    {
        public OracleException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
