/*
 * Dialog window that centers itself on the editor once loaded and focuses its OK button. Pressing
 * the left mouse button anywhere on it drags it, and two handlers close it.
 */
using System.Windows;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    /// <summary>
    /// Interaction logic for DisableActionsListDialog.xaml
    /// </summary>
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
            // Done on Loaded rather than in the constructor, so the window has its size when it is
            // centered.
            _windowPositionService.CenterWindowToEditorWindow(this);
            _okButton.Focus();
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Bound to a left-button press, which DragMove requires, so the whole window works as
            // a drag handle.
            DragMove();
        }

        private void CloseButtonOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
