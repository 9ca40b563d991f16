/*
 * A progress window that takes the running WPF application's main window as its owner, if there is
 * an application, before loading its XAML; its cancel button just closes it.
 */
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.Views
{
    public partial class OpenInExcelProgressDialog : Window
    {
        public OpenInExcelProgressDialog()
        {
            if (Application.Current != null)
            {
                Owner = Application.Current.MainWindow;
            }
            InitializeComponent();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
