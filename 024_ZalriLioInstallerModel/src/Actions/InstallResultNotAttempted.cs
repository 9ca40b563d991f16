/*
 * Result for an action that was never run, as set before Invoke starts it.
 */
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
    public class InstallResultNotAttempted : IInstallResult
    {
	    public InstallResult InstallResult => InstallResult.NotAttempted;
    }
}
