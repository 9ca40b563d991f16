using System;
using System.Drawing;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SqlPrompt.Shell.Menu
{
    /// <summary>
    /// An item of the object explorer's context menu: offered only on the nodes it applies to.
    /// </summary>
    public abstract class ExplorerMenuItemBase
    {
        public abstract bool AppliesTo(IObjectExplorerNode node);

        public abstract string ItemText { get; }

        protected abstract Image ItemImage { get; }

        public virtual Image ToolStripImage => ItemImage;
    }

    /// <summary>
    /// A menu item that acts on the object explorer's selected node when clicked.
    /// </summary>
    public abstract class ActionExplorerMenuItemBase : ExplorerMenuItemBase
    {
        private readonly IObjectExplorer _objectExplorer;

        protected ActionExplorerMenuItemBase(IObjectExplorer objectExplorer)
        {
            _objectExplorer = objectExplorer;
        }

        /// <summary>
        /// The menu item's click handler: the node is the selection at the time of the click.
        /// </summary>
        public void OnAction(object sender, EventArgs e)
        {
            OnAction(_objectExplorer.ObjectExplorerSelection);
        }

        protected abstract void OnAction(IObjectExplorerNode node);
    }
}
