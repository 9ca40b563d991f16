/*
 * Code-behind for a comparison-key mappings dialog that works like the column mappings dialog.
 * Checkbox clicks go through the shared multi-select helper into the view model's command that
 * includes or excludes columns in the comparison key.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    public partial class DataComparisonKeyMappingsWindow : HoneycombDialogWindow
    {
        public DataComparisonKeyMappingsWindow()
        {
            InitializeComponent();
        }

        public ColumnObjectMapperViewModel DataContext
        {
            get { return base.DataContext as ColumnObjectMapperViewModel; }
            set { base.DataContext = value; }
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ColumnSelectionCheckbox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The context is read once into a local, so the lambda handed on uses the same view
            // model that passed the null check.
            var vm = DataContext;
            if (vm == null) return;
            MappingsMultiSelectCheckboxHelper<MappedColumn>.Checkbox_OnPreviewMouseDown(sender, e, ObjectMappingsControl,
                columnsToUpdate => { vm.IncludeExcludeAllSelectedColumnsInComparisonKey.Execute(columnsToUpdate); });
        }
    }
}
