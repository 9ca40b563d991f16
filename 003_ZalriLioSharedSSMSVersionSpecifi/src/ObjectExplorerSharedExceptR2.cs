/*
 * Tracks the SQL Server Management Studio Object Explorer, turning its selection and server
 * connections into this library's node and event types. It reads the service's private "tree" and
 * "hierarchies" fields by reflection. HookUpEvents attaches two handlers to SelectionChanged, and
 * UnHookEvents detaches them. Database lists come from walking each server's tree, forcing each
 * level to load synchronously before reading it. Node selection goes to a selector that is created
 * on first use and then kept.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeImplementation;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.Util;
using IConnectionProperties=ZalriLio.SharedSSMS.Interface.IConnectionProperties;
using ConnectionProperties=ZalriLio.SharedSSMS.ConnectionProperties;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class ObjectExplorerSharedExceptR2 : ObjectExplorerShared
    {
        /// <summary>
        /// Set on the first call to Select and reused after that. It holds the service instance
        /// that was current when it was built, so a later HookUpEvents does not update it.
        /// </summary>
        private ObjectExplorerNodeSelector m_NodeSelector;

        public override IObjectExplorerNode ObjectExplorerSelection
        {
            get
            {
                INodeInformation selectedNode;
                // With nothing selected, callers get an empty ObjectExplorerNode, never null.
                return TryGetSelectedNode(out selectedNode) ?
                    ParseNodeInformation(selectedNode) 
                    : new ObjectExplorerNode();
            }
        }

        public Control OeTreeControl
        {
            // Reads the service's private field named "tree" by reflection, so it relies on that
            // field existing and holding a TreeView.
            get { return ReflectionUtils.GetFieldValue<IObjectExplorerService, TreeView>(m_ObjectExplorerService, "tree"); }
        }

        public override void HookUpEvents()
        {
            // get it again here - in case of the new project window.
            m_ObjectExplorerService = ServiceCache.GetObjectExplorer();
            // A service that does not implement IObjectExplorerEventProvider makes this cast throw
            // InvalidCastException.
            var eventProvider = (IObjectExplorerEventProvider)m_ObjectExplorerService;
            eventProvider.SelectionChanged += OnObjectExplorerSelectionChanged;
            // Both handlers run on SelectionChanged, so the connection-set check runs on every
            // selection change.
            eventProvider.SelectionChanged += OnObjectExplorerNodesChanged;
        }

        public override void UnHookEvents()
        {
            // Takes the service from the cache rather than the field. Removing a handler from a
            // different instance than the one it was added to does nothing.
            var eventProvider = (IObjectExplorerEventProvider)ServiceCache.GetObjectExplorer();
            eventProvider.SelectionChanged -= OnObjectExplorerSelectionChanged;
            eventProvider.SelectionChanged -= OnObjectExplorerNodesChanged;
        }

        public void Select(IName name, IConnectionProperties connProp)
        {
            var selector = GetObjectExplorerHelper();
            selector.Select(name, connProp);
        }

        private void OnObjectExplorerNodesChanged(object sender, NodesChangedEventArgs args)
        {
            // Only of interest if the set of server connections has changed
            if (HaveServerConnectionsChanged())
            {
                // The event is raised only when HaveServerConnectionsChanged reports a change, and
                // it carries the whole current connection list.
                InvokeOnConnectionsChanged(new ObjectExplorerConnectionsChangedEvent(CurrentConnections));
            }
        }

        private void OnObjectExplorerSelectionChanged(object sender, NodesChangedEventArgs args)
        {
            INodeInformation selectedNode;

            if (TryGetSelectedNode(out selectedNode))
            {
                InvokeOnSelectionChanged(new ObjectExplorerSelectionChangedEvent(ParseNodeInformation(selectedNode)));

                // The selected node is cast to IServiceProvider, so each selection passes that
                // node's IMenuHandler to the menu manager.
                var handler = (IMenuHandler)((IServiceProvider)selectedNode).GetService(typeof (IMenuHandler));
                ObjectExplorerMenuManager.AddToMenuIfNeeded(handler);
            }
        }

        public void RefreshDatabasesOnlyIn2008R2()
        { }

        public override IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes
        {
            [ZalriLio.Shared.Utils.SmartAssembly.DoNotCaptureVariables]
            get
            {
                if (m_ObjectExplorerService == null)
                    yield break;

                // Each value in this private dictionary is one explorer hierarchy, with the server
                // or other connection as its root.
                var hierarchies = ReflectionUtils.GetFieldValue<object, IDictionary>(m_ObjectExplorerService, "hierarchies");

                foreach (IExplorerHierarchy explorerHierarchy in hierarchies.Values)
                {
                    INavigableItem navigableItem;
                    // Skips roots without a navigable item, roots whose text lacks "SQL Server",
                    // and roots whose text contains "SQL Server Compact". A root reading "SQL
                    // Server Compact" fails the last test even though it contains "SQL Server".
                    if (!explorerHierarchy.Root.TryGetNavigableItem(out navigableItem) ||
                        !explorerHierarchy.Root.Text.Contains("SQL Server") ||
                        explorerHierarchy.Root.Text.Contains("SQL Server Compact")
                        )
                        continue;

                    yield return ConvertServerNode(navigableItem.Context);
                }
            }
        }

        /// <summary>
        /// Walks down the first child of the root, then the first child of that node, and lists
        /// that node's DatabaseNavigableItem children. The third node's item must have the runtime
        /// type name StaticNavigableItem or NavigableItem. Any missing level or item ends the
        /// sequence empty.
        /// </summary>
        private IEnumerable<IObjectExplorerDatabaseNode> GetSystemDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            var root = serverHierarchy.Root;

            // Forces the children to load before Nodes is read; otherwise the collection can still
            // be empty or partial.
            root.EnumerateChildrenSynchronously();

            INavigableItem navigableItem;
            if (!root.TryGetNavigableItem(out navigableItem) || root.Nodes.Count <= 0)
                yield break;

            var childNode = root.Nodes[0];
            childNode.EnumerateChildrenSynchronously();

            INavigableItem childNavigableItem;
            if (!childNode.TryGetNavigableItem(out childNavigableItem) || childNode.Nodes.Count <= 0)
                yield break;

            var database = childNode.Nodes[0];
            database.EnumerateChildrenSynchronously();

            INavigableItem databasesNavigableItem;
            if (!database.TryGetNavigableItem(out databasesNavigableItem) ||
                (databasesNavigableItem.GetType().Name != "StaticNavigableItem" && 
                 databasesNavigableItem.GetType().Name != "NavigableItem")
                )
                yield break;

            var databases = databasesNavigableItem.GetChildren();
            foreach (var db in databases)
            {
                if (db.GetType().Name != "DatabaseNavigableItem") continue;

                // ConvertDBNode returns null when the connection cannot be converted, and that
                // null is yielded as it is.
                yield return ConvertDBNode(db.Context);
            }
        }

        /// <summary>
        /// Unlike the system walk, this goes only one level down and scans all of the root's first
        /// child's tree nodes for DatabaseNavigableItem items.
        /// </summary>
        private IEnumerable<IObjectExplorerDatabaseNode> GetUserDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            var root = serverHierarchy.Root;
            root.EnumerateChildrenSynchronously();
            
            INavigableItem navigableItem;
            if (!root.TryGetNavigableItem(out navigableItem) || root.Nodes.Count <= 0)
                yield break;

            var childNode = root.Nodes[0];
            childNode.EnumerateChildrenSynchronously();
            
            INavigableItem childNavigableItem;
            if (!childNode.TryGetNavigableItem(out childNavigableItem))
                yield break;
            
            var childNodes = childNode.Nodes;
            foreach (var database in childNodes)
            {
                INavigableItem dbNavigableItem;
                // TreeNodeCollection enumerates as object, so each entry is cast back to TreeNode
                // here.
                if (!((TreeNode)database).TryGetNavigableItem(out dbNavigableItem)) continue;

                var dbName = dbNavigableItem.GetType().Name;
                if (dbName == "DatabaseNavigableItem")
                    yield return ConvertDBNode(dbNavigableItem.Context);
            }
        }
        
        /// <summary>
        /// Nothing runs until the result is enumerated. For each hierarchy on the same connection
        /// as serverNode, it yields the system-walk databases first and the user-walk databases
        /// second.
        /// </summary>
        public IEnumerable<IObjectExplorerDatabaseNode> GetDatabasesFromServerNode(IObjectExplorerNodeWithAssociatedConnection serverNode)
        {
            if (m_ObjectExplorerService == null)
                yield break;

            var hierarchies = ReflectionUtils.GetFieldValue<object, IDictionary>(m_ObjectExplorerService, "hierarchies");

            foreach (IExplorerHierarchy explorerHierarchy in hierarchies.Values)
            {
                // Compares connections rather than display names, so two servers with the same
                // name but different connection settings stay apart.
                if (!UsesSameServerConnection(serverNode, explorerHierarchy)) continue;

                foreach (var db in GetSystemDatabasesFromServerHierarchy(explorerHierarchy))
                {
                    yield return db; 
                }
                
                foreach (var db in GetUserDatabasesFromServerHierarchy(explorerHierarchy))
                {
                    yield return db;
                }
            }
        }


        /// <summary>
        /// True only when the root's connection converts successfully and compares equal. The cast
        /// throws if svrNode.ConnectionProperties does not implement
        /// IEquatable&lt;IConnectionProperties&gt;.
        /// </summary>
        private bool UsesSameServerConnection(IObjectExplorerNodeWithAssociatedConnection svrNode, IExplorerHierarchy explorerHierarchy)
        {
            INavigableItem navigableItem;
            if (!explorerHierarchy.Root.TryGetNavigableItem(out navigableItem)) return false;

            IConnectionProperties hierarchyConn;
            var validConn = ConnectionManager.TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(
                navigableItem.Context.Connection,
                out hierarchyConn);

            return validConn && ((IEquatable<IConnectionProperties>)svrNode.ConnectionProperties).Equals(hierarchyConn);
        }

        private IObjectExplorerDatabaseNode ConvertDBNode(INodeInformation dbNode)
        {
            // The "Connection" property is read by reflection on the node's runtime type, because
            // INodeInformation's own Connection is not used here.
            var hierarchyConn = ReflectionUtils.GetPropertyValue<object, object>(dbNode, "Connection");

            IConnectionProperties dbConnProperties;
            var validConn = ConnectionManager.TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(hierarchyConn, out dbConnProperties);
            
            if (validConn)
            {
                // Copies the server connection with DatabaseName set to the node's name. For
                // example, a node named "master" produces connection properties that target
                // master.
                dbConnProperties = new ConnectionProperties(dbConnProperties) { DatabaseName = dbNode.Name };
                return new ObjectExplorerDatabaseNode(dbConnProperties, dbConnProperties.DatabaseName);
            }

            return null;
        }

        private ObjectExplorerNodeSelector GetObjectExplorerHelper()
        {
            // Lazy creation: the first call builds the selector from the current
            // m_ObjectExplorerService, and every later call returns that same instance.
            return m_NodeSelector
                   ?? (m_NodeSelector = new ObjectExplorerNodeSelector(new ObjectExplorerTreeNodeProvider2008AndLower(m_ObjectExplorerService)));
        }
    }
}
