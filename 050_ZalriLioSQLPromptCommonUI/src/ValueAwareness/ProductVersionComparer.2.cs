/*
 * Reports an upgrade only when the major version rises, or the major is equal and the minor rises.
 * Build and revision are ignored, so 10.1.5 to 10.1.9 is false, while 10.9 to 11.0 is true.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    public sealed class ProductVersionComparer
    {
        public bool HasUpgraded(Version latestVersion, Version currentVersion)
        {
            var hasUpgradedMajorVersion = latestVersion.Major < currentVersion.Major;
            var hasUpgradedMinorVersion = latestVersion.Major == currentVersion.Major && latestVersion.Minor < currentVersion.Minor;
            return hasUpgradedMajorVersion || hasUpgradedMinorVersion;
        }
    }
}
