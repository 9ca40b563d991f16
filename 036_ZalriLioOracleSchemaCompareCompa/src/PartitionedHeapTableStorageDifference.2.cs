/*
 * Compares the storage settings of a partitioned heap table between a source and a target object
 * and records which settings differ. CompareProperties handles the case where both sides exist. It
 * rebuilds the three child difference lists through CompareCollections and sets each flag only
 * when its option or the Storage option is on. It then folds the child statuses and the flags into
 * one status and hands off to BothComparison in the other part of the class.
 * CompareSourceProperties and CompareTargetProperties fill the same members for a one-sided
 * object: the child differences are built with the other side null, every flag is set to true, and
 * a matching hook finishes the work.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    public sealed partial class PartitionedHeapTableStorageDifference
    {
        #region Properties
        /// <summary>
        /// Computed only when the Storage or PartitionKeys option is on; otherwise it stays false
        /// even if the keys differ.
        /// </summary>
        public bool ReferencePartitionKeyDifferent { get; private set; }

        /// <summary>
        /// Child differences for each partition, replaced by a new list on every compare call, so
        /// it holds only the latest run's results.
        /// </summary>
        public List<HeapTablePartitionDifference> Partitions { get; private set; }

        /// <summary>
        /// Child differences for the subpartition template entries, rebuilt on each call like
        /// Partitions.
        /// </summary>
        public List<SubpartitionDifference> SubpartitionTemplate { get; private set; }

        public bool IsAutomaticDifferent { get; private set; }

        public bool PartitioningTypeDifferent { get; private set; }

        public bool SubpartitioningTypeDifferent { get; private set; }

        public bool PartitionFieldsDifferent { get; private set; }

        public bool SubpartitionFieldsDifferent { get; private set; }

        public bool RangeIntervalExpressionDifferent { get; private set; }

        public bool RangeTableSpacesDifferent { get; private set; }

        public bool PctFreeDifferent { get; private set; }

        public bool PctUsedDifferent { get; private set; }

        public bool IniTransDifferent { get; private set; }

        /// <summary>
        /// Child differences for LOB partitions, rebuilt on each call like Partitions.
        /// </summary>
        public List<LobPartitionDifference> LobPartitions { get; private set; }

        public bool TablespaceDifferent { get; private set; }

        /// <summary>
        /// Not set in this part; BothComparison, SourceComparison and TargetComparison assign it,
        /// and it is left out of the flag check in CompareProperties because NextExtentComparison
        /// updates the status itself.
        /// </summary>
        public bool NextExtentDifferent { get; private set; }

        public bool PctIncreaseDifferent { get; private set; }

        public bool MinExtentsDifferent { get; private set; }

        public bool MaxExtentsDifferent { get; private set; }

        public bool FreeListsDifferent { get; private set; }

        public bool FreelistGroupsDifferent { get; private set; }

        public bool BufferPoolDifferent { get; private set; }

        public bool LoggingDifferent { get; private set; }

        public bool CompressionLevelDifferent { get; private set; }
        #endregion

        #region IDifference<IPartitionedHeapTableStorage> Members
        /// <summary>
        /// Returns the running status s: Equal unless a child collection or a flag marks it
        /// different, with BothComparison able to change it at the end.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Starts at Equal so that only the child comparisons, the flags and BothComparison can
            // move it away.
            ComparisonStatus s = ComparisonStatus.Equal;

            // New lists on every call keep results from an earlier comparison out of this one.
            Partitions = new List<HeapTablePartitionDifference>();
            SubpartitionTemplate = new List<SubpartitionDifference>();
            LobPartitions = new List<LobPartitionDifference>();

            #region Initialise the properties & perform simple comparison
            // Every scalar flag follows the same pattern of option gate AND inequality; for
            // example PctFree 10 against 20 gives false when neither Storage nor PctFree is
            // enabled.
            ReferencePartitionKeyDifferent = (state.Options[Option.Storage] || state.Options[Option.PartitionKeys]) && ObjectInSource.ReferencePartitionKey != ObjectInTarget.ReferencePartitionKey;

            if (state.Options[Option.Storage] || state.Options[Option.PartitionKeys])
            {
                
                    // CompareCollections is given the Partitions list to fill and a factory that
                    // builds a HeapTablePartitionDifference for each pair of items; its returned
                    // status goes to SetParentComparisonStatus, which can change s through the ref
                    // argument.
                    Utils.SetParentComparisonStatus(
                        Utils.CompareCollections(
                            ObjectInSource.Partitions,
                            ObjectInTarget.Partitions,
                            Partitions,
                            (o1, o2) => new HeapTablePartitionDifference(this.Comparison, o1, o2),
                            state),
                        ref s);

               
            }

            if (state.Options[Option.Storage] || state.Options[Option.PartitionKeys])
            {

                // Same pattern for the subpartition template, under the same Storage or
                // PartitionKeys gate.
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(
                        ObjectInSource.SubpartitionTemplate,
                        ObjectInTarget.SubpartitionTemplate,
                        SubpartitionTemplate,
                        (o1, o2) => new SubpartitionDifference(this.Comparison, o1, o2),
                        state),
                    ref s);
            }

            IsAutomaticDifferent = (state.Options[Option.Storage] || state.Options[Option.PartitionKeys]) && ObjectInSource.IsAutomatic != ObjectInTarget.IsAutomatic;

            PartitioningTypeDifferent = (state.Options[Option.Storage] || state.Options[Option.PartitionKeys]) && ObjectInSource.PartitioningType != ObjectInTarget.PartitioningType;

            SubpartitioningTypeDifferent = (state.Options[Option.Storage] || state.Options[Option.PartitionKeys]) && ObjectInSource.SubpartitioningType != ObjectInTarget.SubpartitioningType;

            // PartitionFieldsDifferent, SubpartitionFieldsDifferent and RangeTableSpacesDifferent
            // are compared only inside their option blocks. They are reset to false first, so when
            // the options are off each stays false.
            PartitionFieldsDifferent = false;
            SubpartitionFieldsDifferent = false;
            RangeTableSpacesDifferent = false;
            if (state.Options[Option.Storage] || state.Options[Option.PartitionKeys])
            {
                // Negated because CollectionsEqual reports sameness while the flag reports
                // difference.
                PartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.PartitionFields, ObjectInTarget.PartitionFields);
            }

            if (state.Options[Option.Storage] || state.Options[Option.PartitionKeys])
            {
                SubpartitionFieldsDifferent = !Utils.CollectionsEqual(ObjectInSource.SubpartitionFields, ObjectInTarget.SubpartitionFields);
            }

            RangeIntervalExpressionDifferent = (state.Options[Option.Storage] || state.Options[Option.PartitionKeys]) && ObjectInSource.RangeIntervalExpression != ObjectInTarget.RangeIntervalExpression;

            // Gated by the RangeTableSpaces option rather than PartitionKeys, unlike the
            // partition-field checks just above.
            if (state.Options[Option.Storage] || state.Options[Option.RangeTableSpaces])
            {
                RangeTableSpacesDifferent = !Utils.CollectionsEqual(ObjectInSource.RangeTableSpaces, ObjectInTarget.RangeTableSpaces);
            }

            PctFreeDifferent = (state.Options[Option.Storage] || state.Options[Option.PctFree])
                                && ObjectInSource.PctFree != ObjectInTarget.PctFree;

            // Only the Storage option enables this check; PctUsed has no separate option as
            // PctFree and IniTrans do.
            PctUsedDifferent = state.Options[Option.Storage] && ObjectInSource.PctUsed != ObjectInTarget.PctUsed;

            IniTransDifferent = (state.Options[Option.Storage] || state.Options[Option.IniTrans])
                                && ObjectInSource.IniTrans != ObjectInTarget.IniTrans;

            // LOB partitions are compared when any one of three options is on, including
            // LobPartitionProperties.
            if (state.Options[Option.Storage] || state.Options[Option.LobPartitionProperties] || state.Options[Option.PartitionKeys])
            {
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(
                        ObjectInSource.LobPartitions,
                        ObjectInTarget.LobPartitions,
                        LobPartitions,
                        (o1, o2) => new LobPartitionDifference(this.Comparison, o1, o2),
                        state),
                    ref s);
            }

            // Shares the RangeTableSpaces option with the range-tablespace collection check.
            TablespaceDifferent = (state.Options[Option.Storage] ||
                                    state.Options[Option.RangeTableSpaces])
                                   && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;

            // PctIncrease, FreeLists, FreelistGroups and BufferPool are enabled only by the
            // Storage option.
            PctIncreaseDifferent = state.Options[Option.Storage]
                                   && ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;

            MinExtentsDifferent = (state.Options[Option.Storage] || state.Options[Option.Extents])
                                  && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;

            MaxExtentsDifferent = (state.Options[Option.Storage] || state.Options[Option.Extents])
                                  && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;

            FreeListsDifferent = state.Options[Option.Storage]
                                 && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;

            FreelistGroupsDifferent = state.Options[Option.Storage]
                                      && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;

            BufferPoolDifferent = state.Options[Option.Storage]
                                  && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;

            LoggingDifferent = (state.Options[Option.Storage] || state.Options[Option.HeapTableLogging])
                               && ObjectInSource.Logging != ObjectInTarget.Logging;

            CompressionLevelDifferent = (state.Options[Option.Storage] || state.Options[Option.CompressionLevel])
                                        && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

            #endregion
            #region Determine s
            // The flags are consulted only while s is still Equal, so they can only raise it to
            // Different; a status already set by a child collection is kept as it is.
            if (s == ComparisonStatus.Equal)
            {
                if (ReferencePartitionKeyDifferent ||
                    IsAutomaticDifferent ||
                    PartitioningTypeDifferent ||
                    SubpartitioningTypeDifferent ||
                    PartitionFieldsDifferent ||
                    SubpartitionFieldsDifferent ||
                    RangeIntervalExpressionDifferent ||
                    RangeTableSpacesDifferent ||
                    PctFreeDifferent ||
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
                    s = ComparisonStatus.Different;
                }
            }
            #endregion

            // Runs after the flag check and can still set s to Different through the next-extent
            // comparison or the subpartition-count check.
            BothComparison(state, ref s);

            return s;
        }

        /// <summary>
        /// Fills the difference for a source-side object: each child difference is built with the
        /// target null, and every flag is set to true whatever the options are, with no status
        /// returned.
        /// </summary>
        private void CompareSourceProperties(ComparisonState state)
        {
            #region Initialise the properties
            ReferencePartitionKeyDifferent = true;

            Partitions = new List<HeapTablePartitionDifference>();

            // CompareOnlyInOneCollection fills the given list from the single collection, using
            // the factory for each item.
            Utils.CompareOnlyInOneCollection(
                ObjectInSource.Partitions,
                Partitions,
                obj => new HeapTablePartitionDifference(this.Comparison, obj, null),
                state);

            SubpartitionTemplate = new List<SubpartitionDifference>();

            Utils.CompareOnlyInOneCollection(
                ObjectInSource.SubpartitionTemplate,
                SubpartitionTemplate,
                obj => new SubpartitionDifference(this.Comparison, obj, null),
                state);

            IsAutomaticDifferent = true;

            PartitioningTypeDifferent = true;

            SubpartitioningTypeDifferent = true;

            PartitionFieldsDifferent = true;

            SubpartitionFieldsDifferent = true;

            RangeIntervalExpressionDifferent = true;

            RangeTableSpacesDifferent = true;

            PctFreeDifferent = true;

            PctUsedDifferent = true;

            IniTransDifferent = true;

            LobPartitions = new List<LobPartitionDifference>();

            Utils.CompareOnlyInOneCollection(
                ObjectInSource.LobPartitions,
                LobPartitions,
                obj => new LobPartitionDifference(this.Comparison, obj, null),
                state);

            TablespaceDifferent = true;

            PctIncreaseDifferent = true;

            MinExtentsDifferent = true;

            MaxExtentsDifferent = true;

            FreeListsDifferent = true;

            FreelistGroupsDifferent = true;

            BufferPoolDifferent = true;

            LoggingDifferent = true;

            CompressionLevelDifferent = true;

            #endregion

            // Sets NextExtentDifferent, which this part does not touch.
            SourceComparison(state);
        }

        /// <summary>
        /// Mirror of CompareSourceProperties for a target-side object: child differences have a
        /// null source and every flag is set to true.
        /// </summary>
        private void CompareTargetProperties(ComparisonState state)
        {
            #region Initialise the properties
            ReferencePartitionKeyDifferent = true;

            Partitions = new List<HeapTablePartitionDifference>();

            Utils.CompareOnlyInOneCollection(
                ObjectInTarget.Partitions,
                Partitions,
                obj => new HeapTablePartitionDifference(this.Comparison, null, obj),
                state);

            SubpartitionTemplate = new List<SubpartitionDifference>();

            Utils.CompareOnlyInOneCollection(
                ObjectInTarget.SubpartitionTemplate,
                SubpartitionTemplate,
                obj => new SubpartitionDifference(this.Comparison, null, obj),
                state);

            IsAutomaticDifferent = true;

            PartitioningTypeDifferent = true;

            SubpartitioningTypeDifferent = true;

            PartitionFieldsDifferent = true;

            SubpartitionFieldsDifferent = true;

            RangeIntervalExpressionDifferent = true;

            RangeTableSpacesDifferent = true;

            PctFreeDifferent = true;

            PctUsedDifferent = true;

            IniTransDifferent = true;

            LobPartitions = new List<LobPartitionDifference>();

            Utils.CompareOnlyInOneCollection(
                ObjectInTarget.LobPartitions,
                LobPartitions,
                obj => new LobPartitionDifference(this.Comparison, null, obj),
                state);

            TablespaceDifferent = true;

            PctIncreaseDifferent = true;

            MinExtentsDifferent = true;

            MaxExtentsDifferent = true;

            FreeListsDifferent = true;

            FreelistGroupsDifferent = true;

            BufferPoolDifferent = true;

            LoggingDifferent = true;

            CompressionLevelDifferent = true;

            #endregion

            // Sets NextExtentDifferent, matching SourceComparison on the other side.
            TargetComparison(state);
        }
        #endregion
    }
}
