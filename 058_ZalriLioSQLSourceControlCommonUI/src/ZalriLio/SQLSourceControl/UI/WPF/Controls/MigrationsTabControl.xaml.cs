using System.Windows;
using System.Windows.Controls;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.Migrations;

namespace ZalriLio.SQLSourceControl.UI.WPF.Controls
{
    /// <summary>
    /// The migrations tab, a plain view over MigrationsTabViewModel (written from the callers).
    /// </summary>
    public partial class MigrationsTabControl : UserControl
    {
        public MigrationsTabControl()
        {
            InitializeComponent();
        }

        private void OnNewClick(object sender, RoutedEventArgs e) => ((MigrationsTabViewModel)DataContext).NewMigrationScript();
    }
}
