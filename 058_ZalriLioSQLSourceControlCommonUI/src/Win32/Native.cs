/*
 * P/Invoke declaration of user32 SetWindowPos, plus the CS_DROPSHADOW window class style.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

internal static class Native
{
    /// <summary>
    /// uFlags combines SWP constants: SWP_NOSIZE | SWP_NOACTIVATE is 0x0011, which keeps the
    /// current size, so cx and cy are ignored, and leaves activation alone.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
        int X, int Y, int cx, int cy, uint uFlags);

    /// <summary>
    /// A window class style, so it belongs in CreateParams.ClassStyle rather than in Style or
    /// ExStyle.
    /// </summary>
    internal const int CS_DROPSHADOW = 0x00020000;
}
