using System.Data.SqlClient;

namespace ZalriLio.Shared.SQL.Server
{
    /// <summary>
    /// Builds connection strings for a SQL Server: Windows authentication when no user name is
    /// given, SQL Server authentication otherwise. An instance holds an open connection to the
    /// server's master database.
    /// </summary>
    public class SQLServer : System.IDisposable
    {
        private const string APPLICATION_NAME = "ZalriLio";

        private readonly SqlConnection m_Connection;

        private readonly string m_Server;
        private readonly bool m_IntegratedSecurity;
        private readonly string m_UserName;
        private readonly string m_Password;

        public SQLServer(bool integratedSecurity, string server, string userName, string password)
        {
            m_Server = server;
            m_IntegratedSecurity = integratedSecurity;
            m_UserName = userName;
            m_Password = password;
            m_Connection = new SqlConnection(GetConnectionString(server, "master", integratedSecurity ? null : userName, password));
            m_Connection.Open();
        }

        /// <summary>
        /// The server's version, read from the connection's "major.minor.build" text.
        /// </summary>
        public SQLServerVersion GetVersion()
        {
            string[] parts = m_Connection.ServerVersion.Split('.');
            return new SQLServerVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
        }

        /// <summary>
        /// The names of this server's databases, as this instance's login sees them.
        /// </summary>
        public string[] GetDatabases(bool forceRefresh)
        {
            return GetDatabases(m_Server, m_IntegratedSecurity, m_UserName, m_Password, forceRefresh);
        }

        public void Dispose()
        {
            m_Connection.Dispose();
        }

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
