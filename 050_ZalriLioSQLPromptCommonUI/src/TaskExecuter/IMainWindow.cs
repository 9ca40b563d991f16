/*
 * A Win32 window owner that also exposes a WPF keyboard focus controller.
 */
using System.Windows.Forms;

using ZalriLio.SQLPrompt.CommonUI.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter {
    public interface IMainWindow : IWin32Window {
        IWpfKeyboardFocusController KeyboardFocusController { get; }
    }
}
