/*
 * A pre-install message, with a flag telling whether it blocks installation.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IPreInstallationWarning
    {
        string Message { get; }
        bool BlocksInstall { get; }
    }
}
