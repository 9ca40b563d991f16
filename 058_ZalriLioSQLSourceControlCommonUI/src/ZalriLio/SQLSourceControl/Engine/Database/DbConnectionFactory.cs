using Microsoft.Data.SqlClient;

namespace ZalriLio.SQLSourceControl.Engine.Database
{
    /// <summary>
    /// Opens the add-in's connections to SQL Server (written from the callers).
    /// </summary>
    public static class DbConnectionFactory
    {
        /// <summary>
        /// The methods the studio layer maps (ConnectionManager2016Plus): Windows or SQL Server
        /// sign-in, Active Directory password or integrated. The interactive and token ones are not.
        /// </summary>
        public static bool IsSqlAuthenticationMethodSupported(SqlAuthenticationMethod authenticationMethod)
        {
            switch (authenticationMethod)
            {
                case SqlAuthenticationMethod.NotSpecified:
                case SqlAuthenticationMethod.SqlPassword:
                case SqlAuthenticationMethod.ActiveDirectoryPassword:
                case SqlAuthenticationMethod.ActiveDirectoryIntegrated:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsSqlAuthenticationMethodSupported(string connectionString)
        {
            return IsSqlAuthenticationMethodSupported(SqlConnectionStringHelper.GetAuthenticationMethod(connectionString));
        }

        /// <summary>
        /// Every Active Directory password connection signs in through the given provider.
        /// </summary>
        public static void Configure(SqlAuthenticationProvider activeDirectoryPasswordProvider)
        {
            SqlAuthenticationProvider.SetProvider(SqlAuthenticationMethod.ActiveDirectoryPassword, activeDirectoryPasswordProvider);
        }

        public static SqlConnection CreateSqlServerConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }
    }
}
