/*
 * Turns SSMS Object Explorer tree nodes into the program's own node objects and keeps track of
 * which server connections are open. A selected node is read from IObjectExplorerService and
 * unwrapped from its notification context to its node context by reading a private "source" field.
 * ParseNodeInformation then walks from that node up through its parents, treating each one as
 * either a folder or a URN-typed object. From that walk it picks the database, column, parameter,
 * object and folder details, and builds the matching node class. Subclasses supply the URN type,
 * the server nodes, the selection and the event wiring. HaveServerConnectionsChanged compares the
 * server nodes' connections with the last recorded list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.SmartAssembly;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeImplementation;
using ZalriLio.SharedSSMS.Util;
using FolderType = ZalriLio.SharedSSMS.ObjectExplorer.FolderType;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public abstract class ObjectExplorerShared
    {
        /// <summary>
        /// Full type name the unwrapped context must have; ConvertContextAToContextB rejects any
        /// other type.
        /// </summary>
        protected const string c_NodeContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NodeContext";
        /// <summary>
        /// Full type name a selected node must have before it is unwrapped by
        /// ConvertNotificationContextToNodeContext.
        /// </summary>
        private const string c_NotificationContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NotificationContext";

        /// <summary>
        /// Source of the selection and of the tree control; when it is null, TryGetSelectedNode
        /// reports no selection instead of failing.
        /// </summary>
        protected IObjectExplorerService m_ObjectExplorerService;
        protected ConstructorInfo m_SqlConnectionInfoConstructor;
        protected Assembly m_ConnectionInfo;

        /// <summary>
        /// Connection list recorded at the last detected change; HaveServerConnectionsChanged
        /// compares against it and replaces it.
        /// </summary>
        private List<IConnectionProperties> m_CurrentConnections = new List<IConnectionProperties>();

        /// <summary>
        /// Maps a folder node's "UniqueName" to a FolderType; both "StorageNew" and "Storage10" map
        /// to Storage, and GetFolderType returns Unknown for any name not listed.
        /// </summary>
        private static readonly Dictionary<string, FolderType> s_FolderTypes =
            new Dictionary<string, FolderType>
            {
                {"UserTables", FolderType.UserTables},
                {"SystemTables", FolderType.SystemTables},
                {"Views", FolderType.Views},
                {"SystemViews", FolderType.SystemViews},
                {"Synonyms", FolderType.SynonymsFolder},
                {"UserProgrammability", FolderType.Programmability},
                {"ServiceBroker", FolderType.ServiceBroker},
                {"StorageNew", FolderType.Storage},
                {"Storage10", FolderType.Storage},
                {"DatabaseSecurity", FolderType.Security},
                {"StoredProcedures", FolderType.StoredProcedures},
                {"SystemStoredProcedures", FolderType.SystemStoredProcedures},
                {"UsrDbFunctions", FolderType.Functions},
                {"DatabaseTriggers", FolderType.DatabaseTriggers},
                {"Assemblies", FolderType.Assemblies},
                {"Types", FolderType.TypesFolder},
                {"Rules", FolderType.Rules},
                {"Defaults", FolderType.Defaults},
                {"Roles", FolderType.UsersAndRolesFolder},
                {"Users", FolderType.UsersFolder},
                {"Schemas", FolderType.SchemasFolder},
                {"MessageTypes", FolderType.MessageTypes},
                {"Contracts", FolderType.Contracts},
                {"Queues", FolderType.Queues},
                {"Services", FolderType.ServicesFolder},
                {"Routes", FolderType.Routes},
                {"SystemDatabases8090", FolderType.SystemDatabasesFolder},
                {"ApplicationRoles", FolderType.ApplicationRolesFolder},
                {"DatabaseRoles", FolderType.DatabaseRolesFolder},
                {"Triggers", FolderType.Triggers},
                {"Databases", FolderType.DatabasesFolder},
                {"Constraints", FolderType.ConstraintsFolder},
                {"DatabaseDiagrams", FolderType.Diagrams},
                {"Columns", FolderType.ColumnsFolder},
                {"Keys", FolderType.KeysFolder},
                {"Indexes", FolderType.IndexesFolder},
                {"Statistics", FolderType.StatisticsFolder},
            };

        /// <summary>
        /// Maps the Type of a parsed URN to an ObjectType; "UserDefinedFunction" is left out
        /// because TryGetObjectTypeForUrnType has to inspect the node to tell scalar from
        /// table-valued.
        /// </summary>
        private static readonly Dictionary<string, ObjectType> s_DatabaseObjectUrnTypes = new Dictionary
            <string, ObjectType>
        {
            {"SqlAssembly", ObjectType.SqlClrAssembly},
            {"AsymmetricKey", ObjectType.AsymmetricKey},
            {"Certificate", ObjectType.Certificate},
            {"ServiceContract", ObjectType.Contract},
            {"DdlTrigger", ObjectType.DdlTrigger},
            {"Default", ObjectType.Default},
            {"FullTextCatalog", ObjectType.FullTextCatalog},
            {"FullTextStopList", ObjectType.FullTextStoplist},
            {"UserDefinedAggregate", ObjectType.SqlClrAggregateFunction},
            {"MessageType", ObjectType.MessageType},
            {"PartitionFunction", ObjectType.PartitionFunction},
            {"PartitionScheme", ObjectType.PartitionScheme},
            {"ServiceQueue", ObjectType.Queue},
            {"ApplicationRole", ObjectType.ApplicationRole},
            {"Role", ObjectType.Role},
            {"ServiceRoute", ObjectType.Route},
            {"Rule", ObjectType.Rule},
            {"Schema", ObjectType.Schema},
            {"BrokerService", ObjectType.Service},
            {"RemoteServiceBinding", ObjectType.RemoteServiceBinding},
            {"StoredProcedure", ObjectType.StoredProcedure},
            {"SymmetricKey", ObjectType.SymmetricKey},
            {"Synonym", ObjectType.Synonym},
            {"Table", ObjectType.Table},
            {"User", ObjectType.User},
            {"UserDefinedDataType", ObjectType.UserDefinedType},
            {"UserDefinedTableType", ObjectType.UserDefinedTableType},
            {"UserDefinedType", ObjectType.ClrUserDefinedType},
            {"View", ObjectType.View},
            {"XmlSchemaCollection", ObjectType.XmlSchemaCollection},
        };

        public abstract void HookUpEvents();

        public abstract void UnHookEvents();

        public event EventHandler<ObjectExplorerSelectionChangedEvent> OnSelectionChanged;

        public event EventHandler<ObjectExplorerConnectionsChangedEvent> OnConnectionsChanged;

        public abstract IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes { get; }

        public abstract IObjectExplorerNode ObjectExplorerSelection { get; }

        /// <summary>
        /// Type that ParseUrn builds from a context string through a one-string constructor; its
        /// instances must expose a "Type" property and a "GetAttribute" method, which are reached
        /// by reflection.
        /// </summary>
        protected abstract Type UrnType { get; }

        /// <summary>
        /// The setter is private so only HaveServerConnectionsChanged swaps the list; subclasses
        /// can only read it.
        /// </summary>
        protected List<IConnectionProperties> CurrentConnections
        {
            get { return m_CurrentConnections; }
            private set { m_CurrentConnections = value; }
        }

        /// <summary>
        /// The base version ignores the application object and runs the parameterless hook-up.
        /// </summary>
        public virtual void HookUpEvents(DTE2 application)
        {
            HookUpEvents();
        }

        protected void InvokeOnConnectionsChanged(ObjectExplorerConnectionsChangedEvent e)
        {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot cause a null invocation.
            EventHandler<ObjectExplorerConnectionsChangedEvent> handler = OnConnectionsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void InvokeOnSelectionChanged(ObjectExplorerSelectionChangedEvent e)
        {
            EventHandler<ObjectExplorerSelectionChangedEvent> handler = OnSelectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Subclasses may override this; the default assumes each selected node arrives as a
        /// notification context and unwraps it.
        /// </summary>
        protected virtual INodeInformation GetNodeContext(INodeInformation notificationContext)
        {
            return ConvertNotificationContextToNodeContext(notificationContext);
        }

        private INodeInformation ConvertNotificationContextToNodeContext(INodeInformation notificationContext)
        {
            return ConvertContextAToContextB(notificationContext, c_NotificationContextType, c_NodeContextType);
        }

        public Control OeTreeControl
        {
            // Reads the service's "Tree" property by reflection and returns it as a TreeView.
            get { return ReflectionUtils.GetPropertyValue<IObjectExplorerService, TreeView>(m_ObjectExplorerService, "Tree"); }
        }

        /// <summary>
        /// Unwraps one context object into another: it checks that contextA's runtime type is
        /// startingContext, reads its "source" field, and checks that the result's type is one of
        /// finishingContexts.
        /// </summary>
        protected INodeInformation ConvertContextAToContextB(INodeInformation contextA, string startingContext,
                                                             params string[] finishingContexts)
        {
            if (contextA == null)
            {
                throw new ArgumentNullException("contextA");
            }

            if (startingContext == null)
            {
                throw new ArgumentNullException("startingContext");
            }

            if (finishingContexts == null)
            {
                throw new ArgumentNullException("finishingContexts");
            }

            // Check the type of the context A
            Aver.Equals(startingContext, contextA.GetType().FullName, "Unexpected starting context type");

            // Extract the notification context's source
            INodeInformation notificationSource = ReflectionUtils.GetFieldValue<INodeInformation, INodeInformation>(contextA, "source");
            // A null source would make the type check below throw on GetType, so it is checked
            // first.
            Aver.NotNull(notificationSource, "Null ending context");

            // Check the context B type
            Aver.Contains(finishingContexts, notificationSource.GetType().FullName, "Unexpected finishing context type");

            return notificationSource;
        }

        /// <summary>
        /// Returns false with null when there is no service or nothing is selected, and true with
        /// the unwrapped node when exactly one node is selected. It throws InvalidStateException
        /// for a negative count or for more than one selected node.
        /// </summary>
        protected bool TryGetSelectedNode(out INodeInformation nodeInfo)
        {
            // Check to make sure we have a reference to an ObjectExplorerService instance
            if (m_ObjectExplorerService == null)
            {
                nodeInfo = null;
                return false;
            }

            int numberOfSelectedObjects;
            INodeInformation[] selectedObjects;

            m_ObjectExplorerService.GetSelectedNodes(out numberOfSelectedObjects, out selectedObjects);

            // These checks compare the reported count with the array's length, since the count
            // alone decides the branch taken below.
            Aver.NotNull(selectedObjects, "ObjectExplorer gave me a null selection list!");
            Aver.Equals(selectedObjects.Length, numberOfSelectedObjects, "ObjectExplorer lied to me about the number of selected nodes");

            if (numberOfSelectedObjects == 0) // The user has nothing selected
            {
                nodeInfo = null;
                return false;
            }
            else if (numberOfSelectedObjects == 1) // One node is selected
            {
                nodeInfo = GetNodeContext(selectedObjects[0]);
                return true;
            }
            else if (numberOfSelectedObjects < 0) // Something is wrong here, a negative number of nodes are selected
            {
                throw new InvalidStateException("ObjectExplorer selected a negative number of nodes");
            }
            else if (numberOfSelectedObjects > 1) // Multiple node selection detected
            {
                // This should not happen, since SSMS does not allow multiple selection to occur in the tree
                String selectedObjectsString = String.Join(",",
                                                           Array.ConvertAll(selectedObjects,
                                                                            x => x.ToString()));
                throw new InvalidStateException("Multiple node selection detected where not expected {0}",
                                                selectedObjectsString);
            }

            throw new InvalidStateException("ObjectExplorer confused me with its selection");
        }

        /// <summary>
        /// Builds the node through ParseNodeInformationInner, then sets Name only when the node has
        /// a readable "NodeName" property. Path and Type are always overwritten from the node's
        /// ancestry and URN.
        /// </summary>
        internal IObjectExplorerNode ParseNodeInformation(INodeInformation node)
        {
            IObjectExplorerNode result = ParseNodeInformationInner(node);

            string name;
            if (ReflectionUtils.TryGetPropertyValue(node, "NodeName", out name))
            {
                result.Name = name;
            }

            result.Path = ParseNodePath(node);
            result.Type = GetNodeType(node);

            return result;
        }

        /// <summary>
        /// Builds a slash-separated chain of node types from the root down, leaving out a type when
        /// it equals the one just added. Example: a Table under a "UserTables" folder under a
        /// Database under a "Databases" folder gives ".../Databases/Database/UserTables/Table".
        /// </summary>
        private string ParseNodePath(INodeInformation node)
        {
            // We want the path representation to be short so we need to reduce folders into a single representation

            var nodePath = new List<string>();
            // Seeding the list with the node's own type means the first loop pass never adds
            // anything, because the comparison with Last() already matches.
            nodePath.Add(GetNodeType(node));
            while (node != null)
            {
                string nodeType = GetNodeType(node);
                if (nodeType != nodePath.Last())
                {
                    nodePath.Add(nodeType);
                }
                node = node.Parent;
            }

            // Types were collected from the leaf upward, so the list is reversed to read root
            // first.
            nodePath.Reverse();
            return String.Join("/", nodePath.ToArray());
        }

        private string GetNodeType(INodeInformation node)
        {
            // A folder has no URN of its own because it shares its parent's Context, so it is
            // named by its UniqueName; any other node is named by the Type of its parsed URN.
            return NodeIsFolder(node) ? GetUniqueNameForNode(node) : GetUrnType(node.Context);
        }

        /// <summary>
        /// Walks from the node up to the root and collects details at each level. It then returns
        /// an empty node if the connection cannot be converted, and a plain node with the
        /// connection when there is no Database ancestor. Otherwise it returns a folder, database,
        /// column, parameter or object node according to what the starting node is.
        /// </summary>
        internal IObjectExplorerNode ParseNodeInformationInner(INodeInformation node)
        {
            INodeInformation databaseNode = null;
            IDatabaseObject databaseObject = null;
            string columnName = null;
            string parameterName = null;
            FolderType rootFolderType = FolderType.Unknown;
            bool isSystemFolder = false;

            INodeInformation workingNode = node;

            while (workingNode != null)
            {
                if (NodeIsFolder(workingNode))
                {
                    FolderType folder = GetFolderType(GetUniqueNameForNode(workingNode));

                    // The walk starts at the node, so this keeps the folder type of the nearest
                    // folder at or above it; folders further up never replace it.
                    if (rootFolderType == FolderType.Unknown)
                    {
                        rootFolderType = folder;
                    }

                    // Once any folder on the path is a system folder the flag stays true, so a
                    // table under "SystemTables" is marked as system.
                    if (!isSystemFolder)
                    {
                        isSystemFolder = IsSystemFolder(folder);
                    }
                }
                else
                {
                    // Later matches overwrite earlier ones, so the Database and object variables
                    // end with the ancestor nearest the root. For a Column, the column comes from
                    // the node itself and databaseObject from its owning Table further up.
                    string urnType = GetUrnType(workingNode.Context);
                    if (urnType == "Database")
                    {
                        databaseNode = workingNode;
                    }
                    else if (urnType == "Column")
                    {
                        columnName = GetName(workingNode);
                    }
                    else if (urnType == "Param")
                    {
                        parameterName = GetName(workingNode);
                    }
                    else if (UrnTypeIsDatabaseObject(urnType))
                    {
                        databaseObject = GetDatabaseObject(workingNode);
                    }
                }

                workingNode = workingNode.Parent;
            }

            // The connection is taken from the starting node, not from the server node reached by
            // the walk.
            object sqlConnectionInfo = ReflectionUtils.GetPropertyValue<object, object>(node, "Connection");

            IConnectionProperties connectionProperties;
            bool resultIsProbablyValid = ConnectionManager.TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(sqlConnectionInfo, out connectionProperties);

            // If we don't have a SqlConnectionInfo object or couldn't convert into IConnectionProperties object, we 
            // can't get the connection string, and using an invalid IConnectionProperties object is madness
            if (!resultIsProbablyValid)
            {
                // An ObjectExplorerNode with no connection is returned so callers always get a
                // node object, never null.
                return new ObjectExplorerNode();
            }

            // Now we need to make sure that the database name is correctly set
            if (databaseNode == null)
            {
                // No Database on the path, so the node is above database level, for example the
                // server or the "Databases" folder itself.
                return new ObjectExplorerNode(connectionProperties, rootFolderType, isSystemFolder);
            }

            // Make sure the root node's database name is set to the right value
            connectionProperties = new ConnectionProperties(connectionProperties) { DatabaseName = databaseNode.Name };

            // We have a valid database node at this point, so we can proceed
            string urnType2 = GetUrnType(node.Context);
            // This check must come before the URN switch: a folder shares its parent's Context, so
            // a folder directly under a database would otherwise parse as "Database".
            if (NodeIsFolder(node))
            {
                return new ObjectExplorerFolderNode(connectionProperties, rootFolderType, isSystemFolder, GetFolderType(GetUniqueNameForNode(node)), databaseNode.Name);
            }

            switch (urnType2)
            {
                case "Database":
                    return new ObjectExplorerDatabaseNode(connectionProperties, rootFolderType, isSystemFolder, databaseNode.Name);
                case "Column":
                    return new ObjectExplorerColumnNode(connectionProperties, rootFolderType, isSystemFolder, databaseObject, columnName, databaseNode.Name);
                case "Param":
                    return new ObjectExplorerParameterNode(connectionProperties, rootFolderType, isSystemFolder, databaseObject, parameterName, databaseNode.Name);
            }

            if (!UrnTypeIsDatabaseObject(urnType2))
            {
                return new ObjectExplorerNode(connectionProperties, rootFolderType, isSystemFolder);
            }

            // Only URN types listed in s_DatabaseObjectUrnTypes, plus "UserDefinedFunction", reach
            // this point; their object was filled in during the walk.
            return new ObjectExplorerObjectNode(connectionProperties, rootFolderType, isSystemFolder, databaseObject, databaseNode.Name);
        }

        /// <summary>
        /// A node counts as a folder when its Context string equals its parent's; root nodes have
        /// no parent and are never folders.
        /// </summary>
        private static bool NodeIsFolder(INodeInformation node)
        {
            return node.Parent != null && node.Context == node.Parent.Context;
        }

        private static bool IsPartOfSystemDatabase(INodeInformation node)
        {
            INodeInformation currentNode = node;
            while (currentNode != null)
            {
                object uniqueName = currentNode["UniqueName"];
                currentNode = currentNode.Parent;
                switch ((string) uniqueName)
                {
                    case "SystemDatabases8090":
                        return true;
                    case "Databases":
                        return false;
                }
            }

            throw new InvalidStateException("Expected to find one of the database folders.");
        }

        /// <summary>
        /// Null, empty and unlisted names all give Unknown; subclasses can override this to
        /// recognise more folder names.
        /// </summary>
        protected virtual FolderType GetFolderType(string folderUniqueName)
        {
            if (String.IsNullOrEmpty(folderUniqueName))
            {
                return FolderType.Unknown;
            }

            if (s_FolderTypes.ContainsKey(folderUniqueName))
            {
                return s_FolderTypes[folderUniqueName];
            }

            return FolderType.Unknown;
        }

        /// <summary>
        /// Only these four folder types mark a path as system.
        /// </summary>
        private bool IsSystemFolder(FolderType folderType)
        {
            switch (folderType)
            {
                case FolderType.SystemDatabasesFolder:
                case FolderType.SystemStoredProcedures:
                case FolderType.SystemTables:
                case FolderType.SystemViews:
                    return true;
                default:
                    return false;
            }
        }

        private string GetUniqueNameForNode(INodeInformation node)
        {
            object uniqueName = node["UniqueName"];
            // A missing UniqueName becomes an empty string, which GetFolderType maps to Unknown.
            return (string) uniqueName ?? "";
        }

        /// <summary>
        /// Parses the Context string with the version-specific URN type and returns its "Type"
        /// value.
        /// </summary>
        private string GetUrnType(string urn)
        {
            object result = ParseUrn(urn);
            return ReflectionUtils.GetPropertyValue<object, string>(result, "Type");
        }

        /// <summary>
        /// Reads the object's Name and Schema attributes from its URN. objectType takes whatever
        /// value TryGetObjectTypeForUrnType assigned, even when it returns false.
        /// </summary>
        private IDatabaseObject GetDatabaseObject(INodeInformation node)
        {
            object databaseTable = ParseUrn(node.Context);
            string urnType = ReflectionUtils.GetPropertyValue<object, string>(databaseTable, "Type");

            ObjectType objectType;
            TryGetObjectTypeForUrnType(node, urnType, out objectType);

            string databaseObjectName = ReflectionUtils.CallMethod<object, string, string>(databaseTable, "GetAttribute", "Name");
            string databaseObjectSchema = ReflectionUtils.CallMethod<object, string, string>(databaseTable, "GetAttribute", "Schema");

            return new DatabaseObject { Name = databaseObjectName, Schema = databaseObjectSchema, Type = objectType };
        }

        protected string GetName(INodeInformation node)
        {
            object urn = ParseUrn(node.Context);
            return ReflectionUtils.CallMethod<object, string, string>(urn, "GetAttribute", "Name");
        }

        /// <summary>
        /// Each call builds a new UrnType instance from the string through reflection.
        /// </summary>
        private object ParseUrn(string urn)
        {
            return ReflectionUtils.Create<string, object>(UrnType, urn);
        }

        /// <summary>
        /// User-defined functions are classified from node properties: a system function gives
        /// Unknown and false, FunctionType 1 gives ScalarFunction, 2 or 3 give TableValuedFunction,
        /// and any other value throws. Every other URN type is looked up in
        /// s_DatabaseObjectUrnTypes.
        /// </summary>
        protected virtual bool TryGetObjectTypeForUrnType(INodeInformation info, string urnType,
                                                          out ObjectType objectType)
        {
            switch (urnType)
            {
                case "UserDefinedFunction":
                    {
                        ReflectionUtils.CallMethod<INodeInformation, Type>(info, "GetService", typeof(Type));

                        if (Equals(info["IsSystemObject"], true))
                        {
                            objectType = ObjectType.Unknown;
                            return false;
                        }

                        // The unboxing cast requires "FunctionType" to hold a boxed int.
                        var functionType = (int)info["FunctionType"];

                        switch (functionType)
                        {
                            case 1:
                                objectType = ObjectType.ScalarFunction;
                                return true;
                            case 2:
                            case 3:
                                objectType = ObjectType.TableValuedFunction;
                                return true;
                            default:
                                throw new ArgumentOutOfRangeException("info", functionType,
                                                                      "Didn't understand function type");
                        }
                    }
            }

            return s_DatabaseObjectUrnTypes.TryGetValue(urnType, out objectType);
        }

        /// <summary>
        /// Must agree with TryGetObjectTypeForUrnType, which accepts the same set: the dictionary
        /// keys plus "UserDefinedFunction".
        /// </summary>
        private static bool UrnTypeIsDatabaseObject(string urnType)
        {
            return urnType == "UserDefinedFunction" || s_DatabaseObjectUrnTypes.ContainsKey(urnType);
        }

        [DoNotCaptureVariables]
        protected IObjectExplorerNodeWithAssociatedConnection ConvertServerNode(INodeInformation svrNode)
        {
            object sqlConnectionInfo = ReflectionUtils.GetPropertyValue<object, object>(svrNode, "Connection");

            IConnectionProperties connectionProperties;
            bool connectionPropertiesExists = ConnectionManager.TryConvertConnectionPropertiesFromSqlConnectionInfoWithConnection(sqlConnectionInfo, out connectionProperties);
            if (connectionPropertiesExists)
            {
                return new ObjectExplorerNode(connectionProperties);
            }
            return null;
        }

        /// <summary>
        /// Returns true and stores the new list when the server connections differ from the
        /// recorded ones; the stored list is only replaced on a change. The comparison is
        /// order-sensitive: recorded [A, B] and latest [B, A] have equal counts, but SequenceEqual
        /// fails, so this reports a change.
        /// </summary>
        protected bool HaveServerConnectionsChanged()
        {
            // Convert the latest set of server nodes into a list of connection properties	
            List<IConnectionProperties> latestConnections = ServerNodes.Select(x => x.ConnectionProperties).ToList();

            // Compare the latest set of connections with the list of connections we know about
            bool haveConnectionsChanged = latestConnections.Count != CurrentConnections.Count || // first: compare the count of connections
                                          !latestConnections.SequenceEqual(CurrentConnections); // then: compare each individual connection

            // If we have any connections that have changed we need to let the OE manager live object about it so that it can take appropriate action
            if (haveConnectionsChanged)
            {
                CurrentConnections = latestConnections;
                return true;
            }

            return false;
        }
    }
}
