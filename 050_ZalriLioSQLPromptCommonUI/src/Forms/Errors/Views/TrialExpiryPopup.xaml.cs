/*
 * Code-behind for the trial expiry toast: its two mouse handlers close the popup and then run
 * either the enter-serial command or the dismiss command from its view model.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    public partial class TrialExpiryPopup : IToastPopup
    {
        private ITrialExpiryPopupViewModel TrialExpiryDataContext => (ITrialExpiryPopupViewModel) DataContext;
        public TrialExpiryPopup()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Unlike the close button, this path does not run Dismiss.
        /// </summary>
        private void OpenEnterSerialDialog(object sender, MouseButtonEventArgs e)
        {
            Close();
            TrialExpiryDataContext.OpenEnterSerialKeyDialog.Execute(null);
        }
        
        private void CloseButton_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            e.Handled = true;
            TrialExpiryDataContext.Dismiss.Execute(null);
        }
    }
}
