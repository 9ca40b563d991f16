/*
 * Compares the physical storage of a table in source and target. Compare requires both sides, then
 * splits on whether the two storage objects have the same runtime type. Mismatched types go to
 * CompareHeapPartitioning. Matched types are handed to a heap, index-organized or partitioned heap
 * storage difference, whose status becomes this object's status. UpdateStatusForIndexStorage can
 * later refresh an index-organized difference and fold its status back in.
 */
using System;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IDatabaseObjectStorage))]
    public sealed class DatabaseObjectStorageDifference : DifferenceBase<IDatabaseObjectStorage>
    {
        internal DatabaseObjectStorageDifference(DatabaseComparison comparison, IDatabaseObjectStorage source, IDatabaseObjectStorage target)
            : base(comparison, source, target)
        {
        }

        public bool StorageTypeDifferent { get; private set; }

        public HeapTableStorageDifference HeapTableStorageDifference { get; private set; }

        public IotStorageDifference IotStorageDifference { get; private set; }

        public PartitionedHeapTableStorageDifference PartitionedHeapTableStorageDifference { get; private set; }

        internal override void Compare(ComparisonState state)
        {
            if (ObjectInSource == null)
                throw new InvalidOperationException("ObjectInSource should not be null");

            if (ObjectInTarget == null)
                throw new InvalidOperationException("ObjectInTarget should not be null");

            // Different storage kinds, such as heap versus partitioned heap, are judged by options
            // first. Only a Different result marks StorageTypeDifferent.
            if (ObjectInSource.GetType() != ObjectInTarget.GetType())
            {
                ComparisonStatus = CompareHeapPartitioning(state);
                if (ComparisonStatus == ComparisonStatus.Equal)
                    return;

                ComparisonStatus = ComparisonStatus.Different;
                StorageTypeDifferent = true;
                return;
            }

            // Same kind but no storage option selected means storage is not compared at all, and
            // the status is Equal.
            if (!state.Options.HasAnyStorageOption())
            {
                ComparisonStatus = ComparisonStatus.Equal;
                return;
            }

            // The first matching interface wins, checked in the order heap, index-organized,
            // partitioned heap. A storage kind matching none of them is reported Equal.
            var objectInSourceAsIHeapTableStorage = ObjectInSource as IHeapTableStorage;

            if (objectInSourceAsIHeapTableStorage != null)
            {
                HeapTableStorageDifference = new HeapTableStorageDifference(Comparison, objectInSourceAsIHeapTableStorage, (IHeapTableStorage) ObjectInTarget);
                CompareStorage(state, HeapTableStorageDifference);
                return;
            }

            var objectInSourceAsIIotStorage = ObjectInSource as IIOTStorage;

            if (objectInSourceAsIIotStorage != null)
            {
                IotStorageDifference = new IotStorageDifference(Comparison, objectInSourceAsIIotStorage, (IIOTStorage) ObjectInTarget);
                CompareStorage(state, IotStorageDifference);
                return;
            }

            var objectInSourceAsIPartitionedHeapTableStorage = ObjectInSource as IPartitionedHeapTableStorage;

            if (objectInSourceAsIPartitionedHeapTableStorage != null)
            {
                PartitionedHeapTableStorageDifference = new PartitionedHeapTableStorageDifference(Comparison, objectInSourceAsIPartitionedHeapTableStorage, (IPartitionedHeapTableStorage) ObjectInTarget);
                CompareStorage(state, PartitionedHeapTableStorageDifference);
                return;
            }

            ComparisonStatus = ComparisonStatus.Equal;
        }

        private ComparisonStatus CompareHeapPartitioning(ComparisonState state)
        {
            var heapStorageInSource = ObjectInSource as IHeapTableStorage;
            var partitionedHeapStorageInSource = ObjectInSource as IPartitionedHeapTableStorage;
            // Tablespace is taken from either heap form and stays null for any other storage kind.
            var heapTablespaceInSource = heapStorageInSource?.Tablespace ?? partitionedHeapStorageInSource?.Tablespace;
            var heapStorageInTarget = ObjectInTarget as IHeapTableStorage;
            var partitionedHeapStorageInTarget = ObjectInTarget as IPartitionedHeapTableStorage;
            var heapTablespaceInTarget = heapStorageInTarget?.Tablespace ?? partitionedHeapStorageInTarget?.Tablespace;

            // With tablespace included but partitioning not, a heap and a partitioned heap in the
            // same tablespace match. For example, a heap in T1 against a partitioned heap in T1
            // gives Equal, while against T2 it falls through to the checks below.
            if (!state.Options.HasStorageOption(Option.IncludeStoragePartitioning) 
                && state.Options.HasStorageOption(Option.IncludeStorageTablespace) && !state.Options.HasStorageOption(Option.IncludeStoragePartitioning) && heapTablespaceInSource == heapTablespaceInTarget)
                return ComparisonStatus.Equal;

            // With neither partitioning nor tablespace included, a change of storage kind is
            // ignored.
            if (!state.Options.HasStorageOption(Option.IncludeStoragePartitioning) && !state.Options.HasStorageOption(Option.IncludeStorageTablespace))
                return ComparisonStatus.Equal;

            // Under IgnoreSystemPartitions, a partitioned side with no listed partitions is
            // treated as equal to whatever the other side is.
            if (state.Options.Contains(Option.IgnoreSystemPartitions))
            {
                if (partitionedHeapStorageInSource != null && !partitionedHeapStorageInSource.Partitions.Any())
                    return ComparisonStatus.Equal;

                if (partitionedHeapStorageInTarget != null && !partitionedHeapStorageInTarget.Partitions.Any())
                    return ComparisonStatus.Equal;
            }

            return ComparisonStatus.Different;
        }

        private void CompareStorage<T>(ComparisonState state, StorageDifference<T> difference) where T : class
        {
            difference.Compare(state);
            // The nested difference's status is copied unchanged, so this object reports exactly
            // what the per-kind comparison found.
            ComparisonStatus = difference.ComparisonStatus;
        }

        internal void UpdateStatusForIndexStorage()
        {
            // Only index-organized storage is affected; heap and partitioned heap statuses are
            // left as they are.
            if (IotStorageDifference != null)
            {
                IotStorageDifference.UpdateStatusForIndexStorage();
                // The status is copied to a local because a property cannot be passed by ref. It
                // is written back after SetParentComparisonStatus updates it.
                var status = ComparisonStatus;
                Utils.SetParentComparisonStatus(IotStorageDifference.ComparisonStatus, ref status);
                ComparisonStatus = status;
            }
        }
    }
}
