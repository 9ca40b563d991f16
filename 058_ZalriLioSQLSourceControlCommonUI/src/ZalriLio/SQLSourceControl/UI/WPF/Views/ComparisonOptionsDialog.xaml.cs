using System.Windows;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ComparisonOptions;

namespace ZalriLio.SQLSourceControl.UI.WPF.Views
{
    /// <summary>
    /// The comparison options dialog, a plain window over ComparisonOptionsViewModel (written from
    /// the callers): Save hands the options to the view model, whose callback closes the dialog.
    /// </summary>
    public partial class ComparisonOptionsDialog : Window
    {
        public ComparisonOptionsDialog()
        {
            InitializeComponent();
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            ((ComparisonOptionsViewModel)DataContext).Save();
        }
    }
}
