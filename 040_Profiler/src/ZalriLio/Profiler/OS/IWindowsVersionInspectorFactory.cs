namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// Acts as a switch to produce a windows version inspector
    /// </summary>
    public interface IWindowsVersionInspectorFactory
    {
        IWindowsVersionInspector CreateWindowsVersionInspector();
    }
}
