/*
 * Loads the trial sign-in pop-up, centres it on the application's main window, and binds it to a
 * view model that wraps the licensing controller.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TrialSignIn
{
    public partial class TrialLogInPopUp : Window
    {
        public TrialLogInPopUp(ILicensingUiController licensingUiController, IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            windowPositionService.CenterWindowToMainWindow(this);
            DataContext = new Views.TrialLogInPopupViewModel(licensingUiController);
        }
    }
}
