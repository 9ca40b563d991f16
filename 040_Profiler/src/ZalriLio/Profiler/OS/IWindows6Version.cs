namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// This interface exposes information specific to a windows 6.0 edition of OS.
    /// </summary>
    public interface IWindows6Version : IWindowsOsVersion
    {
        Windows6Edition Edition { get; }
    }
}
