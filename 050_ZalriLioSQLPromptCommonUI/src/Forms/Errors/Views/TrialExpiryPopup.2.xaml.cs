/*
 * A WPF toast window for trial expiry whose mouse handlers close it and then run a command (enter
 * serial key, or dismiss) on the view model held in DataContext.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
	public partial class TrialExpiryPopup : Window, IToastPopup
	{
		/// <summary>
		/// Throws if DataContext holds another type.
		/// </summary>
		private ITrialExpiryPopupViewModel TrialExpiryDataContext => (ITrialExpiryPopupViewModel) base.DataContext;

		public TrialExpiryPopup()
		{
			InitializeComponent();
		}

		private void OpenEnterSerialDialog(object sender, MouseButtonEventArgs e)
		{
			base.Close();
			TrialExpiryDataContext.OpenEnterSerialKeyDialog.Execute(null);
		}

		private void CloseButton_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			base.Close();
			// Stops the mouse-down from bubbling to parent elements.
			e.Handled = true;
			TrialExpiryDataContext.Dismiss.Execute(null);
		}
	}
}
