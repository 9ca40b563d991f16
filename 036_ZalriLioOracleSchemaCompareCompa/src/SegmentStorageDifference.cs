/*
 * Compares the storage settings of two segments attribute by attribute, and most attributes are
 * counted only when a matching comparison option is switched on. CompareProperties first compares
 * the LOB partition collections into LobPartitions, then sets a flag for each scalar attribute. It
 * returns Different if any flag or the collection result says so. Last, BothComparison folds in
 * the NextExtent check that NextExtentComparison handles separately. The one-sided methods set
 * every scalar flag to true and fill LobPartitions with one-sided LobPartitionDifference objects
 * built from the single object that exists.
 */
namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	using System;
	using System.Collections.Generic;
	
	using ZalriLio.Oracle.Common;
	using ZalriLio.Oracle.Common.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Shared.Utils;
	using ZalriLio.Shared.Utils.Collections;
		
	/// <summary>
	/// Represents difference between two <see cref="ISegmentStorage"/> objects.
	/// </summary>
	[DifferenceAttribute(typeof(ISegmentStorage))]
	[ComparisonExclusionAttribute("NextExtent")]
	public sealed class SegmentStorageDifference : ObjectDifference<ISegmentStorage>, ISegmentStorageDifference, IStorageDifference
    {		
		/// <summary>
		/// creates instance of <see cref="SegmentStorageDifference"/>
		/// </summary>
		/// <param name="comparison">Comparison session</param>
		/// <param name="source">Instance in source model</param>
		/// <param name="target">Instance in  target model</param>
		internal SegmentStorageDifference(DatabaseComparison comparison, ISegmentStorage source, ISegmentStorage target)
			: base(comparison, source, target)
		{
		}

        /// <summary>
        /// Shared through IStorageDifference, so any storage difference can use it. It returns
        /// whether NextExtent differs and folds that result into the status s it receives by
        /// reference. If the ComparingExtentManagement storage option is off, it returns false and
        /// leaves s untouched.
        /// </summary>
        internal static bool NextExtentComparison(ComparisonState state, DatabaseComparison c, IStorageDifference diff, ref ComparisonStatus s)
        {
            bool nextExtentDifferent = false;
            if (state.Options.HasStorageOption(Option.ComparingExtentManagement))
            {
                // Both databases are cast to IOracleDatabase to read their versions; if either is
                // not an IOracleDatabase, the cast throws InvalidCastException.
                var sourceDbVersion = ((IOracleDatabase)c.Source).DatabaseVersion;
                var sourceNextExtent = diff.ObjectInSource.NextExtent;
                var targetDbVersion = ((IOracleDatabase)c.Target).DatabaseVersion;
                var targetNextExtent = diff.ObjectInTarget.NextExtent;
                nextExtentDifferent = sourceNextExtent != targetNextExtent;
                if (nextExtentDifferent)
                {
                    // Because && binds tighter than ||, this reads as two mirrored cases. For
                    // example, if the source is ElevenG or later with a NextExtent value and the
                    // target is older than ElevenG with a null NextExtent, the first case matches
                    // and the difference is dropped. The reverse matches the second case. Any
                    // other mismatch, such as two ElevenG databases with different values, stays
                    // different.
                    if ((sourceDbVersion >= DatabaseVersion.ElevenG && sourceNextExtent != null) &&
                        (targetDbVersion < DatabaseVersion.ElevenG && targetNextExtent == null) ||
                        (sourceDbVersion < DatabaseVersion.ElevenG && sourceNextExtent == null) &&
                        (targetDbVersion >= DatabaseVersion.ElevenG && targetNextExtent != null))
                    {
                        nextExtentDifferent = false;
                    }
                }
                // This runs even when nothing differs, so s is passed the false result too.
                Utils.SetParentComparisonStatus(nextExtentDifferent, ref s);
            }
            return nextExtentDifferent;

        }
        /// <summary>
        /// The explicit interface members return the segment objects typed as IStorage, so
        /// NextExtentComparison can read NextExtent through IStorageDifference.
        /// </summary>
        IStorage IStorageDifference.ObjectInSource { get { return ObjectInSource; } }

        IStorage IStorageDifference.ObjectInTarget { get { return ObjectInTarget; } }

        /// <summary>
        /// Sets NextExtentDifferent and may change the status passed by reference. It must run
        /// after the other checks so that it sees the status they produced.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            NextExtentDifferent = NextExtentComparison(state, Comparison, this, ref s);
        }

        private void SourceComparison(ComparisonState state)
        {
            // With only one side to look at, NextExtent is counted as different whatever the
            // options say.
            NextExtentDifferent = true;
        }

        private void TargetComparison(ComparisonState state)
        {
            NextExtentDifferent = true;
        }
        public bool PctFreeDifferent { get; private set; }
        public bool PctUsedDifferent { get; private set; }
        public bool IniTransDifferent { get; private set; }
        /// <summary>
        /// Rebuilt as a new list on every comparison, so results from earlier calls never build up.
        /// </summary>
        public List<LobPartitionDifference> LobPartitions { get; private set; }
        public bool TablespaceDifferent { get; private set; }
        public bool NextExtentDifferent { get; private set; }
        public bool PctIncreaseDifferent { get; private set; }
        public bool MinExtentsDifferent { get; private set; }
        public bool MaxExtentsDifferent { get; private set; }
        public bool FreeListsDifferent { get; private set; }
        public bool FreelistGroupsDifferent { get; private set; }
        public bool BufferPoolDifferent { get; private set; }
        public bool LoggingDifferent { get; private set; }
		
		protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus result = ComparisonStatus.Equal;
            LobPartitions = new List<LobPartitionDifference>();
            // PctFree is also compared when only unpartitioned LOB segment storage comparison is
            // on. PctUsed, just below, depends on the physical storage option alone.
            PctFreeDifferent = (state.Options[Option.ComparingPhysicalStorageAttributes] || state.Options[Option.ComparingUnpartitionedLobSegmentStorage])
                                   ? (ObjectInSource.PctFree != ObjectInTarget.PctFree)
                                   : false;
            PctUsedDifferent = state.Options[Option.ComparingPhysicalStorageAttributes]
                                   ? (ObjectInSource.PctUsed != ObjectInTarget.PctUsed)
                                   : false;
            IniTransDifferent = (state.Options[Option.ComparingPhysicalStorageAttributes] || state.Options[Option.ComparingIniTrans])
                                   ? (ObjectInSource.IniTrans != ObjectInTarget.IniTrans)
                                   : false;

            // The partition collections are compared only when one of these three options is set.
            // Otherwise LobPartitions stays empty and the collections do not affect result.
            if (state.Options[Option.ComparingPhysicalStorageAttributes] ||
                state.Options[Option.ComparingLobStorage] ||
                state.Options[Option.ComparingLobPartitionStorage])
            {
                Utils.SetParentComparisonStatus(
                    Utils.CompareCollections(
                        ObjectInSource.LobPartitions,
                        ObjectInTarget.LobPartitions,
                        LobPartitions,
                        (o1, o2) => new LobPartitionDifference(Comparison, o1, o2),
                        state),
                    ref result);
            }
            // This uses short-circuit && rather than the ternary used elsewhere; when neither
            // option is set, the Tablespace values are never read.
            TablespaceDifferent = ((state.Options[Option.ComparingPhysicalStorageAttributes] ||
                                    state.Options[Option.ComparingTablespace])
                                  && ObjectInSource.Tablespace != ObjectInTarget.Tablespace);
            PctIncreaseDifferent = state.Options[Option.ComparingPhysicalStorageAttributes]
                                   ? (ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease)
                                   : false;
            // MinExtents and MaxExtents are gated by the extent-management option, the same option
            // that gates NextExtent.
            MinExtentsDifferent = (state.Options[Option.ComparingPhysicalStorageAttributes] || state.Options[Option.ComparingExtentManagement])
                                   ? (ObjectInSource.MinExtents != ObjectInTarget.MinExtents)
                                   : false;
            MaxExtentsDifferent = (state.Options[Option.ComparingPhysicalStorageAttributes] || state.Options[Option.ComparingExtentManagement])
                                  ? (ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents)
                                  : false;
            FreeListsDifferent = state.Options[Option.ComparingPhysicalStorageAttributes]
                                 ? (ObjectInSource.FreeLists != ObjectInTarget.FreeLists)
                                 : false;
            FreelistGroupsDifferent = state.Options[Option.ComparingPhysicalStorageAttributes]
                                      ? (ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups)
                                      : false;
            BufferPoolDifferent = state.Options[Option.ComparingPhysicalStorageAttributes]
                                  ? (ObjectInSource.BufferPool != ObjectInTarget.BufferPool)
                                  : false;
            LoggingDifferent = (state.Options[Option.ComparingPhysicalStorageAttributes] || state.Options[Option.ComparingLogging])
                               ? (ObjectInSource.Logging != ObjectInTarget.Logging)
                               : false;

            // This check matters because the collection comparison may already have changed
            // result. When it has, that status is kept and the scalar flags cannot override it.
            if (result == ComparisonStatus.Equal)
            {
                // NextExtentDifferent is not part of this test; it only affects result through
                // BothComparison below.
                if (PctFreeDifferent || PctUsedDifferent || IniTransDifferent || TablespaceDifferent ||
                    PctIncreaseDifferent || MinExtentsDifferent || MaxExtentsDifferent || FreeListsDifferent ||
                    FreelistGroupsDifferent || BufferPoolDifferent || LoggingDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }
            
            // The NextExtent comparison runs last, after every other attribute and the collection
            // have had their say.
            BothComparison(state, ref result);

            return result;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            PctFreeDifferent = PctUsedDifferent = IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            // Each source-side LOB partition becomes a difference whose target is null.
            // CompareTargetProperties does the mirror image, passing null as the source.
            Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions,
                                              LobPartitions, o => new LobPartitionDifference(Comparison, o, null), state);
            // Every scalar flag is set true whatever the options, unlike CompareProperties, where
            // options decide whether an attribute is compared.
            TablespaceDifferent = PctIncreaseDifferent = MinExtentsDifferent = MaxExtentsDifferent = FreeListsDifferent =
                                  FreelistGroupsDifferent = BufferPoolDifferent = LoggingDifferent = true;
            SourceComparison(state);
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            PctFreeDifferent = PctUsedDifferent = IniTransDifferent = true;
            LobPartitions = new List<LobPartitionDifference>();
            Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions,
                                              LobPartitions, o => new LobPartitionDifference(Comparison, null, o), state);
            TablespaceDifferent = PctIncreaseDifferent = MinExtentsDifferent = MaxExtentsDifferent = FreeListsDifferent =
                                  FreelistGroupsDifferent = BufferPoolDifferent = LoggingDifferent = true;
            TargetComparison(state);
        }
	}
}
