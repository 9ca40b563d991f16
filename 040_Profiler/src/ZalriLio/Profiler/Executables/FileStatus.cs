namespace ZalriLio.Profiler.Executables 
{
    /// <summary>
    /// This enumeration is used by the IExeFileUtil interface.
    /// </summary>
    public enum FileStatus
    {
        UnableToOpenFile,
        InvalidWin32FileFormat,
        Win32File,
        DotNetFileAndInvalidRuntime,
        DotNetFileAndValidRuntime
    }
}
