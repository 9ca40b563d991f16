/*
 * View model for the trial sign-in pop-up. Its one command closes the window passed as the command
 * parameter, then opens the licence management UI.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TrialSignIn.Views
{
    internal class TrialLogInPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Each read builds a new RelayCommand.
        /// </summary>
        public ICommand ShowLicenseManagementUiCommand => new RelayCommand<Window>(ShowLicenseManagementUi);

        private readonly ILicensingUiController _licensingUiController;

        public TrialLogInPopupViewModel(ILicensingUiController licensingUiController)
        {
           _licensingUiController = licensingUiController;
        }

        private void ShowLicenseManagementUi(Window window)
        {
            // A null parameter skips the close, but the management UI still opens.
            window?.Close();
            _licensingUiController.ShowManagementUi();
        }
    }
}
