using System.Collections.Generic;
using System.Linq;
using Zalrilio.Client.Common.Domain;

namespace ZalriLio.Client.ActivationPlugin.Shared
{
    /// <summary>
    /// A product a licence covers, with the features it grants.
    /// </summary>
    public class LicensedProduct
    {
        public LicensedProduct(ProductInformation product, IEnumerable<ProductFeature> features)
        {
            Product = product;
            Features = features.ToList();
        }

        public ProductInformation Product { get; }

        public IEnumerable<ProductFeature> Features { get; }
    }
}
