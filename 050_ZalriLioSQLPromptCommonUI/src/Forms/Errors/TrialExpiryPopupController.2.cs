/*
 * Decides when to raise the trial-expiry popup and stores its dismissal as a per-user registry
 * value, under a key named after the product and major version. The constructor subscribes to
 * editor-window changes, which run the popup check each time, and to license changes, which mark
 * the popup dismissed once the product is activated. The check and the writes share only that
 * value: absent or 0 means not dismissed, and 1 means dismissed.
 */
using System;
using Microsoft.Win32;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors
{
    public class TrialExpiryPopupController
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly IEditorWindowController _editorWindowController;
        private const string c_TrialDisplayValue = "TrialExpiryPopupDismissed";
        private static readonly string s_TrialInfoKey = $"SOFTWARE\\ZalriLio\\{ProductInfo.ProductNameAndMajorVersion}";

        public TrialExpiryPopupController(Action displayTrialExpiryPopup, ILicensingStatus licensingStatus, IEditorWindowController editorWindowController)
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
                // The check runs on every editor window change and reads the registry each time;
                // nothing is cached.
                if (ShouldShowTrialExpiryPopup())
                {
                    displayTrialExpiryPopup();
                }
            };

            _licensingStatus.LicenseChanged += UpdateRegistry;
        }

        private void UpdateRegistry()
        {
            // Only activation writes the flag; any other license change leaves it unchanged.
            if (_licensingStatus.IsActivated)
            {
                SetDismissalRegistryKey(true);
            }
        }

        private bool ShouldShowTrialExpiryPopup()
        {
            if (_licensingStatus.Edition.EditionEnabled() || GetTrialExpiryPopupHasBeenDismissed())
            {
                return false;
            }
            
            return true;
        }

        private static bool GetTrialExpiryPopupHasBeenDismissed()
        {
            RegistryKey trialInformationKey = null;
            try
            {
                // CreateSubKey creates the key if it is missing, so after this check the write in
                // SetDismissalRegistryKey can find it.
                trialInformationKey = Registry.CurrentUser.CreateSubKey(s_TrialInfoKey);
                
                // A missing value defaults to 0. A value stored with a non-integer type fails the
                // cast and is handled by the catch.
                if ((int) trialInformationKey.GetValue(c_TrialDisplayValue, 0) == 0)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any failure, whether from the registry or the cast, counts as dismissed, so an
                // error suppresses the popup.
                return true;
            }
            finally
            {
                trialInformationKey?.Close();
            }

            return true;
        }

        private static void SetDismissalRegistryKey(bool userHasDismissedPopup)
        {
            var dismissedValue = userHasDismissedPopup ? 1 : 0;
            // OpenSubKey returns null when the key is absent, and the null-conditional then skips
            // the write, so nothing is stored until the key exists.
            using (var trialInformationKey = Registry.CurrentUser.OpenSubKey(s_TrialInfoKey, true))
            {
                trialInformationKey?.SetValue(c_TrialDisplayValue, dismissedValue, RegistryValueKind.DWord);
            }
        }
    }
}
