/*
 * Compares segment storage settings between source and target, checking each property only when
 * the comparison options ask for it. CompareProperties resets the LOB partition list and compares
 * those partitions as child differences. It then sets one flag per storage property and raises the
 * status to Different if any flag is set while the status is still Equal. NEXT extent is left out
 * of that pass and handled last through NextExtentComparison, which reads both objects through
 * IStorageDifference. When only one side exists, every flag is set true and that side's LOB
 * partitions are listed with null on the other.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (ISegmentStorage))]
    [ComparisonExclusion("NextExtent")]
    public sealed class SegmentStorageDifference : ObjectDifference<ISegmentStorage>, ISegmentStorageDifference, IStorageDifference
    {
        internal SegmentStorageDifference(DatabaseComparison comparison, ISegmentStorage source, ISegmentStorage target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Runs after the main pass, so the NEXT extent result can still change s, which may
        /// already hold the result of the other checks.
        /// </summary>
        void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = NextExtentComparison(state, this, ref s);
        }

        /// <summary>
        /// Works on any IStorageDifference rather than on this class alone. It returns false and
        /// leaves s untouched when the IncludeStorageExtents storage option is off. Otherwise it
        /// reports whether the two NextExtent values differ and passes that outcome and s to
        /// Utils.SetParentComparisonStatus.
        /// </summary>
        internal static bool NextExtentComparison(ComparisonState state, IStorageDifference diff, ref ComparisonStatus s)
        {
            if (!state.Options.HasStorageOption(Option.IncludeStorageExtents))
                return false;

            var sourceValue = diff.ObjectInSource.NextExtent;
            var targetValue = diff.ObjectInTarget.NextExtent;
            var differenceEncountered = sourceValue != targetValue;

            Utils.SetParentComparisonStatus(differenceEncountered, ref s);

            return (differenceEncountered);
        }

        /// <summary>
        /// Keeps NextExtentDifferent in step with the other flags, which the one-sided hook sets
        /// true.
        /// </summary>
        void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        public bool PctFreeDifferent { get; private set; }
        public bool PctUsedDifferent { get; private set; }
        public bool IniTransDifferent { get; private set; }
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

        /// <summary>
        /// Exposes the typed objects as IStorage, so NextExtentComparison can read NextExtent
        /// through the interface.
        /// </summary>
        IStorage IStorageDifference.ObjectInSource => ObjectInSource;

        IStorage IStorageDifference.ObjectInTarget => ObjectInTarget;

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            // A fresh list on each call keeps partition differences from an earlier comparison out
            // of this one.
            LobPartitions = new List<LobPartitionDifference>();

            // Both sides are compared as int?, so two nulls count as equal and a null against a
            // number counts as different. When neither option is on, the flag is false whatever
            // the values.
            PctFreeDifferent = state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree]
                ? (int?)ObjectInSource.PctFree != (int?)ObjectInTarget.PctFree
                : false;

            // PctUsed, PctIncrease, FreeLists, FreelistGroups and BufferPool have no option of
            // their own and are compared only under IncludeAllStorage.
            PctUsedDifferent = state.Options[Option.IncludeAllStorage]
                ? (int?)ObjectInSource.PctUsed != (int?)ObjectInTarget.PctUsed
                : false;

            IniTransDifferent = state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans]
                ? (int?)ObjectInSource.IniTrans != (int?)ObjectInTarget.IniTrans
                : false;
            
            // The partition comparison feeds s directly, before any flag is checked.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning])
            {
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions,
                        (o1, o2) => new LobPartitionDifference(Comparison, o1, o2), state), ref s);
            }

            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace])
                ? ObjectInSource.Tablespace != ObjectInTarget.Tablespace
                : false;

            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage]
                ? ((int?)ObjectInSource.PctIncrease != (int?)ObjectInTarget.PctIncrease)
                : false;
            
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents])
                ? ObjectInSource.MinExtents != ObjectInTarget.MinExtents
                : false;

            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents])
                ? ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents
                : false;

            FreeListsDifferent = state.Options[Option.IncludeAllStorage]
                ? ObjectInSource.FreeLists != ObjectInTarget.FreeLists
                : false;

            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage]
                ? ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups
                : false;

            BufferPoolDifferent = state.Options[Option.IncludeAllStorage]
                ? ObjectInSource.BufferPool != ObjectInTarget.BufferPool
                : false;

            LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging])
                ? ObjectInSource.Logging != ObjectInTarget.Logging
                : false;

            // Only an Equal status is raised here, so whatever status the partition comparison
            // left in s is kept, and the flag test decides the result only when the partitions
            // matched. For example, with IncludeStorageTablespace on and differing tablespaces, s
            // becomes Different.
            if (s == ComparisonStatus.Equal)
            {
                if (PctFreeDifferent || PctUsedDifferent || IniTransDifferent || TablespaceDifferent || PctIncreaseDifferent || MinExtentsDifferent || MaxExtentsDifferent || FreeListsDifferent || FreelistGroupsDifferent || BufferPoolDifferent || LoggingDifferent)
                    s = ComparisonStatus.Different;
            }

            BothComparison(state, ref s);

            return s;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // Each source-only LOB partition becomes a difference whose target is null.
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, obj, null), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;

            SourceComparison(state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // Mirrors the source case: each target-only partition gets a null source.
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, null, obj), state);
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;

            TargetComparison(state);
        }
    }
}
