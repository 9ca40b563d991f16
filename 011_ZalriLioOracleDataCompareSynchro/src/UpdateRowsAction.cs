using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to update a specified set of rows from the target table by comparison with a source table.
	/// </summary>
	public sealed class UpdateRowsAction : IRowSynchronizationAction
	{
		private readonly TableComparisonResult m_TableComparisonResult;
		private readonly List<int> m_ColumnIndices = new List<int>();
		private readonly List<DuplicateReplacementInfo> m_DuplicateReplacementInfos = new List<DuplicateReplacementInfo>();
		private readonly RowComparisonResultType m_ResultTypeFilter;
		private readonly ActionRowIncludeStates m_RowIncludeStatesFilter;
		/// <summary>
		/// Null means no row-ID filter, the same as in InsertRowsAction.
		/// </summary>
		private readonly ISet<long> m_RowIDsFilter;

		/// <summary>
		/// Constructs an action to update rows.
		/// </summary>
		internal UpdateRowsAction(TableComparisonResult tableComparisonResult, IEnumerable<int> columnIndices, IEnumerable<DuplicateReplacementInfo> duplicateReplacementInfos, RowComparisonResultType resultTypeFilter,
		                          ActionRowIncludeStates rowIncludeStatesFilter, ISet<long> rowIDsFilter = null)
		{
			// Unlike the other row actions, no arguments are checked here. A null columnIndices
			// makes AddRange below throw ArgumentNullException, and a null table or filter is
			// stored as given.
			m_TableComparisonResult = tableComparisonResult;
			m_ColumnIndices.AddRange(columnIndices);
			// A null duplicate list leaves the copied list empty, so the count in ToString is 0.
			if (duplicateReplacementInfos != null)
				m_DuplicateReplacementInfos.AddRange(duplicateReplacementInfos);
			m_ResultTypeFilter = resultTypeFilter;
			m_RowIncludeStatesFilter = rowIncludeStatesFilter;
			// The set is held by reference, so later edits by the caller change which rows are
			// updated.
			m_RowIDsFilter = rowIDsFilter;
		}

		/// <summary>
		/// The action type: UpdateRows.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.UpdateRows;

		/// <summary>
		/// The table comparison result that specifies the target and source tables involved.
		/// </summary>
		public TableComparisonResult TableComparisonResult => m_TableComparisonResult;

		public ReadOnlyCollection<int> ColumnIndices => m_ColumnIndices.AsReadOnly();

		public ReadOnlyCollection<DuplicateReplacementInfo> DuplicateReplacementInfos => m_DuplicateReplacementInfos.AsReadOnly();

		/// <summary>
		/// Specifies whether and in what way rows are filtered by comparison result.
		/// </summary>
		public RowComparisonResultType ResultTypeFilter => m_ResultTypeFilter;

		/// <summary>
		/// Specifies whether and in what way rows are filtered by inclusion/exclusion.
		/// </summary>
		public ActionRowIncludeStates RowIncludeStatesFilter => m_RowIncludeStatesFilter;

		/// <summary>
		/// Null means every row that passes the other two filters is updated.
		/// </summary>
		public ISet<long> RowIDsFilter => m_RowIDsFilter;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			return $"UpdateRowsAction {{ {TableComparisonResult}, {ResultTypeFilter}, {DuplicateReplacementInfos.Count} DuplicateReplacementInfo(s) }}";
		}
	}
}
