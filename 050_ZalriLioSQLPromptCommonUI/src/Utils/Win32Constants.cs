namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Win32 message and result values used by the controls' WndProc overrides.
    /// </summary>
    internal static class Win32Constants
    {
        public const int WM_MOUSEACTIVATE = 0x0021;
        public const int MA_NOACTIVATE = 3;
    }
}
