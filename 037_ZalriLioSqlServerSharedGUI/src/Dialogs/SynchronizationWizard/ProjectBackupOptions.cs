using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    /// <summary>
    /// The backup settings the wizard's backup pages edit: the engine's BackupOptions, plus what
    /// was last learnt about the target's backup tool.
    /// </summary>
    public class ProjectBackupOptions : BackupOptions
    {
        /// <summary>The licence of the target's backup tool, as of the last UpdateFromDataSource.</summary>
        public SqlBackupLicenseType CachedSqbLicenseType { get; private set; } = SqlBackupLicenseType.Unlicensed;

        /// <summary>
        /// Refreshes the options from the target before the backup page is shown: the backup names
        /// the target database. Nothing in this build reads the backup tool's licence from a server
        /// (IServerBackupCapabilities has no implementation), so the tool counts as unlicensed and
        /// the page offers native backups only.
        /// </summary>
        public void UpdateFromDataSource(IDataSource dataSource, EngineEdition targetEngineEdition)
        {
            if (dataSource is LiveDatabaseSource liveDatabase)
                DatabaseName = liveDatabase.DatabaseName;
            CachedSqbLicenseType = SqlBackupLicenseType.Unlicensed;
        }
    }
}
