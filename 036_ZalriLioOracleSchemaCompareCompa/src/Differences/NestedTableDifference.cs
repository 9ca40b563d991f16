/*
 * Compares a nested-table definition between source and target on its nested item and storage
 * table, setting one flag for each.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using System;
namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(INestedTable))]
	public class NestedTableDifference : ObjectDifference<INestedTable>
	{
		public bool NestedItemDifferent
		{
			get;
			private set;
		}

		public bool StorageTableDifferent
		{
			get;
			private set;
		}

		public NestedTableDifference(DatabaseComparison comparison, INestedTable source, INestedTable target) : base(comparison, source, target)
		{
		}

		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
		}

		/// <summary>
		/// The status starts at Equal, so either flag being true makes the result Different, and
		/// with both false it stays Equal. No nested storage or column comparison runs for this
		/// type.
		/// </summary>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			ComparisonStatus comparisonStatus = ComparisonStatus.Equal;
			NestedItemDifferent = (base.ObjectInSource.NestedItem != base.ObjectInTarget.NestedItem);
			StorageTableDifferent = (base.ObjectInSource.StorageTable != base.ObjectInTarget.StorageTable);
			if (comparisonStatus == ComparisonStatus.Equal && (NestedItemDifferent || StorageTableDifferent))
			{
				comparisonStatus = ComparisonStatus.Different;
			}
			BothComparison(state, ref comparisonStatus);
			return comparisonStatus;
		}

		/// <summary>
		/// One-sided object: both flags are forced true without reading any values.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			NestedItemDifferent = true;
			StorageTableDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			NestedItemDifferent = true;
			StorageTableDifferent = true;
		}
	}
}
