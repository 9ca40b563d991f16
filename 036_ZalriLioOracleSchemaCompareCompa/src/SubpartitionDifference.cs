using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	///   Holds the result of comparison between two <see cref="ISubpartition" /> objects.
	/// </summary>
	[Difference(typeof(ISubpartition))]
	public sealed class SubpartitionDifference : ObjectDifference<ISubpartition>
	{
		internal SubpartitionDifference(DatabaseComparison comparison, ISubpartition source, ISubpartition target)
			: base(comparison, source, target)
		{
		}

		#region Comparison Results

		/// <summary>
		///   True if the values of the two subpartitions do not match.
		/// </summary>
		public bool ValueDifferent { get; private set; }

		/// <summary>
		///   True if the tablespaces of the two subpartitions do not match.
		/// </summary>
		public bool TablespaceDifferent { get; private set; }

		/// <summary>
		///   True if the index options of the two subpartitions do not match.
		/// </summary>
		public bool PartitionIndexingDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IInMemory.InMemory"/> value is different between partitions.
		/// </summary>
		public bool InMemoryDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IInMemory.InMemoryMemCompress"/> value is different between partitions.
		/// </summary>
		public bool InMemoryMemCompressDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IInMemory.InMemoryPriority"/> value is different between partitions.
		/// </summary>
		public bool InMemoryPriorityDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IInMemory.InMemoryDistribute"/> value is different between partitions.
		/// </summary>
		public bool InMemoryDistributeDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IInMemory.InMemoryDuplicate"/> value is different between partitions.
		/// </summary>
		public bool InMemoryDuplicateDifferent { get; private set; }

		/// <summary>
		/// Indicates if the compression level is different between partitions.
		/// </summary>
		public bool CompressionLevelDifferent { get; private set; }

		#endregion

		/// <summary>
		///   Determines whether the properties of the two items being compared are equal or not.
		/// </summary>
		/// <returns>A <see cref="ComparisonStatus" /> indicating the result of the comparison.</returns>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			// The status stays Equal unless at least one of the flags below is set, so adding a
			// new flag means adding it to the check that follows as well.
			var status = ComparisonStatus.Equal;

			// Value differences count only when the TablePartitions option is on. With it off, two
			// subpartitions with different values are still reported as Equal.
			ValueDifferent =
				state.Options[Option.TablePartitions] &&
					ObjectInSource.Value != ObjectInTarget.Value;

			// The tablespace is compared when either TablePartitions or
			// IgnorePartitionAndSubpartitionTablespaces is on. With both off, a tablespace
			// mismatch never counts.
			TablespaceDifferent =
				(state.Options[Option.TablePartitions] || state.Options[Option.IgnorePartitionAndSubpartitionTablespaces]) &&
					ObjectInSource.Tablespace != ObjectInTarget.Tablespace;

			PartitionIndexingDifferent =
				(state.Options[Option.TablePartitions] || state.Options[Option.IgnorePartitionAndSubpartitionTablePartitionIndexing]) &&
					(ObjectInSource.PartitionIndexing != ObjectInTarget.PartitionIndexing);

			// The five in-memory settings ignore all options, so they are always compared whatever
			// partition options are chosen.
			InMemoryDifferent = (ObjectInSource.InMemory != ObjectInTarget.InMemory);
			InMemoryMemCompressDifferent = (ObjectInSource.InMemoryMemCompress != ObjectInTarget.InMemoryMemCompress);
			InMemoryPriorityDifferent = (ObjectInSource.InMemoryPriority != ObjectInTarget.InMemoryPriority);
			InMemoryDistributeDifferent = (ObjectInSource.InMemoryDistribute != ObjectInTarget.InMemoryDistribute);
			InMemoryDuplicateDifferent = (ObjectInSource.InMemoryDuplicate != ObjectInTarget.InMemoryDuplicate);

			// As with tablespace and indexing, either option on is enough to compare compression
			// levels.
			CompressionLevelDifferent =
				(state.Options[Option.TablePartitions] || state.Options[Option.IgnorePartitionAndSubpartitionTableCompressionLevel]) &&
				ObjectInSource.CompressionLevel != ObjectInTarget.CompressionLevel;

			if (status == ComparisonStatus.Equal)
			{
				// Any single flag is enough to make the pair Different. The individual flags stay
				// available so a caller can see which fields caused it.
				if (ValueDifferent || TablespaceDifferent || PartitionIndexingDifferent ||
					InMemoryDifferent || InMemoryMemCompressDifferent || InMemoryPriorityDifferent || InMemoryDistributeDifferent || InMemoryDuplicateDifferent ||
					CompressionLevelDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}

			return status;
		}

		/// <summary>
		///   Marks all properties of a source-only item as different.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			// With no counterpart on the other side, every field is treated as different
			// regardless of options. This differs from the matched case, where options can
			// suppress a flag.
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
		///   Marks all properties of a target-only item as different.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			// The same rule applies to a target-only subpartition: every flag is set so the object
			// reads as fully different.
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
