/*
 * Hosts the Windows Forms synchronization wizard inside a WPF dialog. The wizard is created when
 * the window loads, from the current SyncState and this window's Close method.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
    public partial class SynchronizationWizardWindow : HoneycombDialogWindow
    {
        public SynchronizationWizardWindow()
        {
            InitializeComponent();
        }

         /// <summary>
         /// Set this before the window loads, because the Loaded handler reads it then and passes
         /// it to the wizard.
         /// </summary>
         public ISynchronizationState SyncState { get; set; }

         private void SynchronizationWizardWindow_OnLoaded(object sender, RoutedEventArgs e)
         {
             var wfh = new WindowsFormsHost();
             // Close goes in as a callback, so the wizard can use it to shut this dialog.
             var synchronizationWizard = new SynchronizationWizard(SyncState, Close);
             wfh.Child = synchronizationWizard;
             WindowParentGrid.Children.Add(wfh);
         }
    }
}
