// Stands in for the repository browser's tree of a Subversion server's folders (a host: no
// Subversion client is here). It lists nothing.
namespace ZalriLio.SQLSourceControl.RepositoryBrowser.Svn
{
    public sealed class SvnFolderTree : RepositoryBrowserTree
    {
    }
}
