using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Contains the results of comparing two index organized table partition objects. It does not
    /// contain information as to whether the data for the partition is compressed.
    /// </summary>
    [Difference(typeof(IIOTPartition))]
    [ComparisonExclusion]
    public sealed class IotPartitionDifference : IndexPartitionDifference
    {
        /// <summary>
        /// Constructs an index organized table partition comparison.
        /// </summary>
        /// <param name="comparison">The comparison instance.</param>
        /// <param name="source">IOT partition in source database.</param>
        /// <param name="target">IOT partition in target database.</param>
        internal IotPartitionDifference(DatabaseComparison comparison, IIOTPartition source, IIOTPartition target) : 
            base(comparison, source, target)
        {
        }

        private SegmentStorageDifference OverflowStorage { get; set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // The base result comes first, so the overflow comparison can only raise the status,
            // never lower it.
            ComparisonStatus s = base.CompareProperties(state);

            // Overflow storage is compared only when the storage partitions option applies;
            // otherwise OverflowStorage stays unset.
            if (state.Options.HasStorageOption(Option.IncludeStoragePartitioning))
            {
                // The cast goes through object because ObjectInSource and ObjectInTarget are typed
                // for the base class.
                OverflowStorage = new SegmentStorageDifference(Comparison, ((IIOTPartition)(object)ObjectInSource).OverflowStorage, ((IIOTPartition)(object)ObjectInTarget).OverflowStorage);
                OverflowStorage.Compare(state);
                Utils.SetParentComparisonStatus(OverflowStorage, ref s);
            }

            return s;
        }
    }
}
