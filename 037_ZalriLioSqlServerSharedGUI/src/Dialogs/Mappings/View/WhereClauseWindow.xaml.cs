/*
 * Code-behind for the where-clause dialog. Its DataContext can only be set, and only to a
 * WhereClauseViewModel, which is passed on to the base DataContext.
 */
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    /// <summary>
    /// Interaction logic for WhereClauseWindow.xaml
    /// </summary>
    public partial class WhereClauseWindow : HoneycombDialogWindow 
    {
        public WhereClauseWindow()
        {
            InitializeComponent();
        }

        public WhereClauseViewModel DataContext
        {
            set { base.DataContext = value; }
        }
    }
}
