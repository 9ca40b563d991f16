using System.Data.SqlClient;

namespace ZalriLio.Shared.SQL.Server
{
    /// <summary>
    /// Builds connection strings for a SQL Server: Windows authentication when no user name is
    /// given, SQL Server authentication otherwise.
    /// </summary>
    public static class SQLServer
    {
        private const string APPLICATION_NAME = "ZalriLio";

        public static string GetConnectionString(string server, string database, string userName, string password)
        {
            return GetConnectionString(server, database, userName, password, null, -1);
        }

        public static string GetConnectionString(string server, string database, string userName, string password, int connectTimeout)
        {
            return GetConnectionString(server, database, userName, password, null, connectTimeout);
        }

        /// <summary>
        /// applicationNameSuffix is added to the application name the server sees; a negative
        /// connectTimeout keeps the client's default.
        /// </summary>
        public static string GetConnectionString(string server, string database, string userName, string password, string applicationNameSuffix, int connectTimeout)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            if (!string.IsNullOrEmpty(database))
                builder.InitialCatalog = database;
            if (userName == null)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = userName;
                builder.Password = password ?? string.Empty;
            }
            builder.ApplicationName = APPLICATION_NAME + (applicationNameSuffix ?? string.Empty);
            if (connectTimeout >= 0)
                builder.ConnectTimeout = connectTimeout;
            return builder.ConnectionString;
        }

        private static readonly System.Collections.Generic.Dictionary<string, string[]> s_Databases = new System.Collections.Generic.Dictionary<string, string[]>();

        /// <summary>
        /// The names of the databases on a server, as the given login sees them. A list read before
        /// for the same server and login is returned again unless forceRefresh is set.
        /// </summary>
        public static string[] GetDatabases(string server, bool integratedSecurity, string userName, string password, bool forceRefresh)
        {
            string connectionString = GetConnectionString(server, "master", integratedSecurity ? null : userName, password);
            string[] databases;
            lock (s_Databases)
            {
                if (!forceRefresh && s_Databases.TryGetValue(connectionString, out databases))
                    return databases;
            }
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand("SELECT name FROM master.dbo.sysdatabases ORDER BY name", connection))
            {
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        names.Add(reader.GetString(0));
                }
            }
            databases = names.ToArray();
            lock (s_Databases)
            {
                s_Databases[connectionString] = databases;
            }
            return databases;
        }
    }

    /// <summary>
    /// A SQL Server's version number.
    /// </summary>
    public class SQLServerVersion
    {
        public SQLServerVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }
    }

    /// <summary>
    /// State of a database as the server reports it; several flags can be set together.
    /// </summary>
    [System.Flags]
    public enum SQLDatabaseStatus
    {
        None = 0,
        OffLine = 1,
        Suspect = 2,
        NotRecoveredYet = 4,
        InRecovery = 8,
        CrashedWhileLoading = 16,
        SystemOwned = 32,
        UserOwned = 64
    }
}
