using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// The server components installer kept on this machine, which installing or upgrading a
    /// server runs. It is not part of this tree: its path comes from the
    /// "ServerComponentsInstaller" application setting, and with no setting there is none.
    /// </summary>
    internal static class InstallOrUpgradeTask
    {
        public const string InstallerPathSetting = "ServerComponentsInstaller";

        private static string LocalInstallerPath
        {
            get { return ConfigurationManager.AppSettings[InstallerPathSetting]; }
        }

        public static bool LocalInstallerExists
        {
            get { return !string.IsNullOrEmpty(LocalInstallerPath) && File.Exists(LocalInstallerPath); }
        }

        /// <summary>
        /// The installer's file version; null when there is no installer or it carries no version.
        /// </summary>
        public static Version LocalInstallerVersion
        {
            get
            {
                if (!LocalInstallerExists)
                    return null;
                string version = FileVersionInfo.GetVersionInfo(LocalInstallerPath).FileVersion;
                Version result;
                return Version.TryParse(version, out result) ? result : null;
            }
        }

        public static bool LocalInstallerExistsAndIsNewer(Version installedVersion)
        {
            Version localVersion = LocalInstallerVersion;
            return localVersion != null && (installedVersion == null || localVersion > installedVersion);
        }
    }
}
