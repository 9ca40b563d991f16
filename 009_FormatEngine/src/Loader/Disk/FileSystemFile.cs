/*
 * Implements IFile over System.IO.File.
 */
using System.IO;

namespace Format.Engine.Loader.Disk
{
    internal class FileSystemFile : IFile
    {
        public Stream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        public Stream OpenOverwrite(string path)
        {
            // FileMode.Create makes a new file, or truncates an existing one, before any writing.
            return File.Open(path, FileMode.Create);
        }

        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void Delete(string path)
        {
            File.Delete(path);
        }
    }
}
