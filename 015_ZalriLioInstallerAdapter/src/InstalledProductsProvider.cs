/*
 * Builds, once at construction, the set of products the engine reports as already installed.
 * GetAlreadyInstalledVersions keeps only installed products and takes a snapshot of their
 * installed versions in a dictionary. The constructor then maps that dictionary through
 * ToInstalledProduct lazily, keying each product by its upgrade code. Because the Select is
 * deferred, every enumeration of GetInstalledProducts creates fresh InstalledProduct objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    public class InstalledProductsProvider
    {
        readonly IEnumerable<IVersionedProduct> m_InstalledProducts;

        public InstalledProductsProvider
            (IEnumerable<IEngineProduct> products
            )
        {
            var versionsAlreadyInstalled = GetAlreadyInstalledVersions(products);
            m_InstalledProducts = versionsAlreadyInstalled.Keys
                .Select(t =>
                    ToInstalledProduct(t, versionsAlreadyInstalled[t]));
        }

        public IEnumerable<IVersionedProduct> GetInstalledProducts()
        {
            return m_InstalledProducts;
        }

        IDictionary<IEngineProduct, Version> GetAlreadyInstalledVersions(IEnumerable<IEngineProduct> products)
        {
            // ToDictionary throws ArgumentException if the same product key appears twice in the
            // input.
            var versionsAlreadyInstalled = products
                .Where(t => t.IsAlreadyInstalled)
                .ToDictionary(t => t, t => t.InstalledVersion);
            return versionsAlreadyInstalled;
        }

        IVersionedProduct ToInstalledProduct(IEngineProduct product, Version versionAlreadyInstalled)
        {
            return new InstalledProduct(new GuidProductIdentifier(product.UpgradeCode), product.Name, product.Description,
                versionAlreadyInstalled);
        }
    }
}
