using System;
using System.Windows.Forms;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;

namespace ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection
{
    /// <summary>
    /// Selects a database's node in the Object Explorer: the server's node for the connection,
    /// its Databases folder, then the database, under System Databases when it is one there. Folders
    /// are matched by invariant name, databases by their text.
    /// </summary>
    public class ObjectExplorerNodeSelector
    {
        private readonly IObjectExplorerTreeNodeProvider m_TreeNodeProvider;

        public ObjectExplorerNodeSelector(IObjectExplorerTreeNodeProvider treeNodeProvider)
        {
            m_TreeNodeProvider = treeNodeProvider;
        }

        public void Select(IName name, IConnectionProperties connProp, ICultureInvariantNodeNameComparer comparer)
        {
            var databaseName = name as DatabaseName;
            if (databaseName == null)
                throw new NotSupportedException();
            var root = m_TreeNodeProvider.GetRootNodeForConnection(connProp) ?? m_TreeNodeProvider.GetRootNodeForConnection(connProp, true);
            var databases = FindChild(root, n => comparer.NodeNameEquals(n, "Databases"));
            var database = FindChild(databases, n => n.Text == databaseName.Database)
                           ?? FindChild(FindChild(databases, n => comparer.NodeNameEquals(n, "SystemDatabases")), n => n.Text == databaseName.Database);
            if (database != null)
                m_TreeNodeProvider.TryFocusNode(database);
        }

        private static TreeNode FindChild(TreeNode parent, Predicate<TreeNode> match)
        {
            if (parent == null) return null;
            // The studio loads a node's children when it is expanded.
            parent.Expand();
            foreach (TreeNode child in parent.Nodes)
            {
                if (match(child)) return child;
            }
            return null;
        }
    }
}
