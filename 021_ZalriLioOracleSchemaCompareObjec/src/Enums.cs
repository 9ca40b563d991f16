namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Options for ordering columns in an order by clause.
    /// </summary>
    public enum Order
    {
        /// <summary>
        /// Order rows lowest first.
        /// </summary>
        ASC,
        /// <summary>
        /// Order rows highest first.
        /// </summary>
        DESC
    }

    /// <summary>
    /// The type of partitioning used on a table.
    /// </summary>
    public enum PartitioningType
    {
        /// <summary>
        /// No partitioning.
        /// </summary>
        None,
        Range,
        List,
        Hash,
        Reference,
        System
    }

    /// <summary>
    /// How a system privilege is scripted: a plain GRANT, or a call to the resource manager
    /// package.
    /// </summary>
    public enum PrivScriptAs
    {
        /// <summary>
        /// represents a system privilege '<c>GRANT</c> x <c>TO</c> <c>USER/ROLE</c>'.
        /// </summary>
        Grant,

        /// <summary>
        /// represents a system privilege '<c>BEGIN</c> <c>DBMS_RESOURCE_MANAGER.GRANT_SYSTEM_PRIVILEGE</c> grantee=&gt;X,privilege_name=&gt;Y, <c>admin_option</c> =&gt; Z <c>END;</c>
        /// </summary>
        DBMS_RESOURCE_MANAGER_PRIVS
    }

    /// <summary>
    /// Oracle object privileges come classified according to the program unit type. This enum stores program unit type
    /// for unit privileges granted to users.
    /// </summary>
    public enum ProgUnitPrivilegeType
    {
        /// <summary>
        /// Unknown or invalid program unit type.
        /// </summary>
        Error,
        Function,
        Procedure,
        Package
    }

    /// <summary>
    /// The primary sorting key for the queue table.
    /// </summary>
    public enum QueueTableSortKey
    {
        /// <summary>
        /// The time the message was enqueued.
        /// </summary>
        EnqueueTime,
        /// <summary>
        /// The priority of the message
        /// </summary>
        Priority,
        /// <summary>
        /// The time that the enqueuing transaction was committed.
        /// </summary>
        CommitTime
    }

    /// <summary>
    /// How messages will be inserted into the table.
    /// </summary>
    public enum QueueTableType
    {
        /// <summary>
        /// The payload will be an object type.
        /// </summary>
        Object,
        /// <summary>
        /// The payload will be raw data.
        /// </summary>
        Raw,
        /// <summary>
        /// The payload will be of a variant type.
        /// </summary>
        Variant
    }

    /// <summary>
    /// The type of a relational index. These denote the different methods of generating an index on a table.
    /// </summary>
    /// <remarks>
    /// These are actually flags, since <see cref="FunctionBitmap"/> indicates we're using both bitmap and function indexes.
    /// </remarks>
    [System.Flags]
    public enum RelationalIndexType
    {
        /// <summary>
        /// Default value for when the type is not known.
        /// </summary>
        Unknown = 0x0000,

        /// <summary>
        /// A standard index, built on columns that may be specified as descending.
        /// </summary>
        Normal = 0x0001,

        /// <summary>
        /// A bitmap index.
        /// </summary>
        Bitmap = 0x0002,

        /// <summary>
        /// An index built using a function.
        /// </summary>
        Function = 0x0004,

        /// <summary>
        /// An index on a cluster.
        /// </summary>
        Cluster = 0x0008,

        /// <summary>
        /// An index built on an Index-Organized table.
        /// </summary>
        IOT = 0x0010,
        /// <summary>
        /// A domain index.
        /// </summary>
        Domain = 0x0020,

        /// <summary>
        /// A reverse key index.
        /// </summary>
        Reverse = 0x0040,
        /// <summary>
        /// Combined values; test single kinds with HasFlag or a bitwise AND, because an equality
        /// check misses the combined ones.
        /// </summary>
        NormalReverse = Normal | Reverse,
        FunctionReverse = Function | Reverse,
        FunctionBitmap = Function | Bitmap

    }

    /// <summary>
    /// The scripts run to retrieve each type of database object.
    /// </summary>
    internal enum ScriptType
    {
        /// <summary>
        /// Only checks type information.
        /// </summary>
        TypeCheck,

        Tables,
        Views,
        Clusters,
        MViews,
        MViewLogs,
        TablePartitions,
        TableSubpartitionTemplates,
        Columns,
        ClusterColumns,

        Indexes,
        IndexPartitions,
        IndexJoinedColumns,

        Job,
        Schedule,
        PartitionKeyColumns,

        Lobs,
        LobPartitions,
        Users,
        /// <summary>
        /// Members marked Defunct keep their place so the values of later members do not shift.
        /// </summary>
        RolesDefunct,
        SystemPrivilegesDefunct,
        Operators,
        Indextypes,
        Constraints,
        ForeignKeyConstraints,
        Types,
        PLSQLObjects,
        ObjectText,
        QueueTables,
        Queues,
        QueueSubscribers,
        Transformations,
        Sequences,
        DatabaseLinks,
        Synonyms,
        ObjectPrivileges,
        SystemPrivileges,
        RolePrivileges,
        ProgUnitPrivileges,
        LogGroups,
        LogGroupColumns,
        RefConstraints,
        Triggers,
        TriggerText,
        VarrayLobSegments,
        ColumnComments,
        TableComments,
        TableHasData,
        MViewComments,
        Directories,
        MViewsReducedPrecision,
        IdentityColumnProperties,
        IlmPolicies,
        PeriodFor,
        Clustering,
        MViewLogsColumns,
        /// <summary>
        /// Internal order of scripts; values of earlier members stay the same when new members are
        /// added at the end.
        /// </summary>
        PublicSynonyms
    }
}
