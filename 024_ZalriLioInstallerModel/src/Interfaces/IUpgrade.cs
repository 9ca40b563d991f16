/*
 * Describes an upgrade by its type; MajorInPlace equals Replace, and Major_SideBySide equals
 * SideBySide.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public enum UpgradeType
    {
        Minor,
        Replace,
        SideBySide,
        MajorInPlace = Replace,
        Major_SideBySide = SideBySide
    }

    public interface IUpgrade
    {
        UpgradeType Type { get; }
    }
}
