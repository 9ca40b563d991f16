/*
 * Shows the trial expiry popup on editor window changes unless the edition is enabled or a
 * dismissal is recorded in the current user's registry. The constructor hooks both events: a
 * window change runs the supplied display callback when ShouldShowTrialExpiryPopup agrees, and a
 * license change records a dismissal once the license is activated. The dismissal is one DWORD
 * value, where 1 means dismissed.
 */
using System;
using Microsoft.Win32;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors
{
    public class TrialExpiryPopupController
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly IEditorWindowController _editorWindowController;

        private static readonly string _trialInfoKey = $@"SOFTWARE\ZalriLio\{ProductInfo.ProductNameAndMajorVersion}";
        private const string _trialDisplayValue = "TrialExpiryPopupDismissed";

        public TrialExpiryPopupController(
            Action displayTrialExpiryPopup,
            ILicensingStatus licensingStatus,
            IEditorWindowController editorWindowController)
        {
            _licensingStatus = licensingStatus;
            _editorWindowController = editorWindowController;
            HookupChangedEvents(displayTrialExpiryPopup);
        }

        public void SetAsDismissed()
        {
            SetDismissalRegistryKey(true);
        }

        private void HookupChangedEvents(Action displayTrialExpiryPopup)
        {
            _editorWindowController.ChangedEditorWindow += () =>
            {
                if (ShouldShowTrialExpiryPopup())
                    displayTrialExpiryPopup();
            };
            _licensingStatus.LicenseChanged += UpdateRegistry;
        }

        private void UpdateRegistry()
        {
            if (_licensingStatus.IsActivated)
                SetDismissalRegistryKey(userHasDismissedPopup: true);
        }

        private bool ShouldShowTrialExpiryPopup()
        {
            // An enabled edition never shows the popup, whatever the registry holds.
            if (_licensingStatus.Edition.EditionEnabled())
                return false;
            
            return !GetTrialExpiryPopupHasBeenDismissed();
        }

        private static bool GetTrialExpiryPopupHasBeenDismissed()
        {
            RegistryKey registryKey = null;
            try
            {
                // CreateSubKey opens the key and creates it if absent, so this read also makes the
                // key exist for the OpenSubKey call in SetDismissalRegistryKey.
                registryKey = Registry.CurrentUser.CreateSubKey(_trialInfoKey);

                // A missing value reads as 0, meaning not dismissed; a value that is not an int
                // fails the cast and lands in the catch.
                if ((int) registryKey.GetValue(_trialDisplayValue, 0) == 0)
                    return false;
            }
            catch (Exception)
            {
                // Lets not spam logs if we can't read/write to the registry key, it will just prevent us from dismissing the trial expired popup.
            }
            finally
            {
                registryKey?.Close();
            }

            // Reached for any nonzero value and after any exception, so an unreadable registry
            // counts as dismissed and the popup stays hidden.
            return true;
        }

        private static void SetDismissalRegistryKey(bool userHasDismissedPopup)
        {
            var value = userHasDismissedPopup ? 1 : 0;
            // OpenSubKey returns null when the key does not exist, and then nothing is written.
            using (var key = Registry.CurrentUser.OpenSubKey(_trialInfoKey, true))
            {
                if (key != null)
                {
                    key.SetValue(_trialDisplayValue, value, RegistryValueKind.DWord);
                }
            }
        }
    }
}
