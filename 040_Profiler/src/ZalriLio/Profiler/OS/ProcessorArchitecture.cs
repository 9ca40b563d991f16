namespace ZalriLio.Profiler.OS
{
    /// <summary>
    /// The processor architecture type currently allowed for profiling.
    /// </summary>
    public enum ProcessorArchitecture
    {
        x86,
        x64,
        IA64
    }
}
