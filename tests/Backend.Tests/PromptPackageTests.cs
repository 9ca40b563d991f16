using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Xunit;
using System.Collections.Generic;
using ZalriLio.SharedSSMS;
using ZalriLio.SharedSSMS.Menu;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SharedSSMS.VersionSpecific;

namespace Backend.Tests
{
    public class PromptPackageTests
    {
        class ScriptItem : ActionExplorerMenuItemBase
        {
            public override string ItemText => "Script object";
            public override bool AppliesTo(IObjectExplorerNode node) => true;
            protected override void OnAction(IObjectExplorerNode node) { }
        }

        class Node : INodeInformation
        {
            public Node(Node parent, string urn, string name, string uniqueName = null)
            {
                Parent = parent; Context = urn; Name = name; m_UniqueName = uniqueName;
            }
            private readonly string m_UniqueName;
            public INodeInformation Parent { get; }
            public string Context { get; }
            public string Name { get; }
            public string InvariantName => m_UniqueName;
            public string ViewIdentity => null;
            public object Connection { get; set; } = new SqlConnectionInfo("SRV", "sa", "pw") { DatabaseName = "master" };
            public object this[string propertyName] => propertyName == "UniqueName" ? m_UniqueName : null;
            public object GetService(Type serviceType) => null;
        }

        class Item : INavigableItem
        {
            public Item(Node context) { Context = context; }
            public INodeInformation Context { get; }
            public INodeInformation NodeContext => Context;
            public IEnumerable<INavigableItem> GetChildren(ItemScope scope) => new INavigableItem[0];
        }

        class Explorer : IObjectExplorerService
        {
            public class OeTree : TreeView { public Dictionary<string, IExplorerHierarchy> Hierarchies { get; } = new Dictionary<string, IExplorerHierarchy>(); }
            public class Hierarchy : IExplorerHierarchy { public ExplorerHierarchyNode Root { get; set; } }
            internal OeTree TheTree { get; } = new OeTree();
            private OeTree Tree => TheTree;
            public void NewConnection() { }
            public void GetSelectedNodes(out int arraySize, out INodeInformation[] nodes) { arraySize = 0; nodes = new INodeInformation[0]; }
        }

        static ExplorerHierarchyNode TreeNode(string text, string uniqueName, Node parent = null)
        {
            return new ExplorerHierarchyNode(text, new Item(new Node(parent, "Server[@Name='SRV']", text, uniqueName)));
        }

        [Fact]
        public void SelectingADatabaseFocusesItsNodeUnderTheServersDatabasesFolder()
        {
            var explorer = new Explorer();
            var root = TreeNode("SRV", "Server");
            var databases = TreeNode("Databases", "Databases");
            var system = TreeNode("System Databases", "SystemDatabases");
            var master = TreeNode("master", "master");
            system.Nodes.Add(master);
            databases.Nodes.Add(system);
            databases.Nodes.Add(TreeNode("Sales", "Sales"));
            root.Nodes.Add(databases);
            explorer.TheTree.Nodes.Add(root);
            explorer.TheTree.Hierarchies.Add("SRV", new Explorer.Hierarchy { Root = root });
            var connection = new ConnectionProperties { ServerName = "SRV", UserName = "sa", Password = "pw" };

            new ObjectExplorerNodeSelector(new ObjectExplorerTreeNodeProvider2012Plus(explorer))
                .Select(new DatabaseName("SRV", "master"), connection, new NameResolver2012Plus());

            Assert.Same(master, explorer.TheTree.SelectedNode);
        }

        [Fact]
        public void ContextMenuOfANodeGetsTheAddInsItemsOnce()
        {
            var manager = new MenuManager();
            manager.ExplorerMenuItems.Add(new ScriptItem());
            var hierarchy = new HierarchyObject();

            ((IObjectExplorerMenuManager)manager).AddToMenuIfNeeded(hierarchy);
            ((IObjectExplorerMenuManager)manager).AddToMenuIfNeeded(hierarchy);

            var inOrder = hierarchy.GetFieldValue<HierarchyObject, ArrayList>("menuItemsInOrder");
            Assert.Equal(new object[] { manager }, inOrder.Cast<object>().ToArray());
            var items = manager.GetMenuItems();
            Assert.Equal(new[] { "", "Script object", "" }, items.Select(i => i is ToolStripSeparator ? "" : i.Text).ToArray());
        }

        [Fact]
        public void TableNodeUnderADatabaseIsReadAsAnObjectOfThatDatabase()
        {
            var server = new Node(null, "Server[@Name='SRV']", "SRV");
            var databases = new Node(server, server.Context, "Databases", "Databases");
            var database = new Node(databases, "Server[@Name='SRV']/Database[@Name='Sales']", "Sales");
            var tables = new Node(database, database.Context, "Tables", "UserTables");
            var table = new Node(tables, database.Context + "/Table[@Name='Orders' and @Schema='dbo']", "dbo.Orders");

            var node = new ZalriLio.SharedSSMS.VersionSpecific.ObjectExplorer().ParseNodeInformation(table);

            Assert.Equal("Server/Databases/Database/UserTables/Table", node.Path);
            Assert.Equal("Table", node.Type);
            Assert.Equal("Sales", ((IObjectExplorerNodeWithAssociatedConnection)node).ConnectionProperties.DatabaseName);
        }
    }
}
