/*
 * Compares two partitioned index storages: it runs the base storage comparison first, then pairs
 * up their partitions, then checks the scalar partitioning settings. Partition pairs go into
 * Partitions through Utils.CompareCollections, and each pair's result is folded into the running
 * status. The five flags are set afterwards and can only raise an Equal status to Different.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IPartitionedIndexStorage))]
    [ComparisonExclusion]
    public sealed class PartitionedIndexStorageDifference : IndexStorageDifference
    {

        internal PartitionedIndexStorageDifference(DatabaseComparison comparison, IPartitionedIndexStorage source, IPartitionedIndexStorage target)
            : base(comparison, source, target)
        {
        }

        public bool GlobalDifferent { get; private set; }

        public ICollection<IndexPartitionDifference> Partitions { get; private set; }

        public bool PartitioningTypeDifferent { get; private set; }

        public bool SubpartitioningTypeDifferent { get; private set; }

        public bool PartitionFieldsDifferent { get; private set; }

        public bool SubpartitionFieldsDifferent { get; private set; }

        /// <summary>
        /// Hides the base property with a typed view: the cast throws InvalidCastException if the
        /// stored object does not implement IPartitionedIndexStorage.
        /// </summary>
        public new IPartitionedIndexStorage ObjectInSource
        {
            get
            {
                return (IPartitionedIndexStorage)base.ObjectInSource;
            }
        }

        public new IPartitionedIndexStorage ObjectInTarget
        {
            get
            {
                return (IPartitionedIndexStorage)base.ObjectInTarget;
            }
        }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus return1 = base.CompareProperties(state);

            // A new list is built on each call, so partition differences from an earlier
            // comparison are not kept.
            Partitions = new List<IndexPartitionDifference>();
            // Needs at least one partition in the source. The type of the first source partition
            // decides how every pair is built: if it is an IIOTPartition, both sides of every pair
            // are cast to IIOTPartition.
            if (ObjectInSource.Partitions[0] is IIOTPartition)
            {
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.Partitions, ObjectInTarget.Partitions, Partitions, (o1, o2) => new IotPartitionDifference(Comparison, (IIOTPartition)o1, (IIOTPartition)o2), state), ref return1);
            }
            else
                Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.Partitions, ObjectInTarget.Partitions, Partitions, (o1, o2) => new IndexPartitionDifference(Comparison, o1, o2), state), ref return1);

            // Set after the partition comparison; these flags do not depend on the partition
            // results.
            GlobalDifferent = ObjectInSource.Global != ObjectInTarget.Global;
            PartitioningTypeDifferent = ObjectInSource.PartitioningType != ObjectInTarget.PartitioningType;
            SubpartitioningTypeDifferent = ObjectInSource.SubpartitioningType != ObjectInTarget.SubpartitioningType;
            PartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.PartitionFields, ObjectInTarget.PartitionFields);
            SubpartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.SubpartitionFields, ObjectInTarget.SubpartitionFields);

            // Only an Equal status is raised. A status other than Equal, from the base or from a
            // partition, is kept. Example: base and partitions Equal, Global true in source and
            // false in target, so the result is Different.
            if (return1 == ComparisonStatus.Equal && (GlobalDifferent || PartitioningTypeDifferent || SubpartitioningTypeDifferent || PartitionFieldsDifferent || SubpartitionFieldsDifferent))
            {
                return1 = ComparisonStatus.Different;
            }

            return return1;
        }

    }
}
