using System.Windows;
using System.Windows.Controls;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.PrePostScripts;

namespace ZalriLio.SQLSourceControl.UI.WPF.Controls
{
    /// <summary>
    /// The pre/post scripts tab, a plain view over PrePostScriptsTabViewModel (written from the
    /// callers): each button hands on to the view model.
    /// </summary>
    public partial class PrePostScriptsTabControl : UserControl
    {
        public PrePostScriptsTabControl()
        {
            InitializeComponent();
        }

        private PrePostScriptsTabViewModel ViewModel => (PrePostScriptsTabViewModel)DataContext;

        private void OnEditPreClick(object sender, RoutedEventArgs e) => ViewModel.EditPreScript();

        private void OnDeletePreClick(object sender, RoutedEventArgs e) => ViewModel.DeletePreScript();

        private void OnPreHistoryClick(object sender, RoutedEventArgs e) => ViewModel.ShowPreScriptHistory();

        private void OnEditPostClick(object sender, RoutedEventArgs e) => ViewModel.EditPostScript();

        private void OnDeletePostClick(object sender, RoutedEventArgs e) => ViewModel.DeletePostScript();

        private void OnPostHistoryClick(object sender, RoutedEventArgs e) => ViewModel.ShowPostScriptHistory();
    }
}
