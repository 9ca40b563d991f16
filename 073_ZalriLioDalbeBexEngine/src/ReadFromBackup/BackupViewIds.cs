namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// The view ids under the catalog-like names some populators use; each is the view that has
    /// the columns their queries read.
    /// </summary>
    internal static class SysView
    {
        internal const int SysMsgQueue = (int)BackupViewTypesSql2005.ServiceQueues;
        internal const int SysMsgQueueBase = (int)BackupViewTypesSql2005.InternalTables;
        internal const int SysMsgIndex = (int)BackupViewTypesSql2005.Indexes;
        internal const int SysDataSpaces = (int)BackupViewTypesSql2005.DataSpaces;
        internal const int SysSchemas = (int)BackupViewTypesSql2005.Schemas;
        internal const int SysPrincipals = (int)BackupViewTypesSql2005.DatabasePrincipals;
        internal const int SysUsers = (int)BackupViewTypesSql2005.Users;
        internal const int SysObjects = (int)BackupViewTypesSql2005.Objects;
        internal const int SysColumns = (int)BackupViewTypesSql2005.Columns;
        internal const int SysAssemblyModules = (int)BackupViewTypesSql2005.AssemblyModules;
        internal const int SysRemoteServiceBindings = (int)BackupViewTypesSql2005.RemoteServiceBindings;
        internal const int SysRoutes = (int)BackupViewTypesSql2005.Routes;
        internal const int SysServices = (int)BackupViewTypesSql2005.Services;
        internal const int SysServiceContracts = (int)BackupViewTypesSql2005.ServiceContracts;
        internal const int SysServiceContractOrContractMessageUsages = (int)BackupViewTypesSql2005.ServiceContractUsages;
        internal const int SysStats = (int)BackupViewTypesSql2005.Stats;
        internal const int SysStatsColumns = (int)BackupViewTypesSql2005.StatsColumns;
        internal const int SysFullTextIndexes = (int)BackupViewTypesSql2005.FullTextIndexes;
    }

    /// <summary>
    /// The view ids under the catalog view names the field and function populators use.
    /// </summary>
    internal static class BackupViewDefinitions
    {
        internal const int SYS_OBJECTS = (int)BackupViewTypesSql2005.Objects;
        internal const int SYS_SCHEMAS = (int)BackupViewTypesSql2005.Schemas;
        internal const int SYSCOLUMNS = (int)BackupViewTypesSql2005.Columns;
        internal const int SYSTYPES = (int)BackupViewTypesSql2005.Types;
        internal const int COMPUTED_COLUMNS = (int)BackupViewTypesSql2005.ComputedColumns;
        internal const int DEFAULT = (int)BackupViewTypesSql2005.DefaultConstraints;
        internal const int DATE_GENERATED = (int)BackupViewTypesSql2005.IdentityColumns;
        internal const int FULLTEXT_INDEX_COLUMNS = (int)BackupViewTypesSql2005.FullTextIndexColumns;
        internal const int XML_SYS_SCHEMA_COLLECTION = (int)BackupViewTypesSql2005.XmlSchemaCollections;
        internal const int SYS_ASSEMBLIES = (int)BackupViewTypesSql2005.Assemblies;
        internal const int SYS_ASSEMBLY_MODULES = (int)BackupViewTypesSql2005.AssemblyModules;
        internal const int SYS_DATABASE_PRINCIPALS = (int)BackupViewTypesSql2005.DatabasePrincipals;
        internal const int SYS_EXTENDED_PROPERTIES = (int)BackupViewTypesSql2005.ExtendedProperties;
        internal const int SYS_SQL_MODULES = (int)BackupViewTypesSql2005.Modules;
    }

    /// <summary>
    /// The view ids under the names the assemblies and table-type populators use.
    /// </summary>
    internal static class TableDefinerTypes
    {
        internal const int Principal = (int)BackupViewTypesSql2005.DatabasePrincipals;
        internal const int Assembly = (int)BackupViewTypesSql2005.Assemblies;
        internal const int Object = (int)BackupViewTypesSql2005.Objects;
        internal const int Schema = (int)BackupViewTypesSql2005.Schemas;
        internal const int Type = (int)BackupViewTypesSql2005.Types;
    }

    /// <summary>
    /// The view ids under the names the 2008 populators (table types, dependencies, full-text
    /// stoplists) use.
    /// </summary>
    internal static class BackupViewsId
    {
        internal const int SYS_VIEW_OBJECTS = (int)BackupViewTypesSql2005.Objects;
        internal const int SYS_VIEW_SCHEMAS = (int)BackupViewTypesSql2005.Schemas;
        internal const int SYS_VIEW_PRINCIPALS = (int)BackupViewTypesSql2005.DatabasePrincipals;
        internal const int SYS_VIEW_TABLE_TYPES = (int)BackupViewTypesSql2008.TableTypes;
        internal const int SYS_VIEW_SQL_EXPRESSION_DEPENDENCIES = (int)BackupViewTypesSql2008.SqlExpressionDependencies;
        internal const int SYS_VIEW_FULLTEXT_STOPLISTS = (int)BackupViewTypesSql2008.FullTextStopLists;
        internal const int SYS_VIEW_FULLTEXT_STOPWORDS = (int)BackupViewTypesSql2008.FullTextStopWords;
    }
}
