namespace ZalriLio.Vcs.Common.Svn
{
    /// <summary>
    /// The Subversion servers the user linked scripts folders to (made by PersistenceManager).
    /// </summary>
    public class SvnRecentScriptFolderServersStore
    {
    }
}
