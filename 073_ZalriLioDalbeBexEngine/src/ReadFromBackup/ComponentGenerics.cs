using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// The list of tables (containing SQLServer schema) which the
    /// backup registration needs (MUST be in the same order as the
    /// SQLServer constants).
    /// </summary>
    enum BackupSystemTableSql2005
    {
        /// <summary>
        /// Values start at 1 and run in declaration order, so inserting or reordering a member
        /// shifts every later value and breaks the match with the server constants.
        /// </summary>
        SysQNames = 1,
        SysSingleObjRefs,
        SysXmlFacet,
        SysXmlComponent,
        SysNsObjs,
        SysXmlPlacement,
        SysClsObjs,
        SysOwners,
        SysXProps,
        SysSchObjs,
        SysObjValues,
        SqlSRC,
        SysColPars,
        SysMultiObjRefs,
        SysAsymKeys,
        SysIdxStats,
        SqlFTILookup,
        SysFtInds,
        SysScalarTypes,
        SysBinObjs,
        SysRemSvcBinds,
        SysRts,
        SysGuidRefs,
        SysCerts,
        SqlCertsLookupTable,
        SysRowSets,
        SysAllocUnits,
        SysHobts,
        SysPrivs,
        SysUsersLookupTable,
        SysPalValues,
        SysPalNames,
        SysIdColsLookup,
        SysIsCols,
        SynonymsTable,
        AssemblyMetaData,
        AssemblyTypeMetaData,
        SystypedSubObjs,
        CountLookupTable,
        SqlAsymKeysLookupTable,
        SqlSRCOther,
        /// <summary>
        /// TableMax is one past the last table; the Sql2008 enum continues numbering from here, so
        /// it must stay last.
        /// </summary>
        TableMax
    }

    /// <summary>
    /// The list of extra tables (containing SQLServer schema)
    /// needed for Sql2008 and onwards.
    /// </summary>
    enum BackupSystemTableSql2008
    {
        /// <summary>
        /// Continues right after the Sql2005 range, so the two enums never share a value.
        /// </summary>
        SysFTStops = BackupSystemTableSql2005.TableMax + 1,
        SysBinSubObjs,
        SysSoftObjRefs,
        /// <summary>
        /// One past the last Sql2008 table; keep it last.
        /// </summary>
        TableMax
    }

    /// <summary>
    /// The list of view templates (containing SQLServer schema) which the
    /// backup registration needs (MUST be in the same order as the
    /// SQLServer constants).
    /// </summary>
    enum BackupViewTypesSql2005
    {
        /// <summary>
        /// Values start at 1 and follow the server constants in order; adding or moving a member
        /// shifts all later values.
        /// </summary>
        XmlSchemaNamespaces = 1,
        XmlSchemaFacets,
        XmlSchemaModelGroups,
        XmlSchemaComponentPlacements,
        XmlSchemaCollections,
        XmlSchemaComponents,
        Schemas,
        DatabasePrincipals,
        ExtendedProperties,
        AllObjects,
        Modules,
        AssemblyModules,
        Assemblies,
        Objects,
        ObjectsDollar,
        SystemObjects,
        SystemObjectsDollar,
        SysComments,
        ComputedColumns,
        SysNumberedProcedures,
        AssemblyReferences,
        AssemblyFiles,
        AsymmetricKeys,
        Tables,
        FullTextIndexes,
        FullTextCatalogs,
        Indexes,
        DataSpaces,
        Types,
        ServiceMessageTypes,
        ServiceMessageTypesDollar,
        ServiceContracts,
        ServiceContractsDollar,
        Services,
        ServicesDollar,
        RemoteServiceBindings,
        Routes,
        PartitionSchemes,
        PartitionFunctions,
        SymmetricKeys,
        Certificates,
        Columns,
        Parameters,
        ParametersDollar,
        /// <summary>
        /// Pinned to 47, which leaves a gap after ParametersDollar (44), so 45 and 46 are not used;
        /// later members count up from 47.
        /// </summary>
        Triggers = 47,
        EventNotifications,
        ServiceQueues,
        Users,
        DatabasePermissions,
        DefaultConstraints,
        CheckConstraints,
        ServiceContractMessageUsages,
        TriggerEvents,
        Events,
        IdentityColumns,
        FullTextIndexColumns,
        ForeignKeys,
        ForeignKeyColumns,
        DatabaseRoleMembers,
        PartitionRangeValues,
        DestinationDataSpaces,
        InternalTables,
        FileGroups,
        ServiceContractUsages,
        Stats,
        StatsColumns,
        Synonyms,
        AssemblyTypes,
        ParameterXmlSchemaCollectionUsages,
        PartitionParameters,
        IndexColumns,
        XmlIndexes,
        CountLookupTable,
        ColumnsDollar,
        KeyContraints,
        /// <summary>
        /// One past the last 2005 view; the Sql2008 view enum starts counting after it.
        /// </summary>
        ViewMax
    }

    /// <summary>
    /// The list of extra view templatesq (containing SQLServer schema)
    /// needed for Sql2008 and onwards.
    /// </summary>
    enum BackupViewTypesSql2008
    {
        /// <summary>
        /// Continues right after the Sql2005 view range so that values stay unique across both
        /// enums.
        /// </summary>
        TableTypes = BackupViewTypesSql2005.ViewMax + 1,
        SpatialIndexes,
        SpatialIndexTessellations,
        Partitions,
        FullTextStopWords,
        FullTextStopLists,
        ChangeTrackingTables,
        SqlExpressionDependencies,
        /// <summary>
        /// One past the last Sql2008 view; keep it last.
        /// </summary>
        ViewMax
    }

    /// <summary>
    /// The list of types of tables SQLServer uses to store the information
    /// </summary>
    enum DBTypes
    {
        TInt,
        TVarchar,
        TBool,
        TChar,
        TByte,
        TByteArray,
        TDate,
        TGuid,
        TDouble,
        TShort,

        //local use only if we don't know it as yet
        TUnknown = -1,

        // a column whose type the backup reader does not read; its value is passed on as it is
        TUnsupported = -2
    }
}
