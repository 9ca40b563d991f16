/*
 * Takes keyboard focus for a window handle, and later releases it.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf {
    public interface IWpfKeyboardFocusController {
        void TakeFocus(IntPtr windowHwnd);
        void ReleaseFocus();
    }
}
