/*
 * Code-behind for the backup password window: the view model is set through a write-only typed
 * property, and the Continue button closes the dialog with a true result.
 */
using System.Windows;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class BackupPasswordEntryWindow
    {
        public BackupPasswordEntryWindow()
        {
            InitializeComponent();
        }

        public BackupPasswordEntryViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        private void ContinueClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
