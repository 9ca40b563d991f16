using System.Data.SqlClient;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A request queued for a server's data: its only member is the hierarchy item (server or
    /// database) it is made for.
    /// </summary>
    public abstract class ServiceRequest
    {
        public abstract BaseHierarchyItem HierarchyItem { get; }
    }
}
