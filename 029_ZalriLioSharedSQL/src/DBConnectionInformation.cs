namespace ZalriLio.Shared.SQL
{
    /// <summary>
    /// Where and how to connect to a SQL Server database: Windows authentication when no user
    /// name is given, SQL Server authentication otherwise.
    /// </summary>
    public class DBConnectionInformation
    {
        public DBConnectionInformation(string serverName, string databaseName)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            IntegratedSecurity = true;
        }

        public DBConnectionInformation(string serverName, string databaseName, string userName, string password)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            UserName = userName;
            Password = password;
            IntegratedSecurity = false;
        }

        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
