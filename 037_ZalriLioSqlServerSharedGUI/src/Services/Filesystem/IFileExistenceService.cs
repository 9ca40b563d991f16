/*
 * Answers whether a file or a directory exists at a given path.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Filesystem
{
    public interface IFileExistenceService
    {
        bool FileExists(string path);
        bool DirectoryExists(string path);
    }
}
