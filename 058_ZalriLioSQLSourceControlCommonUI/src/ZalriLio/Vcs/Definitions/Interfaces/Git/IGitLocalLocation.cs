namespace ZalriLio.Vcs.Definitions.Interfaces.Git
{
    /// <summary>
    /// Marks a location in a local Git repository.
    /// </summary>
    public interface IGitLocalLocation
    {
    }
}
