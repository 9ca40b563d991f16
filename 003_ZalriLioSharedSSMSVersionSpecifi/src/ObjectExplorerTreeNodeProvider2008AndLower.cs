/*
 * Finds and focuses Object Explorer nodes for older SSMS hosts by reaching into the service's
 * members through reflection. GetRootNodeForConnection scans the service's "hierarchies"
 * dictionary and turns each root's live connection into IConnectionProperties. It returns the root
 * of the first hierarchy whose server matches, and also the credentials unless acceptWithoutUser
 * is set. TryFocusNode expands and selects the node, then brings the explorer forward either
 * through a Show method or through the Focus method of the service's Tree.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    internal class ObjectExplorerTreeNodeProvider2008AndLower : IObjectExplorerTreeNodeProvider
    {
        private readonly IObjectExplorerService m_ObjectExplorerService;

        public ObjectExplorerTreeNodeProvider2008AndLower(IObjectExplorerService objectExplorerService)
        {
            m_ObjectExplorerService = objectExplorerService;
        }

        public void TryFocusNode(TreeNode nodeToSelect)
        {
            if (nodeToSelect == null)
                throw new ArgumentNullException("nodeToSelect");

            var treeView = nodeToSelect.TreeView;

            // Make sure the node is visible in the tree.
            nodeToSelect.Expand();
            // Selecting through the node's own TreeView moves the highlight before the explorer
            // window itself is brought forward.
            treeView.SelectedNode = nodeToSelect;

            // 2005 and 2008 have Show() methods.
            var objectExplorerServiceType = m_ObjectExplorerService.GetType();
            // GetMethod looks up a public method named Show; when present it is called with no
            // arguments and the Tree fallback is skipped.
            var showMethod = objectExplorerServiceType.GetMethod("Show");
            if (showMethod != null)
            {
                showMethod.Invoke(m_ObjectExplorerService, new object[0]);
                return;
            }

            // Without Show, the value of the service's "Tree" property is read and its Focus
            // method is invoked with no arguments.
            var tree = ReflectionUtils.GetPropertyValue<object, object>(m_ObjectExplorerService, "Tree");
            tree.GetType().GetMethod("Focus").Invoke(tree, new object[0]);
        }

        public TreeNode GetRootNodeForConnection(IConnectionProperties connectionProperties, bool acceptWithoutUser = false)
        {
            var hierarchy = GetHierarchyFromConnProp(connectionProperties, acceptWithoutUser);
            return hierarchy == null ? null : hierarchy.Root;
        }

        private IExplorerHierarchy GetHierarchyFromConnProp(IConnectionProperties connProp, bool acceptWithoutUser)
        {
            // Values of this dictionary are cast to IExplorerHierarchy one by one inside the loop.
            var hierarchies = ReflectionUtils.GetFieldValue<object, System.Collections.IDictionary>(m_ObjectExplorerService, "hierarchies");

            var coll = hierarchies.Values;
            foreach (IExplorerHierarchy eh in coll)
            {
                INavigableItem navItem;
                // A hierarchy is skipped when its root has no navigable item or when its
                // connection cannot be converted.
                if (eh.Root.TryGetNavigableItem(out navItem))
                {
                    IConnectionProperties conn;
                    var convertedConn = ConnectionManager.TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(navItem.Context.Connection, out conn);
                    if (convertedConn)
                    {
                        if (acceptWithoutUser)
                        {
                            if (!UseSameServer(connProp, conn))
                                continue;
                        }
                        else
                        {
                            if (!UseSameServerAndUser(connProp, conn))
                                continue;
                        }

                        // The first match in dictionary enumeration order wins; later hierarchies
                        // for the same server are not examined.
                        return eh;
                    }
                }
            }

            return null;
        }

        private static bool UseSameServer(IConnectionProperties connA, IConnectionProperties connB)
        {
            // String == is ordinal and case-sensitive, so differently cased server names do not
            // match.
            return connA.ServerName == connB.ServerName;
        }

        private static bool UseSameServerAndUser(IConnectionProperties connA, IConnectionProperties connB)
        {
            // When both sides use integrated security, only the server is compared and user name
            // and password are ignored.
            if (connA.IntegratedSecurity && connB.IntegratedSecurity)
                return connA.ServerName == connB.ServerName;

            // Otherwise all four values must agree, so an integrated connection never matches a
            // SQL-login connection to the same server.
            return
                connA.ServerName == connB.ServerName &&
                connA.IntegratedSecurity == connB.IntegratedSecurity &&
                connA.UserName == connB.UserName &&
                connA.Password == connB.Password;
        }
    }
}
