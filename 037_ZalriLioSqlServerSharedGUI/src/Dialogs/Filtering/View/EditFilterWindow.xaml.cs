/*
 * Code-behind for a window whose write-only DataContext property takes only an EditFilterViewModel
 * and passes it to the base binding context.
 */
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;
using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Filtering.View
{
    public partial class EditFilterWindow
    {
        public EditFilterWindow()
        {
            InitializeComponent();
        }

        public EditFilterViewModel DataContext
        {
            set => base.DataContext = value;
        }
    }
}
