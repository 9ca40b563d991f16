using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// Performs comparison of the individual properties of a database index's storage
    /// </summary>
    [DifferenceAttribute(typeof(IIndexStorage))]
    [ComparisonExclusion("NextExtent")]
    public class IndexStorageDifference : StorageDifference<IIndexStorage>, ISegmentStorageDifference, IStorageDifference
    {
        /// <summary>
        /// Creates a difference of the index storage from source to target.
        /// </summary>
        /// <param name="comparison">The comparison object.</param>
        /// <param name="source">The index storage in the source database.</param>
        /// <param name="target">The index storage in the target database.</param>
        internal IndexStorageDifference(DatabaseComparison comparison, IIndexStorage source, IIndexStorage target)
            : base(comparison, source, target)
        {
        }

        IStorage IStorageDifference.ObjectInSource
        {
            get { return ObjectInSource; }
        }
        IStorage IStorageDifference.ObjectInTarget
        {
            get { return ObjectInTarget; }
        }
        ISegmentStorage ISegmentStorageDifference.ObjectInSource
        {
            get { return ObjectInSource; }
        }
        ISegmentStorage ISegmentStorageDifference.ObjectInTarget
        {
            get { return ObjectInTarget; }
        }

        /// <summary>
        /// Fills NextExtentDifferent for the case where both storages exist; the shared helper may
        /// also raise the status passed in by reference.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
           // compare the next extents
           NextExtentDifferent = (SegmentStorageDifference.NextExtentComparison(state, Comparison, this, ref s));
        }

        /// <summary>
        /// Used when the storage exists only in the source, so there is no target NextExtent to
        /// compare against.
        /// </summary>
        private void SourceComparison(ComparisonState state)
        {
           // set the next extent as being different

           this.NextExtentDifferent = true;


        }

        /// <summary>
        /// Used when the storage exists only in the target, mirroring SourceComparison.
        /// </summary>
        private void TargetComparison(ComparisonState state)
        {
           // set the next extent as being different

           this.NextExtentDifferent = true;

        }

        /// <summary>
        /// Gets a Boolean value indicating whether or not this index storage has a different <c>PctFree</c>.
        /// </summary>
        public bool PctFreeDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>PctUsed</c>.
        /// </summary>
        public bool PctUsedDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>IniTrans</c>.
        /// </summary>
        public bool IniTransDifferent { get; private set; }

        /// <summary>
        /// Gets a list of the differences in the LOB storage for this index storage.
        /// </summary>
        public List<LobPartitionDifference> LobPartitions { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>Tablespace</c>.
        /// </summary>
        public bool TablespaceDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>NextExtent</c>.
        /// </summary>
        public bool NextExtentDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>PctIncrease</c>.
        /// </summary>
        public bool PctIncreaseDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>MinExtents</c>.
        /// </summary>
        public bool MinExtentsDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>MaxExtents</c>.
        /// </summary>
        public bool MaxExtentsDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has different <c>FreeLists</c>.
        /// </summary>
        public bool FreeListsDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has different <c>FreelistGroups</c>.
        /// </summary>
        public bool FreelistGroupsDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has a different <c>BufferPool</c>.
        /// </summary>
        public bool BufferPoolDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has different <c>Logging</c>.
        /// </summary>
        public bool LoggingDifferent { get; private set; }

        /// <summary>
        /// Gets a boolean value indicating whether or not this index storage has different <c>CompressionLevel</c>.
        /// </summary>
        public bool CompressionLevelDifferent { get; private set; }  

        /// <summary>
        /// Performs a comparison of the individual properties of this <c>Index Storage</c>.
        /// The properties subjected to comparison are determined by the comparison options passed in the state object.
        /// 
        /// The options that determine which properties are subjected to comparison are: <see cref="Option.IncludeStorage"/>,<see cref="Option.IncludeStorageExtends"/>,
        /// <see cref="Option.IncludeStorageIniTrans"/>, <see cref="Option.IncludeStorageLOBs"/>,<see cref="Option.IncludeStorageTablespaces"/>,
        /// <see cref="Option.IncludeStorageThresholds"/>, <see cref="Option.IncludeStorageLogging"/>, <see cref="Option.IncludeStorageInMemory"/>,
        /// <see cref="Option.IncludeStorageCompress"/>.
        /// </summary>
        /// <remarks>
        /// <para>In addition, the <c>NextExtent</c> of the source and target storage is compared.</para>
        /// </remarks>
        /// <param name="state">The state of this comparison, including settings determining the objects that are subjected to comparison.</param>
        /// <returns>The <see cref="ComparisonStatus"/> of this comparison object.</returns>
        /// <seealso cref="ComparisonConfiguration"/>
        /// <seealso cref="Option"/>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // The result starts as Equal and can only be raised by the LOB collection comparison,
            // the flag check or the NextExtent comparison below.
            ComparisonStatus s = ComparisonStatus.Equal;

            // Always replaced with a fresh list, so results from an earlier comparison never carry
            // over, even when the LOB options are off and the list stays empty.
            LobPartitions = new List<LobPartitionDifference>();

			// Each flag is true only when its option is enabled and the values differ. With
			// IncludeStorage on, every property is compared; otherwise only the properties named
			// by the narrower options are compared.
			PctFreeDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageThresholds])
				&& ObjectInSource.PctFree != ObjectInTarget.PctFree;
			// PctUsed is compared only under the broad IncludeStorage option; no narrower option
			// enables it.
			PctUsedDifferent = state.Options[Option.IncludeStorage]
				&& ObjectInSource.PctUsed != ObjectInTarget.PctUsed;
			IniTransDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageIniTrans])
				&& ObjectInSource.IniTrans != ObjectInTarget.IniTrans;
			// The in-memory option also enables the LOB partition comparison, because in-memory
			// settings can differ inside LOB partitions.
			if (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageLOBs] || state.Options[Option.IncludeStorageInMemory])
			{
				// The child LOB partition differences feed directly into s, so s may already be
				// non-Equal before the flags are checked below.
				Utils.SetParentComparisonStatus(
					Utils.CompareCollections(
						ObjectInSource.LobPartitions,
						ObjectInTarget.LobPartitions,
						LobPartitions,
						(o1, o2) => new LobPartitionDifference(Comparison, o1, o2),
						state
						),
					ref s
					);
			}
			TablespaceDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageTablespaces])
									  && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
			// PctIncrease, FreeLists, FreelistGroups and BufferPool have no narrower option and
			// are compared only under IncludeStorage.
			PctIncreaseDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;
			// The Extends option covers both MinExtents and MaxExtents.
			MinExtentsDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageExtends]) && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
			MaxExtentsDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageExtends]) && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
			FreeListsDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
			FreelistGroupsDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
			BufferPoolDifferent = state.Options[Option.IncludeStorage] && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
			LoggingDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageLogging]) && ObjectInSource.Logging != ObjectInTarget.Logging;
			CompressionLevelDifferent = (state.Options[Option.IncludeStorage] || state.Options[Option.IncludeStorageCompress])
										&& ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // The flags can only raise s to Different. If the LOB comparison already set another
            // status, that status is kept.
            if (s == ComparisonStatus.Equal)
            {
				// NextExtentDifferent is not part of this list; its effect on s comes from
				// BothComparison below.
				if (PctFreeDifferent || PctUsedDifferent || IniTransDifferent || TablespaceDifferent ||
                    PctIncreaseDifferent || MinExtentsDifferent || MaxExtentsDifferent || FreeListsDifferent || FreelistGroupsDifferent ||
                    BufferPoolDifferent || LoggingDifferent || CompressionLevelDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }

            // This runs last and regardless of any option, so NextExtent is always compared when
            // both sides exist.
            BothComparison(state, ref s);

            return s;
        }

        /// <summary>
        /// When the storage exists only in the source, every property counts as different. The
        /// source LOB partitions are still listed individually, each paired with a null target.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;

            LobPartitions = new List<LobPartitionDifference>();

            // Each source LOB partition becomes a difference whose target side is null.
            Utils.CompareOnlyInOneCollection(
                ObjectInSource.LobPartitions,
                LobPartitions,
                obj => new LobPartitionDifference(Comparison, obj, null), state);
                
            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            CompressionLevelDifferent = true;

            SourceComparison(state);
        }

        /// <summary>
        /// This mirrors CompareSourceProperties for storage that exists only in the target; each
        /// LOB partition is paired with a null source.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state)
        {
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            Utils.CompareOnlyInOneCollection(
                ObjectInTarget.LobPartitions,
                LobPartitions,
                obj => new LobPartitionDifference(Comparison, null, obj), state);

            TablespaceDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            CompressionLevelDifferent = true;

            TargetComparison(state);
        }
    }
}
