namespace ZalriLio.Vcs.Common.Git
{
    /// <summary>
    /// Why a git repository can't be used as it is (written from the callers).
    /// </summary>
    public enum RepositoryState
    {
        Unknown,
        DirectoryDoesNotExist,
        NotARepository,
        IsConflicted,
        OperationInProgress,
        UnresolvedMergeConflict,
        UnsupportedUrlProtocol
    }
}
