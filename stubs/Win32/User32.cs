// Stands in for ZalriLio.Win32.User32 and Winuser: user32.dll's window-menu functions and the
// Winuser.h constants (SC_*, TPM_*, WM_*) the installer's system menu calls.
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.Win32
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr TrackPopupMenuEx(IntPtr hmenu, Winuser.TPM fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, Winuser.WM msg, IntPtr wParam, IntPtr lParam);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public static class Winuser
    {
        public enum SC : uint
        {
            SIZE = 0xF000,
            MOVE = 0xF010,
            MINIMIZE = 0xF020,
            MAXIMIZE = 0xF030,
            CLOSE = 0xF060,
            KEYMENU = 0xF100,
            RESTORE = 0xF120
        }

        [Flags]
        public enum TPM : uint
        {
            RETURNCMD = 0x0100
        }

        public enum WM : uint
        {
            SYSCOMMAND = 0x0112
        }
    }
}
