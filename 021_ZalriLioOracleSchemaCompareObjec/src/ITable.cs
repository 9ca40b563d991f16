using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// A table in a schema.
    /// </summary>
    public interface ITable : ITableStoredObject, IHasComment, IHasConstraints, IInMemory
    {
        /// <summary>
        /// Any referential constraints applying to this table. See <see cref="IRefConstraint"/>.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IKeyedCollection<IRefConstraint> RefConstraints { get; }

        /// <summary>
        /// Any primary key used to make this table an Index-Organized Table.
        /// </summary>
        [Comparison(ComparisonType.None)]
        IIndexConstraint IOTConstraint { get; }

        /// <summary>
        /// The log groups defined on this table.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IKeyedCollection<ILogGroup> SupplementalLogGroups { get; }

        /// <summary>
        /// Contains information about where the data residing in this table is stored externally to the table itself.
        /// Null if data is accessible internally. 
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IExternalInformation ExternalInformation { get; }

        /// <summary>
        /// If <c>true</c> then the Row:ID of a row may change as rows are inserted or table segments resize.
        /// If <c>false</c> (default) then the Row:ID is guaranteed not to change.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool RowMovement { get; }

        /// <summary>
        /// Indicates if this tables data is all temporary and should not be saved by Oracle. Defaults to <c>false</c>.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Temporary { get; }

        /// <summary>
        /// Indicates if this table is read only. When this option is set you cannot issue any update/delete/insert (DML) statement against this table. Defaults to <c>false</c>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool Readonly { get; }

        /// <summary>
        /// Indicates whether table locks are enabled on this table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool TableLock { get; }

        /// <summary>
        /// The length of time the data in this temporary table will be kept before being removed. If this table is not temporary then this
        /// value will be <c>null</c>.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        TemporaryDataDuration? TemporaryDataDuration { get; }

        /// <summary>
        /// Indicates whether row archival is enabled on this table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool RowArchival { get; }

        /// <summary>
        /// ILM Policies to be created when creating this table.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageIlmPolicies)]
        IKeyedCollection<IIlmPolicy> IlmPolicies { get; }

        /// <summary>
        /// If the table was fetched with database version without in memory option support - this flag will be set to <c>true</c> in order to notify about that warning dependent code like reporting and upgrade.
        /// </summary>
        [Comparison(ComparisonType.None)]
        bool InMemoryWarning { get; }

        /// <summary>
        /// The partial indexing setting of this table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStoragePartitioning)]
        PartitionIndexing PartitionIndexing { get; set; }

        /// <summary>
        /// Indicates whether the table's segment is deferred segment
        /// </summary>
        [Comparison(ComparisonType.None)]
        bool IsSegmentDeferred { get; }

        /// <summary>
        /// Indicates if the table is used for prebuilt.
        /// </summary>
        [Comparison(ComparisonType.None)]
        bool UsedAsPrebuilt { get; }
        /// <summary>
        /// PeriodFor definitions. Valid and null only if we're on the database that supports the <c>Period</c> feature.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IKeyedCollection<IPeriodFor> PeriodFors { get; }

        /// <summary>
        /// Present only on the Clustered tables. Represents (re)building operations handling clusters.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IClustering Clustering { get; }

        /// <summary>
        /// The nested tables of this table.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IKeyedCollection<INestedTable> NestedTables { get; }
    }
}
