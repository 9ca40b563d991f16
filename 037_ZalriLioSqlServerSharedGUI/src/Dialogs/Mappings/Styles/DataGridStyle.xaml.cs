/*
 * Code-behind for the mappings DataGrid style that passes the ItemsPresenter's focus events to the
 * shared handlers in BlueDataGridStyle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Styles;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Styles
{
    public partial class DataGridStyle
    {
        private void DataGrid_ItemsPresenter_OnGotFocus(object sender, RoutedEventArgs e)
        {
            BlueDataGridStyle.OnGotFocus(sender, e);
        }

        /// <summary>
        /// Receives the tunnelling preview event, which runs before the bubbling GotFocus handled
        /// above.
        /// </summary>
        private void DataGrid_ItemsPresenter_OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            BlueDataGridStyle.OnPreviewGotKeyboardFocus(sender, e);
        }
    }
}
