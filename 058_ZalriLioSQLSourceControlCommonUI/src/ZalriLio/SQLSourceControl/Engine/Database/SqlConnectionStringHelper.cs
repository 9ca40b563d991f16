using Microsoft.Data.SqlClient;

namespace ZalriLio.SQLSourceControl.Engine.Database
{
    /// <summary>
    /// Reads a connection string's settings (written from the callers).
    /// </summary>
    public static class SqlConnectionStringHelper
    {
        public static SqlAuthenticationMethod GetAuthenticationMethod(string connectionString)
        {
            return new SqlConnectionStringBuilder(connectionString).Authentication;
        }
    }
}
