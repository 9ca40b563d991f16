/*
 * Saves and restores a window size, keyed by a dialog identifier string.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.WindowSize
{
    public interface IWindowSizeService
    {
        void SaveWindowSize(string dialogIdentifier, WindowSize size);

        WindowSize GetWindowSize(string dialogIdentifier);
    }
}
