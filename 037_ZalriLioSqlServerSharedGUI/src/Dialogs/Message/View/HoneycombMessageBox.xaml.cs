/*
 * Code-behind for a message dialog whose buttons are bound to ButtonDescription items. Clicking
 * one records that description on the view model as the clicked button and closes the window, so
 * the caller can read the choice afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Message.View
{
    public partial class HoneycombMessageBox : HoneycombDialogWindow
    {
        public HoneycombMessageBox()
        {
            InitializeComponent();
        }

        public HoneycombMessageBoxViewModel DataContext
        {
            get { return (HoneycombMessageBoxViewModel)base.DataContext; }
            set { base.DataContext = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any failure, such as a sender or context of another type, is reported instead of
            // escaping the handler, and the window then stays open.
            try
            {
                var button = (ButtonDescription)((Button)sender).DataContext;
                DataContext.ClickedButton = button;
                Close();
            }
            catch (System.Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }
    }
}
