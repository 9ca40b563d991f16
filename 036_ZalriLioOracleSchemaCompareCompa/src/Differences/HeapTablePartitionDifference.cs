/*
 * Compares one heap table partition between a source and a target schema and records, as a set of
 * per-property flags and child difference lists, which storage settings differ. CompareProperties
 * runs when the partition exists on both sides: it rebuilds the Subpartitions and LobPartitions
 * lists, sets each flag under the option that governs it, and then calls BothComparison.
 * BothComparison works out NextExtent and decides whether the difference is limited to properties
 * that ALTER TABLE MODIFY PARTITION can change. CompareSourceProperties and
 * CompareTargetProperties handle a partition found on one side only: they mark every flag as
 * different and wrap each child with a null counterpart.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// The attributes take NextExtent out of the generic property comparison, because
    /// BothComparison computes it. They also route LobPartitions to the private
    /// SetLobPartitionsDifferences method instead of a built-in comparator.
    /// </summary>
    [Difference(typeof(IHeapTablePartition))]
    [ComparisonExclusion("NextExtent")]
    [ComparisonMethod("LobPartitions", PropertyComparator.Custom, "SetLobPartitionsDifferences")]
    public sealed class HeapTablePartitionDifference : ObjectDifference<IHeapTablePartition>, ISegmentStorageDifference, IStorageDifference
    {
        internal HeapTablePartitionDifference(DatabaseComparison comparison,
            IHeapTablePartition source,
            IHeapTablePartition target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Returns true when the LOB partitions differ. The comparison is skipped and false is
        /// returned when IgnoreLobStorage is set. Child differences are added to whatever list the
        /// LobPartitions property refers to at call time, which is why BothComparison swaps that
        /// list out before calling it again.
        /// </summary>
        private bool SetLobPartitionsDifferences(IKeyedCollection<ILobPartition> lobPartitionsSource,
            IKeyedCollection<ILobPartition> lobPartitionsTarget, ComparisonState state)
        {
            if (state.Options[Option.IgnoreLobStorage])
                return false;
            // CompareCollections pairs the two collections' items, builds a LobPartitionDifference
            // for each pair (either side may be absent), and adds it to LobPartitions. It returns
            // the combined status.
            var lobPartitionStatus = Utils.CompareCollections(lobPartitionsSource, lobPartitionsTarget, LobPartitions,
                (o1, o2) => new LobPartitionDifference(Comparison, o1, o2), state);
            return lobPartitionStatus != ComparisonStatus.Equal;
        }

        /// <summary>
        /// This is only assigned inside BothComparison's storage-option branch. When neither
        /// IncludeAllStorage nor IncludeStoragePartitioning is set, it keeps whatever value it
        /// already had.
        /// </summary>
        internal bool CanDifferenceBeAppliedByAlterTableModifyPartition { get; private set; }

        /// <summary>
        /// Explicit implementations expose the same source and target partitions through the
        /// segment-storage and storage difference interfaces. This lets shared helpers such as
        /// SegmentStorageDifference.NextExtentComparison work on this class.
        /// </summary>
        ISegmentStorage ISegmentStorageDifference.ObjectInSource { get { return ObjectInSource; } }
        ISegmentStorage ISegmentStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        IStorage IStorageDifference.ObjectInSource { get { return ObjectInSource; } }
        IStorage IStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        ///<summary>
        /// Does the segment storage not have the same 'NextExtent' value between source and target?
        ///</summary>
        public bool NextExtentDifferent { get; private set; }

        /// <summary>
        /// Runs last in CompareProperties, after every other flag is set, because the
        /// modify-partition decision reads those flags. The ref status lets the NextExtent
        /// comparison fold its result into the overall status.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);
            // The subpartition and LOB comparisons below are repeated only to feed the
            // modify-partition decision. The subpartition results go into a new list that is then
            // discarded, so the public Subpartitions list is left unchanged.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
            {
                var subpartitionsStatus = Utils.CompareCollections(ObjectInSource.Subpartitions, ObjectInTarget.Subpartitions,
                    new List<HeapTableSubpartitionDifference>(), (o1, o2) => new HeapTableSubpartitionDifference(Comparison, o1, o2), state);
                // This flag is inverted compared with SetLobPartitionsDifferences: true means the
                // LOB partitions match. It stays true when no LOB-related option is set, so LOBs
                // then never block the modify-partition route.
                bool lobPartitionsStatus = true;
                if(state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] 
                    || state.Options[Option.IncludeStoragePartitioning])
                {
                    // The LobPartitions list filled by CompareProperties is saved and replaced
                    // with an empty one. This stops the second SetLobPartitionsDifferences call
                    // from appending duplicate entries. The saved list is restored right after.
                    var lobPartitions = LobPartitions;
                    LobPartitions = new List<LobPartitionDifference>();
                    lobPartitionsStatus = !SetLobPartitionsDifferences(((ISegmentStorage)ObjectInSource).LobPartitions,
                        ((ISegmentStorage)ObjectInTarget).LobPartitions, state);
                    LobPartitions = lobPartitions;
                }
                // First condition: nothing may differ that MODIFY PARTITION cannot change. That
                // means subpartitions, partition value, partition indexing, LOB partitions,
                // tablespace, min and max extents, free lists and freelist groups.
                var canBeAppliedByAlterTableModifyPartition = subpartitionsStatus == ComparisonStatus.Equal &&
                                                              !ValueDifferent &&
                                                              !PartitionIndexingDifferent &&
                                                              lobPartitionsStatus &&
                                                              !TablespaceDifferent &&
                                                              !MinExtentsDifferent &&
                                                              !MaxExtentsDifferent &&
                                                              !FreeListsDifferent &&
                                                              !FreelistGroupsDifferent;
                // Second condition: at least one modifiable property must differ. For example,
                // with IncludeAllStorage, equal subpartitions and LOBs, and only PctFree changing
                // from 10 to 20, the result is true. If the tablespace also differs, the first
                // condition fails and the result is false.
                CanDifferenceBeAppliedByAlterTableModifyPartition =
                    canBeAppliedByAlterTableModifyPartition
                    && (PctFreeDifferent ||
                        PctUsedDifferent ||
                        IniTransDifferent ||
                        NextExtentDifferent ||
                        PctIncreaseDifferent ||
                        BufferPoolDifferent ||
                        LoggingDifferent ||
                        InMemoryDifferent ||
                        InMemoryMemCompressDifferent ||
                        InMemoryPriorityDifferent ||
                        InMemoryDistributeDifferent ||
                        InMemoryDuplicateDifferent ||
                        CompressionLevelDifferent);
            }
        }

        /// <summary>
        /// The partition exists only in the source, so NextExtent is reported as different without
        /// comparing values.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        /// <summary>
        /// The partition exists only in the target, so NextExtent is reported as different without
        /// comparing values.
        /// </summary>
        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        public List<HeapTableSubpartitionDifference> Subpartitions { get; private set; }
        public bool ValueDifferent { get; private set; }
        public bool PartitionIndexingDifferent { get; private set; }
        public bool PctFreeDifferent { get; private set; }
        public bool PctUsedDifferent { get; private set; }
        public bool IniTransDifferent { get; private set; }
        public List<LobPartitionDifference> LobPartitions { get; private set; }
        public bool TablespaceDifferent { get; private set; }
        public bool PctIncreaseDifferent { get; private set; }
        public bool MinExtentsDifferent { get; private set; }
        public bool MaxExtentsDifferent { get; private set; }
        public bool FreeListsDifferent { get; private set; }
        public bool FreelistGroupsDifferent { get; private set; }
        public bool BufferPoolDifferent { get; private set; }
        public bool LoggingDifferent { get; private set; }
        public bool InMemoryDifferent { get; private set; }
        public bool InMemoryMemCompressDifferent { get; private set; }
        public bool InMemoryPriorityDifferent { get; private set; }
        public bool InMemoryDistributeDifferent { get; private set; }
        public bool InMemoryDuplicateDifferent { get; private set; }
        public bool CompressionLevelDifferent { get; private set; }

        /// <summary>
        /// Each flag is true only when the values differ and a governing option is on.
        /// IncludeAllStorage enables every gated property, and narrower options such as
        /// IncludeStoragePctFree or IncludeStorageExtents enable their own subset. The five
        /// InMemory flags ignore the options and are always compared.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            // Both child lists are recreated on every run, so results from an earlier comparison
            // do not accumulate.
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            LobPartitions = new List<LobPartitionDifference>();
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                // SetStatus
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(ObjectInSource.Subpartitions, ObjectInTarget.Subpartitions,
                        Subpartitions, (o1, o2) => new HeapTableSubpartitionDifference(Comparison, o1, o2), state), ref s);

            // Value, PctUsed, PctIncrease, FreeLists, FreelistGroups and BufferPool are compared
            // only under IncludeAllStorage, because no narrower option covers them.
            ValueDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.Value != ObjectInTarget.Value;
            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;
            PctFreeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree]) &&
                               ObjectInSource.PctFree != ObjectInTarget.PctFree;
            PctUsedDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.PctUsed != ObjectInTarget.PctUsed;
            IniTransDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans]) &&
                                ObjectInSource.IniTrans != ObjectInTarget.IniTrans;
            // This uses the bool overload of SetParentComparisonStatus: a true result from
            // SetLobPartitionsDifferences marks the parent as different.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] ||
                state.Options[Option.IncludeStoragePartitioning])
                // SetStatus
                Utils.SetParentComparisonStatus(SetLobPartitionsDifferences(ObjectInSource.LobPartitions,
                    ObjectInTarget.LobPartitions, state), ref s);
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                                  ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] &&
                                   ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
                                  ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
                                  ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
            FreeListsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] &&
                                      ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
            BufferPoolDifferent = state.Options[Option.IncludeAllStorage] &&
                                  ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
            LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) &&
                               ObjectInSource.Logging != ObjectInTarget.Logging;
            InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;
            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] ||
                                         state.Options[Option.IncludeStorageCompression]) &&
                                        ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // Scalar flags are folded into the status only while it is still Equal. A status
            // already set by subpartitions or LOBs is kept as it is. For example, if only PctFree
            // differs, the status moves from Equal to Different here.
            if (s == ComparisonStatus.Equal)
            {
                if (ValueDifferent ||
                    PartitionIndexingDifferent ||
                    PctFreeDifferent ||
                    PctUsedDifferent ||
                    IniTransDifferent ||
                    TablespaceDifferent ||
                    PctIncreaseDifferent ||
                    MinExtentsDifferent ||
                    MaxExtentsDifferent ||
                    FreeListsDifferent ||
                    FreelistGroupsDifferent ||
                    BufferPoolDifferent ||
                    LoggingDifferent ||
                    InMemoryDifferent ||
                    InMemoryMemCompressDifferent ||
                    InMemoryPriorityDifferent ||
                    InMemoryDistributeDifferent ||
                    InMemoryDuplicateDifferent ||
                    CompressionLevelDifferent)
                    s = ComparisonStatus.Different;
            }
            // BothComparison may still change the status through the NextExtent comparison. It
            // also sets CanDifferenceBeAppliedByAlterTableModifyPartition, so it must follow the
            // flag assignments above.
            BothComparison(state, ref s);
            return s;
        }

        /// <summary>
        /// Options are not consulted here, so every property flag is set to true whatever the
        /// storage settings are. Child subpartitions and LOB partitions are each wrapped as a
        /// difference with a null target.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.Subpartitions, Subpartitions, obj => new HeapTableSubpartitionDifference(Comparison, obj, null), state);
            ValueDifferent = true;
            PartitionIndexingDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // LOB partitions are read through the ISegmentStorage view of the source, matching how
            // BothComparison reaches them. IgnoreLobStorage is not checked on this path.
            Utils.CompareOnlyInOneCollection(((ISegmentStorage)ObjectInSource).LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, obj, null), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            InMemoryPriorityDifferent = true;
            InMemoryDistributeDifferent = true;
            InMemoryDuplicateDifferent = true;
            CompressionLevelDifferent = true;
            SourceComparison(state);
        }

        /// <summary>
        /// This mirrors CompareSourceProperties for a partition present only in the target. Every
        /// flag is set to true, and each child subpartition and LOB partition is wrapped with a
        /// null source.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            Subpartitions = new List<HeapTableSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.Subpartitions, Subpartitions, obj => new HeapTableSubpartitionDifference(Comparison, null, obj), state);
            ValueDifferent = true;
            PartitionIndexingDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // The target's LOB partitions are read through its ISegmentStorage view, and the
            // source side of each resulting difference is null.
            Utils.CompareOnlyInOneCollection(((ISegmentStorage)ObjectInTarget).LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, null, obj), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            InMemoryPriorityDifferent = true;
            InMemoryDistributeDifferent = true;
            InMemoryDuplicateDifferent = true;
            CompressionLevelDifferent = true;
            TargetComparison(state);
        }
    }
}
