using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
	/// <summary>
	/// Represents the result of the action - did the user abandon it before it completed?
	/// </summary>
	public class InstallResultAborted : IInstallResult
	{
		public InstallResult InstallResult => InstallResult.Aborted;
	}
}
