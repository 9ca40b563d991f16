/*
 * Describes how an installed copy relates to this package: absent, same, newer, or one of three
 * upgrade kinds.
 */
namespace ZalriLio.InstallerEngine.Installed
{
    public enum InstallationState
    {
        NotInstalled = 0,
        InstalledSameVersion = 1,
        InstalledNewerVersion = 2,
        UpgradeMinor = 3,
        UpgradeMajorSideBySide = 4,
        UpgradeMajorReplace = 5
    }
}
