/*
 * Exposes one persisted bool, whether the progress dialog closes on completion, stored under the
 * application's UI registry key with a default of false.
 */
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public class CloseOnCompletionSettingsService : ICloseOnCompletionSettingsService
    {
        private readonly BoolSetting m_AutoCloseProgressDialogOnCompletion;

        public CloseOnCompletionSettingsService(IApplicationDetailsService appDetails)
        {
            var regKeyStem = appDetails.GetRegistryKey("UI");
            // The stored name differs from the property name. Renaming it would stop existing
            // saved values being read.
            m_AutoCloseProgressDialogOnCompletion = new BoolSetting(regKeyStem, "AutoHideSyncProgressBar", defaultValue: false);
        }

        public ISetting<bool> AutoCloseProgressDialogOnCompletion => m_AutoCloseProgressDialogOnCompletion;
    }
}
