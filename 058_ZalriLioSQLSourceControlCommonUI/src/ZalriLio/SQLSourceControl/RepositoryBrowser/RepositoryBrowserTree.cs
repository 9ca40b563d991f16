// Stands in for the repository browser's folder tree, which lists the folders of a source-control
// server (a host: no server is reached here). It lists nothing.
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.RepositoryBrowser
{
    public class RepositoryBrowserTree : TreeView
    {
    }
}
