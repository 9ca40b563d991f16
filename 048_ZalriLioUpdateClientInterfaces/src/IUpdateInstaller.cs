/*
 * Installs an update either right away or on exit, reporting progress through a DownloadProgress
 * callback.
 */
namespace ZalriLio.Update.Client.Interfaces
{
	public interface IUpdateInstaller
	{
		void InstallOnExit(IUpdate update, DownloadProgress progress);
		void Install(IUpdate update, DownloadProgress progress);
	}
}
