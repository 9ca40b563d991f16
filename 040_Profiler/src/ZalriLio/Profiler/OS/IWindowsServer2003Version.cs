namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// Exposes information about editions of Windows Server 2003.
    /// </summary>
    public interface IWindowsServer2003Version : IWindowsOsVersion
    {
        WindowsServer2003Edition Edition { get; }
    }
}
