using System.Data.SqlClient;
using ZalriLio.Shared.SQL.PublicAPI;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// This class has no members.
    /// </summary>
    public class ServiceRequest
    {
    }
}
