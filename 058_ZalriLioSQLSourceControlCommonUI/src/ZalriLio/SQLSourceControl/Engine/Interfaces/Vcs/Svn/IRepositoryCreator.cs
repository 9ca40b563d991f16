namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn
{
    /// <summary>
    /// Makes the Subversion repository of an evaluation link (written from the callers: it is
    /// bound once and handed to the evaluation repository provider).
    /// </summary>
    public interface IRepositoryCreator
    {
    }
}
