namespace ZalriLio.Vcs.Definitions.Utils.IO
{
    /// <summary>
    /// A folder of the working copy, as the migration script editor holds it (written from the
    /// callers; those in the build call no member of it yet).
    /// </summary>
    public interface IDirectoryInfoWrapper
    {
    }
}
