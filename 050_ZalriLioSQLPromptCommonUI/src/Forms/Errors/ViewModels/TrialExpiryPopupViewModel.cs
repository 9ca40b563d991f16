/*
 * Backs the trial-expiry popup with two commands. Dismiss marks the popup as dismissed through the
 * popup controller. OpenEnterSerialKeyDialog does the same and then opens the licensing management
 * UI.
 */
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
	public class TrialExpiryPopupViewModel : ViewModelBase, ITrialExpiryPopupViewModel
	{
		private readonly TrialExpiryPopupController _trialExpiryPopupController;
		private readonly Options.ILicensingUiController _licensingUiController;
		public ICommand OpenEnterSerialKeyDialog { get; private set; }
		public ICommand Dismiss { get; private set; }

		public TrialExpiryPopupViewModel(
			TrialExpiryPopupController trialExpiryPopupController,
			Options.ILicensingUiController licensingUiController)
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
			// Because dismissal runs first, the popup is already marked dismissed even if showing
			// the management UI then throws.
			DoDismissCommand();
			_licensingUiController.ShowManagementUi();
		}
	}
}
