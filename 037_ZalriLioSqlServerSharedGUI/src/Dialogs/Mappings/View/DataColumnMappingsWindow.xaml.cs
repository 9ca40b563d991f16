/*
 * Code-behind for a column mappings dialog whose data context is a column mapper view model. A
 * click on a column checkbox is caught before the checkbox toggles. The shared helper then sends
 * either the whole selection or just the clicked column to the view model's include/exclude
 * command.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    public partial class DataColumnMappingsWindow : HoneycombDialogWindow
    {
        public DataColumnMappingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base property with a typed one; the getter gives null when the context is some
        /// other type, which the click handler checks before going on.
        /// </summary>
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
            if (DataContext == null) return;
            MappingsMultiSelectCheckboxHelper<MappedColumn>.Checkbox_OnPreviewMouseDown(sender, e, ObjectMappingsControl, IncludeExcludeAllSelectedColumns);
        }

        private void IncludeExcludeAllSelectedColumns(object columnsToUpdate)
        {
            DataContext.IncludeExcludeAllSelectedColumns.Execute(columnsToUpdate);
        }
    }
}
