namespace ZalriLio.Vcs.Common.Git
{
    /// <summary>
    /// Why a git pull failed (written from the callers: the get-latest tab names the first two).
    /// </summary>
    public enum PullError
    {
        Unknown,
        NoTrackingBranch,
        NoRemoteRepository
    }
}
