namespace ZalriLio.Vcs.Definitions.Interfaces
{
    /// <summary>
    /// Which files of a scripts folder belong under source control, handed to the generic and Git
    /// source-control modules; nothing in the tree calls a member of it yet.
    /// </summary>
    public interface IFilesToInclude
    {
    }
}
