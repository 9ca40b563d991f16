/*
 * Managed callback signatures matching Win32 dialog, window and message-hook procedures; of the
 * three, only DialogProc returns UIntPtr.
 */
using System;

internal delegate UIntPtr DialogProc(IntPtr hdlg, uint uiiMsg, IntPtr wParam, IntPtr lParam);

internal delegate IntPtr WindowProc(IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);

internal delegate IntPtr MessageHookProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
