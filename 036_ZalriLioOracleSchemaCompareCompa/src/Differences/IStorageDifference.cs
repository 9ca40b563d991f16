/*
 * Describes the result of comparing a storage definition in the source against the target, with an
 * overall status and one flag per storage attribute that differs.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	public interface IStorageDifference
	{
		DatabaseComparison Comparison { get; }

		ComparisonStatus ComparisonStatus { get; }

		/// <summary>
		/// ISegmentStorageDifference hides this member and the target one with
		/// ISegmentStorage-typed versions.
		/// </summary>
		IStorage ObjectInSource { get; }

		IStorage ObjectInTarget { get; }

		bool TablespaceDifferent { get; }

		bool NextExtentDifferent { get; }

		bool PctIncreaseDifferent { get; }

		bool MinExtentsDifferent { get; }

		bool MaxExtentsDifferent { get; }

		bool FreeListsDifferent { get; }

		bool FreelistGroupsDifferent { get; }

		bool BufferPoolDifferent { get; }

		bool LoggingDifferent { get; }
	}
}
