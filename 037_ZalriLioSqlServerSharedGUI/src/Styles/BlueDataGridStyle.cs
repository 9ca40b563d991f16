using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLio.SqlServer.SharedGUI.Styles
{
    /// <summary>Focus handling shared by the blue data grids.</summary>
    public static class BlueDataGridStyle
    {
        /// <summary>
        /// Moves keyboard focus to the selected row, so the arrow keys carry on from the selection
        /// made through a binding. Does nothing while the row has no container yet.
        /// </summary>
        public static void FocusSelectedRow(DataGrid grid)
        {
            if (grid.SelectedItem == null)
                return;
            if (grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem) is DataGridRow row)
                Keyboard.Focus(row);
        }
    }
}
