/*
 * Holds a backup view's name and numeric id, and maps the names the populators query by onto
 * BackupViewTypesSql2005 ids. Several names resolve to the same id, so different populators read
 * one shared view. For example, SysObjects, SObjectsPlus and ProcedureDefinition all read the
 * Objects view, and SysComments reads the Modules view.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{    
    /// <summary>
    /// This class represents an actual backup view or table
    /// </summary>
    internal sealed class BackupView
    {
        /// <summary>
        /// Name used to refer to the view in SQL text, as when the Tables view puts the Objects
        /// view's ViewName into its FROM clause.
        /// </summary>
        private readonly string m_ViewName;
        /// <summary>
        /// Numeric view id given at construction; readonly, so it cannot change afterwards.
        /// </summary>
        private readonly int m_ViewType;

        // The view ids under the names the populators use (the view each query reads, by its columns).
        internal const int SysObjects = (int)BackupViewTypesSql2005.Objects;
        /// <summary>
        /// Same id as SysObjects; both names lead to the Objects view.
        /// </summary>
        internal const int SObjectsPlus = (int)BackupViewTypesSql2005.Objects;
        internal const int ProcedureDefinition = (int)BackupViewTypesSql2005.Objects;
        internal const int SysComments = (int)BackupViewTypesSql2005.Modules;
        internal const int ProcedureComments = (int)BackupViewTypesSql2005.SysNumberedProcedures;
        internal const int DefaultConstraintComments = (int)BackupViewTypesSql2005.DefaultConstraints;
        internal const int DdlTriggers = (int)BackupViewTypesSql2005.Triggers;
        internal const int SysSchemas = (int)BackupViewTypesSql2005.Schemas;
        /// <summary>
        /// SysSchemas and Schema are both the Schemas view.
        /// </summary>
        internal const int Schema = (int)BackupViewTypesSql2005.Schemas;
        internal const int SecurityPrincipals = (int)BackupViewTypesSql2005.DatabasePrincipals;
        /// <summary>
        /// SecurityPrincipals and DatabasePrincipals are both the DatabasePrincipals view.
        /// </summary>
        internal const int DatabasePrincipals = (int)BackupViewTypesSql2005.DatabasePrincipals;
        internal const int Type = (int)BackupViewTypesSql2005.Types;
        internal const int SystemAssemblies = (int)BackupViewTypesSql2005.Assemblies;
        /// <summary>
        /// SystemAssemblies and Assembly share the Assemblies id.
        /// </summary>
        internal const int Assembly = (int)BackupViewTypesSql2005.Assemblies;
        internal const int AssemblyModules = (int)BackupViewTypesSql2005.AssemblyModules;
        internal const int ServiceContracts = (int)BackupViewTypesSql2005.ServiceContracts;
        /// <summary>
        /// ServiceContracts and ServiceContract share one id, as do the two message type names
        /// below.
        /// </summary>
        internal const int ServiceContract = (int)BackupViewTypesSql2005.ServiceContracts;
        internal const int ServiceMessageTypes = (int)BackupViewTypesSql2005.ServiceMessageTypes;
        internal const int ServiceMessageType = (int)BackupViewTypesSql2005.ServiceMessageTypes;
        internal const int ServiceContractMessageUsages = (int)BackupViewTypesSql2005.ServiceContractMessageUsages;
        internal const int Service = (int)BackupViewTypesSql2005.Services;
        internal const int Route = (int)BackupViewTypesSql2005.Routes;
        internal const int RemoteServiceBinding = (int)BackupViewTypesSql2005.RemoteServiceBindings;
        internal const int XmlSchemaCollection = (int)BackupViewTypesSql2005.XmlSchemaCollections;
        /// <summary>
        /// XmlSchemaCollection and SXMLSchemaCollection both resolve to the XmlSchemaCollections
        /// view.
        /// </summary>
        internal const int SXMLSchemaCollection = (int)BackupViewTypesSql2005.XmlSchemaCollections;
        internal const int SpXmlSchemaDependencies = (int)BackupViewTypesSql2005.ParameterXmlSchemaCollectionUsages;
        internal const int TriggerEvents = (int)BackupViewTypesSql2005.TriggerEvents;
        internal const int EventNotifications = (int)BackupViewTypesSql2005.EventNotifications;
        internal const int EventModificationTypes = (int)BackupViewTypesSql2005.Events;
        internal const int SysColumns = (int)BackupViewTypesSql2005.Columns;
        internal const int SymmetricKeys = (int)BackupViewTypesSql2005.SymmetricKeys;
        internal const int AssymetricKeys = (int)BackupViewTypesSql2005.AsymmetricKeys;
        internal const int Certificates = (int)BackupViewTypesSql2005.Certificates;
        internal const int PartitionSchemes = (int)BackupViewTypesSql2005.PartitionSchemes;
        internal const int PartitionFunctions = (int)BackupViewTypesSql2005.PartitionFunctions;
        internal const int FullTextCatalogs = (int)BackupViewTypesSql2005.FullTextCatalogs;
        internal const int CheckConstraints = (int)BackupViewTypesSql2005.CheckConstraints;
        /// <summary>
        /// Count holds the CountLookupTable view id, not a tally of the constants above.
        /// </summary>
        internal const int Count = (int)BackupViewTypesSql2005.CountLookupTable;

        /// <summary>
        /// Stores both values as given, with no checks; a null viewName is kept as is.
        /// </summary>
        internal BackupView(string viewName, int viewType)
        {
            m_ViewName = viewName;
            m_ViewType = viewType;
        }

        /// <summary>
        /// Read-only access to the name, which other views splice into their SQL.
        /// </summary>
        internal string ViewName
        {
            get { return m_ViewName; }
        }
    }
}
