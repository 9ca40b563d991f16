using System;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// Performs comparison of the individual properties of an IOT partition.
    /// </summary>
    [DifferenceAttribute(typeof(IIOTPartition))]
    [ComparisonExclusion]
    public sealed class IOTPartitionDifference : IndexPartitionDifference
    {
        /// <summary>
		/// Creates a difference of the partition from source to target.
		/// </summary>
		/// <param name="comparison">The comparison object.</param>
		/// <param name="source">The partition on the source database.</param>
		/// <param name="target">The partition on the target database.</param>
        internal IOTPartitionDifference(DatabaseComparison comparison, IIOTPartition source, IIOTPartition target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Gets the difference of the <c>OverflowStorage</c> of this IOT partition.
        /// </summary>
        public SegmentStorageDifference OverflowStorage { get; private set; }

        /// <summary>
        /// Performs a comparison of the individual properties of this <c>IOT Partition</c>, listed below.
        /// The list includes the properties comparison of its parent type <c>IndexPartition</c>..
        /// The properties subjected to comparison are:
        ///     <list type="bullet">
        ///         <item>
        ///             <term><c>OverflowStorage</c></term>
        ///             <description>the storage specified to overflow in the <c>OVERFLOW SEGMENT</c> part of the partition when creating the IOT.</description>
        ///         </item>
        ///     </list>
        /// </summary>
        /// <param name="state">The state of this comparison, including settings determining the objects that are subjected to comparison.</param>
        /// <returns>The <see cref="ComparisonStatus"/> of this comparison object.</returns>
        /// <seealso cref="ComparisonConfiguration"/>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // The inherited index partition properties are compared first; the overflow result can
            // only add to that status.
            ComparisonStatus s = base.CompareProperties(state);

            // OverflowStorage is created only when this option check passes. Otherwise it stays
            // null, and callers must allow for that.
            if (state.Options.HasStorageOption(Option.IncludeStorageInMemory))
            {
                // The casts assume both sides are IIOTPartition instances; otherwise they throw
                // InvalidCastException.
                OverflowStorage = new SegmentStorageDifference(Comparison, ((IIOTPartition)ObjectInSource).OverflowStorage, ((IIOTPartition)ObjectInTarget).OverflowStorage);
                OverflowStorage.Compare(state);
                Utils.SetParentComparisonStatus(OverflowStorage, ref s);
            }

            return s;
        }
    }
}
