/*
 * Compares one index partition between a source and a target schema. It records a flag for each
 * attribute that differs and builds child difference lists for the partition's subpartitions and
 * LOB partitions. When the partition exists on both sides, CompareProperties gates most flags on
 * comparison options, folds the child results into the status, and then turns any raised flag into
 * Different. When it exists on only one side, every flag is set true and each child is wrapped
 * with null on the missing side. Next-extent is handled apart from the other attributes, through
 * the segment storage helper, once the other checks are done.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	/// <summary>
	/// NextExtent is named as an exclusion here, while its flag is set explicitly by
	/// BothComparison, SourceComparison and TargetComparison.
	/// </summary>
	[Difference(typeof(IIndexPartition)), ComparisonExclusion("NextExtent")]
	public class IndexPartitionDifference :
		ObjectDifference<IIndexPartition>,
		ISegmentStorageDifference,
		IStorageDifference
	{
		/// <summary>
		/// Hands both sides to the base, which exposes them as ObjectInSource and ObjectInTarget to
		/// the comparison methods below.
		/// </summary>
		internal IndexPartitionDifference(DatabaseComparison comparison, IIndexPartition source, IIndexPartition target)
			: base(comparison, source, target) { }

		#region ISegmentStorageDifference Members

		/// <summary>
		/// The explicit interface members return the same typed partitions, seen as segment
		/// storage, so shared segment-storage helpers can read them without knowing the index
		/// partition type.
		/// </summary>
		ISegmentStorage ISegmentStorageDifference.ObjectInSource
		{
			get { return ObjectInSource; }
		}

		ISegmentStorage ISegmentStorageDifference.ObjectInTarget
		{
			get { return ObjectInTarget; }
		}

		#endregion

		#region IStorageDifference Members

		/// <summary>
		/// The same partitions, seen through the more general storage interface.
		/// </summary>
		IStorage IStorageDifference.ObjectInSource
		{
			get { return ObjectInSource; }
		}

		IStorage IStorageDifference.ObjectInTarget
		{
			get { return ObjectInTarget; }
		}

		#endregion


		/// <summary>
		/// Runs after CompareProperties has derived its status, so the next-extent check receives
		/// that status by ref and can raise it. NextExtentDifferent is not part of the flag test in
		/// CompareProperties; it only reaches the status through this call.
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, this, ref s);
		}

		/// <summary>
		/// A partition present only in the source has nothing to compare against, so next-extent is
		/// marked different without a check.
		/// </summary>
		private void SourceComparison(ComparisonState state)
		{
			NextExtentDifferent = true;
		}

		/// <summary>
		/// Mirrors SourceComparison for a partition present only in the target.
		/// </summary>
		private void TargetComparison(ComparisonState state)
		{
			NextExtentDifferent = true;
		}

		/// <summary>
		/// Null until one of the three Compare methods runs; each run replaces the list.
		/// </summary>
		public List<IndexSubpartitionDifference> Subpartitions { get; private set; }
		public bool UnusableDifferent { get; private set; }
		public bool ValueDifferent { get; private set; }
		public bool PartitionIndexingDifferent { get; private set; }
		public bool PctFreeDifferent { get; private set; }
		public bool PctUsedDifferent { get; private set; }
		public bool IniTransDifferent { get; private set; }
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
		public bool CompressionLevelDifferent { get; private set; }

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			// Starts Equal; the child collection comparisons below may raise it through
			// SetParentComparisonStatus before the flags are checked.
			var s = ComparisonStatus.Equal;
			// Both lists are created before any option check, so a caller gets an empty list
			// rather than null when the options skip the child comparisons.
			Subpartitions = new List<IndexSubpartitionDifference>();
			LobPartitions = new List<LobPartitionDifference>();

			// Subpartitions are compared only when all storage or storage partitioning is
			// included; otherwise the list stays empty.
			if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning])
			{
				Utils.SetParentComparisonStatus(
					Utils.CompareCollections(
						ObjectInSource.Subpartitions, ObjectInTarget.Subpartitions, Subpartitions,
						(o1, o2) => new IndexSubpartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
			}

			// Each flag combines an option gate with an inequality, so with the gate off the flag
			// is false whatever the values are. For example, PctFree 10 against 20 gives false
			// unless IncludeAllStorage or IncludeStoragePctFree is set.
			UnusableDifferent = state.Options[Option.IncludeAllStorage] && !(ObjectInSource.Unusable == ObjectInTarget.Unusable);
			ValueDifferent = state.Options[Option.IncludeAllStorage] && ObjectInSource.Value != ObjectInTarget.Value;
			PartitionIndexingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePartitioning]) &&
				!(ObjectInSource.PartitionIndexing == ObjectInTarget.PartitionIndexing);

			PctFreeDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStoragePctFree]) &&
				!(ObjectInSource.PctFree == ObjectInTarget.PctFree);
			PctUsedDifferent = state.Options[Option.IncludeAllStorage] && !(ObjectInSource.PctUsed == ObjectInTarget.PctUsed);
			IniTransDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageIniTrans]) &&
				!(ObjectInSource.IniTrans == ObjectInTarget.IniTrans);

			// LOB partitions are compared under any of three options, so enabling partitioning
			// alone is enough to include them.
			if (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLobs] ||
			    state.Options[Option.IncludeStoragePartitioning])
			{
				Utils.SetParentComparisonStatus(
					Utils.CompareCollections(
						ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions,
						(o1, o2) => new LobPartitionDifference(((IDifference)this).Comparison, o1, o2), state), ref s);
			}

			TablespaceDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageTablespace]) &&
				!(ObjectInSource.Tablespace == ObjectInTarget.Tablespace);
			PctIncreaseDifferent = state.Options[Option.IncludeAllStorage] &&
				!(ObjectInSource.PctIncrease == ObjectInTarget.PctIncrease);
			MinExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
				!(ObjectInSource.MinExtents == ObjectInTarget.MinExtents);
			MaxExtentsDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageExtents]) &&
				!(ObjectInSource.MaxExtents == ObjectInTarget.MaxExtents);
			FreeListsDifferent = state.Options[Option.IncludeAllStorage] &&
				!(ObjectInSource.FreeLists == ObjectInTarget.FreeLists);
			FreelistGroupsDifferent = state.Options[Option.IncludeAllStorage] &&
				!(ObjectInSource.FreelistGroups == ObjectInTarget.FreelistGroups);
			BufferPoolDifferent = state.Options[Option.IncludeAllStorage] &&
				!(ObjectInSource.BufferPool == ObjectInTarget.BufferPool);
			LoggingDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageLogging]) &&
				!(ObjectInSource.Logging == ObjectInTarget.Logging);

			// The five in-memory flags have no option gate, so any mismatch in these attributes
			// counts regardless of the storage options.
			InMemoryDifferent = !(ObjectInSource.InMemory == ObjectInTarget.InMemory);
			InMemoryMemCompressDifferent = !(ObjectInSource.InMemoryMemCompress == ObjectInTarget.InMemoryMemCompress);
			InMemoryPriorityDifferent = !(ObjectInSource.InMemoryPriority == ObjectInTarget.InMemoryPriority);
			InMemoryDistributeDifferent = !(ObjectInSource.InMemoryDistribute == ObjectInTarget.InMemoryDistribute);
			InMemoryDuplicateDifferent = !(ObjectInSource.InMemoryDuplicate == ObjectInTarget.InMemoryDuplicate);

			CompressionLevelDifferent = (state.Options[Option.IncludeAllStorage] || state.Options[Option.IncludeStorageCompression]) &&
			                            ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

			// Flags can only move an Equal status to Different; a status already changed by the
			// child comparisons is left as it is.
			if (s == ComparisonStatus.Equal)
			{
				if (UnusableDifferent ||
					ValueDifferent ||
					PartitionIndexingDifferent ||
					PctFreeDifferent || PctUsedDifferent || IniTransDifferent ||
					TablespaceDifferent || PctIncreaseDifferent || MinExtentsDifferent || MaxExtentsDifferent ||
					FreeListsDifferent || FreelistGroupsDifferent || BufferPoolDifferent || LoggingDifferent ||
					InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent || 
					InMemoryDistributeDifferent || InMemoryDuplicateDifferent ||
					CompressionLevelDifferent)
				{
					s = ComparisonStatus.Different;
				}
			}

			// Must come after the flag check so the next-extent comparison sees the combined
			// status.
			BothComparison(state, ref s);

			return s;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			// Source-only case: each subpartition is wrapped with a null target, and unlike
			// CompareProperties, no option gate applies here.
			Subpartitions = new List<IndexSubpartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.Subpartitions, Subpartitions,
				obj => new IndexSubpartitionDifference(((IDifference)this).Comparison, obj, null), state);

			// Every attribute is flagged because there is no target value to match.
			UnusableDifferent = true;
			ValueDifferent = true;
			PartitionIndexingDifferent = true;
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;

			// LOB partitions are collected the same way, each with a null target.
			LobPartitions = new List<LobPartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions,
				obj => new LobPartitionDifference(((IDifference)this).Comparison, obj, null), state);

			TablespaceDifferent = true;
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
			CompressionLevelDifferent = true;

			// Sets the next-extent flag last, in line with the other flags.
			SourceComparison(state);
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			// Target-only case, mirroring CompareSourceProperties with a null source for each
			// child.
			Subpartitions = new List<IndexSubpartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.Subpartitions, Subpartitions,
				obj => new IndexSubpartitionDifference(((IDifference)this).Comparison, null, obj), state);

			UnusableDifferent = true;
			ValueDifferent = true;
			PartitionIndexingDifferent = true;
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;

			LobPartitions = new List<LobPartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions,
				obj => new LobPartitionDifference(((IDifference)this).Comparison, null, obj), state);

			TablespaceDifferent = true;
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
			CompressionLevelDifferent = true;

			TargetComparison(state);
		}
	}
}
