/*
 * Centers a WPF window on the editor window, the active window or the main window.
 */
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public interface IWindowPositionService
    {
        void CenterWindowToEditorWindow(Window windowToPosition);

        void CenterToActiveWindow(Window windowToPosition);

        void CenterWindowToMainWindow(Window windowToPosition);
    }
}
