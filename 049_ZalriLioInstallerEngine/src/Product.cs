using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.InstallerEngine.Installed;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.Project;

namespace ZalriLio.InstallerEngine
{
    /// <summary>
    /// One product of the bundle project, as offered to the user: its project item, whether
    /// ProjectItems.xml selects it by default or only advertises it, and what of it this machine
    /// already has installed (looked up once, on first use).
    /// </summary>
    public class Product : IEngineProduct
    {
        private readonly Lazy<CurrentInstallProperties> m_Installed;

        public Product(IToolbeltProjectItem projectItem)
        {
            ProjectItem = projectItem;
            m_Installed = new Lazy<CurrentInstallProperties>(() => CurrentInstallProperties.GetCurrentInstallProperties(projectItem));
        }

        public IToolbeltProjectItem ProjectItem { get; }

        public Guid UpgradeCode => ProjectItem.UpgradeCode;

        public bool SelectByDefault { get; set; }

        public bool AdvertiseOnly { get; set; }

        public IProjectItem ProductProjectItem => ProjectItem as IProjectItem;

        public string Name => ProjectItem.ProductName;

        public string Description => ProjectItem.Description;

        public bool IsAlreadyInstalled => m_Installed.Value.IsInstalled;

        public ILicensingActivation LicensingActivation => m_Installed.Value.LicensingActivation;

        public Version InstalledVersion => m_Installed.Value.InstalledVersion;

        public string InstalledLocation => m_Installed.Value.InstalledLocation;

        public bool InstallSideBySide => m_Installed.Value.InstallationState == InstallationState.UpgradeMajorSideBySide;

        public bool IsUpgrade => IsMajorUpgrade || m_Installed.Value.InstallationState == InstallationState.UpgradeMinor;

        public bool IsMajorUpgrade => m_Installed.Value.InstallationState == InstallationState.UpgradeMajorSideBySide
                                      || m_Installed.Value.InstallationState == InstallationState.UpgradeMajorReplace;

        public ICollection<string> AdditionalPrograms => ProjectItem.AdditionalPrograms;

        public Dictionary<string, List<string>> FeatureToRequiredProgramList => ProjectItem.FeatureToRequiredProgramList;

        /// <summary>
        /// A new install takes every feature; an installed product keeps the features it has.
        /// </summary>
        public bool ShouldInstallFeature(string featureKey)
        {
            return !IsAlreadyInstalled || (InstalledFeatures.TryGetValue(featureKey, out var installed) && installed);
        }

        public IDictionary<string, bool> InstalledFeatures => m_Installed.Value.InstalledFeatures;

        public IDictionary<string, bool> Features => ProjectItem.Features.ToDictionary(x => x, ShouldInstallFeature);

        public ICollection<string> SuppressedPrograms => ProjectItem.SuppressedPrograms;

        public bool WantToInstall => SelectByDefault && !AdvertiseOnly;

        public HashSet<string> GetSubInstallFolders(string locationInstalled)
        {
            return ProjectItem.GetSubInstallFolders(locationInstalled);
        }

        public string InternalMsiName => ProjectItem.GetDefaultInternalMsiFilename();

        public IEnumerable<IMsiLaunchCondition> LaunchConditions => ProjectItem.MsiLaunchConditions;

        public IEnumerable<IMsiConditionalAction> MsiActionsForRequirements => ProjectItem.MsiActionsForRequirements;
    }
}
