/*
 * Dialog that, once loaded, centres itself on the editor window and focuses the OK button. A left
 * press on its body drags it, and either close control closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    public partial class DisableActionsListDialog
    {
        private readonly IWindowPositionService _windowPositionService;

        public DisableActionsListDialog(IWindowPositionService windowPositionService)
        {
            InitializeComponent();
            _windowPositionService = windowPositionService;
        }

        private void Window_OnLoaded(object sender, RoutedEventArgs e)
        {
            _windowPositionService.CenterWindowToEditorWindow(this);
            _okButton.Focus();
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button down, which holds inside this mouse-down handler.
            DragMove();
        }

        private void CloseButtonOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
