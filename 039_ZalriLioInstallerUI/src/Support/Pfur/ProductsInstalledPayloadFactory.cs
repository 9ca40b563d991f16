using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.UI.Support.Pfur
{
    /// <summary>
    /// Builds the usage payload that tells which of the bundle's products were picked for install:
    /// each offered product's name with its version, and whether it was picked.
    /// </summary>
    public class ProductsInstalledPayloadFactory
    {
        public IDictionary<string, string> Create(IList<IAvailableProduct> availableProducts, IList<IAvailableProduct> selectedProducts)
        {
            var selected = new HashSet<string>(selectedProducts.Select(x => x.Name));
            return availableProducts
                .Where(x => x.OfferedToUser)
                .GroupBy(x => x.Name)
                .ToDictionary(x => x.Key, x => x.First().Version + (selected.Contains(x.Key) ? ";selected" : ";not selected"));
        }
    }
}
