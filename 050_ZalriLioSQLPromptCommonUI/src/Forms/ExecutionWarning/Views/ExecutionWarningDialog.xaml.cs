/*
 * Code-behind for a warning window that centres over the active window when created, focuses the
 * don't-execute button once loaded, closes on request and moves when dragged with the left mouse
 * button.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.Views
{
    public partial class ExecutionWarningDialog
    {
        public ExecutionWarningDialog(IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            windowPositionService.CenterToActiveWindow(this);
        }

        private void Window_OnLoaded(object sender, RoutedEventArgs e)
        {
            _dontExecuteButton.Focus();
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
