namespace ZalriLio.Profiler.Base
{
    /// <summary>
    /// Represents a tristate for settings and toggles that might be unknown.
    /// </summary>
    public enum TriState
    {
        Unknown = -1,
        False = 0,
        True = 1
    }
}
