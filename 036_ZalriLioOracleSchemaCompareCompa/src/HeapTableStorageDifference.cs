/*
 * Compares the storage settings of one heap table between a source and a target schema, recording
 * one flag per setting and a list of per-partition LOB differences. CompareProperties handles the
 * case where both sides exist. Each scalar flag is set only when a governing comparison option is
 * on and the two values differ. The LOB partition collection result is folded into the status
 * first, and the scalar flags can only raise an Equal status to Different. The next-extent setting
 * is handled separately through BothComparison after the status has been computed. When the
 * storage exists on one side only, every flag is forced true and each LOB partition is wrapped
 * with a null counterpart.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.SemanticEquals;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	[Difference(typeof (IHeapTableStorage))]
	[ComparisonExclusionAttribute("NextExtent")]
	public sealed class HeapTableStorageDifference : StorageDifference<IHeapTableStorage>, ISegmentStorageDifference, IStorageDifference
	{
		/// <summary>
		/// Only sets up the base comparison; the flags and the LobPartitions list stay unset until
		/// one of the comparison methods runs.
		/// </summary>
		internal HeapTableStorageDifference(DatabaseComparison comparison, IHeapTableStorage source, IHeapTableStorage target)
			: base(comparison, source, target)
		{
		}

		/// <summary>
		/// Explicit interface members expose the typed source and target through the base storage
		/// and segment storage interfaces, so shared storage code can read them without knowing the
		/// heap table type.
		/// </summary>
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

		public bool CompressionLevelDifferent { get; private set; }

		/// <summary>
		/// NextExtentDifferent is excluded from the combined check in CompareProperties and is set
		/// here instead; status is passed by reference so the shared segment comparison can update
		/// it.
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			NextExtentDifferent = SegmentStorageDifference.NextExtentComparison(state, Comparison, this, ref s);
		}

		/// <summary>
		/// With only one side present there is nothing to compare against, so the next extent is
		/// reported as different unconditionally.
		/// </summary>
		private void SourceComparison(ComparisonState state)
		{
			NextExtentDifferent = true;
		}

		private void TargetComparison(ComparisonState state)
		{
			NextExtentDifferent = true;
		}

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var status = ComparisonStatus.Equal;

			// A fresh list is created on every run so repeated comparisons do not accumulate
			// entries, and the list stays empty when no LOB option is enabled.
			LobPartitions = new List<LobPartitionDifference>();

			// Each flag follows the same rule: IncludeStorageProperties or a narrower option
			// enables it, and the values must differ. For example, with only IncludeExtents on,
			// MinExtents 1 versus 2 gives true, while PctUsed 40 versus 60 gives false because
			// only IncludeStorageProperties enables it.
			PctFreeDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludePhysicalProperties])
			                   && ObjectInSource.PctFree != ObjectInTarget.PctFree;
			PctUsedDifferent = state.Options[Option.IncludeStorageProperties]
			                   && ObjectInSource.PctUsed != ObjectInTarget.PctUsed;
			IniTransDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeTransactionAllocation])
			                    && ObjectInSource.IniTrans != ObjectInTarget.IniTrans;

			if (state.Options[Option.IncludeStorageProperties] ||
			    state.Options[Option.IncludeLobStorage] ||
			    state.Options[Option.IncludeLobSpecifications])
			{
				// Matched LOB partitions are paired into LobPartitionDifference entries, and the
				// collection outcome is merged into status before any scalar flag is considered.
				Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobPartitions, ObjectInTarget.LobPartitions, LobPartitions,
				                                                            (o1, o2) => new LobPartitionDifference(Comparison, o1, o2), state), ref status);
			}

			TablespaceDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeTablespaceLocation])
			                      && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
			PctIncreaseDifferent = state.Options[Option.IncludeStorageProperties]
			                       && ObjectInSource.PctIncrease != ObjectInTarget.PctIncrease;
			MinExtentsDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeExtents])
			                      && ObjectInSource.MinExtents != ObjectInTarget.MinExtents;
			MaxExtentsDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeExtents])
			                      && ObjectInSource.MaxExtents != ObjectInTarget.MaxExtents;
			FreeListsDifferent = state.Options[Option.IncludeStorageProperties]
			                     && ObjectInSource.FreeLists != ObjectInTarget.FreeLists;
			FreelistGroupsDifferent = state.Options[Option.IncludeStorageProperties] && ObjectInSource.FreelistGroups != ObjectInTarget.FreelistGroups;
			BufferPoolDifferent = state.Options[Option.IncludeStorageProperties]
			                      && ObjectInSource.BufferPool != ObjectInTarget.BufferPool;
			LoggingDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeLogging])
			                   && ObjectInSource.Logging != ObjectInTarget.Logging;
			CompressionLevelDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeCompressionGroup])
			                            && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

			// This check runs only while status is still Equal, so a status already set from the
			// LOB partitions is not overwritten.
			if (status == ComparisonStatus.Equal)
			{
				if (PctFreeDifferent || PctUsedDifferent || IniTransDifferent ||
				    TablespaceDifferent || PctIncreaseDifferent || MinExtentsDifferent ||
				    MaxExtentsDifferent || FreeListsDifferent || FreelistGroupsDifferent || BufferPoolDifferent ||
				    LoggingDifferent || CompressionLevelDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}

			// Runs last, after the scalar flags, so the next-extent result is applied on top of
			// the status computed above.
			BothComparison(state, ref status);

			return status;
		}

		/// <summary>
		/// Covers storage that exists only in the source. Every flag is forced true, and each
		/// source LOB partition is wrapped with a null target so it appears as present only in the
		/// source.
		/// </summary>
		private void CompareSourceProperties(ComparisonState state)
		{
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;
			LobPartitions = new List<LobPartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.LobPartitions, LobPartitions,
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
		/// Mirrors CompareSourceProperties for storage found only in the target; each target LOB
		/// partition gets a null source.
		/// </summary>
		private void CompareTargetProperties(ComparisonState state)
		{
			PctFreeDifferent = true;
			PctUsedDifferent = true;
			IniTransDifferent = true;
			LobPartitions = new List<LobPartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.LobPartitions, LobPartitions,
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
