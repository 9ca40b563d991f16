using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Progress.View
{
    /// <summary>
    /// The modal dialog ProgressDialogRunner shows while a task runs: its stages, the bar, the
    /// close-on-completion choice and OK/Cancel, all bound to ProgressDialogViewModel.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }
    }
}
