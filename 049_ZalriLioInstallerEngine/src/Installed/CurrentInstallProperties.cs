/*
 * Works out how this package relates to what is already on the machine. It finds the newest
 * installed program whose MSI product code belongs to the item's upgrade code, or to the upgrade
 * codes of its upgrade entries. It then classifies the pending install as new, same, newer, minor
 * upgrade or major upgrade, and records which features are present locally. The located program
 * also supplies the stored licensing activation, the version and the install folder. Everything is
 * computed once in the static factory, and the resulting object is read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NullGuard;
using ZalriLio.InstallerEngine.Project;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.Installed
{
    public sealed class CurrentInstallProperties
    {
        private static readonly ILog s_Log = LogManager.GetLogger("CurrentInstallProperties");
        private readonly InstallationState m_InstallationState;

        /// <summary>
        /// When the item ignores related upgrade codes, only its own upgrade code is searched;
        /// otherwise only the codes in its upgrade entries are searched, so the item's own code
        /// counts there only if some entry carries it.
        /// </summary>
        public static CurrentInstallProperties GetCurrentInstallProperties(IToolbeltProjectItem toolbeltProjectItem)
        {
            InstalledZalriLioProgram installedProgram = toolbeltProjectItem.GetIgnoreRelatedUpgradeCodes() ? GetInstalledProgramWithSameUpgradeCode(toolbeltProjectItem.UpgradeCode) : GetInstalledProgramWithRelatedUpgradeCode(toolbeltProjectItem.UpgradeCode, toolbeltProjectItem.Upgrades);
            if (installedProgram == null)
            {
                // With nothing installed, every feature maps to false and the version, location
                // and activation stay null; duplicate feature names make ToDictionary throw.
                return new CurrentInstallProperties(InstallationState.NotInstalled, toolbeltProjectItem.Features.ToDictionary(feature => feature, feature => false));
            }

            return new CurrentInstallProperties(
                GetPotentialInstallationState(toolbeltProjectItem.UpgradeCode, installedProgram, toolbeltProjectItem.ProductVersion, toolbeltProjectItem.Upgrades),
                GetFeatureInstallState(installedProgram, toolbeltProjectItem.Features),
                installedProgram.LicensingActivation,
                installedProgram.Version.ToVersion,
                installedProgram.LocationInstalled
                );
        }

        private static InstalledZalriLioProgram GetInstalledProgramWithSameUpgradeCode(Guid upgradeCode)
        {
            // The related product codes are read once into a set, so each located program is
            // tested by a lookup rather than by a fresh MSI enumeration.
            var relatedProducts = new HashSet<Guid>(MsiRelatedProducts.GetRelatedProducts(upgradeCode));

            var installedProgram = (from prog in InstalledZalriLioProgramLocator.GetPrograms()
                where relatedProducts.Contains(prog.InstallGuid)
                orderby prog.Version descending select prog).FirstOrDefault();

            s_Log.InfoFormat("Upgrade code: {0:B}", upgradeCode);
            if (installedProgram != null)
            {
                s_Log.InfoFormat("Found installed product {0:B} with the same upgrade code", installedProgram.InstallGuid);
                s_Log.InfoFormat("EXISTING INSTALL: v {0}", installedProgram.Version);
                s_Log.InfoFormat("Install Location: \"{0}\"", installedProgram.LocationInstalled);
                return installedProgram;
            }

            s_Log.Info("NOT INSTALLED");
            return null;
        }

        private static InstalledZalriLioProgram GetInstalledProgramWithRelatedUpgradeCode(Guid upgradeCode, List<ToolbeltProjectItemUpgrade> upgrades)
        {
            var installedProgram = (from prog in InstalledZalriLioProgramLocator.GetPrograms()
                where (from u in upgrades
                    where MsiRelatedProducts.GetRelatedProducts(u.UpgradeCode).Contains(prog.InstallGuid)
                    select u).Any()
                orderby prog.Version descending select prog).FirstOrDefault();

            s_Log.InfoFormat("Upgrade code: {0:B}", upgradeCode);
            if (installedProgram != null)
            {
                s_Log.InfoFormat("Found installed product {0:B} with related upgrade code", installedProgram.InstallGuid);
                s_Log.InfoFormat("EXISTING INSTALL: v {0}", installedProgram.Version);
                s_Log.InfoFormat("Install Location: \"{0}\"", installedProgram.LocationInstalled);
                return installedProgram;
            }

            s_Log.Info("NOT INSTALLED");
            return null;
        }

        private static InstallationState GetPotentialInstallationState(Guid upgradeCode, InstalledZalriLioProgram currentlyInstalledProduct, VersionId thisInstallVersion, IEnumerable<ToolbeltProjectItemUpgrade> upgrades)
        {
            // The checks run in order, so equal or newer installs never reach the upgrade rules;
            // for example, installed 3.2 with this package at 3.5 shares major 3 and gives
            // UpgradeMinor.
            if (currentlyInstalledProduct.Version > thisInstallVersion)
            {
                return InstallationState.InstalledNewerVersion;
            }

            if (currentlyInstalledProduct.Version == thisInstallVersion)
            {
                return InstallationState.InstalledSameVersion;
            }

            if (currentlyInstalledProduct.Version.Major == thisInstallVersion.Major)
            {
                return InstallationState.UpgradeMinor;
            }

            // Only a different major version gets here; LastOrDefault takes the last entry whose
            // inclusive range holds the installed version and whose upgrade code equals the item's
            // own, e.g. installed 2.4 matches an entry from 2.0 to 3.0.
            ToolbeltProjectItemUpgrade upgrade = upgrades.LastOrDefault(u => currentlyInstalledProduct.Version >= u.VersionMin && currentlyInstalledProduct.Version <= u.VersionMax && upgradeCode == u.UpgradeCode);
            // No matching entry, or an entry like 2.0 to 2.9 whose upper bound shares the
            // installed major 2, still gives UpgradeMinor; the 2.0 to 3.0 entry instead decides
            // between replace and side by side through RemoveOnUpgrade.
            if (upgrade == null || upgrade.VersionMax.Major == currentlyInstalledProduct.Version.Major)
            {
                return InstallationState.UpgradeMinor;
            }

            return upgrade.RemoveOnUpgrade ? InstallationState.UpgradeMajorReplace : InstallationState.UpgradeMajorSideBySide;
        }

        private static IDictionary<string, bool> GetFeatureInstallState(InstalledZalriLioProgram currentlyInstalledProduct, IEnumerable<string> features)
        {
            string productCode = currentlyInstalledProduct.InstallGuid.ToString("B");
            // A feature counts as installed only when MSI reports it as local; every other state
            // reads as false.
            Dictionary<string, bool> featureInstallState = features.ToDictionary(feature => feature, feature => NativeMsiMethods.MsiQueryFeatureState(productCode, feature) == MsiInstallState.Local);
            // If no feature is local, e.g. A and B both false, every entry is set to true, so
            // callers then treat all features as installed.
            if (!featureInstallState.Values.Any(b => b))
            {
                // The keys are copied first so the loop does not enumerate the collection it is
                // changing.
                foreach (string key in featureInstallState.Keys.ToList())
                {
                    featureInstallState[key] = true;
                }
            }
            return featureInstallState;
        }

        private CurrentInstallProperties(InstallationState installationState, IDictionary<string, bool> featureInstallState, LicensingActivation licensingActivation = null, Version versionToVersion = null, string locationInstalled = null)
        {
            m_InstallationState = installationState;
            InstalledFeatures = featureInstallState;
            LicensingActivation = licensingActivation;
            InstalledVersion = versionToVersion;
            InstalledLocation = locationInstalled;
        }

        public LicensingActivation LicensingActivation { get; }

        public bool IsInstalled
        {
            // True for every state except NotInstalled, including InstalledNewerVersion.
            get { return InstallationState != InstallationState.NotInstalled; }
        }

        public InstallationState InstallationState => m_InstallationState;

        [AllowNull]
        public Version InstalledVersion { get; }

        [AllowNull]
        public string InstalledLocation { get; }

        public IDictionary<string, bool> InstalledFeatures { get; }
    }
}
