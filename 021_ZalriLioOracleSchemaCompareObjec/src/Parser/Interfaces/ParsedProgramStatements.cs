using System.Collections.Generic;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.SchemaCompare.Parser.Interfaces
{
    // The parsed form of the scripts-folder files other than tables, views, sequences and
    // indexes: PL/SQL units, synonyms, grants, materialized views and their logs, and the
    // DBMS_SCHEDULER / DBMS_AQADM calls that create jobs, schedules, queues and queue tables.

    /// <summary>A stored PL/SQL unit. Text is its source as the catalog keeps it (from the unit keyword on).</summary>
    public interface IPLSQLStatement
    {
        string Schema { get; }
        string Name { get; }
        string Text { get; }
        bool Editionable { get; }
        string CCFlags { get; }
    }

    public interface ICreateFunctionStatement : IPLSQLStatement
    {
    }

    public interface ICreateProcedureStatement : IPLSQLStatement
    {
    }

    /// <summary>A package specification or a package body.</summary>
    public interface ICreatePackageStatement : IPLSQLStatement
    {
    }

    public interface ICreateTypeStatement : IPLSQLStatement
    {
        /// <summary>The type body's source when the file also holds one, else null.</summary>
        string BodyText { get; }
    }

    public interface ICreateTriggerStatement : IPLSQLStatement
    {
        string BaseObjectSchema { get; }
        string BaseObjectName { get; }
        /// <summary>"DATABASE" or "SCHEMA" for a system trigger; null when the ON clause names an object.</summary>
        string BaseObjectType { get; }
        bool Enabled { get; }
    }

    public interface ICreateSynonym
    {
        IObjectName Name { get; }
        IObjectName Target { get; }
        bool IsPublic { get; }
        bool IsEditionable { get; }
        string GetDbLink(string sourceFile);
    }

    public interface ICreateUserObjectPrivileges
    {
        string Grantee { get; }
        string Owner { get; }
        string Target { get; }
        string SubObjects { get; }
        bool Grantable { get; }
        bool Hierarchy { get; }
        string Privilege(string sourceFile);
        string ObjPrivGroup { get; }
    }

    public interface ICreateUserSystemPrivileges
    {
        string Grantee { get; }
        string Privilege(string sourceFile);
        bool AdminOption { get; }
        bool Common { get; }
    }

    public interface ICreateUserRolePrivileges
    {
        string Grantee { get; }
        string Role { get; }
        bool AdminOption { get; }
        bool Common { get; }
    }

    /// <summary>GRANT role TO FUNCTION|PROCEDURE|PACKAGE owner.name.</summary>
    public interface ICreateUserProgUnitPrivileges
    {
        string Owner { get; }
        string Role { get; }
        string ObjectType { get; }
        string ObjectName { get; }
    }

    public interface ICreateScheduleStatement
    {
        string Schema { get; }
        string Name { get; }
        string StartDate { get; }
        string EndDate { get; }
        string RepeatInterval { get; }
        string Comments { get; }
    }

    public interface ICreateJobStatement
    {
        string Schema { get; }
        string Name { get; }
        string ProgramOwner { get; }
        string ProgramName { get; }
        string JobAction { get; }
        string JobType { get; }
        string ScheduleOwner { get; }
        string ScheduleName { get; }
        string RepeatInterval { get; }
        string EventCondition { get; }
        string StartDate { get; }
        string EndDate { get; }
        string JobClass { get; }
        OracleIntervalDS? ScheduleLimit { get; }
        string Comments { get; }
        bool? AutoDrop { get; }
        bool? Enabled { get; }
        byte? JobPriority { get; }
        byte? JobWeight { get; }
        OracleIntervalDS? MaxRunDuration { get; }
        int? MaxRuns { get; }
        int? MaxFailures { get; }
        string LoggingLevel { get; }
        bool? Restartable { get; }
        bool? StopOnWindowClose { get; }
        string RaiseEvents { get; }
        long? InstanceId { get; }
        string CredentialOwner { get; }
        string CredentialName { get; }
        string DestinationOwner { get; }
        string Destination { get; }
        bool? AllowRunsInRestrictedMode { get; }
    }

    public interface ICreateQueueStatement
    {
        string Schema { get; }
        string Name { get; }
        string SchemaQt { get; }
        string NameQt { get; }
        int QueueType { get; }
        int MaxRetries { get; }
        int RetryDelay { get; }
        decimal? Retention { get; }
        string Comment { get; }
    }

    public interface ICreateQueueTableStatement
    {
        string Schema { get; }
        string Name { get; }
        string PayloadType { get; }
        string StorageClause { get; }
        string SortList { get; }
        bool MultipleConsumers { get; }
        decimal TransactionalGrouping { get; }
        string Comment { get; }
        decimal PrimaryInstance { get; }
        decimal SecondaryInstance { get; }
        string CompatibleString { get; }
        bool Secure { get; }
    }

    public interface ICreateMaterializedViewStatement
    {
        IObjectName Name { get; }
        string Query { get; }
        string MaterializedViewComment { get; }
        bool NoIndex { get; }
        string BuildMode { get; }
        bool Updatable { get; }
        string Next(string sourceFile);
        string Start(string sourceFile);
        bool RewriteEnabled { get; }
        bool ReducedPrecision { get; }
        bool EnforcedConstraints { get; }
        string RefreshMode { get; }
        string RefreshMethod { get; }
        string RefreshKey { get; }
        short? ParallelDegree { get; }
        short? ParallelInstances { get; }
        bool Cache { get; }
        string EvaluationEdition { get; }
        string UnusableBefore { get; }
        string UnusableBeginningWith { get; }
        bool IsSegmentDeferred { get; }
        bool Compression { get; }
        bool? CompressFor { get; }
        bool? Iot { get; }
        bool IsDropConstraint { get; }
        bool? InMemory { get; }
        string InMemoryPriority { get; }
        string InMemoryDistribute { get; }
        string InMemoryDuplicate { get; }
        string InMemoryMemCompress { get; }
        IEnumerable<IColumnInMemoryParameters> ColumnsInmem { get; }
        IEnumerable<string> Columns { get; }
        IEnumerable<IColumnComment> ColumnComments { get; }
        IEnumerable<IConstraint> Constraints { get; }
        IEnumerable<IObjectName> ReferencedTables { get; }
        IMaterializedViewProperties Properties { get; }
        ITablePhysicalProperties PhysicalProperties { get; }
    }

    public interface ICreateMaterializedViewLogStatement
    {
        IObjectName Name { get; }
        IList<string> Columns { get; }
        bool? PrimaryKey { get; }
        bool? RowID { get; }
        bool? ObjectID { get; }
        bool? Sequence { get; }
        bool? CommitScn { get; }
        bool? IncludeNewValues { get; }
        string RefreshMode { get; }
        string RefreshModeStagingLog { get; }
        bool PurgeAsync { get; }
        bool PurgeDeferred { get; }
        string PurgeStart(string sourceFile);
        string PurgeInterval(string sourceFile);
        short? ParallelDegree { get; }
        short? ParallelInstances { get; }
        string TablespaceId { get; }
        bool? Logging { get; }
        /// <summary>STORAGE clause values by option name (INITIAL, NEXT, MINEXTENTS, MAXEXTENTS, FREELISTS, FREELIST GROUPS).</summary>
        IEnumerable<KeyValuePair<string, decimal?>> StorageClause { get; }
        /// <summary>PCTFREE, PCTUSED and INITRANS values.</summary>
        IEnumerable<KeyValuePair<string, decimal?>> PhysicalAttributes { get; }
    }
}
