using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.SharedSSMS.ObjectExplorer;

namespace ZalriLio.SharedSSMS.Menu
{
    /// <summary>
    /// An item of the Object Explorer's context menu, offered only on the nodes it applies to.
    /// </summary>
    public abstract class ExplorerMenuItemBase
    {
        public abstract bool AppliesTo(IObjectExplorerNode node);

        public virtual string ItemText
        {
            get { return null; }
        }

        public virtual Image ToolStripImage
        {
            get { return null; }
        }

        public virtual bool EnabledFor(IObjectExplorerNode node)
        {
            return true;
        }

        public virtual bool CheckedFor(IObjectExplorerNode node)
        {
            return false;
        }
    }

    /// <summary>A menu item that acts on the Object Explorer's selected node when clicked.</summary>
    public abstract class ActionExplorerMenuItemBase : ExplorerMenuItemBase
    {
        public void OnAction(object sender, EventArgs e)
        {
            OnAction(ObjectExplorer.ObjectExplorer.ObjectExplorerSelection);
        }

        protected abstract void OnAction(IObjectExplorerNode node);
    }

    public abstract class ExplorerMenuSeparatorBase : ExplorerMenuItemBase
    {
    }

    /// <summary>A sub-menu: its children that apply to the node.</summary>
    public abstract class ExplorerSubMenuItemBase : ExplorerMenuItemBase
    {
        protected abstract IEnumerable<ExplorerMenuItemBase> Children { get; }

        public IEnumerable<ExplorerMenuItemBase> GetApplicableChildren(IObjectExplorerNode node)
        {
            return Children.Where(child => child.AppliesTo(node));
        }
    }

    /// <summary>Items made when the menu opens, shown inline at the list's place.</summary>
    public abstract class DynamicMenuItemListBase : ExplorerMenuItemBase
    {
        public abstract IEnumerable<ExplorerMenuItemBase> GetApplicableChildren(IObjectExplorerNode node);
    }
}
