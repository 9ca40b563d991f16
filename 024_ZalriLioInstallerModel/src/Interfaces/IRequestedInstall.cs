/*
 * Pairs a requested product with the options used to install it.
 */
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IRequestedInstall
    {
        IAvailableProduct Product { get; }
        IInstallOptions InstallOptions { get; }
    }
}
