using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Functions;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The model of one database, whichever source it was read from (live, snapshot, scripts
    /// folder): its schemas, its objects by kind, their dependencies and the stored source texts.
    /// </summary>
    public partial class SchemaCompareDatabase : ILiveDatabase
    {
        public SchemaCompareDatabase(IDatabaseIdentifier identifier)
        {
            Identifier = identifier;
            Schemas = new List<KeyValuePair<string, bool>>();
        }

        public IDatabaseIdentifier Identifier { get; }

        public bool Populated { get; set; }

        /// <summary>
        /// The schemas read, each with whether it was asked for.
        /// </summary>
        public ICollection<KeyValuePair<string, bool>> Schemas { get; set; }

        public DatabaseVersion DatabaseVersion { get; set; }

        public IFilteringDataSource IgnoreRules { get; set; }

        /// <summary>
        /// Set by a scripts folder whose grants must be scripted again with their objects.
        /// </summary>
        public bool RebuildObjectGrants { get; set; }

        public TextStore TextStore { get; } = new TextStore();

        public TextStore ViewTextStore { get; } = new TextStore();

        public SchemaObjectCollection<ITable> Tables { get; } = new SchemaObjectCollection<ITable>();
        public SchemaObjectCollection<IView> Views { get; } = new SchemaObjectCollection<IView>();
        public SchemaObjectCollection<IIndex> Indexes { get; } = new SchemaObjectCollection<IIndex>();
        public SchemaObjectCollection<IFunction> Functions { get; } = new SchemaObjectCollection<IFunction>();
        public SchemaObjectCollection<IProcedure> Procedures { get; } = new SchemaObjectCollection<IProcedure>();
        public SchemaObjectCollection<IType> Types { get; } = new SchemaObjectCollection<IType>();
        public SchemaObjectCollection<IPackage> Packages { get; } = new SchemaObjectCollection<IPackage>();
        public SchemaObjectCollection<IPackageBody> PackageBodies { get; } = new SchemaObjectCollection<IPackageBody>();
        public SchemaObjectCollection<ITrigger> Triggers { get; } = new SchemaObjectCollection<ITrigger>();
        public SchemaObjectCollection<ISequence> Sequences { get; } = new SchemaObjectCollection<ISequence>();
        public SchemaObjectCollection<ISynonym> Synonyms { get; } = new SchemaObjectCollection<ISynonym>();
        public SchemaObjectCollection<IPublicSynonym> PublicSynonyms { get; } = new SchemaObjectCollection<IPublicSynonym>();
        public SchemaObjectCollection<IQueueTable> QueueTables { get; } = new SchemaObjectCollection<IQueueTable>();
        public SchemaObjectCollection<IQueue> Queues { get; } = new SchemaObjectCollection<IQueue>();
        public SchemaObjectCollection<IJob> Jobs { get; } = new SchemaObjectCollection<IJob>();
        public SchemaObjectCollection<ISchedule> Schedules { get; } = new SchemaObjectCollection<ISchedule>();
        public SchemaObjectCollection<IMaterializedView> MaterializedViews { get; } = new SchemaObjectCollection<IMaterializedView>();
        public SchemaObjectCollection<IMaterializedViewLog> MaterializedViewLogs { get; } = new SchemaObjectCollection<IMaterializedViewLog>();
        public SchemaObjectCollection<ICluster> Clusters { get; } = new SchemaObjectCollection<ICluster>();
        public DatabaseObjectCollection<IUser> Users { get; } = new DatabaseObjectCollection<IUser>();
        /// <summary>
        /// The number of objects of each kind, by the kind's collection name.
        /// </summary>
        public IDictionary<string, int> GetObjectCounts()
        {
            return new Dictionary<string, int>
            {
                { "Tables", Tables.Count },
                { "Views", Views.Count },
                { "Indexes", Indexes.Count },
                { "Functions", Functions.Count },
                { "Procedures", Procedures.Count },
                { "Types", Types.Count },
                { "Packages", Packages.Count },
                { "PackageBodies", PackageBodies.Count },
                { "Triggers", Triggers.Count },
                { "Sequences", Sequences.Count },
                { "Synonyms", Synonyms.Count },
                { "PublicSynonyms", PublicSynonyms.Count },
                { "QueueTables", QueueTables.Count },
                { "Queues", Queues.Count },
                { "Jobs", Jobs.Count },
                { "Schedules", Schedules.Count },
                { "MaterializedViews", MaterializedViews.Count },
                { "MaterializedViewLogs", MaterializedViewLogs.Count },
                { "Clusters", Clusters.Count },
                { "Users", Users.Count }
            };
        }

        /// <summary>
        /// The model holds no connection; texts are in memory.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return Identifier == null ? base.ToString() : Identifier.ToString();
        }
    }
}
