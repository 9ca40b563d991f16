namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Storage options of a database object.
    /// </summary>
    public interface IStorage : IDatabaseObjectStorage
    {
        /// <summary>
        /// The default tablespace object is assigned to. Default is <c>null</c>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageTablespace)]
        string Tablespace { get; }

        /// <summary>
        /// Indicates the initial extent size for a table.
        /// </summary>
        [Comparison(ComparisonType.None)]
        decimal? InitialExtent { get; }

        /// <summary>
        /// Indicates the secondary extent size for a table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageExtents)]
        decimal? NextExtent { get; }

        /// <summary>
        /// Indicates percent increase for each subsequent extent.  
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        byte? PctIncrease { get; }

        /// <summary>
        /// Indicats the minimum amount of extents for a table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageExtents)]
        decimal? MinExtents { get; }

        /// <summary>
        /// Indicates the maximum amount of extents for a table.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageExtents)]
        decimal? MaxExtents { get; }

        /// <summary>
        /// Indicates the number of freelists for each freelist group. Default is <c>1</c>.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        decimal? FreeLists { get; }

        /// <summary>
        /// Indicates the number of freelist groups. Default is <c>1</c>.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        decimal? FreelistGroups { get; }

        /// <summary>
        /// The buffer pool that blocks of this object are cached in.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        BufferPool BufferPool { get; }

        /// <summary>
        /// Whether changes to this object are logged. NoLogging is an alias for Logging = false.
        /// Defaults to <c>true</c>
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        [ComparisonIfAnyOptionSet(Option.IncludeAllStorage)]
        [ComparisonIfAnyOptionSet(Option.IncludeStorageLogging)]
        bool? Logging { get; }
    }
}
