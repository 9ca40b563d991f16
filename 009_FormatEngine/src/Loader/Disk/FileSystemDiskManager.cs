/*
 * Gives the loader a disk manager backed by the real file system, with directory and file wrappers
 * created once in the constructor.
 */
namespace Format.Engine.Loader.Disk
{
    public class FileSystemDiskManager : IDiskManager
    {
        public IDirectory Directory { get; }
        public IFile File { get; }

        public FileSystemDiskManager()
        {
            Directory = new FileSystemDirectory();
            File = new FileSystemFile();
        }
    }
}
