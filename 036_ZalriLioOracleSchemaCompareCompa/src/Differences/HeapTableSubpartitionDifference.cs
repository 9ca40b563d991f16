/*
 * Compares one heap table subpartition between source and target, producing per-attribute flags
 * and a list of LOB subpartition differences. CompareProperties gates most checks on state.Options
 * and merges the LOB subpartition status first; if the status is still Equal, any set flag makes
 * it Different. CompareSourceProperties and CompareTargetProperties cover a subpartition present
 * on one side only. They set every flag and wrap each LOB subpartition with a null counterpart.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IHeapTableSubpartition))]
    public sealed class HeapTableSubpartitionDifference : ObjectDifference<IHeapTableSubpartition>
    {
        internal HeapTableSubpartitionDifference(DatabaseComparison comparison, IHeapTableSubpartition source, IHeapTableSubpartition target)
            : base(comparison, source, target) { }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus r = ComparisonStatus.Equal;

            // A fresh list is made on each call. It stays empty when the partitioning options are
            // off.
            LobSubpartitions = new List<LobSubpartitionDifference>();

            // Here only IncludeAllStorage or IncludeStoragePartitioning enables the LOB
            // subpartition comparison; IncludeStorageLobs alone does not.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobSubpartitions, ObjectInTarget.LobSubpartitions, LobSubpartitions, (o1, o2) => new LobSubpartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref r);

            // Value has no narrower option, so only IncludeAllStorage enables this check.
            ValueDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.Value != ObjectInTarget.Value;
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) &&
                ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;
            // The in-memory settings are not gated by any option, so they are compared on every
            // run. Example: with all storage options off, a differing InMemory still makes the
            // result Different.
            InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;
            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) &&
                ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // Flags matter only while the LOB subpartition merge has left r at Equal.
            if (r == ComparisonStatus.Equal)
            {
                if (ValueDifferent || TablespaceDifferent || PartitionIndexingDifferent || InMemoryDifferent ||
                    InMemoryMemCompressDifferent || InMemoryPriorityDifferent || InMemoryDistributeDifferent ||
                    InMemoryDuplicateDifferent || CompressionLevelDifferent)
                    r = ComparisonStatus.Different;
            }

            return r;
        }

        /// <summary>
        /// For a subpartition that exists only in the source, every flag is true regardless of the
        /// options. Each source LOB subpartition is paired with a null target.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            LobSubpartitions = new List<LobSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobSubpartitions, LobSubpartitions, obj => new LobSubpartitionDifference(((IDifference)this).Comparison, obj, null), state);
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
        /// This mirrors the source-only case, pairing each target LOB subpartition with a null
        /// source.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            LobSubpartitions = new List<LobSubpartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobSubpartitions, LobSubpartitions, obj => new LobSubpartitionDifference(((IDifference)this).Comparison, null, obj), state);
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
        /// This is null until a comparison method has run.
        /// </summary>
        public List<LobSubpartitionDifference> LobSubpartitions { get; private set; }
        public bool ValueDifferent { get; private set; }
        public bool TablespaceDifferent { get; private set; }
        public bool PartitionIndexingDifferent { get; private set; }
        public bool InMemoryDifferent { get; private set; }
        public bool InMemoryMemCompressDifferent { get; private set; }
        public bool InMemoryPriorityDifferent { get; private set; }
        public bool InMemoryDistributeDifferent { get; private set; }
        public bool InMemoryDuplicateDifferent { get; private set; }
        public bool CompressionLevelDifferent { get; private set; }
    }
}
