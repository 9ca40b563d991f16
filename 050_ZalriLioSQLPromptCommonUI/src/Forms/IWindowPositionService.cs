using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.Forms {
    /// <summary>
    /// Three centring targets: the editor window, whichever window is active, or the host's main
    /// window. All of them take WPF windows only.
    /// </summary>
    public interface IWindowPositionService {
        /// <summary>
        ///     The arguments should be used for wpf windows. Non-wpf Winform operations
        ///     will throw an exception
        /// </summary>
        void CenterWindowToEditorWindow(Window windowToPosition);

        /// <summary>
        ///     The arguments should be used for wpf windows. Non-wpf Winform operations
        ///     will throw an exception
        /// </summary>
        void CenterToActiveWindow(Window windowToPosition);

        /// <summary>
        ///     The arguments should be used for wpf windows. Non-wpf Winform operations
        ///     will throw an exception
        /// </summary>
        void CenterWindowToMainWindow(Window windowToPosition);
    }
}
