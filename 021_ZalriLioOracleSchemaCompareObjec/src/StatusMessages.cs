namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The status texts shown while a database is read, written or loaded: the kind of object being worked on.
    /// </summary>
    internal static class StatusMessages
    {
        internal const string Clustering = "Clustering";
        internal const string Clusters = "Clusters";
        internal const string Columns = "Columns";
        internal const string Constraints = "Constraints";
        internal const string DatabaseInformation = "Database information";
        internal const string DatabaseLinks = "Database links";
        internal const string DecompressingFile = "Decompressing file";
        internal const string Dependencies = "Dependencies";
        internal const string ForeignKeyConstraints = "Foreign key constraints";
        internal const string Functions = "Functions";
        internal const string IdentityColumns = "Identity columns";
        internal const string IlmPolicies = "ILM policies";
        internal const string Indexes = "Indexes";
        internal const string Indextypes = "Indextypes";
        internal const string Initialize = "Initializing";
        internal const string Jobs = "Jobs";
        internal const string Lobs = "LOBs";
        internal const string LogGroups = "Log groups";
        internal const string MaterializedViewLogs = "Materialized view logs";
        internal const string MaterializedViews = "Materialized views";
        internal const string MaterializedViewsIndexes = "Materialized views and indexes";
        internal const string ObjectPrivileges = "Object privileges";
        internal const string ObjectText = "Object text";
        internal const string Operators = "Operators";
        internal const string PLSQLObjects = "PL/SQL objects";
        internal const string PackageBodies = "Package bodies";
        internal const string Packages = "Packages";
        internal const string Partitions = "Partitions";
        internal const string Postprocess = "Post-processing";
        internal const string Procedures = "Procedures";
        internal const string ProgUnitPrivileges = "Prog unit privileges";
        internal const string PublicSynonyms = "Public synonyms";
        internal const string QueueTables = "Queue tables";
        internal const string Queues = "Queues";
        internal const string RefConstraints = "Ref constraints";
        internal const string RolePrivileges = "Role privileges";
        internal const string Schedules = "Schedules";
        internal const string Sequences = "Sequences";
        internal const string Synonyms = "Synonyms";
        internal const string SystemPrivileges = "System privileges";
        internal const string Tables = "Tables";
        internal const string TablesIndexes = "Tables and indexes";
        internal const string Transformations = "Transformations";
        internal const string Triggers = "Triggers";
        internal const string Types = "Types";
        internal const string UserObjectPrivileges = "User object privileges";
        internal const string UserProgUnitPrivileges = "User prog unit privileges";
        internal const string UserRolePrivileges = "User role privileges";
        internal const string UserSystemPrivileges = "User system privileges";
        internal const string Users = "Users";
        internal const string VarrayLobSegments = "VARRAY LOB segments";
        internal const string Views = "Views";
    }
}
