using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Contains the result of comparing two index subpartition objects.
    /// </summary>
    [Difference(typeof(IIndexSubpartition))]
    public sealed class IndexSubpartitionDifference : ObjectDifference<IIndexSubpartition> 
    {
        /// <summary>
        /// Returns whether the index subpartition is unusable.
        /// </summary>
        public bool UnusableDifferent { get; private set; }

        /// <summary>
        /// Returns whether value identifying the subpartition is diferent.
        /// </summary>
        public bool ValueDifferent { get; private set; }

        /// <summary>
        /// Returns whether the tablespace differs between subpartitions.
        /// </summary>
        public bool TablespaceDifferent { get; private set; }

        /// <summary>
        /// Returns whether the partition indexing is different.
        /// </summary>
        public bool PartitionIndexingDifferent { get; private set; }

        /// <summary>
        /// Returns whether the inmemory attribute is different.
        /// </summary>
		public bool InMemoryDifferent { get; private set; }

		/// <summary>
		/// Returns whether the inmemory_compress attribute is different.
		/// </summary>
		public bool InMemoryMemCompressDifferent { get; private set; }

		/// <summary>
		/// Returns whether the inmemory_priority attribute is different.
		/// </summary>
		public bool InMemoryPriorityDifferent { get; private set; }

		/// <summary>
		/// Returns whether the inmemory_distribute attribute is different.
		/// </summary>
		public bool InMemoryDistributeDifferent { get; private set; }

		/// <summary>
		/// Returns whether the inmemory_duplicate attribute is different.
		/// </summary>
		public bool InMemoryDuplicateDifferent { get; private set; }

        /// <summary>
        /// Returns whether the compress setting is different.
        /// </summary>
        public bool CompressionLevelDifferent { get; private set; }

        ///<summary>
        /// Constructs an index subpartition comparison.
        ///</summary>
        ///<param name="comparison">The comparison object.</param>
        ///<param name="source">Index subpartition in source database.</param>
        ///<param name="target">Index subpartition in target database.</param>
        internal IndexSubpartitionDifference(DatabaseComparison comparison, IIndexSubpartition source, IIndexSubpartition target)
            : base(comparison, source, target)
        {

        }

        /// <summary>
        /// Sets each difference flag according to the selected options and returns Different if any
        /// flag is set.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;

            // Unusable and value are checked only when property values are selected.
            UnusableDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.Unusable != ObjectInTarget.Unusable;

            ValueDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.Value != ObjectInTarget.Value;

            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                    ObjectInSource.Tablespace != ObjectInTarget.Tablespace;

            // Partition indexing is enabled by property values or the storage partitions option.
            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;

			// The in-memory attributes are compared whatever options are set, unlike the
			// properties above.
			InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
			InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
			InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
			InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
			InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;

            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // s is still Equal at this point because nothing above changes it, so the status comes
            // from the flags alone.
            if (s == ComparisonStatus.Equal)
            {
                if (UnusableDifferent ||
                    ValueDifferent ||
                    TablespaceDifferent ||
                    PartitionIndexingDifferent ||
					InMemoryDifferent ||
					InMemoryMemCompressDifferent ||
					InMemoryPriorityDifferent ||
					InMemoryDistributeDifferent ||
					InMemoryDuplicateDifferent ||
					CompressionLevelDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }

            return s;
        }

        /// <summary>
        /// With the subpartition on the source side only, every property counts as different.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            UnusableDifferent = true;
            ValueDifferent = true;
            TablespaceDifferent = true;
            PartitionIndexingDifferent = true;
            InMemoryDifferent = true;
			InMemoryMemCompressDifferent = true;
			InMemoryPriorityDifferent = true;
			InMemoryDistributeDifferent = true;
			InMemoryDuplicateDifferent = true;
            CompressionLevelDifferent = true;
        }

        /// <summary>
        /// With the subpartition on the target side only, every property counts as different.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            UnusableDifferent = true;
            ValueDifferent = true;
            TablespaceDifferent = true;
			PartitionIndexingDifferent = true;
			InMemoryDifferent = true;
			InMemoryMemCompressDifferent = true;
			InMemoryPriorityDifferent = true;
			InMemoryDistributeDifferent = true;
			InMemoryDuplicateDifferent = true;
			CompressionLevelDifferent = true;
        }
    }
}
