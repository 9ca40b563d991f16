/*
 * Compares two partitioned heap-table storage descriptions, source and target, recording one flag
 * per storage property plus child difference lists for partitions, subpartition template entries
 * and LOB partitions. CompareProperties handles the case with both objects: each property is
 * checked only when an option in state.Options enables its category, and child collections are
 * compared through Utils.CompareCollections and folded into a running status. Any raised flag
 * turns an Equal status into Different, and BothComparison then adds the next-extent and
 * subpartition-count checks. CompareSourceProperties and CompareTargetProperties fill the same
 * members from one object alone, passing null for the missing side and marking every flag true.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// The third argument names the private SetLobPartitionsDifferences method as a string, so
    /// renaming that method means changing this string to match.
    /// </summary>
    [Difference(typeof(IPartitionedHeapTableStorage))]
    [ComparisonExclusion("NextExtent")]
    [ComparisonMethod("LobPartitions", PropertyComparator.Custom, "SetLobPartitionsDifferences")]
    public sealed class PartitionedHeapTableStorageDifference : StorageDifference<IPartitionedHeapTableStorage>, ISegmentStorageDifference, IStorageDifference
    {
        /// <summary>
        /// Internal, so instances are only created within this assembly; all state is held by the
        /// base class until a comparison method fills the properties below.
        /// </summary>
        internal PartitionedHeapTableStorageDifference(DatabaseComparison comparison, IPartitionedHeapTableStorage source, IPartitionedHeapTableStorage target)
          : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Set to true only by BothComparison, when the partitioning option is on and the two
        /// subpartition templates report different counts; nothing in this class sets it to false.
        /// </summary>
        public bool SubpartitionTemplateCountDifferent { get; private set; }

        /// <summary>
        /// Returns true when the LOB partition sets differ. With IgnoreLobStorage on it returns
        /// false before touching LobPartitions, so the list stays empty, as CompareProperties
        /// created it.
        /// </summary>
        private bool SetLobPartitionsDifferences(IKeyedCollection<ILobPartition> lobPartitionsSource, IKeyedCollection<ILobPartition> lobPartitionsTarget, ComparisonState state)
        {
            if (state.Options[Option.IgnoreLobStorage])
                return false;
            // CompareCollections adds a LobPartitionDifference to LobPartitions for each compared
            // pair; any status other than Equal counts as a difference.
            return Utils.CompareCollections(lobPartitionsSource, lobPartitionsTarget, LobPartitions, (o1, o2) => new LobPartitionDifference(((IDifference)this).Comparison, o1, o2), state) != ComparisonStatus.Equal;
        }

        /// <summary>
        /// These explicit interface members return the same ObjectInSource and ObjectInTarget
        /// objects, typed as ISegmentStorage or IStorage, so code working through either interface
        /// reaches the partitioned storage without a cast.
        /// </summary>
        ISegmentStorage ISegmentStorageDifference.ObjectInSource { get { return ObjectInSource; } }

        ISegmentStorage ISegmentStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        IStorage IStorageDifference.ObjectInSource { get { return ObjectInSource; } }

        IStorage IStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        /// <summary>
        /// Runs last in CompareProperties and takes the status by ref, so it can turn an Equal
        /// result into Different on its own, after the summary check has already run.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            // NextExtentComparison both returns the flag and may update s; NextExtent is left out
            // of the attribute-driven comparison and handled only here and in the one-sided
            // methods.
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);

            // Uses HasStorageOption rather than the option indexer used in CompareProperties, and
            // reads SubpartitionTemplate.SubpartitionCount from both objects.
            if (state.Options.HasStorageOption(Option.IncludeStoragePartitioning) && ObjectInSource.SubpartitionTemplate.SubpartitionCount != ObjectInTarget.SubpartitionTemplate.SubpartitionCount)
            {
                SubpartitionTemplateCountDifferent = true;
                s = ComparisonStatus.Different;
            }
        }

        /// <summary>
        /// With only a source object there is nothing to compare the next extent against, so the
        /// flag is simply raised.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        public bool ReferencePartitionKeyDifferent { get; private set; }
        /// <summary>
        /// Child difference list, replaced with a new instance on every comparison run, so it never
        /// holds entries from an earlier run.
        /// </summary>
        public List<HeapTablePartitionDifference> Partitions { get; private set; }
        public List<SubpartitionDifference> SubpartitionTemplate { get; private set; }
        public bool IsAutomaticDifferent { get; private set; }
        public bool PartitioningTypeDifferent { get; private set; }
        public bool SubpartitioningTypeDifferent { get; private set; }
        public bool PartitionFieldsDifferent { get; private set; }
        public bool SubpartitionFieldsDifferent { get; private set; }
        public bool RangeIntervalExpressionDifferent { get; private set; }
        public bool RangeTableSpacesDifferent { get; private set; }
        public bool PctFreeDifferent { get; private set; }
        public bool PctUsedDifferent { get; private set; }
        public bool IniTransDifferent { get; private set; }
        public List<LobPartitionDifference> LobPartitions { get; private set; }
        public bool TablespaceDifferent { get; private set; }
        /// <summary>
        /// Not computed in the option-gated block; only BothComparison, SourceComparison and
        /// TargetComparison set it.
        /// </summary>
        public bool NextExtentDifferent { get; private set; }
        public bool PctIncreaseDifferent { get; private set; }
        public bool MinExtentsDifferent { get; private set; }
        public bool MaxExtentsDifferent { get; private set; }
        public bool FreeListsDifferent { get; private set; }
        public bool FreelistGroupsDifferent { get; private set; }
        public bool BufferPoolDifferent { get; private set; }
        public bool LoggingDifferent { get; private set; }
        public bool CompressionLevelDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Starts at Equal; each child collection comparison folds its result into s through
            // SetParentComparisonStatus.
            var s = ComparisonStatus.Equal;

            // The lists are recreated before any gate is checked, so a disabled category leaves an
            // empty list rather than null or old entries.
            Partitions = new List<HeapTablePartitionDifference>();
            SubpartitionTemplate = new List<SubpartitionDifference>();
            LobPartitions = new List<LobPartitionDifference>();

            ReferencePartitionKeyDifferent = (
                state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]
                ) && ObjectInSource.ReferencePartitionKey != ObjectInTarget.ReferencePartitionKey;
            // Partition and subpartition template children are only built when all storage or
            // storage partitioning is included; otherwise both lists stay empty and s is untouched
            // by them.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.Partitions, ObjectInTarget.Partitions, Partitions, (o1, o2) => new HeapTablePartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.SubpartitionTemplate, ObjectInTarget.SubpartitionTemplate, SubpartitionTemplate, (o1, o2) => new SubpartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
            IsAutomaticDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.IsAutomatic != ObjectInTarget.IsAutomatic;
            PartitioningTypeDifferent = (
                state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]
                ) && ObjectInSource.PartitioningType != ObjectInTarget.PartitioningType;
            SubpartitioningTypeDifferent = (
                state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]
                ) && ObjectInSource.SubpartitioningType != ObjectInTarget.SubpartitioningType;
            // Reset first, so when the gate is off this flag is false. The same applies to
            // SubpartitionFieldsDifferent and RangeTableSpacesDifferent below.
            PartitionFieldsDifferent = SubpartitionFieldsDifferent = RangeTableSpacesDifferent = false;
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                PartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.PartitionFields, ObjectInTarget.PartitionFields);
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                SubpartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.SubpartitionFields, ObjectInTarget.SubpartitionFields);
            RangeIntervalExpressionDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.RangeIntervalExpression != ObjectInTarget.RangeIntervalExpression;
            // Gated by the tablespace option, not the partitioning option, even though the range
            // tablespaces belong to the partitioning scheme.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace])
                RangeTableSpacesDifferent = !Utils.CollectionsEqual(ObjectInSource.RangeTableSpaces, ObjectInTarget.RangeTableSpaces);
            // PctFree and IniTrans each have their own option as well as IncludeAllStorage;
            // PctUsed below has none, so it is only compared when all storage is included.
            PctFreeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree]) &&
                               (int?)ObjectInSource.PctFree != (int?)ObjectInTarget.PctFree;
            PctUsedDifferent = state.Options[Option.IncludeAllStorage] &&
                               (int?)ObjectInSource.PctUsed != (int?)ObjectInTarget.PctUsed;
            IniTransDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans]) &&
                               (int?)ObjectInSource.IniTrans != (int?)ObjectInTarget.IniTrans;
            // Three options can open this gate, but SetLobPartitionsDifferences also checks
            // IgnoreLobStorage, which overrides all three and skips the comparison.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning])
                Utils.SetParentComparisonStatus(SetLobPartitionsDifferences(ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, state), ref s);
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                                  ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            // PctIncrease, FreeLists, FreelistGroups and BufferPool have no dedicated option; each
            // is compared only under IncludeAllStorage.
            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] &&
                                   (int?)ObjectInSource.PctIncrease != (int?)ObjectInTarget.PctIncrease;
            // MinExtents and MaxExtents share IncludeStorageExtents as their specific option.
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
            FreeListsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
            BufferPoolDifferent = state.Options[Option.IncludeAllStorage] &&
                                  ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
            LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) &&
                               ObjectInSource.Logging != ObjectInTarget.Logging;
            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) &&
                                        ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // Only upgrades an Equal status, so a result already set by the child collection
            // comparisons is kept. For example, with only IncludeStoragePctFree on and PctFree
            // differing, every other flag is false, s is still Equal here, and it becomes
            // Different.
            if (s == ComparisonStatus.Equal &&
                (ReferencePartitionKeyDifferent ||
                 IsAutomaticDifferent ||
                 PartitioningTypeDifferent ||
                 SubpartitioningTypeDifferent ||
                 PartitionFieldsDifferent ||
                 SubpartitionFieldsDifferent ||
                 RangeIntervalExpressionDifferent ||
                 RangeTableSpacesDifferent ||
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
                 CompressionLevelDifferent
                ))
                s = ComparisonStatus.Different;

            // Must stay after the summary check above; the flags it sets are not part of that
            // check and it updates s itself.
            BothComparison(state, ref s);

            return s;
        }

        /// <summary>
        /// No options are consulted here: every flag is raised and every child list is built from
        /// the source object alone, with null passed as the target of each child difference.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            ReferencePartitionKeyDifferent = true;
            Partitions = new List<HeapTablePartitionDifference>();
            // Each source partition becomes a HeapTablePartitionDifference with no target, so the
            // child list mirrors the source collection.
            Utils.CompareOnlyInOneCollection(ObjectInSource.Partitions, Partitions, obj => new HeapTablePartitionDifference(((IDifference)this).Comparison, obj, null), state);
            SubpartitionTemplate = new List<SubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.SubpartitionTemplate, SubpartitionTemplate, obj => new SubpartitionDifference(((IDifference)this).Comparison, obj, null), state);
            IsAutomaticDifferent = true;
            PartitioningTypeDifferent = true;
            SubpartitioningTypeDifferent = true;
            PartitionFieldsDifferent = true;
            SubpartitionFieldsDifferent = true;
            RangeIntervalExpressionDifferent = true;
            RangeTableSpacesDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // LOB partitions are listed here even when IgnoreLobStorage is set, since this path
            // never calls SetLobPartitionsDifferences.
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions, obj => new LobPartitionDifference(((IDifference)this).Comparison, obj, null), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            CompressionLevelDifferent = true;
            // Raises NextExtentDifferent; SubpartitionTemplateCountDifferent is not touched on
            // this path.
            SourceComparison(state);
        }

        /// <summary>
        /// Mirror of CompareSourceProperties for an object present only in the target: children are
        /// built with null as their source and every flag is raised.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state)
        {
            ReferencePartitionKeyDifferent = true;
            Partitions = new List<HeapTablePartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.Partitions, Partitions, obj => new HeapTablePartitionDifference(((IDifference)this).Comparison, null, obj), state);
            SubpartitionTemplate = new List<SubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.SubpartitionTemplate, SubpartitionTemplate, obj => new SubpartitionDifference(((IDifference)this).Comparison, null, obj), state);
            IsAutomaticDifferent = true;
            PartitioningTypeDifferent = true;
            SubpartitioningTypeDifferent = true;
            PartitionFieldsDifferent = true;
            SubpartitionFieldsDifferent = true;
            RangeIntervalExpressionDifferent = true;
            RangeTableSpacesDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions, obj => new LobPartitionDifference(((IDifference)this).Comparison, null, obj), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            CompressionLevelDifferent = true;
            // Raises NextExtentDifferent, matching SourceComparison for the one-sided case.
            TargetComparison(state);
        }
    }
}
