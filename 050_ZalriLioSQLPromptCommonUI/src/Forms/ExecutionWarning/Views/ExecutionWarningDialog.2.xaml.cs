/*
 * Code-behind for the execution-warning window. It is centred on the active window when built,
 * gives focus to the don't-execute button once loaded, closes from two handlers and can be dragged
 * with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ExecutionWarning.Views
{
    public partial class ExecutionWarningDialog : Window
    {
        public ExecutionWarningDialog(IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            // Must follow InitializeComponent so the window exists before it is placed.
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

        private void CloseButtonOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
