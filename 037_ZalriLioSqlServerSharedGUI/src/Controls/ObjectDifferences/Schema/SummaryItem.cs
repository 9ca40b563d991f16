using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	/// <summary>
	/// A node of one side's detailed differences tree: its value and the nodes below it.
	/// </summary>
	public class SummaryItem
	{
		public SummaryItem(SummaryItemValue value)
		{
			Value = value;
		}

		public SummaryItemValue Value { get; }

		public ICollection<SummaryItem> Items { get; } = new List<SummaryItem>();
	}

	/// <summary>
	/// One top-level difference with the source and target values side by side, and the trees
	/// of sub-object differences under each.
	/// </summary>
	public class TopLevelSummaryItem
	{
		public TopLevelSummaryItem(SummaryItemValue sourceValue, SummaryItemValue targetValue, IEnumerable<SummaryItem> sourceItems, IEnumerable<SummaryItem> targetItems, ChangeType changeType)
		{
			SourceValue = sourceValue;
			TargetValue = targetValue;
			SourceItems = new List<SummaryItem>(sourceItems);
			TargetItems = new List<SummaryItem>(targetItems);
			ChangeType = changeType;
		}

		public SummaryItemValue SourceValue { get; }

		public SummaryItemValue TargetValue { get; }

		public ICollection<SummaryItem> SourceItems { get; }

		public ICollection<SummaryItem> TargetItems { get; }

		public ChangeType ChangeType { get; }
	}
}
