/*
 * Declares the storage difference for partitioned heap tables and exposes it through the
 * segment-storage and general storage difference interfaces, returning the same typed source and
 * target objects from explicit implementations. It also holds the hooks that the
 * property-comparison part calls: BothComparison when both sides exist, and SourceComparison or
 * TargetComparison for a one-sided object. Each hook sets NextExtentDifferent.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    [Difference(typeof(IPartitionedHeapTableStorage))]
    [ComparisonExclusion("NextExtent")]
    public sealed partial class PartitionedHeapTableStorageDifference : StorageDifference<IPartitionedHeapTableStorage>, ISegmentStorageDifference, IStorageDifference
    {
        internal PartitionedHeapTableStorageDifference(DatabaseComparison comparison, IPartitionedHeapTableStorage source, IPartitionedHeapTableStorage target)
            : base(comparison, source, target)
        {
        }

        #region Extra properties that need to be compared
        /// <summary>
        /// Set to true in BothComparison and never reset here, so it keeps its default of false
        /// when the option check fails or the counts match.
        /// </summary>
        public bool SubpartitionTemplateCountDifferent { get; private set; }
        #endregion

        ISegmentStorage ISegmentStorageDifference.ObjectInSource
        {
            get
            {
                return ObjectInSource;
            }
        }

        ISegmentStorage ISegmentStorageDifference.ObjectInTarget
        {
            get
            {
                return ObjectInTarget;
            }
        }

        IStorage IStorageDifference.ObjectInSource
        {
            get
            {
                return ObjectInSource;
            }
        }

        IStorage IStorageDifference.ObjectInTarget
        {
            get
            {
                return ObjectInTarget;
            }
        }

        /// <summary>
        /// NextExtentComparison returns the flag and can update s through ref. For example, a
        /// source template with 4 subpartitions and a target with 2 sets
        /// SubpartitionTemplateCountDifferent and makes s Different.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this.Comparison, this, ref s);
            
            if (state.Options.HasStorageOption(Option.PartitionKeys))
            {
                if(ObjectInSource.SubpartitionTemplate.SubpartitionCount != ObjectInTarget.SubpartitionTemplate.SubpartitionCount)
                {
                    SubpartitionTemplateCountDifferent = true;
                    s = ComparisonStatus.Different;
                }
            }

        }

        private void SourceComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }

        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }
    }
}
