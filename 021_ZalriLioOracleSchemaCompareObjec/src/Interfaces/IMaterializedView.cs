using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    /// <summary>
    /// The column notes give the data dictionary source and its type for each property.
    /// </summary>
    public interface IMaterializedView : ITableStoredObject, IHasComment, IHasConstraints, IInMemory
    {
        /// <summary>
        /// The master owner and name are not compared, so the same view built over differently
        /// named masters still matches.
        /// </summary>
        [Comparison(ComparisonType.None)] string MasterOwner { get; } // MASTER_OWNER	VARCHAR2(30 BYTE)		Owner of the master detail table(s)
        [Comparison(ComparisonType.None)] string MasterName { get; } // MASTER_NAME	VARCHAR2(30 BYTE)		Name of the master detail table(s)
        [Comparison(ComparisonType.Parent)] string Query { get; }  // QUERY	LONG
        [Comparison(ComparisonType.Parent)] MaterializedViewBuildMode BuildMode { get; } // BUILD_MODE	VARCHAR2(9 BYTE)		This column stores an evaluation of when the materialized view will be built
        [Comparison(ComparisonType.Parent)] bool Updatable { get; } // UPDATABLE	VARCHAR2(1 BYTE)	Default: 'N'	'Y' if the materialized view is updatable; 'N' otherwise
        [Comparison(ComparisonType.Parent)] bool RewriteEnabled { get; } // REWRITE_ENABLED	VARCHAR2(1 BYTE)	Default: 'N'	Indicates whether query rewrite is enabled ('Y'/'N')
        [Comparison(ComparisonType.Parent)] bool TrustedConstraints { get; }
        [Comparison(ComparisonType.Parent)] bool DefaultIndex { get; }
        [Comparison(ComparisonType.Parent)] MaterializedViewRefreshMode RefreshMode { get; }
        [Comparison(ComparisonType.Parent)] MaterializedViewRefreshMethod RefreshMethod { get; }
        [Comparison(ComparisonType.Parent)] MaterializedViewRefreshKey RefreshKey { get; }
        /// <summary>
        /// The only property with no comparison attribute, so it falls back to the default handling
        /// and is not explicitly compared on the parent.
        /// </summary>
        bool NotPrimary { get; }
        [Comparison(ComparisonType.Parent)] string Next { get; }
        [Comparison(ComparisonType.Parent)] string StartWith { get; }
        [Comparison(ComparisonType.Parent)] bool WithReducedPrecisions { get; }
        [Comparison(ComparisonType.Parent)] string EvaluationEdition { get; }
        /// <summary>
        /// The unusable limits are held as strings and compared as text.
        /// </summary>
        [Comparison(ComparisonType.Parent)] string UnusableBefore { get; }
        [Comparison(ComparisonType.Parent)] string UnusableBeginningWith { get; }
        [Comparison(ComparisonType.Parent)] bool IsSegmentDeferred { get; }
        [Comparison(ComparisonType.Parent)] bool Compression { get; }
        /// <summary>
        /// CompressFor is a bool, whereas the data dictionary column holds a compression kind, so
        /// only whether it is set takes part in the comparison.
        /// </summary>
        [Comparison(ComparisonType.Parent)] bool CompressFor { get; }
        [Comparison(ComparisonType.Parent)] string Iot { get; }
        /// <summary>
        /// The in-memory warning is not compared and serves for reporting only.
        /// </summary>
        [Comparison(ComparisonType.None)] bool InMemoryWarning { get; }
    }
}
