/*
 * Converts ConnectionProperties to and from SQL Server connection strings using
 * SqlConnectionStringBuilder, and creates unopened SqlConnection objects from them.
 * CreateConnectionString chooses the login settings and picks the initial catalog. It then adds
 * encryption, pooling off, an application name and the optional intent and failover keys. With
 * isToString set, the password is left out, which is how ConnectionProperties.ToString calls it.
 * GetConnectionPropertiesFromString reads such a string back, but sets the authentication method
 * to NotSpecified and restores any attach file name as the database.
 */
using System.Data.SqlClient;
using System.Reflection;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public class ConnectionCreator : IConnectionCreator
    {
        public SqlConnection CreateConnection(ConnectionProperties connectionProperties, int connectionTimeout = 15)
        {
            var connectionString = CreateConnectionString(connectionProperties, connectionTimeout);
            // The connection comes back unopened, and the caller owns it and is responsible for
            // disposing it.
            return new SqlConnection(connectionString);
        }

        [DoNotCaptureVariables]
        public string CreateConnectionString(ConnectionProperties connectionProperties, int connectionTimeout = 15, bool isToString = false)
        {
            var builder = new SqlConnectionStringBuilder();
            builder.ConnectTimeout = connectionTimeout;
            // Keeps the password readable from the connection's ConnectionString after the
            // connection opens.
            builder.PersistSecurityInfo = true;

            // Only set IntegratedSecurity flag if we are not performing Active Directory
            // otherwise it will over-ride other AD authentication methods
            if (!connectionProperties.UsingActiveDirectoryUniversalAuthentication)
            {
                builder.IntegratedSecurity = connectionProperties.UseIntegratedSecurity;
            }

            // SQL login applies only when integrated security, directory-integrated and universal
            // sign-in are all off. For example, UseIntegratedSecurity false with
            // ActiveDirectoryPassword still counts as SQL login here, so the user and password are
            // written.
            bool usingSqlAuthentication = !connectionProperties.UseIntegratedSecurity && connectionProperties.AuthenticationMethod != AuthenticationMethod.ActiveDirectoryIntegrated && !connectionProperties.UsingActiveDirectoryUniversalAuthentication;
            if (usingSqlAuthentication)
            {
                builder.UserID = connectionProperties.Username;

                // This method is used before showing the connection string to the user. We never want to show the password.
                if (!isToString)
                {
                    builder.Password = connectionProperties.Password;
                }
            }

            if (!string.IsNullOrEmpty(connectionProperties.AttachDbFilename))
            {
                // An attach file name takes precedence over Database and is written as the initial
                // catalog, not under a separate attach keyword.
                builder.InitialCatalog = connectionProperties.AttachDbFilename;
            }
            else if (!string.IsNullOrEmpty(connectionProperties.Database))
            {
                builder.InitialCatalog = connectionProperties.Database;
            }

            builder.Encrypt = connectionProperties.Encrypt;
            builder.TrustServerCertificate = connectionProperties.TrustServerCertificate;

            // ReSharper disable AssignNullToNotNullAttribute
            builder.DataSource = connectionProperties.Server;
            // ReSharper restore AssignNullToNotNullAttribute
            builder.Pooling = false;

            // The version of the assembly that defines ConnectionProperties goes into the
            // application name; the fixed fallback text is used only when that version is null.
            var version = new AssemblyName(Assembly.GetAssembly(typeof(ConnectionProperties)).FullName).Version;
            builder.ApplicationName = string.Format("Example Vendor SQL Prompt {0}", version != null ? version.ToString() : "3.7");

            if (connectionProperties.ReadOnlyApplicationIntent)
            {
                builder["ApplicationIntent"] = "ReadOnly";
            }

            if (connectionProperties.MultiSubnetFailover)
            {
                builder["MultiSubnetFailover"] = true;
            }

            return builder.ConnectionString;
        }

        [DoNotCaptureVariables]
        public ConnectionProperties GetConnectionPropertiesFromString(string connectionString)
        {
            if (connectionString == null)
                throw new System.ArgumentNullException("connectionString");

            // The builder parses the string here and throws on malformed input, such as an unknown
            // keyword.
            var builder = new SqlConnectionStringBuilder(connectionString);

            // The user and password are dropped when integrated security is on, mirroring
            // CreateConnectionString. The authentication method cannot be recovered from the
            // string, so it is set to NotSpecified.
            var connectionProperties = new ConnectionProperties(
                builder.DataSource,
                builder.InitialCatalog,
                builder.IntegratedSecurity ? null : builder.UserID,
                builder.IntegratedSecurity ? null : builder.Password,
                builder.IntegratedSecurity,
                builder.Encrypt,
                AuthenticationMethod.NotSpecified
                ) { TrustServerCertificate = builder.TrustServerCertificate };

            if (builder.ContainsKey("ApplicationIntent"))
            {
                // Any value other than ReadOnly, in any letter case, gives false.
                connectionProperties.ReadOnlyApplicationIntent = string.Equals(builder["ApplicationIntent"].ToString(), "ReadOnly", System.StringComparison.OrdinalIgnoreCase);
            }

            // The type test guards the cast, so a value that is not a bool leaves
            // MultiSubnetFailover at its default.
            if (builder.ContainsKey("MultiSubnetFailover") && builder["MultiSubnetFailover"] is bool)
            {
                connectionProperties.MultiSubnetFailover = (bool)builder["MultiSubnetFailover"];
            }

            return connectionProperties;
        }
    }
}
