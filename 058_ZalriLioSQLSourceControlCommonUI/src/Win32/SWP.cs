namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

// ReSharper disable once InconsistentNaming
internal static class SWP
{
    /// <summary>
    /// Combine these flags so the window keeps its size and does not take activation.
    /// </summary>
    internal const int SWP_NOSIZE = 0x0001;
    internal const int SWP_NOACTIVATE = 0x0010;
}
