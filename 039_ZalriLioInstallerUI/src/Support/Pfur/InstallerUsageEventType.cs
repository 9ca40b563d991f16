namespace ZalriLio.Installer.UI.Support.Pfur
{
    /// <summary>
    /// The installer events that usage reporting tells of.
    /// </summary>
    public enum InstallerUsageEventType
    {
        InstallComplete,
        InstallCancelled,
        InstallFailed
    }
}
