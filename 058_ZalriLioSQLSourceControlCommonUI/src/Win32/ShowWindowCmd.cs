namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

internal enum ShowWindowCmd
{
    // Hides the window and activates another window.
    SW_HIDE = 0,

    // Displays the window in its current size and position. The current foreground
    // window remains in the foreground.
    SW_SHOWNA = 8,
}
