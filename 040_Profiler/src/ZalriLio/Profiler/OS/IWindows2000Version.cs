namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// This interface exposes information specific to a windows 2000 edition of OS.
    /// </summary>
    public interface IWindows2000Version : IWindowsOsVersion
    {
        Windows2000Edition Edition { get; }
    }
}
