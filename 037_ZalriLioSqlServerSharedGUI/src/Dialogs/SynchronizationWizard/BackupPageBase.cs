using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    /// <summary>The control the synchronization wizard's backup page is built on.</summary>
    public class BackupPageBase : UserControl
    {
    }
}
