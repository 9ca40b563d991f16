/*
 * Exposes the stored bool setting that decides whether a progress dialog closes itself on
 * completion.
 */
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public interface ICloseOnCompletionSettingsService
    {
        ISetting<bool> AutoCloseProgressDialogOnCompletion { get; }
    }
}
