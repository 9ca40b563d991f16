/*
 * File operations behind an interface: open for reading, open for overwrite, an existence check
 * and delete.
 */
using System.IO;


namespace Format.Engine.Loader.Disk
{
    public interface IFile
    {
        Stream OpenRead(string path);

        Stream OpenOverwrite(string path);

        bool Exists(string path);

        void Delete(string path);
    }
}
