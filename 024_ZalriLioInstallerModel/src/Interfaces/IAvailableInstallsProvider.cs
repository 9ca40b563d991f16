/*
 * Supplies the products the installer can offer, as IAvailableProduct values.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IAvailableInstallsProvider
    {
        IEnumerable<IAvailableProduct> GetAvailableInstalls();
    }
}
