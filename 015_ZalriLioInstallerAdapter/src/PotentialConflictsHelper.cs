/*
 * Derives running-program conflict descriptions from engine products. Each product yields one
 * product-wide entry plus one entry per feature in its feature-to-program map. The product-wide
 * entry checks the extra programs and the programs of enabled features only. Each per-feature
 * entry lists that feature's programs whether or not the feature is enabled. All entries for a
 * product share its owned-folder and suppressed-program sets.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.Installer.Model.Product;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.PathUtils;

namespace ZalriLio.Installer.Adapter
{
    public class PotentialConflictsHelper
    {
        /// <summary>
        /// SelectMany is lazy, so the conflicts are rebuilt from the products' current state every
        /// time the result is enumerated.
        /// </summary>
        public IEnumerable<PotentialConflicts> GetPotentialConflicts(IEnumerable<IEngineProduct> products)
        {
            return products.SelectMany(ToPotentialConflicts);
        }

        private IEnumerable<PotentialConflicts> ToPotentialConflicts(IEngineProduct product)
        {
            var conflicts = new List<PotentialConflicts>();

            // generate folder conflicts
            var ownedFolders = new HashSet<string>(PathComparison.Comparer);

            // Only installed products own folders. For a fresh install the folder set stays empty.
            if (product.IsAlreadyInstalled)
            {
                ownedFolders.UnionWith(product.GetSubInstallFolders(product.InstalledLocation));
            }

            // generate program check conflicts

            var checkPrograms = new HashSet<string>();

            // Uses the default string comparer, unlike the folder set's path comparer.
            checkPrograms.UnionWith(product.AdditionalPrograms);

            // add the programs of every enabled feature
            var enabledFeatures = product.FeatureToRequiredProgramList.Keys.Where(x => product.Features[x]);

            foreach (var enabledFeature in enabledFeatures)
            {
                checkPrograms.UnionWith(product.FeatureToRequiredProgramList[enabledFeature]);
            }

            var noCheckPrograms = new HashSet<string>();
            noCheckPrograms.UnionWith(product.SuppressedPrograms);

            // Example: additional program p0, feature A enabled with p1, feature B disabled with
            // p2. This gives three entries: product {p0,p1}, A {p1}, B {p2}.
            conflicts.Add(new PotentialConflicts(new GuidProductIdentifier(product.UpgradeCode), ownedFolders, checkPrograms,
                noCheckPrograms));
            // The same ownedFolders and noCheckPrograms set objects are passed to every entry of
            // this product.
            conflicts.AddRange(product.FeatureToRequiredProgramList
                .Select(
                    featureNode =>
                        new PotentialConflicts(new GuidProductIdentifier(product.UpgradeCode), ownedFolders, featureNode.Value,
                            noCheckPrograms, featureNode.Key)));

            return conflicts;
        }
    }
}
