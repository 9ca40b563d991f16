using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The SQL Server versions the engine knows by name (WellKnownSqlVersions), each shown as
    /// "SQL Server" and its year. A version is canonical when its build major and Azure-ness match
    /// one of them.
    /// </summary>
    public class SupportedSqlVersionList : ISupportedSqlVersionList
    {
        private static readonly SqlVersionViewModel[] s_Versions =
        {
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2005, "SQL Server 2005"),
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2008, "SQL Server 2008"),
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2012, "SQL Server 2012"),
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2014, "SQL Server 2014"),
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2016, "SQL Server 2016"),
            new SqlVersionViewModel(WellKnownSqlVersions.SqlServer2017, "SQL Server 2017"),
        };

        public IEnumerable<SqlVersionViewModel> GetSupportedSqlVersions()
        {
            return s_Versions.OrderBy(v => v.ToString());
        }

        public SqlVersionViewModel CanonicalizeSqlVersion(SqlVersion inputVersion)
        {
            return s_Versions.FirstOrDefault(v => v.Version.Build.Major == inputVersion.Build.Major && v.Version.IsAzure == inputVersion.IsAzure);
        }
    }
}
