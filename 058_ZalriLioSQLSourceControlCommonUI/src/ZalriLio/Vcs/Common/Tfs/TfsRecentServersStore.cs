namespace ZalriLio.Vcs.Common.Tfs
{
    /// <summary>
    /// The Team Foundation servers the user linked to (made by PersistenceManager).
    /// </summary>
    public class TfsRecentServersStore
    {
    }
}
