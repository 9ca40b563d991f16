// Stands in for ZalriLio.Win32.WindowChrome's WindowChromeWorker: the native chrome of a borderless
// WPF window. It takes the whole window as client area, reports the edges as resize borders, shows
// the system menu, minimizes/maximizes/restores through WM_SYSCOMMAND, keeps the minimize and
// maximize styles in step, and gives the border its active or inactive colour through DWM (Windows
// 11; a no-op before). The glow is kept as settings only: no glow windows are drawn.
using System;
using System.Runtime.InteropServices;
using static ZalriLio.Win32.Winuser;

namespace ZalriLio.Win32.WindowChrome
{
    public class WindowChromeWorker
    {
        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x00010000;
        const int WS_MINIMIZEBOX = 0x00020000;
        const int WS_THICKFRAME = 0x00040000;
        const int DWMWA_BORDER_COLOR = 34;
        const int ResizeBorder = 4;

        readonly IntPtr m_Hwnd;
        bool m_Active = true;

        WindowChromeWorker(IntPtr hwnd)
        {
            m_Hwnd = hwnd;
        }

        public static WindowChromeWorker Start(IntPtr hwnd)
        {
            var worker = new WindowChromeWorker(hwnd);
            User32.SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP.NOMOVE | SWP.NOSIZE | SWP.NOZORDER | SWP.NOACTIVATE | SWP.FRAMECHANGED);
            return worker;
        }

        public int GlowHeight { get; set; }
        public int GlowWidth { get; set; }
        public Windef.COLORREF ActiveGlowColor { get; set; }
        public Windef.COLORREF InactiveGlowColor { get; set; }
        public byte ActiveGlowAlpha { get; set; }
        public byte InactiveGlowAlpha { get; set; }

        Windef.COLORREF m_ActiveBorderColor, m_InactiveBorderColor;
        public Windef.COLORREF ActiveBorderColor { get { return m_ActiveBorderColor; } set { m_ActiveBorderColor = value; UpdateBorderColor(); } }
        public Windef.COLORREF InactiveBorderColor { get { return m_InactiveBorderColor; } set { m_InactiveBorderColor = value; UpdateBorderColor(); } }

        public bool ShowMinimizeBox { get { return HasStyle(WS_MINIMIZEBOX); } set { SetStyle(WS_MINIMIZEBOX, value); } }
        public bool ShowMaximizeBox { get { return HasStyle(WS_MAXIMIZEBOX); } set { SetStyle(WS_MAXIMIZEBOX, value); } }

        public void Minimize() { SysCommand(SC.MINIMIZE); }
        public void Maximize() { SysCommand(SC.MAXIMIZE); }
        public void Restore() { SysCommand(SC.RESTORE); }
        /// <summary>Starts a mouse move of the window (SC_MOVE with the caption hit code).</summary>
        public void MoveWindow() { SysCommand(SC.MOVE | (SC)Windef.HitTest.HTCAPTION); }

        /// <summary>Shows the window menu at a screen point and runs the command picked.</summary>
        public void ShowSystemMenu(int x, int y)
        {
            var menu = User32.GetSystemMenu(m_Hwnd, false);
            var id = User32.TrackPopupMenuEx(menu, TPM.RETURNCMD, x, y, m_Hwnd, IntPtr.Zero);
            if (id != IntPtr.Zero)
                User32.PostMessage(m_Hwnd, WM.SYSCOMMAND, id, IntPtr.Zero);
        }

        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, out bool handled)
        {
            handled = false;
            switch ((WindowMessage)msg)
            {
                case WindowMessage.WM_NCCALCSIZE:
                    // The whole window is client area: the template draws the title bar and border.
                    if (wParam != IntPtr.Zero)
                        handled = true;
                    return IntPtr.Zero;
                case WindowMessage.WM_NCACTIVATE:
                    m_Active = wParam != IntPtr.Zero;
                    UpdateBorderColor();
                    return IntPtr.Zero;
                case WindowMessage.WM_NCHITTEST:
                    var hit = HitTest(unchecked((short)(long)lParam), unchecked((short)((long)lParam >> 16)));
                    if (hit == Windef.HitTest.HTCLIENT)
                        return IntPtr.Zero;
                    handled = true;
                    return (IntPtr)hit;
            }
            return IntPtr.Zero;
        }

        /// <summary>An edge or corner of a resizable, normal-state window; else the client area.</summary>
        Windef.HitTest HitTest(int x, int y)
        {
            Windef.RECT r;
            if (!HasStyle(WS_THICKFRAME) || IsZoomed(m_Hwnd) || !User32.GetWindowRect(m_Hwnd, out r))
                return Windef.HitTest.HTCLIENT;
            bool left = x < r.Left + ResizeBorder, right = x >= r.Right - ResizeBorder;
            bool top = y < r.Top + ResizeBorder, bottom = y >= r.Bottom - ResizeBorder;
            if (top) return left ? Windef.HitTest.HTTOPLEFT : right ? Windef.HitTest.HTTOPRIGHT : Windef.HitTest.HTTOP;
            if (bottom) return left ? Windef.HitTest.HTBOTTOMLEFT : right ? Windef.HitTest.HTBOTTOMRIGHT : Windef.HitTest.HTBOTTOM;
            if (left) return Windef.HitTest.HTLEFT;
            if (right) return Windef.HitTest.HTRIGHT;
            return Windef.HitTest.HTCLIENT;
        }

        void SysCommand(SC command)
        {
            User32.PostMessage(m_Hwnd, WM.SYSCOMMAND, (IntPtr)(int)command, IntPtr.Zero);
        }

        void UpdateBorderColor()
        {
            var color = (m_Active ? m_ActiveBorderColor : m_InactiveBorderColor).Value;
            DwmSetWindowAttribute(m_Hwnd, DWMWA_BORDER_COLOR, ref color, sizeof(uint));
        }

        bool HasStyle(int style)
        {
            return (GetWindowLong(m_Hwnd, GWL_STYLE) & style) != 0;
        }

        void SetStyle(int style, bool on)
        {
            var styles = GetWindowLong(m_Hwnd, GWL_STYLE);
            SetWindowLong(m_Hwnd, GWL_STYLE, on ? styles | style : styles & ~style);
        }

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        static extern bool IsZoomed(IntPtr hWnd);

        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref uint value, int size);
    }
}
