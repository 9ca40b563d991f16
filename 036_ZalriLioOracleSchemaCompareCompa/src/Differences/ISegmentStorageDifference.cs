/*
 * Describes a segment-level storage comparison result, adding block-parameter flags and
 * per-LOB-partition differences to the general storage difference.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	public interface ISegmentStorageDifference : IStorageDifference
	{
		/// <summary>
		/// Hides the base member with a narrower type, so code holding only IStorageDifference
		/// still sees the IStorage-typed property.
		/// </summary>
		new ISegmentStorage ObjectInSource { get; }

		new ISegmentStorage ObjectInTarget { get; }

		bool PctFreeDifferent { get; }

		bool PctUsedDifferent { get; }

		bool IniTransDifferent { get; }

		List<LobPartitionDifference> LobPartitions { get; }
	}
}
