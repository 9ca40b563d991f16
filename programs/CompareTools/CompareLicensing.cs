using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace CompareTools
{
    /// <summary>
    /// The editions' rule: comparing a backup needs Professional (SQLToolsLicensing.CanCompareToBackup).
    /// </summary>
    internal sealed class CompareLicensing : SQLToolsLicensing
    {
        public override bool RequiresProfessional(IDataSource d)
        {
            return d is BackupDatabaseSource;
        }
    }

    /// <summary>
    /// The recent projects, kept under the product's key in the current user's registry.
    /// </summary>
    internal sealed class RecentProjects : MRU_RecentFilesList
    {
        private const string KeyBase = @"Software\ZalriLio\" + Program.ProductName + @"\RecentProjects";

        public RecentProjects()
            : base(8, @"HKEY_CURRENT_USER\" + KeyBase, KeyBase, "Project{0}")
        {
        }
    }
}
