/*
 * Outcomes of inspecting a file; UnableToOpenFile is zero and therefore the default.
 */
namespace ZalriLio.Shared.Controls.UI
{
    internal enum FileStatus
    {
        UnableToOpenFile = 0,
        InvalidWin32FileFormat,
        Win32File,
        DotNetFileAndInvalidRuntime,
        DotNetFileAndValidRuntime
    }
}
