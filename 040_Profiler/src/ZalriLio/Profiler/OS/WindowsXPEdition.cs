namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// The windows XP edition, based on the known SKU.
    /// </summary>
    public enum WindowsXPEdition
    {
        Unknown,
        Home,
        Professional
    }
}
