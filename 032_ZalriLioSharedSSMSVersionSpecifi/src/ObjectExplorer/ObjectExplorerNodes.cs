using System;
using System.Collections.Generic;
using ZalriLio.SharedSSMS.Interface;

namespace ZalriLio.SharedSSMS.ObjectExplorer
{
    /// <summary>
    /// An Object Explorer node as the add-ins see it: its name, its root-first path of node types
    /// (for example "Server/Databases/Database/UserTables/Table") and its own type.
    /// </summary>
    public interface IObjectExplorerNode
    {
        string Name { get; set; }
        string Path { get; set; }
        string Type { get; set; }
    }

    /// <summary>A node under a connected server; the connection names the database when the node is under one.</summary>
    public interface IObjectExplorerNodeWithAssociatedConnection : IObjectExplorerNode
    {
        IConnectionProperties ConnectionProperties { get; }
    }

    public interface IObjectExplorerDatabaseNode : IObjectExplorerNodeWithAssociatedConnection
    {
    }

    public interface IDatabaseObject
    {
        string Name { get; }
        string Schema { get; }
        SsmsObjectType Type { get; }
    }

    public class DatabaseObject : IDatabaseObject
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public SsmsObjectType Type { get; set; }
    }

    /// <summary>The kinds of Object Explorer folder; Unknown for a folder whose unique name is not known.</summary>
    public enum FolderType
    {
        Unknown = -1,
        Databases = 1, SystemDatabases, Diagrams, UserTables, GraphTables, SystemTables, Columns, Keys, Constraints,
        TableTriggers, Indexes, Statistics, Views, SystemViews, Synonyms, Programmability, StoredProcedures,
        SystemStoredProcedures, Functions, TableValuedFunctions, ScalarValuedFunctions, AggregateFunctions,
        DatabaseTriggers, Assemblies, Types, UserDefinedDataTypes, UserDefinedTableTypes, UserDefinedTypes,
        XmlSchemaCollections, Rules, Defaults, PlanGuides, Sequences, ServiceBroker, MessageTypes, Contracts, Queues,
        Services, Routes, RemoteServiceBindings, BrokerPriorities, Storage, FullTextCatalogs, PartitionSchemes,
        PartitionFunctions, FullTextStopLists, SearchPropertyLists, DatabaseSecurity, DatabaseUsers, DatabaseRoles,
        ServerDatabaseRoles, DatabaseApplicationRoles, DatabaseSchemas, AsymmetricKeys, Certificates, SymmetricKeys,
        AlwaysEncryptedKeys, ColumnMasterKeys, ColumnEncryptionKeys, DatabaseAuditSpecifications, SecurityPolicies
    }

    /// <summary>The kinds of database object an Object Explorer node can stand for.</summary>
    public enum SsmsObjectType
    {
        Unknown, SqlAssembly, AsymmetricKey, Certificate, ServiceContract, DdlTrigger, Default, FullTextCatalog,
        FullTextStopList, UserDefinedAggregate, MessageType, PartitionFunction, PartitionScheme, ServiceQueue,
        ApplicationRole, Role, ServiceRoute, Rule, Schema, BrokerService, RemoteServiceBinding, StoredProcedure,
        SymmetricKey, Synonym, Table, User, UserDefinedDataType, UserDefinedTableType, UserDefinedType, View,
        XmlSchemaCollection, TableValuedFunction, ScalarValuedFunction
    }

    public class ObjectExplorerSelectionChangedEvent : EventArgs
    {
        public ObjectExplorerSelectionChangedEvent(IObjectExplorerNode node)
        {
            Node = node;
        }

        public IObjectExplorerNode Node { get; }
    }

    public class ObjectExplorerConnectionsChangedEvent : EventArgs
    {
        public ObjectExplorerConnectionsChangedEvent(List<IConnectionProperties> connections)
        {
            Connections = connections;
        }

        public List<IConnectionProperties> Connections { get; }
    }
}

namespace ZalriLio.SharedSSMS.ObjectExplorer.NodeImplementation
{
    /// <summary>
    /// One node class for every kind: what a kind does not have (a database, an object, a column)
    /// stays null.
    /// </summary>
    internal sealed class ObjectExplorerNode : IObjectExplorerDatabaseNode
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        public IConnectionProperties ConnectionProperties { get; set; }
        public string ServerName { get; set; }
        public FolderType SelectedFolderType { get; set; }
        public bool IsInSystemFolder { get; set; }
        public FolderType FolderType { get; set; }
        public string DatabaseName { get; set; }
        public IDatabaseObject DatabaseObject { get; set; }
        public string ChildName { get; set; }
    }

    public static class ObjectExplorerNodeFactory
    {
        public static IObjectExplorerNode CreateGenericNode()
        {
            return new ObjectExplorerNode();
        }

        /// <summary>A node whose connection the studio could not hand over.</summary>
        public static IObjectExplorerNode CreateUnconnectedNode()
        {
            return new ObjectExplorerNode();
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateServerNode(IConnectionProperties connection)
        {
            return new ObjectExplorerNode { ConnectionProperties = connection, ServerName = connection.ServerName };
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateServerNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder)
        {
            return CreateGenericNode(serverName, connection, selectedFolderType, isInSystemFolder);
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateGenericNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder)
        {
            return new ObjectExplorerNode
            {
                ServerName = serverName, ConnectionProperties = connection,
                SelectedFolderType = selectedFolderType, IsInSystemFolder = isInSystemFolder
            };
        }

        public static IObjectExplorerDatabaseNode CreateDatabaseNode(IConnectionProperties connection, string databaseName)
        {
            return new ObjectExplorerNode { ConnectionProperties = connection, ServerName = connection.ServerName, DatabaseName = databaseName };
        }

        public static IObjectExplorerDatabaseNode CreateDatabaseNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, string databaseName)
        {
            return Create(serverName, connection, selectedFolderType, isInSystemFolder, databaseName);
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateFolderNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, FolderType folderType, string databaseName)
        {
            var node = Create(serverName, connection, selectedFolderType, isInSystemFolder, databaseName);
            node.FolderType = folderType;
            return node;
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateObjectNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, IDatabaseObject databaseObject, string databaseName)
        {
            var node = Create(serverName, connection, selectedFolderType, isInSystemFolder, databaseName);
            node.DatabaseObject = databaseObject;
            return node;
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateColumnNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, IDatabaseObject databaseObject, string columnName, string databaseName)
        {
            var node = Create(serverName, connection, selectedFolderType, isInSystemFolder, databaseName);
            node.DatabaseObject = databaseObject;
            node.ChildName = columnName;
            return node;
        }

        public static IObjectExplorerNodeWithAssociatedConnection CreateParameterNode(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, IDatabaseObject databaseObject, string parameterName, string databaseName)
        {
            return CreateColumnNode(serverName, connection, selectedFolderType, isInSystemFolder, databaseObject, parameterName, databaseName);
        }

        private static ObjectExplorerNode Create(string serverName, IConnectionProperties connection,
            FolderType selectedFolderType, bool isInSystemFolder, string databaseName)
        {
            return new ObjectExplorerNode
            {
                ServerName = serverName, ConnectionProperties = connection, SelectedFolderType = selectedFolderType,
                IsInSystemFolder = isInSystemFolder, DatabaseName = databaseName
            };
        }
    }
}
