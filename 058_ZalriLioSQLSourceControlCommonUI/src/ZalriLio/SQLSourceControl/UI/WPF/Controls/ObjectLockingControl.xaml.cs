using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ObjectLocking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SQLSourceControl.UI.WPF.Controls
{
    /// <summary>
    /// The object locking tab, a plain view over ObjectLockingViewModel (written from the callers):
    /// the list of locks, Unlock for the chosen rows, Refresh, and the set-up script.
    /// </summary>
    public partial class ObjectLockingControl : UserControl
    {
        public ObjectLockingControl()
        {
            InitializeComponent();
        }

        private ObjectLockingViewModel ViewModel => (ObjectLockingViewModel)DataContext;

        private void OnSetUpClick(object sender, RoutedEventArgs e) => ViewModel.SetUp();

        private async void OnUnlockClick(object sender, RoutedEventArgs e) =>
            await ViewModel.Unlock(m_LockedObjects.SelectedItems.Cast<LockedObject>());

        private async void OnRefreshClick(object sender, RoutedEventArgs e) => await ViewModel.Refresh();
    }
}
