using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Contains theresults of comparing two index organized table storage
    /// objects. Unlike for table partition differeces, data compression
    /// is available at the storage level.
    /// </summary>
    [Difference(typeof(IIOTStorage))]
    public sealed class IotStorageDifference : StorageDifference<IIOTStorage>
    {
        /// <summary>
        /// Returns whether the type of counterpart index is different.
        /// </summary>
        public bool StorageTypeDifferent { get; internal set; }

        /// <summary>
        /// Returns the comparison of the corresponding index element.
        /// </summary>
        public IndexStorageDifference IndexStorage { get; internal set; }

        /// <summary>
        /// Folds the index storage status into this comparison's status; the status is left
        /// unchanged when there is no index storage.
        /// </summary>
        internal void UpdateStatusForIndexStorage()
        {
            if (IndexStorage != null)
            {
                // A property cannot be passed by ref, so the status is copied to a local variable
                // and written back.
                var s = ComparisonStatus;
                Utils.SetParentComparisonStatus(IndexStorage.ComparisonStatus, ref s);
                ComparisonStatus = s;
            }
        }

        /// <summary>
        /// Returns whether the mapping table is different.
        /// </summary>
        public bool MappingTableDifferent { get; private set; }

        /// <summary>
        /// Returns whether the percentage threshold is different.
        /// </summary>
        public bool PctThresholdDifferent { get; private set; }

        /// <summary>
        /// Returns the overflow storage comparison.
        /// </summary>
        public SegmentStorageDifference OverflowStorage { get; private set; }

        /// <summary>
        /// Returns whether the overflow column is different.
        /// </summary>
        public bool OverflowColumnDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            // The overflow comparison is built first, then compared and folded into s before the
            // flag check, so an overflow difference decides the status on its own.
            OverflowStorage = new SegmentStorageDifference(((IDifference)this).Comparison, ObjectInSource.OverflowStorage, ObjectInTarget.OverflowStorage);

            // Mapping table and overflow column are compared whatever options are set, while pct
            // threshold needs property values.
            MappingTableDifferent = ObjectInSource.MappingTable != ObjectInTarget.MappingTable;

            PctThresholdDifferent = state.Options[Option.IncludeAllStorage] &&
					 ObjectInSource.PctThreshold != ObjectInTarget.PctThreshold;

            OverflowStorage.Compare(state);
            Utils.SetParentComparisonStatus(OverflowStorage, ref s);

            OverflowColumnDifferent = ObjectInSource.OverflowColumn != ObjectInTarget.OverflowColumn;
            
            if (s == ComparisonStatus.Equal)
            {
                if (MappingTableDifferent
                    || PctThresholdDifferent
                    || OverflowColumnDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }

            return s;
        }

        private void CompareSourceProperties(ComparisonState state)
        {
            MappingTableDifferent = true;
            PctThresholdDifferent = true;
            // The overflow storage is paired with a null target and is not compared here.
            OverflowStorage = new SegmentStorageDifference(((IDifference)this).Comparison, ObjectInSource.OverflowStorage, null);
            OverflowColumnDifferent = true;
        }

        private void CompareTargetProperties(ComparisonState state)
        {
            MappingTableDifferent = true;
            PctThresholdDifferent = true;
            // The overflow storage is paired with a null source and is not compared here.
            OverflowStorage = new SegmentStorageDifference(((IDifference)this).Comparison, null, ObjectInTarget.OverflowStorage);
            OverflowColumnDifferent = true;
        }

        internal IotStorageDifference(DatabaseComparison comparison, IIOTStorage source, IIOTStorage target) : 
            base (comparison, source, target)
        {
        }
    }
}
