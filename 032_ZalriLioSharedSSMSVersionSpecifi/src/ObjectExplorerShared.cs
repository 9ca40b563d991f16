/*
 * Maps SQL Server Management Studio's Object Explorer onto the add-in's own node model. Subclasses
 * hook up events and supply the server node list and the Urn type. This base turns raw
 * INodeInformation objects into IObjectExplorerNode values. TryGetSelectedNode reads the live
 * selection and unwraps it from its notification context to its node context.
 * ObjectExplorerSelection walks from m_SelectedNode up to the root, sorting each ancestor into
 * folders (by unique name) and objects (by the Type of their Urn), and passes what it gathers to
 * ObjectExplorerNodeFactory. HaveServerConnectionsChanged compares the current server connections
 * with the last stored list and raises nothing itself; subclasses fire the two events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeImplementation;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SharedSSMS.VersionSpecific;
using SmartAssembly.Attributes;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
	public abstract class ObjectExplorerShared
	{
		/// <summary>
		/// Full runtime type name; ConvertContextAToContextB compares it with the type name of the
		/// unwrapped context, so it must match exactly, including namespace.
		/// </summary>
		protected const string c_NodeContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NodeContext";
		/// <summary>
		/// The connection list from the last call to HaveServerConnectionsChanged; it starts empty,
		/// so the first call reports a change whenever any server is connected.
		/// </summary>
		private List<IConnectionProperties> m_CurrentConnections = new List<IConnectionProperties>();

		private const string c_NotificationContextType = "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.NotificationContext";
		protected IObjectExplorerService m_ObjectExplorerService;
		protected INodeInformation m_SelectedNode;
		public event EventHandler<ObjectExplorerSelectionChangedEvent> OnSelectionChanged;
		public event EventHandler<ObjectExplorerConnectionsChangedEvent> OnConnectionsChanged;

		protected List<IConnectionProperties> CurrentConnections
		{
			get { return m_CurrentConnections; }
			// Only HaveServerConnectionsChanged replaces the list, so the stored snapshot is
			// always the one from its last call that saw a difference.
			private set { m_CurrentConnections = value; }
		}

		public virtual void HookUpEvents(DTE2 application)
		{
			// The base ignores the application object and calls the parameterless overload;
			// subclasses that need the DTE2 instance override this.
			HookUpEvents();
		}

		public abstract void HookUpEvents();
		public abstract void UnHookEvents();

		protected void InvokeOnConnectionsChanged(ObjectExplorerConnectionsChangedEvent e)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a NullReferenceException.
			var handler = OnConnectionsChanged;
			if (handler != null) handler(this, e);
		}

		protected void InvokeOnSelectionChanged(ObjectExplorerSelectionChangedEvent e)
		{
			var handler = OnSelectionChanged;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Virtual so a subclass can unwrap differently; the base accepts only a notification
		/// context and throws for anything else.
		/// </summary>
		protected virtual INodeInformation GetNodeContext(INodeInformation notificationContext)
		{
			return ConvertNotificationContextToNodeContext(notificationContext);
		}

		private INodeInformation ConvertNotificationContextToNodeContext(INodeInformation notificationContext)
		{
			return ConvertContextAToContextB(notificationContext, c_NotificationContextType, c_NodeContextType);
		}

		public abstract IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes { get; }

		protected abstract Type UrnType { get; }

		public Control OeTreeControl
		{
			// Reads the service's Tree property as a TreeView through a reflection helper and
			// returns it as a plain Control.
			get { return m_ObjectExplorerService.GetPropertyValue<IObjectExplorerService, TreeView>("Tree"); }
		}

		/// <summary>
		/// Unwraps one context object from another: contextA's runtime type must be
		/// startingContext, its source field must be non-null, and that inner object's runtime type
		/// must be one of finishingContexts. For example, a NotificationContext whose source is a
		/// NodeContext comes back as that NodeContext; any other pairing throws
		/// InvalidOperationException.
		/// </summary>
		protected INodeInformation ConvertContextAToContextB(INodeInformation contextA, string startingContext, params string[] finishingContexts)
		{
			if (contextA == null) throw new ArgumentNullException("contextA");
			if (startingContext == null) throw new ArgumentNullException("startingContext");
			if (finishingContexts == null) throw new ArgumentNullException("finishingContexts");
			if (startingContext != contextA.GetType().FullName)
				throw new InvalidOperationException("Unexpected starting context type");
			var ctxtB = contextA.GetFieldValue<INodeInformation, INodeInformation>("source");
			if (ctxtB == null) throw new InvalidOperationException("Unexpceted null ending context");
			if (!finishingContexts.Contains(ctxtB.GetType().FullName))
				throw new InvalidOperationException("Unexpected finishing context type");
			return ctxtB;
		}

		/// <summary>
		/// Returns false without touching the service when it hasn't been set. For a single
		/// selected node it returns true with that node unwrapped by GetNodeContext. It returns
		/// false for no selection and throws on a null array, on a length that disagrees with the
		/// reported count, on a negative count, or on more than one node.
		/// </summary>
		protected bool TryGetSelectedNode(out INodeInformation nodeInfo)
		{
			if (m_ObjectExplorerService == null)
			{
				nodeInfo = null;
				return false;
			}
			int noOfSelectedNodes;
			INodeInformation[] selectedNodes;
			m_ObjectExplorerService.GetSelectedNodes(out noOfSelectedNodes, out selectedNodes);
			if (selectedNodes == null)
				throw new InvalidOperationException("ObjectExplorer gave me a null selection list!");
			if (selectedNodes.Length != noOfSelectedNodes)
				throw new InvalidOperationException("ObjectExplorer lied to me about the number of selected nodes");
			if (noOfSelectedNodes == 0)
			{
				nodeInfo = null;
				return false;
			}
			if (noOfSelectedNodes == 1)
			{
				nodeInfo = GetNodeContext(selectedNodes[0]);
				return true;
			}
			if (noOfSelectedNodes < 0)
				throw new InvalidOperationException("ObjectExplorer selected a negative number of nodes");
			if (noOfSelectedNodes > 1)
			{
				// Lists every selected node in the exception message so the unexpected
				// multi-selection can be seen.
				var nodeList = String.Join(",", Array.ConvertAll(selectedNodes, x => x.ToString()));
				throw new InvalidOperationException(string.Format("Multiple node selection detected where not expected {0}", nodeList));
			}
			throw new InvalidOperationException("ObjectExplorer confused me with its selection");
		}

		public IObjectExplorerNode ObjectExplorerSelection
		{
			get
			{
				// With nothing selected, a generic node built with no server or connection is
				// returned instead of null.
				if (m_SelectedNode == null)
					return ObjectExplorerNodeFactory.CreateGenericNode();
				return ParseNodeInformation(m_SelectedNode);
			}
		}

		/// <summary>
		/// Builds the node from its ancestry, then fills in display data. Name is set only when the
		/// node exposes a NodeName property, so otherwise the factory's value stays.
		/// </summary>
		internal IObjectExplorerNode ParseNodeInformation(INodeInformation node)
		{
			var result = ParseNodeInformationInner(node);
			string name;
			if (node.TryGetPropertyValue("NodeName", out name))
			{
				result.Name = name;
			}
			result.Path = ParseNodePath(node);
			result.Type = GetNodeType(node);
			return result;
		}

		/// <summary>
		/// Builds a slash-separated path of node types from root to node, collapsing runs of equal
		/// types. The first Add seeds the list, so the loop's first pass, which sees the same node,
		/// adds nothing. Example: Column, then folder Columns, then Table, then folder UserTables,
		/// then Database gives ".../Database/UserTables/Table/Columns/Column".
		/// </summary>
		private string ParseNodePath(INodeInformation node)
		{
			var path = new List<string>();
			path.Add(GetNodeType(node));
			while (node != null)
			{
				var nodeType = GetNodeType(node);
				if (nodeType != path.Last()) path.Add(nodeType);
				node = node.Parent;
			}
			path.Reverse();
			return string.Join("/", path.ToArray());
		}

		/// <summary>
		/// Folders share their parent's Urn, so they are named by their UniqueName; every other
		/// node is named by the Type part of its Urn.
		/// </summary>
		private string GetNodeType(INodeInformation node)
		{
			if (NodeIsFolder(node)) return GetUniqueNameForNode(node);
			return GetUrnType(node.Context);
		}

		/// <summary>
		/// Walks from the node up to the root in one pass. selectedFolderType keeps the first
		/// folder type seen while it is still zero. foundSystemFolder latches true once any
		/// ancestor folder is a system folder. For server, database, column, parameter and database
		/// object, a later ancestor overwrites an earlier one, so the match nearest the root wins.
		/// For a column, selectedObject becomes its table.
		/// </summary>
		internal IObjectExplorerNode ParseNodeInformationInner(INodeInformation node)
		{
			INodeInformation dbNode = null;
			IDatabaseObject selectedObject = null;
			string columnName = null;
			string paramName = null;

			FolderType selectedFolderType = 0;
			bool foundSystemFolder = false;
			string serverName = null;
			for (var currentNode = node; currentNode != null; currentNode = currentNode.Parent)
			{
				if (NodeIsFolder(currentNode))
				{
					var currentNodeFolderType = GetFolderType(GetUniqueNameForNode(currentNode));
					if (selectedFolderType == 0) selectedFolderType = currentNodeFolderType;
					if (!foundSystemFolder) foundSystemFolder = IsSystemFolder(currentNodeFolderType);
				}
				else
				{
					var urnType = GetUrnType(currentNode.Context);
					if (urnType == "Server")
						serverName = currentNode.Name;
					else if (urnType == "Database")
						dbNode = currentNode;
					else if (urnType == "Column")
						columnName = GetName(currentNode);
					else if (urnType == "Param")
						paramName = GetName(currentNode);
					else if (UrnTypeIsDatabaseObject(urnType))
						selectedObject = GetDatabaseObject(currentNode);
				}
			}

			IConnectionProperties connectionProperties;
			// A node whose Connection is not a SqlConnectionInfo, or cannot be converted, yields
			// an unconnected node, whatever was found in the walk.
			if (!ConnectionManager2016Plus.TryConvertConnectionPropertiesFromSqlConnectionInfo(
				node.GetPropertyValue<object, object>("Connection") as SqlConnectionInfo, out connectionProperties))
			{
				return ObjectExplorerNodeFactory.CreateUnconnectedNode();
			}
			// With no database ancestor, the selection is at server level and keeps the server's
			// connection. Otherwise a copy of the connection properties is scoped to the database
			// found, and the server-level properties are left unchanged.
			if (dbNode == null)
				return ObjectExplorerNodeFactory.CreateServerNode(
					serverName,
					connectionProperties,
					selectedFolderType,
					foundSystemFolder);
			else
				connectionProperties = new ConnectionProperties(connectionProperties)
				{
					DatabaseName = dbNode.Name
				};
			var urnTypeOfSelectedNode = GetUrnType(node.Context);
			// Folders are tested before the switch because a folder's Context is its parent's, so
			// its Urn type would wrongly name the parent object.
			if (NodeIsFolder(node))
				return ObjectExplorerNodeFactory.CreateFolderNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder,
					GetFolderType(GetUniqueNameForNode(node)),  dbNode.Name);
			switch(urnTypeOfSelectedNode)
			{
					case "Database":
					return ObjectExplorerNodeFactory.CreateDatabaseNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder,
						dbNode.Name);
					case "Column":
					return ObjectExplorerNodeFactory.CreateColumnNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder,
						selectedObject, columnName, dbNode.Name);
					case "Param":
					return ObjectExplorerNodeFactory.CreateParameterNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder,
						selectedObject, paramName, dbNode.Name);
			}
			if (UrnTypeIsDatabaseObject(urnTypeOfSelectedNode))
			{
				var objectNode = ObjectExplorerNodeFactory.CreateObjectNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder,
					selectedObject, dbNode.Name);
				return objectNode;
			}
			// Anything else inside a database that is not a folder, database, column, parameter or
			// known object type falls back to a generic node.
			return ObjectExplorerNodeFactory.CreateGenericNode(serverName, connectionProperties, selectedFolderType, foundSystemFolder);
		}

		/// <summary>
		/// A child that shares its parent's Context string counts as a folder. A root node has no
		/// parent, so it is never a folder.
		/// </summary>
		private static bool NodeIsFolder(INodeInformation node)
		{
			return node.Parent != null && node.Context == node.Parent.Context;
		}
		
		/// <summary>
		/// Walks toward the root reading each node's UniqueName before moving on. It returns true
		/// at the SystemDatabases8090 folder and false at Databases, and throws if neither is met
		/// before the root.
		/// </summary>
		private static bool IsPartOfSystemDatabase(INodeInformation node)
		{
			var current = node;
			
			while(current != null)
			{
				var uniqueName = (string)current["UniqueName"];
				current = current.Parent;
				
				switch (uniqueName)
				{
					case "SystemDatabases8090":
						return true;
					case "Databases":
						return false;
				}
			}
			
			throw new InvalidOperationException("Expected to find one of the database folders.");
		}

		/// <summary>
		/// Exact, case-sensitive map from a folder's UniqueName to its FolderType. Several names
		/// share a type, such as SystemDatabases and SystemDatabases8090, or StorageNew and
		/// Storage10.
		/// </summary>
		private static readonly Dictionary<string, FolderType> s_FolderTypes =
			new Dictionary<string, FolderType>
				{
					{"Databases", FolderType.Databases},
					{"SystemDatabases", FolderType.SystemDatabases},
					{"SystemDatabases8090", FolderType.SystemDatabases},
					{"DatabaseDiagrams", FolderType.Diagrams},
					{"UserTables", FolderType.UserTables},
					{"GraphTables", FolderType.GraphTables},
					{"SystemTables", FolderType.SystemTables},
					{"Columns", FolderType.Columns},
					{"Keys", FolderType.Keys},
					{"Constraints", FolderType.Constraints},
					{"Triggers", FolderType.TableTriggers},
					{"Indexes", FolderType.Indexes},
					{"Statistics", FolderType.Statistics},
					{"Views", FolderType.Views},
					{"SystemViews", FolderType.SystemViews},
					{"Synonyms", FolderType.Synonyms},
					{"UserProgrammability", FolderType.Programmability},
					{"StoredProcedures", FolderType.StoredProcedures},
					{"SystemStoredProcedures", FolderType.SystemStoredProcedures},
					{"UsrDbFunctions", FolderType.Functions},
					{"Table-valuedFunctions", FolderType.TableValuedFunctions},
					{"Scalar-valuedFunctions", FolderType.ScalarValuedFunctions},
					{"AggregateFunctions", FolderType.AggregateFunctions},
					{"DatabaseTriggers", FolderType.DatabaseTriggers},
					{"Assemblies", FolderType.Assemblies},
					{"Types", FolderType.Types},
					{"UserDefinedDataTypes", FolderType.UserDefinedDataTypes},
					{"UserDefinedTableTypes", FolderType.UserDefinedTableTypes},
					{"UserDefinedTypes", FolderType.UserDefinedTypes},
					{"XMLSchemaCollections", FolderType.XmlSchemaCollections},
					{"Rules", FolderType.Rules},
					{"Defaults", FolderType.Defaults},
					{"PlanGuides", FolderType.PlanGuides},
					{"Sequences", FolderType.Sequences},
					{"ServiceBroker", FolderType.ServiceBroker},
					{"MessageTypes", FolderType.MessageTypes},
					{"Contracts", FolderType.Contracts},
					{"Queues", FolderType.Queues},
					{"Services", FolderType.Services},
					{"Routes", FolderType.Routes},
					{"RemoteServiceBindings", FolderType.RemoteServiceBindings},
					{"BrokerPriorities", FolderType.BrokerPriorities},
					{"StorageNew", FolderType.Storage},
					{"Storage10", FolderType.Storage},
					{"FullTextCatalogs", FolderType.FullTextCatalogs},
					{"PartitionSchemes", FolderType.PartitionSchemes},
					{"PartitionFunctions", FolderType.PartitionFunctions},
					{"FullTextStopLists", FolderType.FullTextStopLists},
					{"SearchPropertyLists", FolderType.SearchPropertyLists},
					{"DatabaseSecurity", FolderType.DatabaseSecurity},
					{"Users", FolderType.DatabaseUsers},
					{"Roles", FolderType.DatabaseRoles},
					{"DatabaseRoles", FolderType.ServerDatabaseRoles},
					{"ApplicationRoles", FolderType.DatabaseApplicationRoles},
					{"Schemas", FolderType.DatabaseSchemas},
					{"AsymmetricKeys", FolderType.AsymmetricKeys},
					{"Certificates", FolderType.Certificates},
					{"SymmetricKeys", FolderType.SymmetricKeys},
					{"AlwaysEncryptedKeys", FolderType.AlwaysEncryptedKeys},
					{"ColumnMasterKeys", FolderType.ColumnMasterKeys},
					{"ColumnEncryptionKeys", FolderType.ColumnEncryptionKeys},
					{"DatabaseAuditSpecifications", FolderType.DatabaseAuditSpecifications},
					{"SecurityPolicies", FolderType.SecurityPolicies}
					
				};

		/// <summary>
		/// Only these four folder types mark a subtree as system content; ParseNodeInformationInner
		/// sets foundSystemFolder from them.
		/// </summary>
		private bool IsSystemFolder(FolderType folderType)
		{
			return folderType == FolderType.SystemDatabases ||
					   folderType == FolderType.SystemTables ||
					   folderType == FolderType.SystemViews ||
					   folderType == FolderType.SystemStoredProcedures;
		}

		private static string GetUniqueNameForNode(INodeInformation node)
		{
			// A missing UniqueName becomes an empty string, which GetFolderType maps to Unknown.
			return (string)(node["UniqueName"]) ?? "";
		}

		/// <summary>
		/// Null, empty and unlisted names all give FolderType.Unknown rather than throwing.
		/// </summary>
		protected virtual FolderType GetFolderType(string folderUniqueName)
		{
			if (string.IsNullOrEmpty(folderUniqueName)) return FolderType.Unknown;
			if (s_FolderTypes.ContainsKey(folderUniqueName))
			{
				return (FolderType) s_FolderTypes[folderUniqueName];
			}
			return FolderType.Unknown;
		}

		/// <summary>
		/// Builds an Urn from the context string and reads its Type property, such as "Server",
		/// "Database" or "Table".
		/// </summary>
		private string GetUrnType(string urn)
		{
			return ParseUrn(urn).GetPropertyValue<object, string>("Type");
		}

		/// <summary>
		/// Urn types that map straight to an object type. UserDefinedFunction is left out because
		/// its type depends on the node's FunctionType.
		/// </summary>
		private static readonly Dictionary<string, SsmsObjectType> s_DatabaseObjectUrnTypes =
			new Dictionary<string, SsmsObjectType>
				{
					{"SqlAssembly", SsmsObjectType.SqlAssembly},
					{"AsymmetricKey", SsmsObjectType.AsymmetricKey},
					{"Certificate", SsmsObjectType.Certificate},
					{"ServiceContract", SsmsObjectType.ServiceContract},
					{"DdlTrigger", SsmsObjectType.DdlTrigger},
					{"Default", SsmsObjectType.Default},
					{"FullTextCatalog", SsmsObjectType.FullTextCatalog},
					{"FullTextStopList", SsmsObjectType.FullTextStopList},
					{"UserDefinedAggregate", SsmsObjectType.UserDefinedAggregate},
					{"MessageType", SsmsObjectType.MessageType},
					{"PartitionFunction", SsmsObjectType.PartitionFunction},
					{"PartitionScheme", SsmsObjectType.PartitionScheme},
					{"ServiceQueue", SsmsObjectType.ServiceQueue},
					{"ApplicationRole", SsmsObjectType.ApplicationRole},
					{"Role", SsmsObjectType.Role},
					{"ServiceRoute", SsmsObjectType.ServiceRoute},
					{"Rule", SsmsObjectType.Rule},
					{"Schema", SsmsObjectType.Schema},
					{"BrokerService", SsmsObjectType.BrokerService},
					{"RemoteServiceBinding", SsmsObjectType.RemoteServiceBinding},
					{"StoredProcedure", SsmsObjectType.StoredProcedure},
					{"SymmetricKey", SsmsObjectType.SymmetricKey},
					{"Synonym", SsmsObjectType.Synonym},
					{"Table", SsmsObjectType.Table},
					{"User", SsmsObjectType.User},
					{"UserDefinedDataType", SsmsObjectType.UserDefinedDataType},
					{"UserDefinedTableType", SsmsObjectType.UserDefinedTableType},
					{"UserDefinedType", SsmsObjectType.UserDefinedType},
					{"View", SsmsObjectType.View},
					{"XmlSchemaCollection", SsmsObjectType.XmlSchemaCollection}
				};

		/// <summary>
		/// Reads type, name and schema from the node's Urn. The try method's result is not checked,
		/// so an unmatched or system function leaves Type at the enum's default value.
		/// </summary>
		private IDatabaseObject GetDatabaseObject(INodeInformation node)
		{
			var urn = ParseUrn(node.Context);
			var typeString = urn.GetPropertyValue<object, string>("Type");
			SsmsObjectType type;
			TryGetObjectTypeForUrnType(node, typeString, out type);
			var name = urn.CallMethod<object, string, string>("GetAttribute", "Name");
			var schema = urn.CallMethod<object, string, string>("GetAttribute", "Schema");
			return new DatabaseObject { Name = name, Schema = schema, Type = type };
		}

		protected string GetName(INodeInformation node)
		{
			return ParseUrn(node.Context).CallMethod<object, string, string>("GetAttribute", "Name");
		}

		private object ParseUrn(string urn)
		{
			// UrnType is the version-specific Urn class a subclass supplies; an instance is built
			// from the context string.
			return UrnType.Create<string, object>(urn);
		}

		/// <summary>
		/// Functions are sorted by properties on the node, not by the Urn. System functions return
		/// false; the rest are mapped as in the comment below. Any other urn type is looked up in
		/// s_DatabaseObjectUrnTypes.
		/// </summary>
		protected virtual bool TryGetObjectTypeForUrnType(INodeInformation info, string urnType, out SsmsObjectType SsmsObjectType)
		{
			if (urnType == "UserDefinedFunction")
			{
				info.CallMethod<INodeInformation, Type>("GetService", typeof(Type));
				if(Equals(info["IsSystemObject"],true))
				{
					SsmsObjectType = default(SsmsObjectType);
					return false; //don't report system functions
				}
				// FunctionType 1 is reported as scalar-valued and 2 or 3 as table-valued; any
				// other value throws, and a missing value fails the cast.
				var functionType = (int)info["FunctionType"];
				switch (functionType)
				{
					case 1:
						SsmsObjectType = SsmsObjectType.ScalarValuedFunction;
						return true;
					case 2:
					case 3:
						SsmsObjectType = SsmsObjectType.TableValuedFunction;
						return true;
					default:
						throw new ArgumentOutOfRangeException("info", functionType, "Didn't understand function type");
				}
			}
			return s_DatabaseObjectUrnTypes.TryGetValue(urnType, out SsmsObjectType);
		}

		/// <summary>
		/// Must agree with TryGetObjectTypeForUrnType: UserDefinedFunction counts as an object even
		/// though it is not in the lookup table.
		/// </summary>
		private static bool UrnTypeIsDatabaseObject(string urnType)
		{
			return urnType == "UserDefinedFunction" ||
					   s_DatabaseObjectUrnTypes.ContainsKey(urnType);
		}

		[DoNotCaptureVariablesAttribute]
		protected IObjectExplorerNodeWithAssociatedConnection ConvertServerNode(INodeInformation svrNode)
		{
			var svrConnectionInfo = svrNode.GetPropertyValue<object, object>("Connection") as SqlConnectionInfo;

			IConnectionProperties theConnection;
			if (ConnectionManager2016Plus.TryConvertConnectionPropertiesFromSqlConnectionInfo(svrConnectionInfo, out theConnection))
			{
				return ObjectExplorerNodeFactory.CreateServerNode(theConnection);
			}

			return null;
		}

		[DoNotCaptureVariablesAttribute]
		protected IObjectExplorerDatabaseNode ConvertDBNode(INodeInformation dbNode)
		{
			var svrConnectionInfo = dbNode.GetPropertyValue<object, object>("Connection") as SqlConnectionInfo;

			IConnectionProperties theConnection;
			if (ConnectionManager2016Plus.TryConvertConnectionPropertiesFromSqlConnectionInfo(svrConnectionInfo, out theConnection))
			{
				theConnection = new ConnectionProperties(theConnection)
				{
					DatabaseName = dbNode.Name
				};
				return ObjectExplorerNodeFactory.CreateDatabaseNode(theConnection, dbNode.Name);
			}

			return null;
		}

		/// <summary>
		/// Compares the connections of the current ServerNodes with the stored snapshot. The Count
		/// test short-circuits the element-by-element SequenceEqual. Order counts: [A, B] followed
		/// by [B, A] is reported as a change, and the new list is stored.
		/// </summary>
		protected bool HaveServerConnectionsChanged()
		{
			var newConnectionList = ServerNodes.Select(x => x.ConnectionProperties).ToList();

			// 1. Have we changed count?
			// 2. Has anything in the actual connection strings changed?
			if(newConnectionList.Count != CurrentConnections.Count || !newConnectionList.SequenceEqual(CurrentConnections))
			{
				CurrentConnections = newConnectionList;
				return true;
			}

			return false;
		}
	}
}
