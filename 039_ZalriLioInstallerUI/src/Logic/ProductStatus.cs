/*
 * Holds whether a named product was located and which of its requirements are unmet.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Model;

namespace ZalriLio.Installer.UI.Logic
{
    public class ProductStatus
    {
        public string Product { get; }
        public bool ProductLocated { get; }
        public IEnumerable<UnmetRequirement> RequirementsNotMet { get; }

        public ProductStatus(string product, bool located, IEnumerable<IRequirement> requirements = null)
        {
            Product = product;
            ProductLocated = located;
            // A lazy projection of the given sequence that is re-run on each enumeration; a null
            // argument gives an empty sequence.
            RequirementsNotMet = requirements?.Select(r => new UnmetRequirement(r.Description, r.Type)) ??
                                 Enumerable.Empty<UnmetRequirement>();
        }
    }
}
