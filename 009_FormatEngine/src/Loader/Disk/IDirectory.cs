/*
 * Directory operations behind an interface: filtered file listing, an existence check and
 * directory creation.
 */
using System.IO;


namespace Format.Engine.Loader.Disk
{
    public interface IDirectory
    {
        string[] GetFiles(string path, string filter, SearchOption searchOption);

        bool Exists(string path);

        void CreateDirectory(string path);
    }
}
