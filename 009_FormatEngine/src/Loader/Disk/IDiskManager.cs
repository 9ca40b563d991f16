/*
 * Groups the directory and file abstractions behind one accessor.
 */
namespace Format.Engine.Loader.Disk
{
    public interface IDiskManager
    {
        IDirectory Directory { get; }
        IFile File { get; }
    }
}
