using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// Represents the difference between two heap table partitions
    /// </summary>
    [Difference(typeof(IHeapTablePartition))]
    [ComparisonExclusion("NextExtent")]
    public sealed class HeapTablePartitionDifference : ObjectDifference<IHeapTablePartition>, ISegmentStorageDifference, IStorageDifference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeapTablePartitionDifference"/> class.
        /// </summary>
        /// <param name="comparison">The comparison.</param>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        internal HeapTablePartitionDifference(DatabaseComparison comparison, IHeapTablePartition source, IHeapTablePartition target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// The explicit interface members give shared storage comparison code typed access to both
        /// sides without exposing extra public properties; they return the same objects as the base
        /// class.
        /// </summary>
        ISegmentStorage ISegmentStorageDifference.ObjectInSource
        {
            get { return ObjectInSource; }
        }

        ISegmentStorage ISegmentStorageDifference.ObjectInTarget
        {
            get { return ObjectInTarget; }
        }

        IStorage IStorageDifference.ObjectInSource
        {
            get { return ObjectInSource; }
        }

        IStorage IStorageDifference.ObjectInTarget
        {
            get { return ObjectInTarget; }
        }

        /// <summary>
        /// Delegates NextExtent to the shared segment storage helper so all segment storage
        /// differences treat it the same way; the helper may update the status passed by reference.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, Comparison, this, ref s);
        }

        /// <summary>
        /// With the partition only in the source, there is nothing to compare against, so
        /// NextExtent counts as different.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        /// <summary>
        /// With the partition only in the target, NextExtent counts as different, as in the
        /// source-only case.
        /// </summary>
        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        /// <summary>
        /// Gets the subpartition differences.
        /// </summary>
        /// <value>The subpartition differences.</value>
        public List<HeapTableSubpartitionDifference> Subpartitions { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [value different].
        /// </summary>
        /// <value><c>true</c> if [value different]; otherwise, <c>false</c>.</value>
        public bool ValueDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [partition indexing different].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [partition indexing different]; otherwise, <c>false</c>.
        /// </value>
        public bool PartitionIndexingDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [PCT free different].
        /// </summary>
        /// <value><c>true</c> if [PCT free different]; otherwise, <c>false</c>.</value>
        public bool PctFreeDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [PCT used different].
        /// </summary>
        /// <value><c>true</c> if [PCT used different]; otherwise, <c>false</c>.</value>
        public bool PctUsedDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [ini trans different].
        /// </summary>
        /// <value><c>true</c> if [ini trans different]; otherwise, <c>false</c>.</value>
        public bool IniTransDifferent { get; private set; }
        /// <summary>
        /// Gets the LOB partition differences.
        /// </summary>
        /// <value>The LOB partition differences.</value>
        public List<LobPartitionDifference> LobPartitions { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [tablespace different].
        /// </summary>
        /// <value><c>true</c> if [tablespace different]; otherwise, <c>false</c>.</value>
        public bool TablespaceDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [next extent different].
        /// </summary>
        /// <value><c>true</c> if [next extent different]; otherwise, <c>false</c>.</value>
        public bool NextExtentDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [PCT increase different].
        /// </summary>
        /// <value><c>true</c> if [PCT increase different]; otherwise, <c>false</c>.</value>
        public bool PctIncreaseDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [min extents different].
        /// </summary>
        /// <value><c>true</c> if [min extents different]; otherwise, <c>false</c>.</value>
        public bool MinExtentsDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [max extents different].
        /// </summary>
        /// <value><c>true</c> if [max extents different]; otherwise, <c>false</c>.</value>
        public bool MaxExtentsDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [free lists different].
        /// </summary>
        /// <value><c>true</c> if [free lists different]; otherwise, <c>false</c>.</value>
        public bool FreeListsDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [freelist groups different].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [freelist groups different]; otherwise, <c>false</c>.
        /// </value>
        public bool FreelistGroupsDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [buffer pool different].
        /// </summary>
        /// <value><c>true</c> if [buffer pool different]; otherwise, <c>false</c>.</value>
        public bool BufferPoolDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [logging different].
        /// </summary>
        /// <value><c>true</c> if [logging different]; otherwise, <c>false</c>.</value>
        public bool LoggingDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [in memory different].
        /// </summary>
        /// <value><c>true</c> if [in memory different]; otherwise, <c>false</c>.</value>
        public bool InMemoryDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [in memory mem compress different].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [in memory mem compress different]; otherwise, <c>false</c>.
        /// </value>
        public bool InMemoryMemCompressDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [in memory priority different].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [in memory priority different]; otherwise, <c>false</c>.
        /// </value>
        public bool InMemoryPriorityDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [in memory distribute different].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [in memory distribute different]; otherwise, <c>false</c>.
        /// </value>
        public bool InMemoryDistributeDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [in memory duplicate different].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [in memory duplicate different]; otherwise, <c>false</c>.
        /// </value>
        public bool InMemoryDuplicateDifferent { get; private set; }
        /// <summary>
        /// Gets a value indicating whether [compression level different].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [compression level different]; otherwise, <c>false</c>.
        /// </value>
        public bool CompressionLevelDifferent { get; private set; }

        /// <summary>
        /// Compares the properties.
        /// </summary>
        /// <returns></returns>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Status begins Equal; sub-partition and LOB-partition differences fold into it
            // through SetParentComparisonStatus, and the flag checks below can only move it from
            // Equal to Different, never back.
            ComparisonStatus status = ComparisonStatus.Equal;

            // Both lists are rebuilt on every comparison so results from an earlier run cannot
            // leak in; they are empty, not null, when the options skip the collection comparisons.
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            LobPartitions = new List<LobPartitionDifference>();

            // Sub-partitions are compared when either full segment comparison or sub-partition
            // comparison is enabled; with both off, the list stays empty and adds nothing to the
            // status.
            if (state.Options[Option.Table_CompareSegment]
                || state.Options[Option.Table_CompareSubpartitions])
            {
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.Subpartitions,
                                                                         ObjectInTarget.Subpartitions,
                                                                         Subpartitions,
                                                                         (o1, o2) => new HeapTableSubpartitionDifference(
                                                                                         Comparison, o1,
                                                                                         o2), state), ref status);
            }

            // Every flag below is gated the same way: it is true only if an enabling option is on
            // and the source and target values differ. With all options off, every gated flag is
            // false whatever the values are.
            ValueDifferent = state.Options[Option.Table_CompareSegment]
                           && (ObjectInSource.Value != ObjectInTarget.Value);

            // Partition indexing shares the sub-partition gate rather than a storage option, so
            // enabling sub-partition comparison alone can report it.
            PartitionIndexingDifferent = (state.Options[Option.Table_CompareSegment] || state.Options[Option.Table_CompareSubpartitions])
                                      && (ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing);

            // The int? casts compare values, with null equal only to null, so a setting missing on
            // both sides counts as equal and one missing on only one side counts as different.
            PctFreeDifferent = (state.Options[Option.Table_CompareSegment]
                             || state.Options[Option.SegmentStorage_ComparePctFree])
                             && (((int?)ObjectInSource.PctFree) != ((int?)ObjectInTarget.PctFree));

            PctUsedDifferent = state.Options[Option.Table_CompareSegment]
                             && (((int?)ObjectInSource.PctUsed) != ((int?)ObjectInTarget.PctUsed));

            IniTransDifferent = (state.Options[Option.Table_CompareSegment]
                              || state.Options[Option.SegmentStorage_CompareIniTrans])
                              && (((int?)ObjectInSource.IniTrans) != ((int?)ObjectInTarget.IniTrans));

            // LOB partitions have the widest gate: segment, LOB or sub-partition comparison each
            // enables them on its own.
            if (state.Options[Option.Table_CompareSegment]
                || state.Options[Option.Table_CompareLobs]
                || state.Options[Option.Table_CompareSubpartitions])
            {
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobPartitions,
                                                                         ObjectInTarget.LobPartitions, LobPartitions,
                                                                         (o1, o2) => new LobPartitionDifference(
                                                                                         Comparison, o1, o2),
                                                                         state), ref status);
            }

            // Tablespace uses the partition-level option, not a segment-storage option, alongside
            // full segment comparison.
            TablespaceDifferent = (state.Options[Option.Table_CompareSegment]
                                || state.Options[Option.Partition_CompareTablespaces])
                               && (ObjectInSource.Tablespace != ObjectInTarget.Tablespace);

            PctIncreaseDifferent = state.Options[Option.Table_CompareSegment]
                                 && (((int?)ObjectInSource.PctIncrease) != ((int?)ObjectInTarget.PctIncrease));

            // Min and max extents share one option, so they are always enabled or disabled
            // together.
            MinExtentsDifferent = (state.Options[Option.Table_CompareSegment]
                                || state.Options[Option.SegmentStorage_CompareExtents])
                               && (ObjectInSource.MinExtents != ObjectInTarget.MinExtents);

            MaxExtentsDifferent = (state.Options[Option.Table_CompareSegment]
                                || state.Options[Option.SegmentStorage_CompareExtents])
                               && (ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents);

            FreeListsDifferent = state.Options[Option.Table_CompareSegment]
                               && (ObjectInSource.FreeLists != ObjectInTarget.FreeLists);

            FreelistGroupsDifferent = state.Options[Option.Table_CompareSegment]
                                    && (ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups);

            BufferPoolDifferent = state.Options[Option.Table_CompareSegment]
                                && (ObjectInSource.BufferPool != ObjectInTarget.BufferPool);

            LoggingDifferent = (state.Options[Option.Table_CompareSegment]
                             || state.Options[Option.SegmentStorage_CompareLogging])
                            && (ObjectInSource.Logging != ObjectInTarget.Logging);

            // The in-memory flags are not gated by any option, so a difference in these settings
            // always counts, even with every comparison option off.
            InMemoryDifferent = (ObjectInSource).InMemory != (ObjectInTarget).InMemory;
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;

            // Compression level is enabled by either full segment comparison or the
            // compression-level option.
            CompressionLevelDifferent = (state.Options[Option.Table_CompareSegment]
              || state.Options[Option.Compression_CompareLevel])
             && (ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel);

            // The flags only matter when the collections left the status Equal; once a child
            // difference has set a status, these flags do not override it.
            if (status == ComparisonStatus.Equal)
            {
                // A new flag needs to be added here as well as to the two one-sided methods below,
                // or it will be computed but never change the status.
                if (ValueDifferent
                 || PartitionIndexingDifferent
                 || PctFreeDifferent
                 || PctUsedDifferent
                 || IniTransDifferent
                 || TablespaceDifferent
                 || PctIncreaseDifferent
                 || MinExtentsDifferent
                 || MaxExtentsDifferent
                 || FreeListsDifferent
                 || FreelistGroupsDifferent
                 || BufferPoolDifferent
                 || LoggingDifferent
                 || InMemoryDifferent
                 || this.InMemoryMemCompressDifferent
                 || this.InMemoryPriorityDifferent
                 || this.InMemoryDistributeDifferent
                 || this.InMemoryDuplicateDifferent
                 || this.CompressionLevelDifferent
                )
                {
                    status = ComparisonStatus.Different;
                }
            }

            // This runs after the flag check, so NextExtent is left out of the Different decision
            // above and is handled by the shared segment storage comparison, which receives the
            // status by reference and can change it. This matches the NextExtent comparison
            // exclusion on the class.
            BothComparison(state, ref status);
            // The status returned may come from the child collections, the flag check, or the
            // NextExtent comparison, whichever changed it last.
            return status;
        }

        /// <summary>
        /// Compares the source properties.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // With no target partition, each source sub-partition becomes a one-sided difference
            // whose target is null, with no option gating, unlike the two-sided comparison.
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.Subpartitions,
                                                     Subpartitions,
                                                     o => new HeapTableSubpartitionDifference(Comparison, o, null),
                                                     state);

            // Every flag is set true with no option checks, because a partition that exists on one
            // side only differs in every setting.
            ValueDifferent =
            PartitionIndexingDifferent =
            PctFreeDifferent =
            PctUsedDifferent =
            IniTransDifferent = true;

            // LOB partitions get the same one-sided handling as sub-partitions, with a null
            // target.
            LobPartitions = new List<LobPartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions,
                                             LobPartitions,
                                             o => new LobPartitionDifference(Comparison, o, null),
                                             state);

            // This chain includes the in-memory and compression flags, so all properties read as
            // different for a source-only partition.
            TablespaceDifferent =
            PctIncreaseDifferent =
            MinExtentsDifferent =
            MaxExtentsDifferent =
            FreeListsDifferent =
            FreelistGroupsDifferent =
            BufferPoolDifferent =
            LoggingDifferent =
            InMemoryDifferent =
            this.InMemoryMemCompressDifferent =
            this.InMemoryPriorityDifferent =
            this.InMemoryDistributeDifferent =
            this.InMemoryDuplicateDifferent =
            this.CompressionLevelDifferent =
            true;

            // Called last so NextExtent is set alongside the other flags.
            SourceComparison(state);
        }

        /// <summary>
        /// Compares the target properties.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            // Mirror of the source-only case: each target sub-partition becomes a difference whose
            // source is null.
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.Subpartitions,
                                             Subpartitions,
                                             o => new HeapTableSubpartitionDifference(Comparison, null, o),
                                             state);

            // Every flag is set true with no option checks, because a partition on one side only
            // differs in every setting.
            ValueDifferent =
            PartitionIndexingDifferent =
            PctFreeDifferent =
            PctUsedDifferent =
            IniTransDifferent = true;

            // LOB partitions that exist only in the target get a null source.
            LobPartitions = new List<LobPartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions,
                                             LobPartitions,
                                             o => new LobPartitionDifference(Comparison, null, o),
                                             state);

            // Any flag added to this class needs to be set here too, or a target-only partition
            // will report it as equal.
            TablespaceDifferent =
            PctIncreaseDifferent =
            MinExtentsDifferent =
            MaxExtentsDifferent =
            FreeListsDifferent =
            FreelistGroupsDifferent =
            BufferPoolDifferent =
            LoggingDifferent =
            InMemoryDifferent =
            this.InMemoryMemCompressDifferent =
            this.InMemoryPriorityDifferent =
            this.InMemoryDistributeDifferent =
            this.InMemoryDuplicateDifferent =
            this.CompressionLevelDifferent =
            true;

            TargetComparison(state);
        }
    }
}
