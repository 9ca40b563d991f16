/*
 * Code-behind for the create snapshot window; once InitializeComponent has built the XAML, every
 * hyperlink in the help widget shows the help topic c_WorkingWithSnapshotsHelpId.
 */
using System.Linq;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateSnapshot;
using System.Windows;
using System.Windows.Navigation;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.CreateSnapshot.View
{
    public partial class CreateSnapshotWindow
    {
        const int c_WorkingWithSnapshotsHelpId = 51;

        public CreateSnapshotWindow()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the help widget and its links exist only
            // once the XAML is built; if there are no hyperlinks, nothing is wired.
            foreach (var item in HelpWidget.GetVisuals().OfType<System.Windows.Documents.Hyperlink>())
            {
                item.RequestNavigate += OnRequestNavigate;
            }
        }

        public CreateSnapshotViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        private void OnRequestNavigate(object o, RequestNavigateEventArgs e)
        {
            HelpSystem.ShowHelp(null, c_WorkingWithSnapshotsHelpId);
        }
    }
}
