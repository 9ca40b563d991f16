/*
 * Code-behind for the scripts folder data source view; once the XAML is built, every hyperlink in
 * the help widget opens the same help topic.
 */
using System.Linq;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using System.Windows;
using System.Windows.Navigation;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class ScriptsFolderDataSourceView
    {

        public ScriptsFolderDataSourceViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        public ScriptsFolderDataSourceView()
        {
            InitializeComponent();

            // Unlike a single named lookup, this wires whatever hyperlinks are found, and finding
            // none is not an error.
            foreach (var item in HelpWidget.GetVisuals().OfType<System.Windows.Documents.Hyperlink>())
            {
                item.RequestNavigate += OnRequestNavigate;
            }
        }

        private void OnRequestNavigate(object o, RequestNavigateEventArgs e)
        {
            HelpSystem.ShowHelp(null, 52);
        }
    }
}
