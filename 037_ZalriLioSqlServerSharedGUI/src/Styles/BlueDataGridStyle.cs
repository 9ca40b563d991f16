using System.Windows;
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

        /// <summary>
        /// The items presenter of a grid's template took focus itself (tabbing into the grid):
        /// hand it on to the selected row.
        /// </summary>
        public static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == sender && sender is ItemsPresenter presenter && presenter.TemplatedParent is DataGrid grid)
                FocusSelectedRow(grid);
        }

        /// <summary>
        /// Keyboard focus is about to land on the items presenter itself: the selected row takes
        /// it instead, when there is one.
        /// </summary>
        public static void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != sender || !(sender is ItemsPresenter presenter) || !(presenter.TemplatedParent is DataGrid grid) || grid.SelectedItem == null)
                return;
            if (grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem) is DataGridRow row)
            {
                e.Handled = true;
                Keyboard.Focus(row);
            }
        }
    }
}
