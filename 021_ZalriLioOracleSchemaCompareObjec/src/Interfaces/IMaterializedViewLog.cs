using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    /// <summary>
    /// The flags are nullable, so null (not read) differs from false. The source columns default to
    /// NO.
    /// </summary>
    public interface IMaterializedViewLog : ITableStoredObject, IHasComment
    {
        [Comparison(ComparisonType.Parent)] bool? PrimaryKey { get; } // PRIMARY	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log has a primary key column
        [Comparison(ComparisonType.Parent)] bool? ObjectID { get; } // OBJECT_ID	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log has an object ID column
        [Comparison(ComparisonType.Parent)] bool? RowID { get; } // ROWIDS	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log has an ROWID column
        [Comparison(ComparisonType.Parent)] bool? Sequence { get; } // SEQUENCE	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log has an sequence column
        [Comparison(ComparisonType.Parent)] bool? CommitScn { get; } // COMMIT_SCN	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log has a commit SCN column
        [Comparison(ComparisonType.Parent)] bool? IncludeNewValues { get; } // INCLUDE_NEW_VALUES	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log (also known as a change table) includes new values
        /// <summary>
        /// Uses the RefreshMode declared in this file, not MaterializedViewRefreshMode.
        /// </summary>
        [Comparison(ComparisonType.Parent)] RefreshMode RefreshMode { get; }
        /// <summary>
        /// The staging log applies to the Synchronous refresh mode.
        /// </summary>
        [Comparison(ComparisonType.Parent)] string RefreshModeStagingLog { get; } // STAGING_LOG	VARCHAR2(30 BYTE)
        [Comparison(ComparisonType.Parent)] bool PurgeAsync { get; } // ASYNCHRONOUS	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log supports asynchronous log change capture ('Y' / 'N')
        [Comparison(ComparisonType.Parent)] bool PurgeDeferred { get; } // DEFERRED_ROLLBACK	VARCHAR2(3 BYTE)	Default: NO	Indicates whether the materialized view log supports deferred log changes capture ('Y' / 'N')
        [Comparison(ComparisonType.Parent)] string PurgeStart { get; } // PURGE_START	VARCHAR2(20 BYTE)		Start date of purge
        [Comparison(ComparisonType.Parent)] string PurgeInterval { get; } // PURGE_INTERVAL	VARCHAR2(200 BYTE)		Interval of purge
        /// <summary>
        /// Columns are excluded from comparison.
        /// </summary>
        [Comparison(ComparisonType.None)] KeyedCollection<IColumn> Columns { get; }
    }

    /// <summary>
    /// The refresh mode of a materialized view log: Fast, or Synchronous, which uses a staging log.
    /// </summary>
    public enum RefreshMode
    {
        Fast,
        Synchronous
    }
}
