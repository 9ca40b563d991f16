namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

// ReSharper disable once InconsistentNaming
internal static class MA
{
    /// <summary>
    /// A WM_MOUSEACTIVATE reply meaning that the window takes the click but does not become active.
    /// </summary>
    internal const int MA_NOACTIVATE = 3;
}
