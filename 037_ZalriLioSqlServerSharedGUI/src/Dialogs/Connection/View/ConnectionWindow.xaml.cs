/*
 * Code-behind for the connection window; it only builds the XAML and takes a ConnectionViewModel
 * through a write-only DataContext setter.
 */
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class ConnectionWindow
    {
        public ConnectionWindow()
        {
            InitializeComponent();
        }

        public ConnectionViewModel DataContext
        {
            set { base.DataContext = value; }
        }
    }
}
