namespace ZalriLio.Vcs.Definitions.Utils.IO
{
    /// <summary>
    /// A folder named by its path (written from the callers).
    /// </summary>
    public class DirectoryInfoWrapper : IDirectoryInfoWrapper
    {
        public DirectoryInfoWrapper(string path)
        {
            FullName = path;
        }

        public string FullName { get; }
    }
}
