using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Contains the result of comparing two index storage objects.
    /// </summary>
    [Difference(typeof(IIndexStorage))]
    [ComparisonExclusion("NextExtent")]
    public class IndexStorageDifference : StorageDifference<IIndexStorage>, ISegmentStorageDifference, IStorageDifference
    {
        /// <summary>
        /// Returns whether the value of pct free is different.
        /// </summary>
        public bool PctFreeDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of pct used is different.
        /// </summary>
        public bool PctUsedDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of ini trans is different.
        /// </summary>
        public bool IniTransDifferent { get; private set; }

        /// <summary>
        /// Gets a list of all the lob partitions present and their differences.
        /// </summary>
        /// <value>The lob partition comparisons.</value>
        public List<LobPartitionDifference> LobPartitions { get; private set; }

        /// <summary>
        /// Whether the tablespace is different.
        /// </summary>
        public bool TablespaceDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of next extent is different.
        /// </summary>
        public bool NextExtentDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of pctincrease is different.
        /// </summary>
        public bool PctIncreaseDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of min extents is different.
        /// </summary>
        public bool MinExtentsDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of max extents is different.
        /// </summary>
        public bool MaxExtentsDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of free lists is different.
        /// </summary>
        public bool FreeListsDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of free list groups is different.
        /// </summary>
        public bool FreelistGroupsDifferent { get; private set; }

        /// <summary>
        /// Returns whether the value of buffer pool is different.
        /// </summary>
        public bool BufferPoolDifferent { get; private set; }

        /// <summary>
        /// Returns whether the logging setting is different.
        /// </summary>
        public bool LoggingDifferent { get; private set; }

        /// <summary>
        /// Returns whether the compression setting is different.
        /// </summary>
        public bool CompressionLevelDifferent { get; private set; }

        ///<summary>
        /// Constructs an index storage comparison.
        ///</summary>
        ///<param name="comparison">The comparison object.</param>
        ///<param name="source">Index in source database</param>
        ///<param name="target">Index in target database</param>
        internal IndexStorageDifference(DatabaseComparison comparison, IIndexStorage source, IIndexStorage target)
            : base(comparison, source, target)
        {

        }

        /// <summary>Returns the storage object in the source database</summary>
        IStorage IStorageDifference.ObjectInSource { get { return ObjectInSource; } }

        /// <summary>Returns the storage object in the target database</summary>
        IStorage IStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        /// <summary>Returns the segment storage object in the source database</summary>
        ISegmentStorage ISegmentStorageDifference.ObjectInSource { get { return ObjectInSource; } }

        /// <summary>Returns the segment storage object in the target database</summary>
        ISegmentStorage ISegmentStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        ///<summary>
        /// Compares the properties that are present in both sides of compare to the result.
        ///</summary>
        ///<param name="state">The comparison state</param>
        ///<param name="s">The current comparison status.</param>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            // Uses the shared segment storage rule for next extent, which can also update the
            // status.
            NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);
        }

        ///<summary>
        /// Compares the given state with the source element.
        ///</summary>
        ///<param name="state">The state of the comparison.</param>
        private void SourceComparison(ComparisonState state)
        {
            // With no target to compare against, next extent always counts as different.
            NextExtentDifferent = true;
        }

        ///<summary>
        /// Compares the given state with the target element.
        ///</summary>
        ///<param name="state">The state of the comparison.</param>
        private void TargetComparison(ComparisonState state)
        {
            // With no source to compare against, next extent always counts as different.
            NextExtentDifferent = true;
        }

        /// <summary>
        /// Sets each difference flag according to the selected options and returns Equal, or a
        /// higher status from the LOB partitions or the flags.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var comparisonStatus = ComparisonStatus.Equal;

            // create list for LOB partitions
            LobPartitions = new List<LobPartitionDifference>();

            // Property values turns on every check, while a single storage option turns on only
            // its own property. For example, pct free 10 against 20 with only StoragePctFree set
            // is different, but with neither option set it is equal even though the values differ.
            PctFreeDifferent = (state.Options[Option.IncludeAllStorage] ||
                                state.Options[Option.IncludeStoragePctFree]) &&
                ObjectInSource.PctFree != ObjectInTarget.PctFree;

            // Pct used, pct increase, free lists, free list groups and buffer pool are checked
            // only when property values are selected; no individual storage option enables them.
            PctUsedDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.PctUsed != ObjectInTarget.PctUsed;

            IniTransDifferent = (state.Options[Option.IncludeAllStorage] ||
                                 state.Options[Option.IncludeStorageIniTrans]) &&
                ObjectInSource.IniTrans != ObjectInTarget.IniTrans;

            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning])
            {
                // Each LOB partition pair is compared and its status folded into comparisonStatus
                // before the storage flags are checked. The whole step runs only if property
                // values, LOB partitions or storage partitions are selected.
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(
                        ObjectInSource.LobPartitions,
                        ObjectInTarget.LobPartitions,
                        LobPartitions,
                        delegate (ILobPartition o1, ILobPartition o2)
                        {
                            return new LobPartitionDifference(((IDifference)this).Comparison, o1, o2);
                        },
                        state),
                    ref comparisonStatus);
            }

            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
                    ObjectInSource.Tablespace != ObjectInTarget.Tablespace;

            PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;

            // Min and max extents share the StorageExtents option, so one option enables both.
            MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] ||
                                   state.Options[Option.IncludeStorageExtents])
                && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;

            MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] ||
                                   state.Options[Option.IncludeStorageExtents])
                && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;

            FreeListsDifferent = state.Options[Option.IncludeAllStorage] &&
                ObjectInSource.FreeLists != ObjectInTarget.FreeLists;

            FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] && 
                ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;

            BufferPoolDifferent = state.Options[Option.IncludeAllStorage]
                && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;

            LoggingDifferent = (state.Options[Option.IncludeAllStorage] ||
                                 state.Options[Option.IncludeStorageLogging])
                && ObjectInSource.Logging != ObjectInTarget.Logging;

            CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] ||
                                state.Options[Option.IncludeStorageCompression])
                && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            // Only a status that is still Equal is promoted by the flags below, so a status
            // already raised by the LOB partition comparison is kept rather than overwritten.
            if (comparisonStatus == ComparisonStatus.Equal)
            {
                if (PctFreeDifferent ||
                    PctUsedDifferent ||
                    IniTransDifferent ||
                    TablespaceDifferent ||
                    PctIncreaseDifferent ||
                    MinExtentsDifferent ||
                    MaxExtentsDifferent ||
                    FreeListsDifferent || 
                    FreelistGroupsDifferent || 
                    BufferPoolDifferent ||
                    LoggingDifferent ||
                    CompressionLevelDifferent)
                {
                    comparisonStatus = ComparisonStatus.Different;
                }
            }

            // Next extent is not in the flag list above; it affects the result only through this
            // call, which receives the status by reference after the flag roll-up.
            BothComparison(state, ref comparisonStatus);

            return comparisonStatus;
        }

        ///<summary>
        /// Compares the properties that are present in ObjectInSource (but not ObjectInTarget) and updates the state accordingly.
        ///</summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            // With the index on the source side only, there is nothing to compare, so every
            // property counts as different.
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;

            // create list for LOB partitions
            LobPartitions = new List<LobPartitionDifference>();
            // Each source LOB partition is paired with a null target.
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions, delegate (ILobPartition obj) { return new LobPartitionDifference(((IDifference)this).Comparison, obj, null); }, state);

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

        ///<summary>
        /// Compares the properties that are present in ObjectInTarget (but not ObjectInSource) and updates the state accordingly.
        ///</summary>
        private void CompareTargetProperties(ComparisonState state)
        {
            // With the index on the target side only, every property counts as different.
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;

            // create list for LOB partitions
            LobPartitions = new List<LobPartitionDifference>();
            // Each target LOB partition is paired with a null source.
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions, delegate (ILobPartition obj) { return new LobPartitionDifference(((IDifference)this).Comparison, null, obj); }, state);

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
