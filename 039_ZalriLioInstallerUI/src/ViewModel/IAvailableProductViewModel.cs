/*
 * Defines the bindable view of one offered product: display text, selection state, dependencies,
 * downloads, install details, install-into choices, and the ProductCategory that places it in a
 * group.
 */
using System.ComponentModel;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.UI.ViewModel
{
    /// <summary>
    /// Values a product view model reports through its Category property.
    /// </summary>
    public enum ProductCategory
    {
        NewInstall,
        UpgradeInstall,
        CannotInstall,
        AlreadyInstalled,
        HiddenFromUser
    };

    public interface IAvailableProductViewModel : INotifyPropertyChanged
    {
        IAvailableProduct AvailableProduct { get; }
        string Name { get; }
        string VersionOrUpgrade { get; }
        bool Checked { get; set; }
        bool Enabled { get; }
        bool RequirementsMet { get; }
        bool HasDependencies { get; }
        bool ShowDependencies { get; }
        string Dependencies { get; }
        bool IsUpgrade { get; }
        string Downloads { get; }
        IInstallDetails InstallDetails { get; set; }
        bool ShowInstallInto { get; }
        IInstallIntoViewModel InstallIntoViewModel { get; }
        ProductCategory Category { get; }
    }
}
