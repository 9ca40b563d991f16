using System;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// Performs comparison of the individual properties of an IOT storage.
    /// </summary>
    [DifferenceAttribute(typeof(IIOTStorage))]
    public sealed class IOTStorageDifference : StorageDifference<IIOTStorage>
    {
        /// <summary>
		/// Creates a difference of the IOT storage from source to target.
		/// </summary>
		/// <param name="comparison">The comparison object.</param>
		/// <param name="source">The IOT storage in the source database.</param>
		/// <param name="target">The IOT storage in the target database.</param>
        internal IOTStorageDifference(DatabaseComparison comparison, IIOTStorage source, IIOTStorage target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Gets a boolean value indicating whether or not this IOT 
        /// storage had a different storage type in the source and target database.
        /// </summary>
        public bool StorageTypeDifferent { get; internal set; }

        /// <summary>
        /// Gets the IndexStorageDifference structure associated with this IOT's primary key.
        /// </summary>
        public IndexStorageDifference IndexStorage { get; internal set; }

        /// <summary>
        /// Only to be called after index storage has been compared, and adds the results of that comparison to the whole.
        /// </summary>
        internal void UpdateStatusForIndexStorage()
        {
            // IndexStorage is set from outside the class and may be null when no primary key
            // storage was compared; the status is then left unchanged.
            if (IndexStorage != null)
            {
                // ComparisonStatus is copied into a local because a property cannot be passed by
                // ref, and the merged value is then written back.
                ComparisonStatus s = ComparisonStatus;
                Utils.SetParentComparisonStatus(IndexStorage.ComparisonStatus, ref s);
                ComparisonStatus = s;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>MappingTable</c>.
        /// </summary>
        public bool MappingTableDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>PctThreshold</c>.
        /// </summary>
        public bool PctThresholdDifferent { get; private set; }

        /// <summary>
        /// Gets the difference of the storage of the segment in the <c>Overflow</c> block of an <c>IOT</c> storage.
        /// </summary>
        public SegmentStorageDifference OverflowStorage { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this IOT storage has a different <c>OverflowColumn</c>.
        /// </summary>
        public bool OverflowColumnDifferent { get; private set; }

        /// <summary>
		/// Performs a comparison of the individual properties of this <c>IOT Storage</c>, listed below.
		/// 
		/// The properties subjected to comparison are:
		///     <list type="bullet">
		///         <item>
		///             <term><c>MappingTable</c></term>
		///             <description>the mapping table attribute of this <c>IOT</c> is specified.  This attribute specifies that
		///                 Any secondary index created afterwords will be a logical ROWID index.  This can speed access time to the secondary
		///                 indexes of the database.</description>
		///         </item>      
		///         <item>
		///             <term><c>PctThreshold</c></term>
		///             <description>the maximum percentage of space in a block that can be used by this <c>IOT</c> storage clause.</description>
		///         </item>  
		///         <item>
		///             <term><c>OverflowStorage</c></term>
		///             <description>an <c>IOT</c> storage clause may specify a separate storage specification for the <i>Overflow</i> block
		///             of the <c>IOT</c>, i.e. the segment that contains the temporary, non-key column data when the key column data and the
		///             non-key column data no longer fit into a single row.</description>
		///         </item>      
		///         <item>
		///             <term><c>OverflowColumn</c></term>
		///             <description>the column specified to overflow in the <i>Overflow</i> block of the <c>IOT</c>.</description>
		///         </item>         
		///     </list>
		/// 
		/// The option that determines whether <c>PctThreshold</c> is subjected to comparison is: <see cref="Option.IncludeStorage"/>
		/// </summary>
		/// <param name="state">The state of this comparison, including settings determining the objects that are subjected to comparison.</param>
		/// <returns>The <see cref="ComparisonStatus"/> of this comparison object.</returns>
		/// <seealso cref="ComparisonConfiguration"/>
		/// <seealso cref="Option"/>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // The overflow storage comparison is the only child result, and it may raise s before
            // the flags below are checked.
            ComparisonStatus s = ComparisonStatus.Equal;
            OverflowStorage = new SegmentStorageDifference(Comparison, ObjectInSource.OverflowStorage, ObjectInTarget.OverflowStorage);

			// MappingTable and OverflowColumn are compared regardless of any option, while
			// PctThreshold requires IncludeStorage.
			MappingTableDifferent = ObjectInSource.MappingTable != ObjectInTarget.MappingTable;
			PctThresholdDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.PctThreshold != ObjectInTarget.PctThreshold;

            // Compare must run before its status is merged, or the merge would use a status that
            // has not been computed yet.
            OverflowStorage.Compare(state);
            Utils.SetParentComparisonStatus(OverflowStorage, ref s);

            OverflowColumnDifferent = ObjectInSource.OverflowColumn != ObjectInTarget.OverflowColumn;

            // If the overflow storage already set a non-Equal status, the flags do not overwrite
            // it.
            if (s == ComparisonStatus.Equal)
            {
				if (MappingTableDifferent || PctThresholdDifferent ||
                    OverflowColumnDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }
            return s;
        }

        /// <summary>
        /// The IOT storage exists only in the source. The overflow difference is built with a null
        /// target but is not compared here.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            MappingTableDifferent = true;
            PctThresholdDifferent = true;
            OverflowStorage = new SegmentStorageDifference(Comparison, ObjectInSource.OverflowStorage, null);
            OverflowColumnDifferent = true;
        }

        /// <summary>
        /// The IOT storage exists only in the target. The overflow difference is built with a null
        /// source but is not compared here.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state)
        {
            MappingTableDifferent = true;
            PctThresholdDifferent = true;
            OverflowStorage = new SegmentStorageDifference(Comparison, null, ObjectInTarget.OverflowStorage);
            OverflowColumnDifferent = true;
        }
    }
}
