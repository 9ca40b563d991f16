/*
 * Connects the SQL Server Management Studio Object Explorer (2012 and later) to the shared
 * IObjectExplorer model. It gets the explorer and context services from the DTE's COM service
 * provider and listens for context changes and tree selections. Each change is resolved to a node
 * context, stored as the selected node and raised as a selection-changed event. Server and
 * database nodes are found by walking the tree's hierarchies through reflection and navigable
 * items. HookUpEvents(DTE2) has to run first, because UnHookEvents, Select, ServerNodes and
 * GetDatabasesFromServerNode all use the explorer service it stores.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.SqlServer.Management;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SharedSSMS.Util;
using System.Linq;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class ObjectExplorer2012Plus : ObjectExplorerShared, IObjectExplorer
    {
        /// <summary>
        /// GetNodeContext compares these names with the full runtime type name of a context. Search
        /// contexts are converted until a navigation context appears, and a navigation context then
        /// becomes a node context.
        /// </summary>
        private const string c_NavigationContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NavigationContext";
        private const string c_SearchContextType = "Microsoft.SqlServer.Management.SqlStudio.Explorer.SearchContext";

        /// <summary>
        /// Kept so that UnHookEvents can detach the same handler from the same context object that
        /// HookUpEvents attached it to.
        /// </summary>
        private IContextService m_ContextService;
        /// <summary>
        /// Created on the first Select through GetSelectionManager, then reused.
        /// </summary>
        private ObjectExplorerNodeSelector m_NodeSelector;



        protected override Type UrnType
        {
            get
            {
                // The URN type is resolved by assembly and type name at run time, not bound at
                // compile time.
                return ReflectionUtils.GetType("Microsoft.SqlServer.Management.Sdk.Sfc", "Microsoft.SqlServer.Management.Sdk.Sfc.Urn");
            }
        }

        #region GetService Implementation
        private static readonly Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");

        /// <summary>
        /// Returns null when the application is not an OLE service provider or when QueryService
        /// yields a zero pointer. The service and interface are identified by the GUIDs of the
        /// given .NET types. QueryService hands back a referenced IUnknown, and the runtime
        /// callable wrapper takes its own reference. Releasing punk in the finally block therefore
        /// balances the reference even if wrapping throws.
        /// </summary>
        private object GetService(DTE2 application, Type serviceType, Type interfaceType)
        {
            if (!(application is IServiceProvider serviceProvider))
                return null;

            var serviceGuid = serviceType.GUID;
            var interfaceGuid = interfaceType.GUID;
            serviceProvider.QueryService(ref serviceGuid, ref interfaceGuid, out var punk);
            var result = (object)null;
            if (punk != IntPtr.Zero)
            {
                try
                {
                    result = Marshal.GetObjectForIUnknown(punk);
                }
                finally
                {
                    Marshal.Release(punk);
                }
            }
            return result;
        }
        #endregion

        #region Overrides of IObjectExplorer
        public override void HookUpEvents(DTE2 application)
        {
            // Both services are looked up with the same type as service and interface, so the
            // type's GUID must match what the shell registers.
            m_ObjectExplorerService = (IObjectExplorerService)GetService(application, typeof(IObjectExplorerService), typeof(IObjectExplorerService));
            m_ContextService = (IContextService)GetService(application, typeof(IContextService), typeof(IContextService));
            m_ContextService.ObjectExplorerContext.CurrentContextChanged += OnObjectExplorerContextChanged;

            //The object explorer can assume there is only one SelectedServer in the Context at any one time.
            //The larger object explorer events don't let us us know which server the selection changed on
            //In order that we can maintain a single selected object at any one time, we need to listen first for the onAfterSelect event
            //This ensures that the node selection information we receive is already up to date and we won't accidentally maintain a stale
            //node selection as a result of the CurrentContextChange event being called before the selection has been updated on the Context
            ReflectionUtils.ListenFirstForEvent
                                            (
                                                ReflectionUtils.GetPropertyValue<IObjectExplorerService, System.Windows.Forms.TreeView>(m_ObjectExplorerService, "Tree"),
                                                "onAfterSelect",
                                                new TreeViewEventHandler(AfterSelect)
                                            );
        }

        /// <summary>
        /// Services can only be obtained through a DTE here, so this overload always throws.
        /// </summary>
        public override void HookUpEvents()
        {
            throw new NotSupportedException();
        }

        public override void UnHookEvents()
        {
            m_ContextService.ObjectExplorerContext.CurrentContextChanged -= OnObjectExplorerContextChanged;
            ReflectionUtils.GetPropertyValue<IObjectExplorerService, System.Windows.Forms.TreeView>(m_ObjectExplorerService, "Tree").AfterSelect -= AfterSelect;
        }

        public void Select(IName name, IConnectionProperties connProp)
        {
            // A new name resolver is built for every call, while the node selector is shared
            // between calls.
            GetSelectionManager().Select(name, connProp, new NameResolver2012Plus());
        }

        /// <summary>
        /// Walks a chain of context conversions. A search context becomes a navigation context or
        /// another search context and the loop continues. A navigation context becomes a node
        /// context and is returned. Any other type leaves the loop and throws
        /// ArgumentOutOfRangeException. For example, search, search, navigation takes three passes
        /// and returns the node context made from the navigation context.
        /// </summary>
        protected override INodeInformation GetNodeContext(INodeInformation someContext)
        {
            if (someContext == null)
                throw new ArgumentNullException(nameof(someContext));

            // Use a simple technique to avoid an infinite loop in the event that the while loop
            // below is incorrect. This can happen with new versions of SSMS if they radically
            // change the object hierarchy. It's better to throw an informative exception than
            // to freeze SSMS.

            var knownContexts = new HashSet<INodeInformation>();

            string someContextType;
            while (true)
            {
                // HashSet.Add returns false for an instance already visited, so a conversion that
                // comes back to an earlier context ends the loop instead of spinning forever.
                if (!knownContexts.Add(someContext))
                    throw new InvalidOperationException("A cycle was detected whilst getting the node context");

                someContextType = someContext.GetType().FullName;

                //got a node information but not the right type - call GetNodeInformation again to get the next level up in the chain (NodeContext)
                if (someContextType == c_SearchContextType)
                {
                    someContext = ConvertSearchContextToNavigationOrSearchContext(someContext);
                    continue;
                }

                if (someContextType == c_NavigationContextType)
                    return ConvertNavigationContextToNodeContext(someContext);

                break;
            }

            throw new ArgumentOutOfRangeException(nameof(someContext), someContext, $"Unexpected context type: {someContextType}");
        }

        private INodeInformation ConvertSearchContextToNavigationOrSearchContext(INodeInformation searchContext)
        {
            // Two target types are passed, so the result can be either a navigation context or a
            // further search context. That is why the caller loops.
            return ConvertContextAToContextB(searchContext, c_SearchContextType, c_NavigationContextType, c_SearchContextType);
        }

        private INodeInformation ConvertNavigationContextToNodeContext(INodeInformation navigationContext)
        {
            return ConvertContextAToContextB(navigationContext, c_NavigationContextType, c_NodeContextType);
        }

        private void SetSelectedNode(INodeInformation node)
        {
            // A null node is still stored so the selection is cleared, but events and menu
            // registration happen only for a real node. The node must implement
            // System.IServiceProvider or the cast throws.
            m_SelectedNode = node;
            if (node != null)
            {
                InvokeOnSelectionChanged(new ObjectExplorerSelectionChangedEvent(ParseNodeInformation(node)));
                var provider = (IMenuHandler)((System.IServiceProvider)node).GetService(typeof(IMenuHandler));
                ObjectExplorerMenuManager.AddToMenuIfNeeded(provider);
            }
        }

        private void AfterSelect(object sender, TreeViewEventArgs e)
        {
            INavigableItem navigableItem;
            // Tree nodes without a navigable item are ignored, so the previous selection stays in
            // place.
            if (e.Node.TryGetNavigableItem(out navigableItem))
            {
                SetSelectedNode(navigableItem.Context);
            }
        }

        /// <summary>
        /// A null list clears the selection. When exactly one node changed and it is null or a
        /// server node, connections are compared and a connections-changed event is raised if they
        /// differ. Processing then continues. An empty list or a null first node clears the
        /// selection; otherwise only the first changed node is resolved and selected. For example,
        /// a single null node triggers the connection check and then clears the selection.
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
                var node = args.ChangedNodes[0];
                if (node == null || node.ViewIdentity == "Server") //the latter is for if a server is disconnected
                {
                    if (HaveServerConnectionsChanged())
                        InvokeOnConnectionsChanged(new ObjectExplorerConnectionsChangedEvent(CurrentConnections));
                }
            }

            if (args.ChangedNodes.Count == 0 || args.ChangedNodes[0] == null)
            {
                SetSelectedNode(null);
                return;
            }

            var nodeInformation = GetNodeContext(args.ChangedNodes[0]);
            SetSelectedNode(nodeInformation);
        }

        public override IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes
        {
            get
            {
                // Reads Tree, then Hierarchies, then Values by reflection, and expects Hierarchies
                // to be a dictionary keyed by string.
                var hierarchies = ReflectionUtils.GetPropertyValue<object, Dictionary<string, IExplorerHierarchy>.ValueCollection>(
                    ReflectionUtils.GetPropertyValue<object, object>(ReflectionUtils.GetPropertyValue<object, object>(m_ObjectExplorerService, "Tree"), "Hierarchies"),
                    "Values");
                foreach (var hierarchy in hierarchies)
                {
                    var root = hierarchy.Root;
                    INavigableItem navigableServer;

                    // Roots are kept only when their tree text contains "SQL Server" and not "SQL
                    // Server Compact". Roots that ConvertServerNode turns into null are skipped.
                    if (root.TryGetNavigableItem(out navigableServer) && ((TreeNode)root).Text.Contains("SQL Server") && !((TreeNode)root).Text.Contains("SQL Server Compact"))
                    {
                        var svrNode = ConvertServerNode(navigableServer.Context);
                        if (svrNode == null)
                            continue;

                        yield return svrNode;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the path root, then the "Databases" child, then the static "SystemDatabases"
        /// folder, then its database items. Items are matched by runtime type name and invariant
        /// name. Only the first "Databases" child is searched, because of the break after it.
        /// </summary>
        private IEnumerable<IObjectExplorerDatabaseNode> GetSystemDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            //necessary to have done a Children call to force the tree node to actually render
            ((TreeNode)serverHierarchy.Root).EnumerateChildrenSynchronously();
            var root = serverHierarchy.Root;
            INavigableItem atomicRootItem;

            if (root.TryGetNavigableItem(out atomicRootItem))
            {
                foreach (var child in atomicRootItem.GetChildren(ItemScope.Child))
                {
                    if (child.Context.InvariantName != "Databases") continue;

                    foreach (INavigableItem dbsChild in child.GetChildren(ItemScope.Child))
                    {
                        if (dbsChild.GetType().Name != "StaticNavigableItem" || dbsChild.Context.InvariantName != "SystemDatabases")
                            continue;

                        foreach (INavigableItem systemDbChild in dbsChild.GetChildren(ItemScope.Child))
                        {
                            if (systemDbChild.GetType().Name != "DatabaseNavigableItem")
                                continue;

                            yield return ConvertDBNode(systemDbChild.Context);
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// User databases are the database items directly under "Databases". The "SystemDatabases"
        /// folder is skipped because its type name does not match.
        /// </summary>
        private IEnumerable<IObjectExplorerDatabaseNode> GetUserDatabasesFromServerHierarchy(IExplorerHierarchy serverHierarchy)
        {
            //necessary to have done a Children call to force the tree node to actually render
            ((TreeNode)serverHierarchy.Root).EnumerateChildrenSynchronously();
            var root = serverHierarchy.Root;
            INavigableItem atomicRootItem;

            if (root.TryGetNavigableItem(out atomicRootItem))
            {
                foreach (var child in atomicRootItem.GetChildren(ItemScope.Child))
                {
                    if (child.Context.InvariantName != "Databases") continue;

                    foreach (INavigableItem dbsChild in child.GetChildren(ItemScope.Child))
                    {
                        if (dbsChild.GetType().Name != "DatabaseNavigableItem")
                            continue;

                        yield return ConvertDBNode(dbsChild.Context);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Yields lazily from the first hierarchy whose server connection equals that of
        /// serverNode, with system databases before user databases. When no hierarchy matches,
        /// nothing is yielded.
        /// </summary>
        public IEnumerable<IObjectExplorerDatabaseNode> GetDatabasesFromServerNode(IObjectExplorerNodeWithAssociatedConnection serverNode)
        {
            var hierarchies = ReflectionUtils.GetPropertyValue<object, System.Collections.IDictionary>(
                ReflectionUtils.GetPropertyValue<object, object>(m_ObjectExplorerService, "Tree"), "Hierarchies").Values;

            foreach (IExplorerHierarchy hierarchy in hierarchies)
            {
                if (!UsesSameServerConnection(serverNode, hierarchy)) continue;

                // Add all system databases
                foreach (var databaseNode in GetSystemDatabasesFromServerHierarchy(hierarchy))
                {
                    yield return databaseNode;
                }

                // Add all user databases
                foreach (var databaseNode in GetUserDatabasesFromServerHierarchy(hierarchy))
                {
                    yield return databaseNode;
                }
                break;
            }
        }

        /// <summary>
        /// Returns false when the root has no navigable item or its connection cannot be converted.
        /// Otherwise it returns true only when the converted properties equal the node's. A
        /// connection that is not a SqlConnectionInfo reaches the converter as null through the as
        /// cast.
        /// </summary>
        private bool UsesSameServerConnection(IObjectExplorerNodeWithAssociatedConnection svrNode, IExplorerHierarchy explorerHierarchy)
        {
            INavigableItem navigableServer;

            if (explorerHierarchy.Root.TryGetNavigableItem(out navigableServer))
            {
                IConnectionProperties connectionProps;
                if (!ConnectionManagerShared.TryConvertConnectionPropertiesFromSqlConnectionInfo(((INodeContext)navigableServer.Context).Connection as SqlConnectionInfo, out connectionProps))
                    return false;

                if (!svrNode.ConnectionProperties.Equals(connectionProps))
                    return false;

                return true;
            }

            return false;
        }

        private ObjectExplorerNodeSelector GetSelectionManager()
        {
            // The tree node provider captures the explorer service held at the first call.
            // HookUpEvents must therefore have run before the first Select.
            return
                m_NodeSelector
                ??
                (m_NodeSelector = new ObjectExplorerNodeSelector(new ObjectExplorerTreeNodeProvider2012Plus(m_ObjectExplorerService)));
        }
        #endregion
    }
}
