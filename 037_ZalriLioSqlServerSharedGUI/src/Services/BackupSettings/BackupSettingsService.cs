/*
 * Exposes two backup options, whether to back up the target database and a backup type number, as
 * properties stored under the application's "UI" settings key. Each get and set goes straight to
 * its setting object, so nothing is cached in this class.
 */
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.BackupSettings
{
    public class BackupSettingsService : IBackupSettingsService
    {
        private readonly BoolSetting m_BackupTargetDB;
        private readonly IntSetting m_BackupTargetType;

        public BackupSettingsService(IApplicationDetailsService applicationDetails)
        {
            var registryPath = applicationDetails.GetRegistryKey("UI");

            m_BackupTargetDB = new BoolSetting(registryPath, "BackupTargetDB");
            m_BackupTargetType = new IntSetting(registryPath, "BackupTargetType");
        }

        public bool BackupTargetDB
        {
            get => m_BackupTargetDB.Value;
            set => m_BackupTargetDB.Value = value;
        }

        public int BackupTargetType
        {
            get => m_BackupTargetType.Value;
            set => m_BackupTargetType.Value = value;
        }
    }
}
