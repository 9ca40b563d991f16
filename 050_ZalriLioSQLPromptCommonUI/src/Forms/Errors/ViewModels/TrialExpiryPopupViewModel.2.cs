/*
 * Connects the trial-expiry popup's two buttons to licensing actions. Dismiss records the
 * dismissal through the shared controller, and the serial-key command first dismisses and then
 * opens the license management UI.
 */
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class TrialExpiryPopupViewModel : ViewModelBase, ITrialExpiryPopupViewModel
    {
        private readonly TrialExpiryPopupController _trialExpiryPopupController;
        private readonly ILicensingUiController _licensingUiController;

        public ICommand OpenEnterSerialKeyDialog { get; private set; }
        public ICommand Dismiss { get; private set; }

        public TrialExpiryPopupViewModel(TrialExpiryPopupController trialExpiryPopupController, ILicensingUiController licensingUiController)
        {
            _trialExpiryPopupController = trialExpiryPopupController;
            _licensingUiController = licensingUiController;
            
            OpenEnterSerialKeyDialog = new RelayCommand(DoOpenEnterSerialKeyDialogCommand);
            Dismiss = new RelayCommand(DoDismissCommand);
        }

        private void DoDismissCommand()
        {
            _trialExpiryPopupController.SetAsDismissed();
        }

        private void DoOpenEnterSerialKeyDialogCommand()
        {
            // Dismissing first keeps the popup suppressed even if the user leaves the management
            // UI without activating. The write only lands if the controller's registry key already
            // exists.
            DoDismissCommand();
            _licensingUiController.ShowManagementUi();
        }
    }
}
