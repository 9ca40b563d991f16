namespace ZalriLio.SQLSourceControl.Engine.Utils.IO
{
    /// <summary>
    /// File access for the command-line hook migration, bound by SscMainModule; nothing in the
    /// tree calls a member of it.
    /// </summary>
    public interface IFileHandler
    {
    }

    public class FileHandler : IFileHandler
    {
    }

    /// <summary>
    /// Moves an earlier version's files to this version's place, bound by SscMainModule; nothing
    /// in the tree calls a member of it.
    /// </summary>
    public interface IPreviousVersionFileMigrator
    {
    }

    public class PreviousVersionFileMigrator : IPreviousVersionFileMigrator
    {
    }
}
