/*
 * An installable item: its installation provider, display name, whether it is shown in summaries,
 * and its post-install action.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallable
    {
        IInstallationProvider InstallationProvider { get; }
        string DisplayName { get; }
        bool ShouldBeDisplayed { get; }
        PostInstallAction PostInstallAction { get; }
    }
}
