using System;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Hooks
{
    /// <summary>
    /// A key message caught by the hooks; the message's wParam is the virtual key code.
    /// </summary>
    public class KeyboardHookEventArgs : EventArgs
    {
        public KeyboardHookEventArgs(IntPtr wParam)
        {
            Key = (Keys)(int)wParam.ToInt64();
        }

        public Keys Key { get; }
    }
}
