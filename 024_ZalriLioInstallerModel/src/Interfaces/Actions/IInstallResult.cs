/*
 * Exposes the outcome of an action as an InstallResult value.
 */
namespace ZalriLio.Installer.Model.Interfaces.Actions
{
    public interface IInstallResult
    {
        InstallResult InstallResult { get; }
    }
}
