/*
 * Code-behind for a table mappings user control whose context is a connection view model. Table
 * checkbox clicks are routed through the shared helper to the table mapper's include/exclude
 * command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    public partial class DataTableMappingsWindow : UserControl
    {
        public DataTableMappingsWindow()
        {
            InitializeComponent();
        }

        public ConnectionViewModel DataContext
        {
            get { return base.DataContext as ConnectionViewModel; }
            set { base.DataContext = value; }
        }

        private void TableSelectionCheckbox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This is null if either the connection context or its table mapper is missing; the
            // early return leaves the event unhandled, so the checkbox behaves normally.
            var vm = DataContext?.TableObjectMapperViewModel;
            if (vm == null) return;
            MappingsMultiSelectCheckboxHelper<Services.Mappings.MappedTable>.Checkbox_OnPreviewMouseDown(sender, e, ObjectMappingsControl, tablesToUpdate => { vm.IncludeExcludeAllSelectedTables.Execute(tablesToUpdate); }
            );
        }
    }
}
