namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// This interface exposes information specific to a windows XP edition of OS.
    /// </summary>
    public interface IWindowsXPVersion : IWindowsOsVersion
    {
        WindowsXPEdition Edition { get; }
    }
}
