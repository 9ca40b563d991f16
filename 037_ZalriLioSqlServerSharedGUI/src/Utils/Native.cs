using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>
    /// Win32 calls and key handling the forms share: Enter presses the focused button, or the
    /// form's accept button when no button has the focus.
    /// </summary>
    public static class Native
    {
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("gdi32.dll", EntryPoint = "GetPixel")]
        public static extern uint GetPixel(IntPtr hdc, int x, int y);

        /// <summary>The button among these controls (at any depth) that has the focus, or null.</summary>
        public static IButtonControl ActiveControlIsButton(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control.Focused)
                {
                    return control as IButtonControl;
                }
                if (control.ContainsFocus)
                {
                    return ActiveControlIsButton(control.Controls);
                }
            }
            return null;
        }

        public static void InvokeButton(IButtonControl activeButton, IButtonControl acceptButton)
        {
            (activeButton ?? acceptButton)?.PerformClick();
        }
    }

    /// <summary>The window messages the forms post to themselves.</summary>
    public enum AppMessages : uint
    {
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101
    }
}
