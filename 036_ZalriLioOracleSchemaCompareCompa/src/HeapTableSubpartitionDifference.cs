/*
 * Compares one heap table subpartition between source and target, recording a flag per property
 * and a list of LOB subpartition differences. The LOB subpartitions are compared first, and their
 * result is folded into the status. The scalar flags can then only turn an Equal status into
 * Different. Value, tablespace, partition indexing and compression flags depend on comparison
 * options, while the in-memory flags are always compared. When the subpartition exists on one side
 * only, every flag is forced true.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Subpartitioning;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	[Difference(typeof (IHeapTableSubpartition))]
	public sealed class HeapTableSubpartitionDifference : ObjectDifference<IHeapTableSubpartition>
	{
		internal HeapTableSubpartitionDifference(DatabaseComparison comparison, IHeapTableSubpartition source, IHeapTableSubpartition target)
			: base(comparison, source, target)
		{
		}

		public List<LobSubpartitionDifference> LobSubpartitions { get; private set; }

		public bool ValueDifferent { get; private set; }

		public bool TablespaceDifferent { get; private set; }

		public bool PartitionIndexingDifferent { get; private set; }

		public bool InMemoryDifferent { get; private set; }

		public bool InMemoryMemCompressDifferent { get; private set; }

		public bool InMemoryPriorityDifferent { get; private set; }

		public bool InMemoryDistributeDifferent { get; private set; }

		public bool InMemoryDuplicateDifferent { get; private set; }

		public bool CompressionLevelDifferent { get; private set; }

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var status = ComparisonStatus.Equal;

			// Reset on each run so the list never holds entries from an earlier comparison; it
			// remains empty unless IncludeStorageProperties or IncludeLobSpecifications is on.
			LobSubpartitions = new List<LobSubpartitionDifference>();
			if (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeLobSpecifications])
			{
				Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.LobSubpartitions,
				                                                            ObjectInTarget.LobSubpartitions,
				                                                            LobSubpartitions,
				                                                            (o1, o2) => new LobSubpartitionDifference(Comparison, o1, o2),
				                                                            state), ref status);
			}

			// Value is compared only under IncludeStorageProperties. Partition indexing is also
			// enabled by IncludeLobSpecifications.
			ValueDifferent = state.Options[Option.IncludeStorageProperties] && ObjectInSource.Value != ObjectInTarget.Value;
			TablespaceDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeTablespaceLocation]) && ObjectInSource.Tablespace != ObjectInTarget.Tablespace;
			PartitionIndexingDifferent = (state.Options[Option.IncludeStorageProperties] || state.Options[Option.IncludeLobSpecifications]) && ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing;
			// The five in-memory flags have no option guard, so any in-memory mismatch marks the
			// subpartition Different whatever options are set.
			InMemoryDifferent = ObjectInSource.InMemory != ObjectInTarget.InMemory;
			InMemoryMemCompressDifferent = ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress;
			InMemoryPriorityDifferent = ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority;
			InMemoryDistributeDifferent = ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute;
			InMemoryDuplicateDifferent = ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate;
			CompressionLevelDifferent = (state.Options[Option.IncludeStorageProperties] ||
			                             state.Options[Option.IncludeCompressionGroup]) && ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

			// Skipped when the LOB subpartition comparison has already changed status, so that
			// outcome is kept.
			if (status == ComparisonStatus.Equal)
			{
				if (ValueDifferent || TablespaceDifferent || PartitionIndexingDifferent || InMemoryDifferent ||
				    InMemoryMemCompressDifferent || InMemoryPriorityDifferent ||
				    InMemoryDistributeDifferent || InMemoryDuplicateDifferent || CompressionLevelDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}
			return status;
		}

		/// <summary>
		/// Used when the subpartition exists only in the source. Each source LOB subpartition is
		/// recorded with a null target, and every scalar flag is set true.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			LobSubpartitions = new List<LobSubpartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInSource.LobSubpartitions, LobSubpartitions, obj => new LobSubpartitionDifference(Comparison, obj, null), state);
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
		/// Target-only counterpart of CompareSourceProperties; each LOB subpartition is recorded
		/// with a null source.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			LobSubpartitions = new List<LobSubpartitionDifference>();
			Utils.CompareOnlyInOneCollection(ObjectInTarget.LobSubpartitions, LobSubpartitions, obj => new LobSubpartitionDifference(Comparison, null, obj), state);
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
