using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Something that belongs to one live database (written from the callers: the start-commit
    /// message and a committed change set's details).
    /// </summary>
    public interface ILiveDatabaseConnection
    {
        IDatabaseConnection LiveDatabaseConnection { get; }
    }

    /// <summary>
    /// What a finished commit gives back: the database it was made from and the revision it made
    /// (null where the source control has none to report).
    /// </summary>
    public interface IChangeSetDetails : ILiveDatabaseConnection
    {
        SourceControlRevision ToRevision { get; }
    }

    /// <summary>
    /// A commit running in the background, as the change set's check-in starts it (written from the
    /// callers: the view controller sends it in a StartCommitEvent; the commit progress panel shows
    /// its steps and waits for it).
    /// </summary>
    public interface ICommitTask : IWrappedTask<IChangeSetDetails>
    {
    }
}
