/*
 * Code-behind for a dialog window that takes a MessageBoxViewModel as its binding context through
 * a write-only DataContext property and closes itself when the close click handler runs.
 */
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using System.Windows;


namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Error.View
{
    public partial class ErrorWindow
    {
        public ErrorWindow()
        {
            this.InitializeComponent();
        }

        public MessageBoxViewModel DataContext
        {
            set => base.DataContext = value;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
