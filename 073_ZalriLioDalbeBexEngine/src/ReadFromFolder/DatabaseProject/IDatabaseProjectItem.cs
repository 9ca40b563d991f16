/*
 * Locates a project file or folder by its root path, its path relative to that root, and its
 * absolute path.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDatabaseProjectItem
    {
        string RelativePath { get; }
        string AbsolutePath { get; }
        string RootPath { get; }
    }
}
