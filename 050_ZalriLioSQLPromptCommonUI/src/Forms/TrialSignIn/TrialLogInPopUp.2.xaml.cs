/*
 * Builds the trial sign-in popup window, centers it on the application's main window through the
 * position service, and binds it to a view model wrapping the licensing controller.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Forms.TrialSignIn.Views;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TrialSignIn
{
    public partial class TrialLogInPopUp : Window
    {
        public TrialLogInPopUp(ILicensingUiController licensingUiController, IWindowPositionService windowPositionService)
        {
            InitializeComponent();

            windowPositionService.CenterWindowToMainWindow(this);

            DataContext = new TrialLogInPopupViewModel(licensingUiController);
        }
    }
}
