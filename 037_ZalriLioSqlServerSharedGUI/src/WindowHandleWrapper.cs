/*
 * Presents a raw native window handle as an IWin32Window for WinForms owner parameters.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI
{
    public class WindowHandleWrapper : IWin32Window
    {
        public WindowHandleWrapper(IntPtr handle)
            => Handle = handle;

        public IntPtr Handle { get; }
    }
}
