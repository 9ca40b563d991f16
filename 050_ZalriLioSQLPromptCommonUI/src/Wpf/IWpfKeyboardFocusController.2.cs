using System;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf
{
    /// <summary>
    /// Hands keyboard focus to the window with the given handle; ReleaseFocus gives it back.
    /// </summary>
    public interface IWpfKeyboardFocusController
    {
        /// <param name="windowHwnd">IntPtr for the window that will be focued</param>
		void TakeFocus(IntPtr windowHwnd);

        void ReleaseFocus();
    }
}
