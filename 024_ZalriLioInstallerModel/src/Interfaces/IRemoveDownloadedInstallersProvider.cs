/*
 * Flag, readable and settable, for removing downloaded installers.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IRemoveDownloadedInstallersProvider
    {
        bool RemoveDownloadedInstallers { get; set; }
    }
}
