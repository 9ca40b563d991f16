/*
 * Backs the trial popup with a command that closes the window given as its parameter and then
 * opens the licensing management UI.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TrialSignIn.Views
{
    internal class TrialLogInPopupViewModel : ViewModelBase
    {
        private readonly ILicensingUiController _licensingUiController;

        public TrialLogInPopupViewModel(ILicensingUiController licensingUiController)
        {
            _licensingUiController = licensingUiController;
        }

        public ICommand ShowLicenseManagementUiCommand
        {
            get { return new RelayCommand<Window>(ShowLicenseManagementUi); }
        }

        private void ShowLicenseManagementUi(Window window)
        {
            // With a null parameter the close is skipped, yet the management UI still opens.
            window?.Close();
            _licensingUiController.ShowManagementUi();
        }
    }
}
