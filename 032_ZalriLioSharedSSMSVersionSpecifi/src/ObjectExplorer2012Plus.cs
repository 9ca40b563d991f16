/*
 * Connects to the SQL Server Management Studio Object Explorer through the DTE COM service
 * provider, then tracks context changes and tree selections. Each selection or context change
 * becomes a node context: search contexts are unwrapped until a navigation context appears. That
 * node is stored as the selected node, raised as a selection-changed event and handed to the menu
 * manager. Server and database nodes are found by reading the tree's non-public "Hierarchies"
 * dictionary by reflection and walking navigable items. HookUpEvents(DTE2) must run first, because
 * it sets the services the other members read. A separate provider class finds a hierarchy's root
 * node by connection and focuses nodes for the node selector, which is created on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.SqlServer.Management;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class ObjectExplorer2012Plus : ObjectExplorerShared, IObjectExplorer
    {
        /// <summary>
        /// Full type names compared with the runtime type of a context in GetNodeContext, so these
        /// types are matched by name and never referenced directly.
        /// </summary>
        private const string c_NavigationContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NavigationContext";
        private const string c_SearchContextType = "Microsoft.SqlServer.Management.SqlStudio.Explorer.SearchContext";

        protected override Type UrnType
        {
            get
            {
                // Resolved by assembly and full type name on every get; the result is not cached.
                return ReflectionUtils.GetType("Microsoft.SqlServer.Management.Sdk.Sfc", "Microsoft.SqlServer.Management.Sdk.Sfc.Urn");
            }
        }

        private static readonly Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");

        /// <summary>
        /// Views the DTE object as an OLE service provider and asks for the interface by the GUIDs
        /// of the given types. Returns null when DTE is not a service provider or no pointer comes
        /// back.
        /// </summary>
        private object GetService(DTE2 application, Type serviceType, Type interfaceType)
        {
            IntPtr punk;
            var serviceTypeGuid = serviceType.GUID;
            var interfaceTypeGuid = interfaceType.GUID;

            var serviceProvider = application as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
            if (serviceProvider == null)
                return null;

            serviceProvider.QueryService(ref serviceTypeGuid, ref interfaceTypeGuid, out punk);

            if (punk == IntPtr.Zero)
                return null;

            // The runtime wrapper made by GetObjectForIUnknown holds its own reference, so the
            // pointer from QueryService is released in finally whether or not wrapping succeeds.
            try
            {
                return Marshal.GetObjectForIUnknown(punk);
            }
            finally
            {
                Marshal.Release(punk);
            }
        }

        public override void HookUpEvents(DTE2 application)
        {
            // The results are cast without a check, so if a service is not found, the cast gives
            // null and the next line throws.
            m_ObjectExplorerService = (IObjectExplorerService)GetService(application, typeof(IObjectExplorerService), typeof(IObjectExplorerService));
            m_ContextService = (IContextService)GetService(application, typeof(IContextService), typeof(IContextService));

            m_ContextService.ObjectExplorerContext.CurrentContextChanged += OnObjectExplorerContextChanged;
            // The tree view is the service's "Tree" property, read by reflection.
            var tree = m_ObjectExplorerService.GetPropertyValue<IObjectExplorerService, TreeView>("Tree");
            tree.ListenFirstForEvent("onAfterSelect", new TreeViewEventHandler(AfterSelect));
        }

        // As 045's copy of this class: this studio's explorer needs the application to hook up.
        public override void HookUpEvents()
        {
            throw new NotSupportedException();
        }

        public override void UnHookEvents()
        {
            // Requires HookUpEvents(DTE2) to have run first, since both services are used without
            // null checks.
            m_ContextService.ObjectExplorerContext.CurrentContextChanged -= OnObjectExplorerContextChanged;
            var tree = m_ObjectExplorerService.GetPropertyValue<IObjectExplorerService, TreeView>("Tree");
            tree.AfterSelect -= AfterSelect;
        }

        public void Select(IName name, IConnectionProperties connProp)
        {
            // Uses the node selector that GetSelectionManager creates on first use, together with
            // the name resolver for this studio version.
            GetSelectionManager().Select(name, connProp, new NameResolver2012Plus());
        }

        protected override INodeInformation GetNodeContext(INodeInformation someContext)
        {
            if (someContext == null)
            {
                throw new ArgumentNullException("someContext");
            }

            // Guards the loop: if a search context converts back to a context already seen, Add
            // fails and the method throws instead of looping forever.
            var seen = new HashSet<INodeInformation>();
            while (true)
            {
                if (!seen.Add(someContext))
                {
                    throw new InvalidOperationException("A cycle was detected whilst getting the node context");
                }
                // Example: Search → Search → Navigation returns a node context on the third pass.
                // Any type other than these two throws ArgumentOutOfRangeException.
                var typeName = someContext.GetType().FullName;
                switch (typeName)
                {
                    case c_NavigationContextType:
                        return ConvertNavigationContextToNodeContext(someContext);
                    case c_SearchContextType:
                        someContext = ConvertSearchContextToNavigationOrSearchContext(someContext);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("someContext", someContext, $"Unexpected context type: {typeName}");
                }
            }
        }

        private INodeInformation ConvertSearchContextToNavigationOrSearchContext(INodeInformation searchContext)
        {
            // The navigation and search types are both passed as targets, so one conversion can
            // yield another search context; this is why GetNodeContext loops.
            return ConvertContextAToContextB(searchContext, c_SearchContextType, c_NavigationContextType, c_SearchContextType);
        }

        private INodeInformation ConvertNavigationContextToNodeContext(INodeInformation navigationContext)
        {
            return ConvertContextAToContextB(navigationContext, c_NavigationContextType, c_NodeContextType);
        }

        /// <summary>
        /// A null node still overwrites m_SelectedNode and clears the selection. Only a non-null
        /// node raises the event and passes its IMenuHandler service to the menu manager.
        /// </summary>
        private void SetSelectedNode(INodeInformation node)
        {
            m_SelectedNode = node;
            if (node != null)
            {
                InvokeOnSelectionChanged(new ObjectExplorerSelectionChangedEvent(ParseNodeInformation(node)));
            }
            if (node != null)
                ObjectExplorerMenuManager.AddToMenuIfNeeded(node.GetService(typeof(IMenuHandler)));
        }

        /// <summary>
        /// Tree nodes without a navigable item are ignored, so the previous selection stays. The
        /// item's context is stored as it is, without going through GetNodeContext.
        /// </summary>
        private void AfterSelect(object sender, TreeViewEventArgs e)
        {
            INavigableItem navigableItem;
            if (e.Node.TryGetNavigableItem(out navigableItem))
            {
                SetSelectedNode(navigableItem.Context);
            }
        }

        /// <summary>
        /// A null list clears the selection. The connection check runs only when exactly one node
        /// changed and that node is null or has the "Server" view identity. Example: ChangedNodes =
        /// [null] may raise a connections-changed event and then clears the selection. When several
        /// nodes change, only the first one sets the selection.
        /// </summary>
        private void OnObjectExplorerContextChanged(object sender, NodesChangedEventArgs args)
        {
            if (args.ChangedNodes == null)
            {
                SetSelectedNode(null);
                return;
            }
            if (args.ChangedNodes.Count == 1)
            {
                var nodeSet = args.ChangedNodes[0] == null;
                var server = !nodeSet && args.ChangedNodes[0].ViewIdentity == "Server";
                if ((nodeSet || server) && HaveServerConnectionsChanged())
                {
                    InvokeOnConnectionsChanged(new ObjectExplorerConnectionsChangedEvent(CurrentConnections));
                }
            }

            // Runs after the connection check, so a change that only adds or removes a server can
            // both raise that event and clear the selection.
            if (args.ChangedNodes.Count == 0 || args.ChangedNodes[0] == null)
            {
                SetSelectedNode(null);
                return;
            }

            var contextInfo = GetNodeContext(args.ChangedNodes[0]);
            SetSelectedNode(contextInfo);
        }

        /// <summary>
        /// Lazy iterator over the tree's hierarchy values; the cast to a ValueCollection throws if
        /// the dictionary has another value type. Roots are kept by their display text: "SQL
        /// Server" passes, and any text containing "SQL Server Compact" is dropped. Nodes that
        /// ConvertServerNode maps to null are skipped.
        /// </summary>
        public override IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes
        {
            get
            {
                System.Collections.ICollection hierarchyValues = m_ObjectExplorerService.GetPropertyValue<object, object>("Tree")
                                                             .GetPropertyValue<object, object>("Hierarchies")
                                                             .GetPropertyValue<object, Dictionary<string, IExplorerHierarchy>.ValueCollection>("Values");
                foreach (IExplorerHierarchy hierarchy in hierarchyValues)
                {
                    INavigableItem navigableItem;
                    if (hierarchy.Root.TryGetNavigableItem(out navigableItem))
                    {
                        if (hierarchy.Root.Text.Contains("SQL Server") && !hierarchy.Root.Text.Contains("SQL Server Compact"))
                        {
                            var connNode = ConvertServerNode(navigableItem.Context);
                            if (connNode != null)
                            {
                                yield return connNode;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IObjectExplorerDatabaseNode> GetSystemDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            // Enumerate the hidden nodes for the server hierarchy object which will return a list of navigable items
            serverHierarchy.Root.EnumerateChildrenSynchronously();

            INavigableItem navigableItem;
            if (serverHierarchy.Root.TryGetNavigableItem(out navigableItem))
            {
                var navChildrenOfServer = navigableItem.GetChildren(ItemScope.None | ItemScope.Verbose);

                foreach (var obj in navChildrenOfServer)
                {
                    //Find Database stuff
                    if (obj.Context.InvariantName == "Databases")
                    {
                        var databaseNavItemList = obj.GetChildren(ItemScope.None | ItemScope.Verbose);
                        foreach (var databaseNavItem in databaseNavItemList)
                        {
                            // Walks Databases → the static "SystemDatabases" folder → its
                            // DatabaseNavigableItem children. Item types are matched by their
                            // short class name.
                            if (databaseNavItem.GetType().Name == "StaticNavigableItem" && databaseNavItem.Context.InvariantName == "SystemDatabases")
                            {
                                var dbNavItemList = databaseNavItem.GetChildren(ItemScope.None | ItemScope.Verbose);
                                foreach (var dbNavItem in dbNavItemList)
                                {
                                    if (dbNavItem.GetType().Name == "DatabaseNavigableItem")
                                    {
                                        yield return ConvertDBNode(dbNavItem.Context);
                                    }
                                }
                            }
                        }
                        // Only the first child whose invariant name is "Databases" is searched.
                        break;
                    }
                }
            }
        }

        private IEnumerable<IObjectExplorerDatabaseNode> GetUserDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            // Enumerate the hidden nodes for the server hierarchy object which will return a list of navigable items
            serverHierarchy.Root.EnumerateChildrenSynchronously();

            INavigableItem navigableItem;
            if (serverHierarchy.Root.TryGetNavigableItem(out navigableItem))
            {
                var navChildrenOfServer = navigableItem.GetChildren(ItemScope.None | ItemScope.Verbose);

                foreach (var obj in navChildrenOfServer)
                {
                    //Find Database stuff
                    if (obj.Context.InvariantName == "Databases")
                    {
                        var databaseNavItemList = obj.GetChildren(ItemScope.None | ItemScope.Verbose);
                        foreach (var databaseNavItem in databaseNavItemList)
                        {
                            // Does not bring back system DBs, as we already have them with GetSystemDatabases method
                            if (databaseNavItem.GetType().Name == "DatabaseNavigableItem")
                            {
                                yield return ConvertDBNode(databaseNavItem.Context);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Yields system databases, then user databases, from the first hierarchy whose root
        /// connection equals the server node's connection; no match yields nothing. Work runs only
        /// as the result is enumerated, and each inner call forces synchronous child enumeration.
        /// </summary>
        public IEnumerable<IObjectExplorerDatabaseNode> GetDatabasesFromServerNode(IObjectExplorerNodeWithAssociatedConnection serverNode)
        {
            // Here Hierarchies is read as a non-generic IDictionary, whereas ServerNodes casts its
            // Values to a typed collection.
            var hierarchys = m_ObjectExplorerService.GetPropertyValue<object, object>("Tree")
                                                    .GetPropertyValue<object, IDictionary>("Hierarchies");

            foreach (IExplorerHierarchy serverHierarchy in hierarchys.Values)
            {
                if (UsesSameServerConnection(serverNode, serverHierarchy))
                {
                    foreach (var sysDB in GetSystemDatabasesFromServerHierarchy(serverHierarchy))
                    {
                        yield return sysDB;
                    }
                    foreach (var userDBs in GetUserDatabasesFromServerHierarchy(serverHierarchy))
                    {
                        yield return userDBs;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false when the root has no navigable item or its connection cannot be converted.
        /// Otherwise ConnectionProperties.Equals decides.
        /// </summary>
        private bool UsesSameServerConnection(IObjectExplorerNodeWithAssociatedConnection svrNode, IExplorerHierarchy explorerHierarchy)
        {
            INavigableItem navigableItem;
            IConnectionProperties hierarchyConnectionProperties;

            if (explorerHierarchy.Root.TryGetNavigableItem(out navigableItem) &&
                ConnectionManager2016Plus.TryConvertConnectionPropertiesFromSqlConnectionInfo(navigableItem.Context.Connection as SqlConnectionInfo, out hierarchyConnectionProperties))
            {
                if (svrNode.ConnectionProperties.Equals(hierarchyConnectionProperties))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Created by GetSelectionManager on the first Select and reused after that.
        /// </summary>
        private ObjectExplorerNodeSelector m_NodeSelector;
        /// <summary>
        /// Set by HookUpEvents(DTE2) and read again by UnHookEvents.
        /// </summary>
        private IContextService m_ContextService;

        private ObjectExplorerNodeSelector GetSelectionManager()
        {
            if (m_NodeSelector == null)
            {
                // The provider is bound to whatever m_ObjectExplorerService holds when Select is
                // first called.
                m_NodeSelector = new ObjectExplorerNodeSelector(new ObjectExplorerTreeNodeProvider2012Plus(m_ObjectExplorerService));
            }
            return m_NodeSelector;
        }
    }

    /// <summary>
    /// Gives the node selector access to the explorer tree: it finds a hierarchy's root node by
    /// connection and brings a node into view.
    /// </summary>
    internal class ObjectExplorerTreeNodeProvider2012Plus : IObjectExplorerTreeNodeProvider
    {
        private readonly IObjectExplorerService m_ObjectExplorerService;

        public ObjectExplorerTreeNodeProvider2012Plus(IObjectExplorerService objectExplorerService)
        {
            m_ObjectExplorerService = objectExplorerService;
        }

        public void TryFocusNode(TreeNode nodeToSelect)
        {
            if (nodeToSelect == null)
            {
                throw new ArgumentNullException("nodeToSelect");
            }
            var tree = nodeToSelect.TreeView;
            // Expands the node before selecting it, so its children are shown once it becomes the
            // selected node.
            nodeToSelect.Expand();
            tree.SelectedNode = nodeToSelect;

            // The non-public "ShowObjectExplorerWindow" method is looked up on the service's
            // runtime type and called with no arguments. If it is not found, the window step is
            // skipped without error.
            var window = m_ObjectExplorerService.GetType().GetMethod("ShowObjectExplorerWindow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (window != null)
            {
                window.Invoke(m_ObjectExplorerService, new object[0]);
            }
        }

        /// <summary>
        /// Returns null when no hierarchy matches the connection.
        /// </summary>
        public TreeNode GetRootNodeForConnection(IConnectionProperties connectionProperties, bool acceptWithoutUser = false)
        {
            var hierarchy = GetHierarchyFromConnProp(connectionProperties, acceptWithoutUser);

            return hierarchy == null ? null : hierarchy.Root;
        }

        /// <summary>
        /// Returns the first match in the dictionary's enumeration order. With acceptWithoutUser,
        /// only the server names must match; otherwise the server and the credentials must match as
        /// UseSameServerAndUser decides.
        /// </summary>
        private IExplorerHierarchy GetHierarchyFromConnProp(IConnectionProperties connProp, bool acceptWithoutUser)
        {
            var hierarchyValues = m_ObjectExplorerService.GetPropertyValue<object, object>("Tree")
                                              .GetPropertyValue<object, object>("Hierarchies")
                                              .GetPropertyValue<object, Dictionary<string, IExplorerHierarchy>.ValueCollection>("Values");
            foreach (IExplorerHierarchy hierarchy in hierarchyValues)
            {
                INavigableItem navigableItem;
                IConnectionProperties connectionProperties;
                if (TryGetNavigableItem(hierarchy.Root, out navigableItem) &&
                    ConnectionManager2016Plus.TryConvertConnectionPropertiesFromSqlConnectionInfo(navigableItem.Context.Connection as SqlConnectionInfo, out connectionProperties))
                {
                    if (acceptWithoutUser)
                    {
                        if (!UseSameServer(connProp, connectionProperties))
                            continue;
                        return hierarchy;
                    }
                    if (UseSameServerAndUser(connProp, connectionProperties))
                        return hierarchy;
                }
            }
            return null;
        }

        internal static bool TryGetNavigableItem(TreeNode treeNode, out INavigableItem navigableItem)
        {
            // Matches only when the runtime type is exactly ExplorerHierarchyNode, since a
            // subclass has a different FullName. The item is read from the private "containedItem"
            // field, and true is returned even if that field holds null.
            if (treeNode.GetType().FullName == "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.ExplorerHierarchyNode")
            {
                navigableItem = treeNode.GetFieldValue<TreeNode, INavigableItem>("containedItem");
                return true;
            }
            navigableItem = null;
            return false;
        }

        private static bool UseSameServer(IConnectionProperties connA, IConnectionProperties connB)
        {
            // Uses ordinal, case-sensitive string equality: "SRV" and "srv" count as different
            // servers.
            return connA.ServerName == connB.ServerName;
        }

        private static bool UseSameServerAndUser(IConnectionProperties connA, IConnectionProperties connB)
        {
            // When both connections use integrated security, only the server names are compared.
            if (connA.IntegratedSecurity && connB.IntegratedSecurity)
            {
                return connA.ServerName == connB.ServerName;
            }

            // Otherwise all four must match. A mix of integrated security and a SQL login on the
            // same server gives false, and so do two SQL logins with the same user but different
            // passwords.
            return connA.ServerName == connB.ServerName
                   && connA.IntegratedSecurity == connB.IntegratedSecurity
                   && connA.UserName == connB.UserName
                   && connA.Password == connB.Password;
        }
    }
}
