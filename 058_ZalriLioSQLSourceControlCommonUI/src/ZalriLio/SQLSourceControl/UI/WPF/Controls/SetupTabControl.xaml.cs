using System.Windows;
using System.Windows.Controls;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels;

namespace ZalriLio.SQLSourceControl.UI.WPF.Controls
{
    /// <summary>
    /// The setup tab, a plain view over SetupTabViewModel (written from the callers): linking for
    /// an unlinked database, the linked database's settings otherwise.
    /// </summary>
    public partial class SetupTabControl : UserControl
    {
        public SetupTabControl()
        {
            InitializeComponent();
        }

        private SetupTabViewModel ViewModel => (SetupTabViewModel)DataContext;

        private void OnLinkClick(object sender, RoutedEventArgs e) => ViewModel.Link();

        private void OnUnlinkClick(object sender, RoutedEventArgs e) => ViewModel.Unlink();

        private void OnWorkingBaseClick(object sender, RoutedEventArgs e) => ViewModel.OpenWorkingBase();

        private void OnTransientClick(object sender, RoutedEventArgs e) => ViewModel.OpenTransient();

        private void OnFilteringClick(object sender, RoutedEventArgs e) => ViewModel.ConfigureFiltering();

        private void OnStaticDataClick(object sender, RoutedEventArgs e) => ViewModel.ConfigureStaticData();

        private void OnComparisonOptionsClick(object sender, RoutedEventArgs e) => ViewModel.ShowComparisonOptions();
    }
}
