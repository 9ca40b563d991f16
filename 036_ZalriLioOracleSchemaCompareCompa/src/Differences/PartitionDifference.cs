/*
 * Works out which properties differ between one partition in a source schema and its match in a
 * target schema, and folds them into one comparison status. The base class receives the comparison
 * and both partitions. CompareProperties runs when both partitions are present, while
 * CompareSourceProperties and CompareTargetProperties handle a partition found on one side only
 * and mark every flag as different. Option switches in the comparison state decide which storage
 * settings are compared, but the in-memory settings are always compared. LOB partitions are
 * compared as a child collection of LobPartitionDifference objects, and their status is merged
 * into the partition's status.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Associates this difference class with the IPartition model type.
    /// </summary>
    [Difference(typeof(IPartition))]
    public sealed class PartitionDifference : ObjectDifference<IPartition>
    {
        /// <summary>
        /// Only forwards its arguments to the base class; being internal, instances are created
        /// inside this assembly.
        /// </summary>
        internal PartitionDifference(DatabaseComparison comparison, IPartition source, IPartition target) : base(comparison, source, target)
        { }

        #region Properties

        /// <summary>
        /// Each flag has a private setter, so only the three compare methods here write it. Until
        /// one of them runs, every flag holds the bool default of false.
        /// </summary>
        public bool ValueDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only when IncludeAllStorage or IncludeStoragePartitioning is on and the two
        /// PartitionIndexing values differ.
        /// </summary>
        public bool PartitionIndexingDifferent
        {
            get;
            private set;
        }

        public bool PctFreeDifferent
        {
            get;
            private set;
        }

        public bool PctUsedDifferent
        {
            get;
            private set;
        }

        public bool IniTransDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until a compare method runs; each compare method assigns a new list, so entries
        /// from an earlier run are dropped.
        /// </summary>
        public List<LobPartitionDifference> LobPartitions
        {
            get;
            private set;
        }

        public bool TablespaceDifferent
        {
            get;
            private set;
        }

        public bool NextExtentDifferent
        {
            get;
            private set;
        }

        public bool PctIncreaseDifferent
        {
            get;
            private set;
        }

        public bool MinExtentsDifferent
        {
            get;
            private set;
        }

        public bool MaxExtentsDifferent
        {
            get;
            private set;
        }

        public bool FreeListsDifferent
        {
            get;
            private set;
        }

        public bool FreelistGroupsDifferent
        {
            get;
            private set;
        }

        public bool BufferPoolDifferent
        {
            get;
            private set;
        }

        public bool LoggingDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// This flag and the four that follow are never gated by options; any mismatch in the
        /// in-memory settings is always reported.
        /// </summary>
        public bool InMemoryDifferent
        {
            get;
            private set;
        }

        public bool InMemoryMemCompressDifferent
        {
            get;
            private set;
        }

        public bool InMemoryPriorityDifferent
        {
            get;
            private set;
        }

        public bool InMemoryDistributeDifferent
        {
            get;
            private set;
        }

        public bool InMemoryDuplicateDifferent
        {
            get;
            private set;
        }

        #endregion

        #region Comparison

        /// <summary>
        /// Starts from Equal, lets the LOB child comparison adjust the result, and then turns an
        /// Equal result into Different if any flag is set. Example: with only IncludeStoragePctFree
        /// on and PctFree values of 10 and 20, PctFreeDifferent is true and every other storage
        /// flag is false, so the method returns Different.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var result = ComparisonStatus.Equal;

            #region Properties comparison

            // A fresh list is created before the option checks, so it stays empty, rather than
            // null, when no LOB-related option is enabled.
            LobPartitions = new List<LobPartitionDifference>();

            // Option.IncludeAllStorage acts as a master switch: with it on, every option-gated setting below is
            // compared regardless of the narrower options. With Data off, Value, PctUsed,
            // PctIncrease, FreeLists, FreelistGroups and BufferPool are never compared.
            ValueDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.Value != ObjectInTarget.Value;
            // Partition indexing is compared under IncludeAllStorage or under the narrower
            // IncludeStoragePartitioning option.
            PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;

            // Each gated block writes false explicitly in its else branch, so a true value left by
            // an earlier comparison is cleared whenever the governing option is off.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree])
            {
                var sourcePctFree = ObjectInSource.PctFree;
                var targetPctFree = ObjectInTarget.PctFree;
                PctFreeDifferent = sourcePctFree != targetPctFree;
            }
            else
            {
                PctFreeDifferent = false;
            }
            
            // PctUsed has no narrower option of its own and is compared only under
            // IncludeAllStorage.
            if (state.Options[Option.IncludeAllStorage])
            {
                var sourcePctUsed = ObjectInSource.PctUsed;
                var targetPctUsed = ObjectInTarget.PctUsed;
                PctUsedDifferent = sourcePctUsed != targetPctUsed;
            }
            else
            {
                PctUsedDifferent = false;
            }
            
            // IniTrans is compared under IncludeAllStorage or IncludeStorageIniTrans.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans])
            {
                var sourceIniTrans = ObjectInSource.IniTrans;
                var targetIniTrans = ObjectInTarget.IniTrans;
                IniTransDifferent = sourceIniTrans != targetIniTrans;
            }
            else
            {
                IniTransDifferent = false;
            }
            
            // LOB partitions are compared when any of three options is on. CompareCollections
            // fills LobPartitions through the factory lambda, and SetParentComparisonStatus merges
            // the child status into result by reference. With all three options off, result keeps
            // its initial Equal value at this point.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] || state.Options[Option.IncludeStoragePartitioning])
            {
                Utils.SetParentComparisonStatus(Utils.CompareCollections<ILobPartition, LobPartitionDifference>(
                    ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions,
                    (o1, o2) => new LobPartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref result);
            }
            
            // The Tablespace mismatch counts only under IncludeAllStorage or
            // IncludeStorageTablespace.
            TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
            
            // NextExtent, MinExtents and MaxExtents share the IncludeStorageExtents option.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents])
            {
                var sourceNextExtent = ObjectInSource.NextExtent;
                var targetNextExtent = ObjectInTarget.NextExtent;
                NextExtentDifferent = sourceNextExtent != targetNextExtent;
            }
            else
            {
                NextExtentDifferent = false;
            }
            
            // PctIncrease is grouped with the extent settings in the model but has no narrower
            // option, so IncludeStorageExtents alone does not enable it.
            if (state.Options[Option.IncludeAllStorage])
            {
                var sourcePctIncrease = ObjectInSource.PctIncrease;
                var targetPctIncrease = ObjectInTarget.PctIncrease;
                PctIncreaseDifferent = sourcePctIncrease != targetPctIncrease;
            }
            else
            {
                PctIncreaseDifferent = false;
            }
            
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents])
            {
                var sourceMinExtents = ObjectInSource.MinExtents;
                var targetMinExtents = ObjectInTarget.MinExtents;
                MinExtentsDifferent = sourceMinExtents != targetMinExtents;
            }
            else
            {
                MinExtentsDifferent = false;
            }
            
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents])
            {
                var sourceMaxExtents = ObjectInSource.MaxExtents;
                var targetMaxExtents = ObjectInTarget.MaxExtents;
                MaxExtentsDifferent = sourceMaxExtents != targetMaxExtents;
            }
            else
            {
                MaxExtentsDifferent = false;
            }
            
            // FreeLists and FreelistGroups are both compared only under IncludeAllStorage.
            if (state.Options[Option.IncludeAllStorage])
            {
                var sourceFreeLists = ObjectInSource.FreeLists;
                var targetFreeLists = ObjectInTarget.FreeLists;
                FreeListsDifferent = sourceFreeLists != targetFreeLists;
            }
            else
            {
                FreeListsDifferent = false;
            }
            
            if (state.Options[Option.IncludeAllStorage])
            {
                var sourceFreelistGroups = ObjectInSource.FreelistGroups;
                var targetFreelistGroups = ObjectInTarget.FreelistGroups;
                FreelistGroupsDifferent = sourceFreelistGroups != targetFreelistGroups;
            }
            else
            {
                FreelistGroupsDifferent = false;
            }
            
            // BufferPool, like Value, depends only on IncludeAllStorage.
            BufferPoolDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
            
            // Logging is compared under IncludeAllStorage or IncludeStorageLogging.
            if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging])
            {
                var sourceLogging = ObjectInSource.Logging;
                var targetLogging = ObjectInTarget.Logging;
                LoggingDifferent = sourceLogging != targetLogging;
            }
            else
            {
                LoggingDifferent = false;
            }

            // These comparisons run whatever options are set, so two partitions can be reported
            // Different with every storage option off.
            InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
            InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
            InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
            InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
            InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;
            #endregion

            // The flags are consulted only while result is still Equal, so a status already set by
            // the LOB child comparison is never replaced by Different here.
            if (result == ComparisonStatus.Equal)
            {
                if (ValueDifferent ||
                    PartitionIndexingDifferent ||
                    PctFreeDifferent ||
                    PctUsedDifferent ||
                    IniTransDifferent ||
                    TablespaceDifferent ||
                    NextExtentDifferent ||
                    PctIncreaseDifferent ||
                    MinExtentsDifferent ||
                    MaxExtentsDifferent ||
                    FreeListsDifferent ||
                    FreelistGroupsDifferent ||
                    BufferPoolDifferent ||
                    LoggingDifferent ||
                    InMemoryDifferent ||
                    InMemoryMemCompressDifferent ||
                    InMemoryPriorityDifferent ||
                    InMemoryDistributeDifferent ||
                    InMemoryDuplicateDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs when the partition exists only in the source. Every flag is set to true, regardless
        /// of options, because there is no counterpart to compare against.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            ValueDifferent = true;
            PartitionIndexingDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            // A new list again replaces any earlier entries before the source-only LOB partitions
            // are wrapped.
            LobPartitions = new List<LobPartitionDifference>();
            // Each source LOB partition is wrapped with a null target, marking it as present on
            // the source side only.
            Utils.CompareOnlyInOneCollection(
              ObjectInSource.LobPartitions, LobPartitions,
              (obj) => new LobPartitionDifference(((IDifference)this).Comparison, obj, null), state);
            TablespaceDifferent = true;
            NextExtentDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            InMemoryPriorityDifferent = true;
            InMemoryDistributeDifferent = true;
            InMemoryDuplicateDifferent = true;
        }

        /// <summary>
        /// Mirror of CompareSourceProperties for a partition found only in the target. The flags
        /// are set the same way, and the LOB partitions come from the target side.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            ValueDifferent = true;
            PartitionIndexingDifferent = true;
            PctFreeDifferent = true;
            PctUsedDifferent = true;
            IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // The factory passes null as the source argument, the reverse of the source-only case,
            // so each child difference records the target side only.
            Utils.CompareOnlyInOneCollection(
              ObjectInTarget.LobPartitions, LobPartitions,
              (obj) => new LobPartitionDifference(((IDifference)this).Comparison, null, obj), state);
            TablespaceDifferent = true;
            NextExtentDifferent = true;
            PctIncreaseDifferent = true;
            MinExtentsDifferent = true;
            MaxExtentsDifferent = true;
            FreeListsDifferent = true;
            FreelistGroupsDifferent = true;
            BufferPoolDifferent = true;
            LoggingDifferent = true;
            InMemoryDifferent = true;
            InMemoryMemCompressDifferent = true;
            InMemoryPriorityDifferent = true;
            InMemoryDistributeDifferent = true;
            InMemoryDuplicateDifferent = true;
        }


        #endregion

    }
}
