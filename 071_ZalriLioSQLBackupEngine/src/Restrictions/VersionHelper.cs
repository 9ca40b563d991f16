using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Restrictions
{
    /// <summary>
    /// Whether a server's installed server components are recent enough for a feature. The engine
    /// asks this only of registry-based licensing, which this table dates to 9.2.8: the version of
    /// the server components from which BackupInstallationInformation recommends an upgrade.
    /// </summary>
    internal static class VersionHelper
    {
        private static readonly Dictionary<VersionedAction, Version> s_FirstVersions = new Dictionary<VersionedAction, Version>
        {
            { VersionedAction.RegistryBasedLicensing, new Version(9, 2, 8, 0) }
        };

        public static bool CanPerformVersionedAction(Server server, VersionedAction action)
        {
            Version firstVersion;
            if (!s_FirstVersions.TryGetValue(action, out firstVersion))
            {
                throw new NotSupportedException("No server components version is known for " + action);
            }
            BackupInstallationInformation installation = server.BackupInstallationInformation;
            return installation.BackupDLLVersion != null && installation.BackupDLLVersion >= firstVersion;
        }
    }
}
