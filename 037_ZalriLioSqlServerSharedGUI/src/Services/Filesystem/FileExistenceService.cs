/*
 * Checks whether a file or directory exists via File.Exists and Directory.Exists, which return
 * false rather than throwing on null or invalid paths.
 */
using System.IO;

namespace ZalriLio.SqlServer.SharedGUI.Services.Filesystem
{
    public class FileExistenceService : IFileExistenceService
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }
    }
}
