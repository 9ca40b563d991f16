namespace ZalriLio.Vcs.Definitions.Utils.IO
{
    /// <summary>
    /// A folder of the working copy, as the migration script editor holds it (written from the
    /// callers).
    /// </summary>
    public interface IDirectoryInfoWrapper
    {
        /// <summary>The folder's full path.</summary>
        string FullName { get; }
    }
}
