using ZalriLio.SQLSourceControl.Engine.Diff;

namespace ZalriLio.Vcs.Definitions.Model.Git
{
    /// <summary>
    /// How a local Git branch stands against its upstream (written from the callers: the commit
    /// tab's push notice).
    /// </summary>
    public enum GitBranchStatus
    {
        UpToDate,
        UnpushedCommits,
        NoUpstream
    }

    /// <summary>
    /// A local Git branch's status, the commits not yet pushed, and the remotes it could push to.
    /// </summary>
    public sealed class GitTrackingStatus
    {
        public GitTrackingStatus(GitBranchStatus branchStatus, int numberOfUnpushedCommits, int numberOfRemotes)
        {
            BranchStatus = branchStatus;
            NumberOfUnpushedCommits = numberOfUnpushedCommits;
            NumberOfRemotes = numberOfRemotes;
        }

        public GitBranchStatus BranchStatus { get; }

        public int NumberOfUnpushedCommits { get; }

        public int NumberOfRemotes { get; }
    }

    /// <summary>
    /// A bound database whose link is a local Git repository.
    /// </summary>
    public interface IGitTrackedDatabase
    {
        GitTrackingStatus GetGitTrackingStatus();
    }

    /// <summary>
    /// Reaches the tracking status of a bound database linked to local Git (the caller checks the
    /// link first); IBoundDatabase itself does not declare it.
    /// </summary>
    public static class GitTrackedDatabaseExtensions
    {
        public static GitTrackingStatus GetGitTrackingStatus(this IBoundDatabase database)
            => ((IGitTrackedDatabase)database).GetGitTrackingStatus();
    }
}
