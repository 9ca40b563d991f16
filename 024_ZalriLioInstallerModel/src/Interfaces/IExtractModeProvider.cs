/*
 * Tells whether extract mode is on and which directory to extract into.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IExtractModeProvider
    {
        bool Extract { get; }
        string ExtractDir { get; }
    }
}
