/*
 * Specialises the cancellable wrapper for repository browser trees, which are hosted in
 * RepositoryBrowserTreeControl and kept out of the designer.
 */
using System.ComponentModel;
using ZalriLio.SQLSourceControl.RepositoryBrowser;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    [DesignerCategory("")]
    class CancellableRepositoryBrowserTreeControl : CancellableControl<RepositoryBrowserTree, RepositoryBrowserTreeControl> { }
}
