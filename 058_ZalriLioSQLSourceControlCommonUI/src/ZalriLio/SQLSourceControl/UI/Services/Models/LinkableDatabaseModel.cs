namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// A database on the current server that the link screen offers: its server, its id and name
    /// in sys.databases, and the server-level connection string.
    /// </summary>
    public class LinkableDatabaseModel
    {
        public string ServerName { get; set; }

        public int DatabaseId { get; set; }

        public string DatabaseName { get; set; }

        public string ConnectionString { get; set; }
    }
}
