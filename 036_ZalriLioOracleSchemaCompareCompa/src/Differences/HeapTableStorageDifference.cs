/*
 * Compares the storage settings of one heap table between the source and target schemas. It
 * records one flag per setting plus a list of LOB partition differences. CompareProperties checks
 * each setting only when its option in state.Options is on, and IncludeAllStorage turns on every
 * check. It merges the LOB partition result into the status, then turns any set flag into
 * Different. CompareSourceProperties and CompareTargetProperties handle a table present on one
 * side only: they set every flag and wrap each LOB partition with a null counterpart. Each of
 * these three paths sets the next-extent flag last, through its own helper.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IHeapTableStorage))]
    [ComparisonExclusion("NextExtent")]
    public sealed class HeapTableStorageDifference : StorageDifference<IHeapTableStorage>, ISegmentStorageDifference
    {
        /// <summary>
        /// These explicit interface members expose the same typed objects through
        /// IStorageDifference and ISegmentStorageDifference, so code that works with general
        /// storage differences can read them.
        /// </summary>
        IStorage IStorageDifference.ObjectInSource => ObjectInSource;
        IStorage IStorageDifference.ObjectInTarget => ObjectInTarget;

        ISegmentStorage ISegmentStorageDifference.ObjectInSource => ObjectInSource;
        ISegmentStorage ISegmentStorageDifference.ObjectInTarget => ObjectInTarget;

        internal HeapTableStorageDifference(DatabaseComparison comparison, IHeapTableStorage source, IHeapTableStorage target)
            : base(comparison, source, target) { }

        /// <summary>
        /// Hands the next-extent check to SegmentStorageDifference.NextExtentComparison and passes
        /// the status by ref, so that check can update the status already built from the other
        /// settings.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);
        }

        /// <summary>
        /// When only one side exists, next extent always counts as different.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus r = ComparisonStatus.Equal;

            // The list is built anew on each call, so repeated comparisons do not pile up entries.
            // It stays empty when no LOB or partitioning option is on.
            LobPartitions = new List<LobPartitionDifference>();

            int? sourcePctFree;
            int? targetPctFree;
            // The && means a setting is read only when its option is on; otherwise the flag is
            // false. Example: PctFree 10 against 20 gives true with IncludeStoragePctFree on, but
            // false with both options off.
            PctFreeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree]) &&
                (sourcePctFree = ObjectInSource.PctFree) != (targetPctFree = ObjectInTarget.PctFree);
            // PctUsed, PctIncrease, FreeLists, FreelistGroups and BufferPool have no narrower
            // option; only IncludeAllStorage enables them.
            PctUsedDifferent = state.Options[Option.IncludeAllStorage] &&
                (sourcePctFree = ObjectInSource.PctUsed) != (targetPctFree = ObjectInTarget.PctUsed);
            IniTransDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans]) &&
                (sourcePctFree = ObjectInSource.IniTrans) != (targetPctFree = ObjectInTarget.IniTrans);
            // LOB partitions are compared when any one of three options is on. Their combined
            // status is merged into r before the flags are looked at.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning])
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions, (o1, o2) => new LobPartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref r);
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] &&
                (sourcePctFree = ObjectInSource.PctIncrease) != (targetPctFree = ObjectInTarget.PctIncrease);
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
                ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
                ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
            FreeListsDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
            BufferPoolDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
            LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) &&
                ObjectInSource.Logging != ObjectInTarget.Logging;
            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) &&
                ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // The flags decide the result only while r is still Equal. If the LOB partition
            // comparison already changed r, that value is kept.
            if (r == ComparisonStatus.Equal)
            {
                if (PctFreeDifferent || PctUsedDifferent || IniTransDifferent || TablespaceDifferent || PctIncreaseDifferent ||
                    MinExtentsDifferent || MaxExtentsDifferent || FreeListsDifferent || FreelistGroupsDifferent || BufferPoolDifferent ||
                    LoggingDifferent || CompressionLevelDifferent)
                    r = ComparisonStatus.Different;
            }

            // This call comes after the flag check, so the next-extent result is applied to the
            // status already combined from everything else.
            BothComparison(state, ref r);

            return r;
        }

        /// <summary>
        /// For a table that exists only in the source, every flag is set to true whatever the
        /// options are. Each source LOB partition becomes a difference whose target is null.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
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
            SourceComparison(state);
        }

        /// <summary>
        /// This mirrors the source-only case: all flags are true, and each target LOB partition
        /// gets a null source.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state)
        {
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
            TargetComparison(state);
        }

        public bool PctFreeDifferent { get; private set; }
        public bool PctUsedDifferent { get; private set; }
        public bool IniTransDifferent { get; private set; }
        /// <summary>
        /// This is null until one of the comparison methods has run.
        /// </summary>
        public List<LobPartitionDifference> LobPartitions { get; private set; }
        public bool TablespaceDifferent { get; private set; }
        public bool NextExtentDifferent { get; private set; }
        public bool PctIncreaseDifferent { get; private set; }
        public bool MinExtentsDifferent { get; private set; }
        public bool MaxExtentsDifferent { get; private set; }
        public bool FreeListsDifferent { get; private set; }
        public bool FreelistGroupsDifferent { get; private set; }
        public bool BufferPoolDifferent { get; private set; }
        public bool LoggingDifferent { get; private set; }
        public bool CompressionLevelDifferent { get; private set; }
    }
}
