/*
 * Code-behind for the create scripts folder window; after the XAML is built, each hyperlink in the
 * help widget is wired to show the help topic held in c_WorkingWithScriptsFolderHelpId.
 */
using System.Linq;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateScriptsFolder;
using System.Windows;
using System.Windows.Navigation;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.CreateScriptsFolder.View
{
    public partial class CreateScriptsFolderWindow
    {
        const int c_WorkingWithScriptsFolderHelpId = 52;

        public CreateScriptsFolderViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        public CreateScriptsFolderWindow()
        {
            InitializeComponent();

            foreach (var item in HelpWidget.GetVisuals().OfType<System.Windows.Documents.Hyperlink>())
            {
                item.RequestNavigate += OnRequestNavigate;
            }
        }

        /// <summary>
        /// The handler ignores which link was clicked and its target URI, so every link opens that
        /// one topic.
        /// </summary>
        private void OnRequestNavigate(object o, RequestNavigateEventArgs e)
        {
            HelpSystem.ShowHelp(null, c_WorkingWithScriptsFolderHelpId);
        }
    }
}
