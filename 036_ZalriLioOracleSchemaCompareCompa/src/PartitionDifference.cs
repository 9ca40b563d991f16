/*
 * Compares one partition from the source schema with its counterpart in the target and records
 * which properties differ, one boolean flag each, plus a list of nested LOB partition differences.
 * CompareProperties reads the comparison options from the state to decide which flags may become
 * true, compares LOB partitions through Utils.CompareCollections, and folds everything into one
 * returned status. CompareSourceProperties and CompareTargetProperties handle a partition present
 * on one side only. They set every flag true and wrap each of that side's LOB partitions in a
 * LobPartitionDifference whose other side is null.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	[Difference(typeof(IPartition))]
	public sealed class PartitionDifference : ObjectDifference<IPartition>
	{
		internal PartitionDifference(DatabaseComparison comparison, IPartition source, IPartition target) : base(comparison, source, target)
		{
		}

		public bool ValueDifferent { get; private set; }

		public bool PartitionIndexingDifferent { get; private set; }

		public bool PctFreeDifferent { get; private set; }

		public bool PctUsedDifferent { get; private set; }

		public bool IniTransDifferent { get; private set; }

		/// <summary>
		/// Rebuilt as a new list at the start of each of the three compare methods, so results from
		/// an earlier comparison never carry over. Under CompareProperties it stays empty unless
		/// the Storage, LobStorage or Indexing option is on.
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

        public bool InMemoryDifferent { get; private set; }
        public bool InMemoryMemCompressDifferent { get; private set; }
        public bool InMemoryPriorityDifferent { get; private set; }
        public bool InMemoryDistributeDifferent { get; private set; }
        public bool InMemoryDuplicateDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			// Starts as Equal and changes in only two ways: through the LOB partition comparison
			// below, or through the final check of the flags.
			ComparisonStatus foundDifferences = ComparisonStatus.Equal;
			LobPartitions = new List<LobPartitionDifference>();

			// Value is only ever compared under the broad Storage option, with no narrower option
			// of its own, unlike the properties that follow.
			ValueDifferent = state.Options[Option.Storage] && ObjectInSource.Value != ObjectInTarget.Value;
			// Each flag below combines its option gate with an inequality using &&. When the gate
			// is off, the flag is false even if the values differ; for example, with Storage off
			// and Indexing off, differing PartitionIndexing leaves this false.
			PartitionIndexingDifferent = (state.Options[Option.Storage] || state.Options[Option.Indexing]) && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;
			// Both sides are cast to int? before comparing, so the inequality is evaluated on
			// nullable integers.
			PctFreeDifferent = (state.Options[Option.Storage] || state.Options[Option.PercentFree]) && ((int?)ObjectInSource.PctFree != (int?)ObjectInTarget.PctFree);
			PctUsedDifferent = state.Options[Option.Storage] && ((int?)ObjectInSource.PctUsed != (int?)ObjectInTarget.PctUsed);
			IniTransDifferent = (state.Options[Option.Storage] || state.Options[Option.InitTransactions]) && ((int?)ObjectInSource.IniTrans != (int?)ObjectInTarget.IniTrans);

			if (state.Options[Option.Storage] || state.Options[Option.LobStorage] || state.Options[Option.Indexing])
			{
				// The combined status of the child LOB partition comparisons is merged into
				// foundDifferences by ref, which can move it off Equal before any flag is checked.
				Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions,
					(o1, o2) => new LobPartitionDifference(Comparison, o1, o2), state), ref foundDifferences);
			}

			TablespaceDifferent = (state.Options[Option.Storage] || state.Options[Option.Tablespace]) && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
			NextExtentDifferent = (state.Options[Option.Storage] || state.Options[Option.Extents]) && ObjectInSource.NextExtent != ObjectInTarget.NextExtent;
			// PctIncrease depends on Storage alone, while the neighbouring extent properties also
			// respond to the narrower Extents option.
			PctIncreaseDifferent = state.Options[Option.Storage] && ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;
			MinExtentsDifferent = (state.Options[Option.Storage] || state.Options[Option.Extents]) && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
			MaxExtentsDifferent = (state.Options[Option.Storage] || state.Options[Option.Extents]) && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
			FreeListsDifferent = state.Options[Option.Storage] && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
			FreelistGroupsDifferent = state.Options[Option.Storage] && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
			BufferPoolDifferent = state.Options[Option.Storage] && (ObjectInSource.BufferPool != ObjectInTarget.BufferPool);
			LoggingDifferent = (state.Options[Option.Storage] || state.Options[Option.LoggingOptions]) && ObjectInSource.Logging != ObjectInTarget.Logging;
			// The five in-memory flags have no option gate, so they are compared in every
			// comparison whatever options are set.
			InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
			InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
			InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
			InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
			InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;
            // Ignoring these properties:
            // - HighValue
            // - HighValueLength
            // - Position


			if (foundDifferences == ComparisonStatus.Equal)
			{
				// This check runs only while the status is still Equal, so a status already set by
				// the LOB partition comparison is kept as is. Any single true flag is enough to
				// make the result Different.
				if (ValueDifferent || PartitionIndexingDifferent || PctFreeDifferent || PctUsedDifferent || IniTransDifferent || TablespaceDifferent || NextExtentDifferent ||
						PctIncreaseDifferent || MinExtentsDifferent || MaxExtentsDifferent || FreeListsDifferent || FreelistGroupsDifferent ||
						BufferPoolDifferent || LoggingDifferent || InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent || 
                        InMemoryDistributeDifferent || InMemoryDuplicateDifferent)
					foundDifferences = ComparisonStatus.Different;
			}

			return foundDifferences;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			// With the partition present only in the source, every flag is set true regardless of
			// the options, since each property exists on one side only.
			ValueDifferent = true;
			PartitionIndexingDifferent = true;
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;

			LobPartitions = new List<LobPartitionDifference>();
			// Each source LOB partition is wrapped with a null target, so every child is likewise
			// one-sided.
			Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, obj, null), state);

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

		protected override void CompareTargetProperties(ComparisonState state)
		{
			// Mirror of CompareSourceProperties for a partition found only in the target. Every
			// flag is set true and options are not consulted.
			ValueDifferent = true;
			PartitionIndexingDifferent = true;
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;

			LobPartitions = new List<LobPartitionDifference>();
			// Each target LOB partition is wrapped with a null source, the reverse argument order
			// from the source-only case.
			Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions, obj => new LobPartitionDifference(Comparison, null, obj), state);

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
        
	}
}
