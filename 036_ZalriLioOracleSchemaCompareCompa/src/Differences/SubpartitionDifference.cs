#nullable enable
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Captures the differences between two <see cref="ISubpartition"/> objects.
    /// </summary>
    [Difference(typeof(ISubpartition))]
    public sealed class SubpartitionDifference : ObjectDifference<ISubpartition>
    {
        /// <summary>
        /// Created only through the comparison (internal); source and target are the matched pair,
        /// and when one side is missing only the matching one-sided method below sets the flags.
        /// </summary>
        internal SubpartitionDifference(DatabaseComparison comparison, ISubpartition source, ISubpartition target)
            : base(comparison, source, target)
        {
        }

        #region Properties which represent whether there are any differences

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.Value"/> differs between the two objects.
        /// </summary>
        public bool ValueDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.Tablespace"/> differs between the two objects.
        /// </summary>
        public bool TablespaceDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.PartitionIndexing"/> differs between the two objects.
        /// </summary>
        public bool PartitionIndexingDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.InMemory"/> differs between the two objects.
        /// </summary>
        public bool InMemoryDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.InMemoryMemCompress"/> differs between the two objects.
        /// </summary>
        public bool InMemoryMemCompressDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.InMemoryPriority"/> differs between the two objects.
        /// </summary>
        public bool InMemoryPriorityDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.InMemoryDistribute"/> differs between the two objects.
        /// </summary>
        public bool InMemoryDistributeDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.InMemoryDuplicate"/> differs between the two objects.
        /// </summary>
        public bool InMemoryDuplicateDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISubpartition.CompressionLevel"/> differs between the two objects.
        /// </summary>
        public bool CompressionLevelDifferent { get; private set; }

        #endregion

        #region Property Comparison Methods

        /// <summary>
        /// Performs the comparison of properties to determine whether differences exist and stores those differences.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        /// <returns>A <see cref="ComparisonStatus"/> value indicating whether any differences were found.</returns>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Starts as Equal and becomes Different only when at least one flag below is set.
            // Nothing earlier in this method changes it, so the guard further down always passes.
            ComparisonStatus result = ComparisonStatus.Equal;

            // Determine whether/not the names are different.
            ValueDifferent = state.Options[Option.IncludeAllStorage]
                && ObjectInSource.Value != ObjectInTarget.Value;

            // Determine whether/not the tablespaces are different.
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace])
                && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;

            // Determine whether/not the partition indexing are different.
            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
               && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;

            // Determine whether/not the infmemory are different.
            InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;

            // Determine whether/not the inmemorymemcompress are different.
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;

            // Determine whether/not the inmemorypriority are different.
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;

            // Determine whether/not the inmemorydistribute are different.
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;

            // Determine whether/not the inmemoryduplicate are different.
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;

            // Determine whether/not the compressionlevel are different.
            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression])
               && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // Check if any of the properties are different and so we can differ.
            if (result == ComparisonStatus.Equal)
            {
                // Each flag is already false when its option gate is off. For example, if
                // IncludeSubpartitionName and IncludeObjectCompression are both off, a changed
                // CompressionLevel does not make the status Different. The five in-memory flags
                // have no option gate, so any in-memory change always counts.
                if (ValueDifferent
                     || TablespaceDifferent
                     || PartitionIndexingDifferent
                     || InMemoryDifferent
                     || InMemoryMemCompressDifferent
                     || InMemoryPriorityDifferent
                     || InMemoryDistributeDifferent
                     || InMemoryDuplicateDifferent
                     || CompressionLevelDifferent
                    )
                {
                    // One set flag is enough. The individual flags stay available so callers can
                    // see which settings differ.
                    result = ComparisonStatus.Different;
                }
            }

            // Return the result of the comparison.
            return result;
        }

        /// <summary>
        /// Stores the result of the comparison where the object exists in the source but not in the target.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // The source-only case skips option gating altogether. Every flag is set true, even
            // for settings whose Include option is off, so a missing subpartition reports all
            // settings as different.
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
        /// Stores the result of the comparison where the object exists in the target but not in the source.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            // This mirrors the source-only case. Keep both lists in step with the properties
            // above, because any flag added there but left out here would read false for a missing
            // object.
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

        #endregion
    }
}
