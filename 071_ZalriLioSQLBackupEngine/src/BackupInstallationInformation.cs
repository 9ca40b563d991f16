/*
 * Holds an immutable snapshot of the backup install state (install flags, DLL and service
 * versions, license) and derives upgrade, install and activation advice from it. The version-based
 * properties compare BackupDLLVersion with the local installer known to InstallOrUpgradeTask.
 * RecommendedLicenseAction merges them into one action by fixed priority. A
 * default(BackupInstallationInformation) has both flags false and null versions and license, so it
 * recommends Install.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public struct BackupInstallationInformation
    {
        private readonly bool m_IsSQLBackupInstalled;
        private readonly bool m_IsSQLBackup5Installed;
        private readonly Version m_BackupDLLVersion;
        private readonly Version m_ServiceApplicationVerison;
        private readonly License m_License;

        public BackupInstallationInformation(bool isSQLBackupInstalled, bool isSQLBackup5Installed, Version backupDLLVersion, Version serviceApplicationVerison, License license)
        {
            m_IsSQLBackupInstalled = isSQLBackupInstalled;
            m_IsSQLBackup5Installed = isSQLBackup5Installed;
            m_BackupDLLVersion = backupDLLVersion;
            m_ServiceApplicationVerison = serviceApplicationVerison;
            m_License = license;
        }

        public bool IsSQLBackupInstalled
        {
            get { return m_IsSQLBackupInstalled; }
        }

        public bool IsSQLBackup5Installed
        {
            get { return m_IsSQLBackup5Installed; }
        }

        public Version BackupDLLVersion
        {
            get { return m_BackupDLLVersion; }
        }

        public Version ServiceApplicationVersion
        {
            get { return m_ServiceApplicationVerison; }
        }

        public License License
        {
            get { return m_License; }
        }

        /// <summary>
        /// Result type of RecommendedLicenseAction; None means no check applied.
        /// </summary>
        public enum LicenseAction
        {
            None,
            Install,
            Upgrade,
            Activate
        }

        public bool IsInstallRecommended
        {
            get
            {
                return !IsSQLBackupInstalled;
            }
        }

        public bool IsUpgradeMandatory
        {
            get
            {
                if (!IsSQLBackupInstalled)
                    return false;

                return InstallOrUpgradeTask.LocalInstallerVersion >= new Version(9, 2, 8, 0) && BackupDLLVersion < new Version(9, 2, 8, 0);
            }
        }

        public bool IsUpgradeRecommended
        {
            get
            {
                // The comparison against BackupDLLVersion is left to InstallOrUpgradeTask; being
                // installed is required first, so this never overlaps IsInstallRecommended.
                return IsSQLBackupInstalled && InstallOrUpgradeTask.LocalInstallerExistsAndIsNewer(BackupDLLVersion);
            }
        }
        public bool IsActivateRecommended
        {
            get
            {
                // A null License gives false rather than throwing, because && stops before
                // License.Type is read.
                return IsSQLBackup5Installed && this.License != null && (this.License.Type == LicenseType.Trial || this.License.Type == LicenseType.Expired);
            }
        }
        public LicenseAction RecommendedLicenseAction
        {
            get
            {
                if (IsUpgradeMandatory)
                    return LicenseAction.Upgrade;
                else if (IsActivateRecommended)
                    return LicenseAction.Activate;
                else if (IsInstallRecommended)
                    return LicenseAction.Install;
                else if (IsUpgradeRecommended)
                    return LicenseAction.Upgrade;

                return LicenseAction.None;
            }
        }
    }
}
