/*
 * Describes one product package in a project: its identity and version, MSI path and hash, install
 * path and size, features with descriptions, prerequisites, essential items and MSI expressions,
 * plus launch settings such as the file to execute and the program icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IProjectItem
    {
        Guid UpgradeCode { get; }
        string ProductName { get; }
        string Description { get; }
        /// <summary>
        /// Typed as System.Version, so values compare part by part: major, minor, build, then
        /// revision.
        /// </summary>
        Version ProductVersionToVersion { get; }
        string MsiPath { get; }
        byte[] MsiHash { get; }
        string WebLink { get; }
        string InstallPath { get; }
        IEnumerable<IEssentialItem> ProjectItemEssentialItems { get; }
        ICollection<IMsiExpression> ProjectItemMsiExpressions { get; }
        ICollection<IAdditionalComponent> ProjectItemPrerequisites { get; }

        HashSet<string> GetSubInstallFolders(string locationInstalled);
        long InstallSize { get; }
        IDictionary<string, string> FeaturesAndDescriptions { get; }
        bool ExtractOnly { get; }
        Icon ProgramIcon { get; }
        bool LicensingTrialEnabled { get; }
        List<IMsiConditionalAction> MsiActionsToExecute { get; }
        string FileToBeExecuted { get; }
        bool LaunchByDefault { get; }

        string GetDefaultInternalMsiFilename();
    }
}
