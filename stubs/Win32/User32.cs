// Stands in for ZalriLio.Win32's User32, Windef and Winuser: user32.dll's window functions and the
// Windef.h / Winuser.h types and constants (SC_*, TPM_*, WM_*, SW_*, SWP_*, HT*) the code calls.
using System;
using System.Runtime.InteropServices;
using static ZalriLio.Win32.Winuser;

namespace ZalriLio.Win32
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hWnd, out Windef.RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr TrackPopupMenuEx(IntPtr hmenu, TPM fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SWP uFlags);
    }

    public static class Windef
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public int Width => Right - Left;
            public int Height => Bottom - Top;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>A 0x00BBGGRR colour: R is the low byte.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COLORREF
        {
            public byte R;
            public byte G;
            public byte B;
            byte reserved;
            public uint Value => (uint)(R | (G << 8) | (B << 16));
        }

        /// <summary>WM_NCHITTEST results.</summary>
        public enum HitTest
        {
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17
        }
    }

    /// <summary>Winuser.h: a static class, as SystemMenu names its enums Winuser.SC etc.; WPF
    /// callers import it with using static.</summary>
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

        public enum WindowMessage
        {
            WM_NCCALCSIZE = 0x0083,
            WM_NCHITTEST = 0x0084,
            WM_NCACTIVATE = 0x0086
        }

        public enum SW
        {
            SHOWNORMAL = 1
        }

        [Flags]
        public enum SWP : uint
        {
            NOSIZE = 0x0001,
            NOMOVE = 0x0002,
            NOZORDER = 0x0004,
            NOACTIVATE = 0x0010,
            FRAMECHANGED = 0x0020,
            NOOWNERZORDER = 0x0200
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public SW showCmd;
            public Windef.POINT ptMinPosition;
            public Windef.POINT ptMaxPosition;
            public Windef.RECT rcNormalPosition;
        }
    }
}
