/*
 * Defines the read-only view of one installable product that install logic consumes. It covers the
 * package path and hash, version and upgrade code, display texts, feature map, prerequisite lists
 * and launch conditions. ToolbeltProjectItem implements it by reading most values from the MSI
 * property table.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.InstallShield;
using ZalriLio.InstallerEngine.Installed;
using ZalriLio.InstallerEngine.Msi;

namespace ZalriLio.InstallerEngine.Project
{
    public interface IToolbeltProjectItem
    {
        ICollection<AdditionalComponent> AdditionalComponents { get; }

        ICollection<string> AdditionalPrograms { get; }

        string Description { get; }

        ICollection<EssentialItem> EssentialItems { get; }

        bool ExtractOnly { get; }

        IList<string> Features { get; }

        /// <summary>
        /// Maps each feature name to the program names it requires; Features lists the same keys.
        /// </summary>
        Dictionary<string, List<string>> FeatureToRequiredProgramList { get; }

        string InstallPath { get; }

        long InstallSize { get; }

        bool LaunchByDefault { get; }

        bool LicensingRequired { get; }

        List<IMsiConditionalAction> MsiActionsForRequirements { get; }

        byte[] MsiHash { get; }

        ICollection<MsiLaunchCondition> MsiLaunchConditions { get; }

        string MsiPath { get; }

        string PostInstallLaunchFile { get; }

        string ProductName { get; }

        VersionId ProductVersion { get; }

        System.Version ProductVersionToVersion { get; }

        Icon ProgramIcon { get; }

        ICollection<string> SuppressedPrograms { get; }

        System.Guid UpgradeCode { get; }

        List<ToolbeltProjectItemUpgrade> Upgrades { get; }

        string WebLink { get; }

        string DownloadLink { get; }

        string GetDefaultInternalMsiFilename();

        /// <summary>
        /// In ToolbeltProjectItem, each folder containing [INSTALLDIR] is expanded against both
        /// InstallPath and currentPath, and the result is returned as a set without duplicates.
        /// </summary>
        HashSet<string> GetSubInstallFolders(string currentPath);

        bool GetIgnoreRelatedUpgradeCodes();
    }
}
