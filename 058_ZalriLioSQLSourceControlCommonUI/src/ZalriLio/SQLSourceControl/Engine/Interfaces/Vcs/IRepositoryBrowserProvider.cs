namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// Gives the repository browser of a source-control server, used to create folders in it.
    /// </summary>
    public interface IRepositoryBrowserProvider
    {
    }
}
