/*
 * Code-behind for the live data source view, which builds its XAML and takes a
 * LiveDataSourceViewModel through a write-only DataContext setter.
 */
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class LiveDataSourceView
    {
        public LiveDataSourceViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        public LiveDataSourceView()
        {
            InitializeComponent();
        }
    }
}
