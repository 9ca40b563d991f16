/*
 * Code-behind for the data sources view; it only builds the XAML.
 */
namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class DataSourcesView
    {
        public DataSourcesView()
        {
            InitializeComponent();
        }
    }
}
