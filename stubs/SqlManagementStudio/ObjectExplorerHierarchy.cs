// Stands in for the management studio's Object Explorer types (Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer,
// in its ObjectExplorer and SqlWorkbench.Interfaces assemblies): the tree's nodes and the context each node holds, the
// studio's context service, and the context-menu hierarchy add-ins hang their menu handlers on. No studio runs here:
// nodes, trees and menus are only what a caller builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    /// <summary>The context of one Object Explorer node: its URN, name, connection and parent.</summary>
    public interface INodeInformation : IServiceProvider
    {
        INodeInformation Parent { get; }
        string Context { get; }
        string Name { get; }
        string InvariantName { get; }
        string ViewIdentity { get; }
        object Connection { get; }
        object this[string propertyName] { get; }
    }

    [Flags]
    public enum ItemScope
    {
        None = 0,
        Verbose = 1
    }

    public interface IExplorerHierarchy
    {
        ExplorerHierarchyNode Root { get; }
    }

    /// <summary>A tree node of the Object Explorer; it holds its navigable item in a private field, as the studio's does.</summary>
    public class ExplorerHierarchyNode : TreeNode
    {
        private readonly INavigableItem containedItem;

        public ExplorerHierarchyNode(string text, INavigableItem item) : base(text)
        {
            containedItem = item;
        }

        public INavigableItem ContainedItem
        {
            get { return containedItem; }
        }

        /// <summary>The studio fills a node's children on demand; here they are whatever was added.</summary>
        public void EnumerateChildrenSynchronously()
        {
        }
    }

    public class NodesChangedEventArgs : EventArgs
    {
        public NodesChangedEventArgs(IList<INodeInformation> changedNodes)
        {
            ChangedNodes = changedNodes;
        }

        public IList<INodeInformation> ChangedNodes { get; }
    }

    public class ContextChangeNotifier
    {
        public event EventHandler<NodesChangedEventArgs> CurrentContextChanged;

        public void RaiseCurrentContextChanged(NodesChangedEventArgs args)
        {
            CurrentContextChanged?.Invoke(this, args);
        }
    }

    public interface IContextService
    {
        ContextChangeNotifier ObjectExplorerContext { get; }
    }

    /// <summary>A handler of a node's context menu.</summary>
    public interface IMenuHandler
    {
        event EventHandler OnRefresh;
        CommandID ContextMenuID { get; }
        INodeInformation Parent { get; set; }
        void FillMenuCommands(IMenuCommandService menuCommands);
        void UpdateMenuCommandsStatus(MenuCommand menuCommand);
        void DoDefaultAction();
        void InvokeProperties();
    }

    /// <summary>A context-menu handler that hands the studio Windows Forms menu items.</summary>
    public interface IWinformsMenuHandler : IMenuHandler
    {
        ToolStripItem[] GetMenuItems();
    }

    /// <summary>A node's context-menu hierarchy: the handlers whose items it shows, in order (private lists, as the studio's).</summary>
    public class HierarchyObject
    {
        private readonly ArrayList subMenus = new ArrayList();
        private readonly ArrayList menuItemsInOrder = new ArrayList();
    }
}
