/*
 * Names the selection a file list refresh can make: none, a given file, or the first.
 */
namespace ZalriLio.SqlServer.SharedGUI.ProjectChooser
{
    internal enum RefreshFilesAction
    {
        DoNothing,
        SelectFile,
        SelectFirst
    }
}
