/*
 * Copies the remove-downloaded-installers flag from the command-line parameters at construction;
 * the public setter can change it afterwards.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
	public class RemoveDownloadedInstallersProvider : IRemoveDownloadedInstallersProvider
	{
		public bool RemoveDownloadedInstallers { get; set; }

		public RemoveDownloadedInstallersProvider(ICommandLineParameters commandLineParameters)
		{
			RemoveDownloadedInstallers = commandLineParameters.RemoveDownloadedInstallers;
		}
	}
}
