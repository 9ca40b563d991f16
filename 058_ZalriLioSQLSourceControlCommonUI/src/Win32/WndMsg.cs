namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

// ReSharper disable once InconsistentNaming
static class WndMsg
{
    // https://docs.microsoft.com/en-us/windows/win32/winmsg/wm-mouseactivate
    internal const int WM_MOUSEACTIVATE = 0x0021;

    // https://docs.microsoft.com/en-us/windows/win32/gdi/wm-setredraw
    internal const int WM_SETREDRAW = 0x000B;
}
