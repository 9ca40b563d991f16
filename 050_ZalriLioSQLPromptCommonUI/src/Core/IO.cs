namespace ZalriLio.SqlPrompt.Core.IO.FileSystem
{
    /// <summary>
    /// The file operations the add-in uses, behind an interface so that callers can be given
    /// another file system.
    /// </summary>
    public interface IFile
    {
        bool Exists(string path);

        string ReadAllText(string path);

        void WriteAllText(string path, string contents);
    }

    public interface IDirectory
    {
        string[] GetFiles(string path, string searchPattern, System.IO.SearchOption searchOption);
    }
}
