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
        public OracleConnectMode ConnectMode { get => TryGetValue("Connect Mode", out var value) ? (OracleConnectMode)Enum.Parse(typeof(OracleConnectMode), value.ToString()) : OracleConnectMode.Default; set => this["Connect Mode"] = value; }
        public int ConnectionTimeout { get => TryGetValue("Connection Timeout", out var value) ? Convert.ToInt32(value) : 15; set => this["Connection Timeout"] = value; }
        public bool Pooling { get => !TryGetValue("Pooling", out var value) || Convert.ToBoolean(value); set => this["Pooling"] = value; }
        public bool Unicode { get => TryGetValue("Unicode", out var value) && Convert.ToBoolean(value); set => this["Unicode"] = value; }
        public string LicenseKey { get => Get("License Key"); set => this["License Key"] = value; }
        public string ProxyUserId { get => Get("Proxy User Id"); set => this["Proxy User Id"] = value; }
        public string ProxyPassword { get => Get("Proxy Password"); set => this["Proxy Password"] = value; }
        public string RunOnceCommand { get => Get("Run Once Command"); set => this["Run Once Command"] = value; }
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
