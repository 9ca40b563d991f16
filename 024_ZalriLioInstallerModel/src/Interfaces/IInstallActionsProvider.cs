/*
 * Turns the requested installs into installer actions, given internet availability and the
 * settings for verbose logging and for removing downloaded installers.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallActionsProvider
    {
        IEnumerable<IInstallerAction> GetInstallActions(
            IEnumerable<IRequestedInstall> requestedInstalls,            
            bool hasInternetConnection,
            bool verboseLog,
            bool removeDownloadedInstallers);
    }
}
