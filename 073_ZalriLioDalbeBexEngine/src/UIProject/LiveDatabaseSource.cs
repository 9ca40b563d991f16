using System;
using Microsoft.Data.SqlClient;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>A database on a running SQL Server, with the login to reach it.</summary>
    public class LiveDatabaseSource : IDataSource
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public AuthenticationType AuthenticationType { get; set; } = AuthenticationType.Windows;

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>Whether the password is written with the project.</summary>
        public bool SavePassword { get; set; }

        public bool IntegratedSecurity
        {
            get { return AuthenticationType == AuthenticationType.Windows; }
            set { AuthenticationType = value ? AuthenticationType.Windows : AuthenticationType.Sql; }
        }

        public bool IsWriteable => true;

        public bool IsValid => !string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(DatabaseName);

        /// <summary>Server and database names compare without case, as SQL Server names them.</summary>
        public bool IsDifferentSource(IDataSource newDataSource)
        {
            var other = newDataSource as LiveDatabaseSource;
            return other == null
                   || !string.Equals(ServerName, other.ServerName, StringComparison.OrdinalIgnoreCase)
                   || !string.Equals(DatabaseName, other.DatabaseName, StringComparison.OrdinalIgnoreCase);
        }

        public IDataSource Clone() => (LiveDatabaseSource) MemberwiseClone();

        public string ToConnectionString()
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = ServerName ?? "",
                InitialCatalog = DatabaseName ?? ""
            };
            switch (AuthenticationType)
            {
                case AuthenticationType.Windows:
                    builder.IntegratedSecurity = true;
                    break;
                case AuthenticationType.Sql:
                    builder.UserID = UserName ?? "";
                    builder.Password = Password ?? "";
                    break;
                case AuthenticationType.ActiveDirectoryIntegrated:
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryIntegrated;
                    break;
                case AuthenticationType.ActiveDirectoryPassword:
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword;
                    builder.UserID = UserName ?? "";
                    builder.Password = Password ?? "";
                    break;
                case AuthenticationType.ActiveDirectoryInteractive:
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryInteractive;
                    builder.UserID = UserName ?? "";
                    break;
            }
            return builder.ConnectionString;
        }

        /// <summary>The engine's connection for this source; a Windows login takes no user name.</summary>
        public ConnectionProperties ToConnectionProperties() =>
            IntegratedSecurity ? new ConnectionProperties(ServerName, DatabaseName) : new ConnectionProperties(ServerName, DatabaseName, UserName, Password);

        public int Version => 1;

        /// <summary>The password is written only when SavePassword is set, and then encrypted.</summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("ServerName", ServerName);
            formatter.Write("DatabaseName", DatabaseName);
            formatter.Write("AuthenticationType", (int) AuthenticationType);
            formatter.Write("UserName", UserName);
            formatter.Write("SavePassword", SavePassword);
            formatter.WriteEncrypted("Password", SavePassword ? Password : "");
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            ServerName = formatter.ReadString("ServerName");
            DatabaseName = formatter.ReadString("DatabaseName");
            AuthenticationType = (AuthenticationType) formatter.ReadInt("AuthenticationType");
            UserName = formatter.ReadString("UserName");
            SavePassword = formatter.ReadBool("SavePassword");
            Password = formatter.ReadString("Password");
            return true;
        }
    }
}
