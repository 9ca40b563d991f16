/*
 * Pairs one table comparison result with a row include states object sized from that result's
 * different, source-only and target-only row counts.
 */
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Synchronization;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	public class TableSynchronizationSettings
	{
		private readonly TableComparisonResult m_TableResult;
		private readonly RowIncludeStates m_RowIncludeStates;

		internal TableSynchronizationSettings(TableComparisonResult tableResult)
		{
			m_TableResult = tableResult;
			// The three counts are read from the result once, here, and passed in the order
			// different, source-only, target-only.
			m_RowIncludeStates = new RowIncludeStates(tableResult.DifferentRowCount, tableResult.SourceOnlyRowCount, tableResult.TargetOnlyRowCount);
		}

		public TableComparisonResult TableComparisonResult => m_TableResult;
		public RowIncludeStates RowIncludeStates => m_RowIncludeStates;
	}
}
