/*
 * Implements IDirectory by passing each call straight to the static System.IO.Directory methods,
 * so directory work reaches the real disk.
 */
using System.IO;

namespace Format.Engine.Loader.Disk
{
    internal class FileSystemDirectory : IDirectory
    {
        public string[] GetFiles(string path, string filter, SearchOption searchOption)
        {
            return Directory.GetFiles(path, filter, searchOption);
        }

        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}
