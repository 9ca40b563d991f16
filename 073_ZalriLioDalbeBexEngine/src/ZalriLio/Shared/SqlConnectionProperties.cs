using System;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.Shared.SQL
{
    /// <summary>
    /// How to connect to one database of a SQL Server: server and database names, and either
    /// Windows authentication or a SQL login whose password is kept encrypted for the current
    /// user (DPAPI), so that it can be stored (in a snapshot or project) without being readable.
    /// </summary>
    [Serializable]
    public class SqlConnectionProperties
    {
        protected string m_ServerName;
        protected string m_DatabaseName;
        protected bool m_IntegratedSecurity;
        protected string m_UserName;
        protected string m_ConnectionString;
        private byte[] m_EncryptedPassword = new byte[0];

        public SqlConnectionProperties()
        {
            m_IntegratedSecurity = true;
        }

        public SqlConnectionProperties(string serverName, string databaseName)
        {
            m_ServerName = serverName;
            m_DatabaseName = databaseName;
            m_IntegratedSecurity = true;
        }

        public SqlConnectionProperties(string serverName, string databaseName, string userName, string password)
        {
            m_ServerName = serverName;
            m_DatabaseName = databaseName;
            m_IntegratedSecurity = false;
            m_UserName = userName;
            Password = password;
        }

        public string ServerName => m_ServerName;

        public string DatabaseName => m_DatabaseName;

        public bool IntegratedSecurity => m_IntegratedSecurity;

        public string UserName => m_UserName;

        public string Password
        {
            get
            {
                if (m_EncryptedPassword.Length == 0)
                    return null;
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(m_EncryptedPassword, null, DataProtectionScope.CurrentUser));
            }
            set
            {
                m_EncryptedPassword = string.IsNullOrEmpty(value)
                    ? new byte[0]
                    : ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            }
        }

        protected byte[] EncryptedPassword
        {
            get { return m_EncryptedPassword; }
            set { m_EncryptedPassword = value ?? new byte[0]; }
        }

        /// <summary>
        /// The connection string set for this connection, or one built from the names and the
        /// login.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (m_ConnectionString != null)
                    return m_ConnectionString;
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = m_ServerName ?? string.Empty,
                    InitialCatalog = m_DatabaseName ?? string.Empty,
                    IntegratedSecurity = m_IntegratedSecurity
                };
                if (!m_IntegratedSecurity)
                {
                    builder.UserID = m_UserName ?? string.Empty;
                    builder.Password = Password ?? string.Empty;
                }
                return builder.ConnectionString;
            }
        }

        public override string ToString()
        {
            return ConnectionString;
        }
    }
}
