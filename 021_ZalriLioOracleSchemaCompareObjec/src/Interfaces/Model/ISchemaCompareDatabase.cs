using System;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A database model (live, snapshot or scripts folder) as the comparison reads it: its
    /// identity and version from IOracleDatabase, and its objects by kind. A comparison owns and
    /// disposes the databases it is given.
    /// </summary>
    public interface ISchemaCompareDatabase : IOracleDatabase, IDisposable
    {
        IFilteringDataSource IgnoreRules { get; }
        SchemaObjectCollection<ITable> Tables { get; }
        SchemaObjectCollection<IView> Views { get; }
        SchemaObjectCollection<IIndex> Indexes { get; }
        SchemaObjectCollection<IFunction> Functions { get; }
        SchemaObjectCollection<IProcedure> Procedures { get; }
        SchemaObjectCollection<IType> Types { get; }
        SchemaObjectCollection<IPackage> Packages { get; }
        SchemaObjectCollection<IPackageBody> PackageBodies { get; }
        SchemaObjectCollection<ITrigger> Triggers { get; }
        SchemaObjectCollection<ISequence> Sequences { get; }
        SchemaObjectCollection<ISynonym> Synonyms { get; }
        SchemaObjectCollection<IPublicSynonym> PublicSynonyms { get; }
        SchemaObjectCollection<IQueueTable> QueueTables { get; }
        SchemaObjectCollection<IQueue> Queues { get; }
        SchemaObjectCollection<IJob> Jobs { get; }
        SchemaObjectCollection<ISchedule> Schedules { get; }
        SchemaObjectCollection<IMaterializedView> MaterializedViews { get; }
        SchemaObjectCollection<IMaterializedViewLog> MaterializedViewLogs { get; }
        SchemaObjectCollection<ICluster> Clusters { get; }
        DatabaseObjectCollection<IUser> Users { get; }
        SchemaObjectCollection<IUserObjectPrivileges> UserObjectPrivileges { get; }
        SchemaObjectCollection<IPrivCollection<ISystemPrivilege>> UserSystemPrivileges { get; }
        SchemaObjectCollection<IPrivCollection<IRolePrivilege>> UserRolesPrivileges { get; }
        SchemaObjectCollection<IPrivCollection<IProgUnitPrivilege>> UserProgUnitPrivileges { get; }
        Dependencies Dependencies { get; }
    }
}
