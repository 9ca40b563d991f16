using System;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to delete a specified set of rows from the target table by comparison with a source table.
	/// </summary>
	public sealed class DeleteRowsAction : IRowSynchronizationAction
	{
		private readonly TableComparisonResult m_TableComparisonResult;
		private readonly RowComparisonResultType m_ResultTypeFilter;
		private readonly ActionRowIncludeStates m_RowIncludeStatesFilter;

		/// <summary>
		/// Constructs an action to delete rows.
		/// </summary>
		internal DeleteRowsAction(TableComparisonResult tableComparisonResult, RowComparisonResultType resultTypeFilter, ActionRowIncludeStates rowIncludeStatesFilter)
		{
			// A null filter is rejected here so later row checks can index it without guarding.
			// The enum filter needs no check because it cannot be null.
			if (tableComparisonResult == null || rowIncludeStatesFilter == null)
				throw new InvalidOperationException();

			// The comparison result is held by reference, not copied, so later changes to it show
			// through this action.
			m_TableComparisonResult = tableComparisonResult;
			m_ResultTypeFilter = resultTypeFilter;
			m_RowIncludeStatesFilter = rowIncludeStatesFilter;
		}

		/// <summary>
		/// The action type: DeleteRows.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.DeleteRows;

		/// <summary>
		/// The table comparison result that specifies the target and source tables involved.
		/// </summary>
		public TableComparisonResult TableComparisonResult => m_TableComparisonResult;

		/// <summary>
		/// Specifies whether and in what way rows are filtered by comparison result.
		/// </summary>
		public RowComparisonResultType ResultTypeFilter => m_ResultTypeFilter;

		/// <summary>
		/// Specifies whether and in what way rows are filtered by inclusion/exclusion.
		/// </summary>
		public ActionRowIncludeStates RowIncludeStatesFilter => m_RowIncludeStatesFilter;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			// Only the table and the result-type filter are printed. Two actions differing only in
			// their include-state filter look the same in this text.
			return $"DeleteRowsAction {{ {TableComparisonResult}, {ResultTypeFilter} }}";
		}
	}
}
