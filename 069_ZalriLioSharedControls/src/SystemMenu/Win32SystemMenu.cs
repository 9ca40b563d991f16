using System;
using System.Runtime.InteropServices;

namespace ZalriLio.Shared.Controls.SystemMenu
{
    #region definitions

    internal static class Win32SystemMenu
    {
        /// <summary>
        /// Message that occurs when a menu opens
        /// </summary>
        public const int WM_ENTERMENULOOP = 529;
        /// <summary>
        /// Message that occurs when window closes.
        /// </summary>
        public const int WM_CLOSE = 16;
        /// <summary>
        /// Windows function to extract a pointer to the system menu on any
        /// window where the handle is known.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr HWND, [MarshalAs(UnmanagedType.Bool)] bool bReset);

        /// <summary>
        /// Windows function to send a message to any window with a handle
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);
    }

    #endregion
}
