/*
 * Exposes whether the installer runs in quiet mode.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IQuietModeProvider
    {
        bool QuietMode { get; }
    }
}
