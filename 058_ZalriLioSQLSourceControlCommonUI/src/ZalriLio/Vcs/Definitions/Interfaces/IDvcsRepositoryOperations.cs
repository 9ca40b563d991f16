namespace ZalriLio.Vcs.Definitions.Interfaces
{
    /// <summary>
    /// Operations of a distributed version-control repository (one with branches checked out locally).
    /// </summary>
    public interface IDvcsRepositoryOperations
    {
        string GetCurrentBranchName();
    }
}
