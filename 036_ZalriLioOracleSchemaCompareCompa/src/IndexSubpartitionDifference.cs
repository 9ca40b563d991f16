using System;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// Performs comparison of the individual properties of an index subpartition.
    /// </summary>
    [DifferenceAttribute(typeof(IIndexSubpartition))]
    public sealed class IndexSubpartitionDifference : ObjectDifference<IIndexSubpartition>
	{
		/// <summary>
		/// Creates a difference of the index subpartition from source to target.
		/// </summary>
		/// <param name="comparison">The comparison object.</param>
		/// <param name="source">The subpartition on the source database.</param>
		/// <param name="target">The subpartition on the target database.</param>
        internal IndexSubpartitionDifference(DatabaseComparison comparison, IIndexSubpartition source, IIndexSubpartition target)
			: base(comparison, source, target)
		{

		}

		/// <summary>
		/// Gets a boolean value indicating whether or not this index subpartition has a different <c>Unusable</c>.
		/// </summary>
		public bool UnusableDifferent { get; private set; }

		/// <summary>
		/// Gets a value indicating weather or not this index subpartition has a different value.
		/// </summary>
		public bool ValueDifferent { get; private set; }

		/// <summary>
		/// Gets a value indicating weather or not the tablespaces of this index subpartition are different.
		/// </summary>
		public bool TablespaceDifferent { get; private set; }

		/// <summary>
		/// Gets a value indicating whether or not this index subpartition has a different <c>PartitionIndexing</c>.
		/// </summary>
		public bool PartitionIndexingDifferent { get; private set; }

         /// <summary>
         /// These in-memory flags have no option guard in CompareProperties, so they are always
         /// compared.
         /// </summary>
         public bool InMemoryDifferent { get; private set; }
         public bool InMemoryMemCompressDifferent { get; private set; }
         public bool InMemoryPriorityDifferent { get; private set; }
         public bool InMemoryDistributeDifferent { get; private set; }
         public bool InMemoryDuplicateDifferent { get; private set; }

        /// <summary>
		/// Gets a value indicating whether or not this index subpartition has a different <c>CompressionLevel</c>.
		/// </summary>
		public bool CompressionLevelDifferent { get; private set; }
        

		/// <summary>
		/// Performs a comparison of the individual properties of this <c>Index Subpartition</c>, listed below.
		/// 
		/// The properties subjected to comparison are:
		///     <list type="bullet">
		///         <item>
		///             <term><c>Unusable</c></term>
		///             <description>a flag indicating whether this index subpartition is unusable.</description>
		///         </item>
		///         <item>
		///             <term><c>Value</c></term>
		///             <description>the high value of this index subpartition.</description>
		///         </item>
		///         <item>
		///             <term><c>Tablespace</c></term>
		///             <description>the tablespace to which this index subpartition belongs.</description>
		///         </item>
		///         <item>
		///             <term><c>PartitionIndexing</c></term>
		///             <description>the partial indexing setting of this index subpartition.</description>
		///         </item>
		///         <item>
		///             <term><c>InMemory</c></term>
		///             <description>a flag indicating whether this index subpartition is held in memory.</description>
		///         </item>
		///         <item>
		///             <term><c>InMemoryMemCompress</c></term>
		///             <description>the in-memory compression setting.</description>
		///         </item>
		///         <item>
		///             <term><c>InMemoryPriority</c></term>
		///             <description>the in-memory priority setting.</description>
		///         </item>
		///         <item>
		///             <term><c>InMemoryDistribute</c></term>
		///             <description>the in-memory distribute setting.</description>
		///         </item>
		///         <item>
		///             <term><c>InMemoryDuplicate</c></term>
		///             <description>the in-memory duplicate setting.</description>
		///         </item>
		///         <item>
		///             <term><c>CompressionLevel</c></term>
		///             <description>the compression level of this index subpartition.</description>
		///         </item>
		///     </list>
		/// 
		/// The options that determine which properties are subjected to comparison are: <see cref="Option.IncludeStorage"/>, <see cref="Option.IncludeStorageTablespaces"/>,
        /// <see cref="Option.IncludeStorageInMemory"/>, <see cref="Option.IncludeStorageCompress"/>.
        /// The InMemory properties are always compared.
		/// </summary>
		/// <param name="state">The state of this comparison, including settings determining the objects that are subjected to comparison.</param>
		/// <returns>The <see cref="ComparisonStatus"/> of this comparison object.</returns>
		/// <seealso cref="ComparisonConfiguration"/>
		/// <seealso cref="Option"/>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus s = ComparisonStatus.Equal;

            // Unusable and Value have no narrower option; they are compared only under
            // IncludeStorage.
            UnusableDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.Unusable != ObjectInTarget.Unusable;
            ValueDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.Value != ObjectInTarget.Value;
            TablespaceDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageTablespaces]) && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            // PartitionIndexing is enabled by the in-memory option as well as by IncludeStorage.
            PartitionIndexingDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageInMemory]) && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;

            // The cast to IInMemory assumes both subpartitions implement that interface; otherwise
            // it throws InvalidCastException. These comparisons ignore the options, so in-memory
            // differences are reported even when storage comparison is turned off.
            InMemoryDifferent = ((IInMemory)ObjectInSource).InMemory != ((IInMemory)ObjectInTarget).InMemory;
            InMemoryMemCompressDifferent = ((IInMemory)ObjectInSource).InMemoryMemCompress != ((IInMemory)ObjectInTarget).InMemoryMemCompress;
            InMemoryPriorityDifferent = ((IInMemory)ObjectInSource).InMemoryPriority != ((IInMemory)ObjectInTarget).InMemoryPriority;
            InMemoryDistributeDifferent = ((IInMemory)ObjectInSource).InMemoryDistribute != ((IInMemory)ObjectInTarget).InMemoryDistribute;
            InMemoryDuplicateDifferent = ((IInMemory)ObjectInSource).InMemoryDuplicate != ((IInMemory)ObjectInTarget).InMemoryDuplicate;

            CompressionLevelDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageCompress])
                && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // There are no child comparisons here, so s is still Equal at this point and this
            // check decides the result alone.
            if (s == ComparisonStatus.Equal)
            {
                if (UnusableDifferent || ValueDifferent || TablespaceDifferent || PartitionIndexingDifferent
                    || InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent || InMemoryDistributeDifferent || InMemoryDuplicateDifferent
                    || CompressionLevelDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }
            return s;
        }

        /// <summary>
        /// The subpartition exists only in the source, so every property is reported as different.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            UnusableDifferent = true;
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
        /// The subpartition exists only in the target, so every property is reported as different.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            UnusableDifferent = true;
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
    }
}
