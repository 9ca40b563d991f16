/*
 * Code-behind for the standard error dialog window: it centers itself on the active window at
 * construction and drags the window from a left mouse-down handler.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.Views
{
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Global")]
    public partial class ErrorDialog
    {
        public ErrorDialog(IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            windowPositionService.CenterToActiveWindow(this);
        }

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
