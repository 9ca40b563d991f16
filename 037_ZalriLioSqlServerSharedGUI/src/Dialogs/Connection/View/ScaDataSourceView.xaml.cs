/*
 * Code-behind for the SCA data source view; after the XAML is built, the help widget's hyperlink
 * named WorkingWithSCA is wired to open help topic 56.
 */
using System.Linq;
using System.Windows;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class ScaDataSourceView
    {
        public ScaDataSourceViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        public ScaDataSourceView()
        {
            InitializeComponent();

            // Single throws if no hyperlink has that name or more than one does, and then the
            // constructor fails.
            HelpWidget.GetVisuals().OfType<System.Windows.Documents.Hyperlink>()
                .Single(x => x.Name == "WorkingWithSCA")
                .RequestNavigate += (o, e) => { HelpSystem.ShowHelp(null, 56); };
        }
    }
}
