/*
 * Code-behind for a schema column mappings dialog that takes a column mapper view model as its
 * context and closes on its close button.
 */
using System.Windows;
using ZalriLio.Honeycomb.Wpf.Windows;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    public partial class SchemaColumnMappingsWindow : HoneycombDialogWindow
    {
        /// <summary>
        /// Set-only, so code holding this type can assign a typed context but cannot read it back
        /// through this property.
        /// </summary>
        public ColumnObjectMapperViewModel DataContext
        {
            set { base.DataContext = value; }
        }

        public SchemaColumnMappingsWindow()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
