/*
 * Thin wrappers over user32 window functions: showing and positioning windows, setting a window's
 * owner, adding extended styles and pausing redraw. Style changes are a read-modify-write: the
 * current extended style is read with GetWindowLong, the new bits are ORed in, and SetWindowLong
 * writes the result back. SuspendRepaint turns redraw off at once and returns a disposable that
 * turns it back on and refreshes the control. It is therefore meant to wrap the updates in a using
 * block.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Win32
{
    internal static class UnManagedApi
    {
        #region Window Size Functions

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        internal static extern bool ShowWindow(IntPtr hWnd, ShowWindowCmd nCmdShow);

        /// <summary>
        /// Changes the size, position, and Z order of a child, pop-up, or top-level window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        #endregion



        #region Window Style Functions
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, Int32 dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        private enum GWL
        {
            /// <summary>
            /// Index passed to SetWindowLong to write a window's owner handle; GWL_EXSTYLE below
            /// selects the extended style value.
            /// </summary>
            GWL_HWNDPARENT = (-8),
            GWL_EXSTYLE = (-20),
        }

        /// <summary>
        /// Sets the parent window for a window such that it appears on top of the parent window
        /// </summary>
        public static void SetWindowParent(IntPtr hWnd, IntPtr parentHWnd)
        {
            SetWindowLong(hWnd, (int)GWL.GWL_HWNDPARENT, parentHWnd.ToInt32());
        }

        internal static void AddWindowStyleEx(IntPtr hWnd, WindowStylesEx dwNewLong)
        {
            uint currentStyle = (uint)GetWindowStyleEx(hWnd);
            // ORing keeps every existing bit, so this can only add styles. For example, a current
            // style of 0x8 with a new flag of 0x80 writes 0x88.
            SetWindowLong(hWnd, (int)GWL.GWL_EXSTYLE, (int)((uint)dwNewLong | currentStyle));
        }

        private static WindowStylesEx GetWindowStyleEx(IntPtr hWnd)
        {
            return (WindowStylesEx)GetWindowLong(hWnd, (int)GWL.GWL_EXSTYLE);
        }
        #endregion

        #region Paint Repaint functions

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
        
        public static IDisposable SuspendRepaint(Control control)
        {
            // A wParam of 0 for WM_SETREDRAW stops the control from redrawing until ResumeRepaint
            // sends it again with 1.
            SendMessage(control.Handle, (uint)WndMsg.WM_SETREDRAW, new IntPtr(0), IntPtr.Zero);
            return new SuspendResumePaint(control);
        }

        private static void ResumeRepaint(Control control)
        {
            SendMessage(control.Handle, (uint)WndMsg.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
        }

        private class SuspendResumePaint : IDisposable
        {
            private Control m_Control;

            public SuspendResumePaint(Control control)
            {
                m_Control = control;
            }

            public void Dispose()
            {
                // The control is cleared after the first call, so repeated Dispose calls do
                // nothing and redraw is resumed and the control refreshed only once.
                if (m_Control != null)
                {
                    ResumeRepaint(m_Control);
                    m_Control.Refresh();
                    m_Control = null;
                }
            }
        }


        #endregion
    }

    internal static class HWNDConstant
    {
        public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
    }
}
