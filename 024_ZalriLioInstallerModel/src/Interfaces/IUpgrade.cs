namespace ZalriLio.Installer.Model.Interfaces
{
    /// <summary>
    /// How a new version relates to an installed one.
    /// </summary>
    public enum UpgradeType
    {
        Minor,
        Replace,
        SideBySide
    }

    public interface IUpgrade
    {
        UpgradeType Type { get; }
    }
}
