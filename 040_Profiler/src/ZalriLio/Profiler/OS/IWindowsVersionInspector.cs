namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// This interface reads out all information that can be obtained from checking
    /// the windows version.
    /// </summary>
    public interface IWindowsVersionInspector
    {
        /// <summary>
        /// Returns a windows version object containing information about the current OS.  This
        /// may also be an instance of the same interface type for versions of Windows without
        /// any further information present.
        /// </summary>
        IWindowsOsVersion GetWindowsOsVersion();
    }
}
