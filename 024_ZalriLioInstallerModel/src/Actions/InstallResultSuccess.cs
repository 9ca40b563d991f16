/*
 * Result of a successful install. It always reports Success and can carry a log path and a reboot
 * flag, which default to null and false.
 */
namespace ZalriLio.Installer.Model.Actions
{
    public class InstallResultSuccess : Interfaces.Actions.IInstallResult
    {
        public InstallResultSuccess(string logPath = null, bool needsToReboot = false)
        {
            LogPath = logPath;
            NeedsToReboot = needsToReboot;
        }

        public string LogPath { get; }
        public bool NeedsToReboot { get; }

        public Interfaces.Actions.InstallResult InstallResult => Interfaces.Actions.InstallResult.Success;
    }
}
