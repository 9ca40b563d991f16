/*
 * Presents a product to the install engine: the project item behind it, whether and where a
 * version is already installed, upgrade and side-by-side flags, license activation, feature
 * selections, lists of related programs, and the MSI launch conditions and conditional actions
 * that apply to it.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IEngineProduct
    {
        IProjectItem ProductProjectItem { get; }
        bool IsAlreadyInstalled { get; }
        ILicensingActivation LicensingActivation { get; }

        Version InstalledVersion { get; }
        string InstalledLocation { get; }
        bool InstallSideBySide { get; }
        bool IsUpgrade { get; }
        bool IsMajorUpgrade { get; }
        ICollection<string> AdditionalPrograms { get; }
        /// <summary>
        /// Keyed by feature, each entry lists the program names tied to that feature.
        /// </summary>
        Dictionary<string, List<string>> FeatureToRequiredProgramList { get; }
        bool ShouldInstallFeature(string featureKey);

        IDictionary<string, bool> InstalledFeatures { get; }
        ICollection<string> SuppressedPrograms { get; }

        bool WantToInstall { get; }

        // The product's own details, as the adapter reads them.
        Guid UpgradeCode { get; }
        string Name { get; }
        string Description { get; }
        IDictionary<string, bool> Features { get; }
        /// <summary>
        /// Takes an install location and returns folder names as a set, so duplicates collapse.
        /// </summary>
        HashSet<string> GetSubInstallFolders(string locationInstalled);
        string InternalMsiName { get; }
        IEnumerable<IMsiLaunchCondition> LaunchConditions { get; }
        IEnumerable<IMsiConditionalAction> MsiActionsForRequirements { get; }
    }
}
