using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to insert a specified set of rows into the target table by comparison with a source table.
	/// </summary>
	public sealed class InsertRowsAction : IRowSynchronizationAction
	{
		private readonly TableComparisonResult m_TableComparisonResult;
		private readonly List<int> m_ColumnIndices = new List<int>();
		/// <summary>
		/// Duplicate-key fixes, one per column whose clashing source rows get new values taken from
		/// a free-value sequence.
		/// </summary>
		private readonly List<DuplicateReplacementInfo> m_DuplicateReplacementInfos = new List<DuplicateReplacementInfo>();
		private readonly RowComparisonResultType m_ResultTypeFilter;
		private readonly ActionRowIncludeStates m_RowIncludeStatesFilter;
		/// <summary>
		/// When null, no row-ID filtering applies; otherwise only rows whose IDs are in the set are
		/// affected.
		/// </summary>
		private readonly ISet<long> m_RowIDsFilter;

		/// <summary>
		/// Constructs an action to insert rows.
		/// </summary>
		internal InsertRowsAction(TableComparisonResult tableComparisonResult, IEnumerable<int> columnIndices, IEnumerable<DuplicateReplacementInfo> duplicateReplacementInfos, RowComparisonResultType resultTypeFilter,
		                          ActionRowIncludeStates rowIncludeStatesFilter, ISet<long> rowIDsFilter = null)
		{
			// Duplicate infos and the row-ID filter are optional, so only the three required
			// arguments are checked.
			if (tableComparisonResult == null || columnIndices == null || rowIncludeStatesFilter == null)
				throw new InvalidOperationException();

			m_TableComparisonResult = tableComparisonResult;
			m_ColumnIndices.AddRange(columnIndices);
			// A null duplicate list is treated the same as an empty one, so
			// DuplicateReplacementInfos is never null.
			if (duplicateReplacementInfos != null)
				m_DuplicateReplacementInfos.AddRange(duplicateReplacementInfos);
			m_ResultTypeFilter = resultTypeFilter;
			m_RowIncludeStatesFilter = rowIncludeStatesFilter;
			// The set is kept by reference, not copied, unlike the column and duplicate lists.
			m_RowIDsFilter = rowIDsFilter;
		}

		/// <summary>
		/// The action type: InsertRows.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.InsertRows;

		/// <summary>
		/// The table comparison result that specifies the target and source tables involved.
		/// </summary>
		public TableComparisonResult TableComparisonResult => m_TableComparisonResult;

		public ReadOnlyCollection<int> ColumnIndices => m_ColumnIndices.AsReadOnly();

		/// <summary>
		/// Each info holds a live enumerator, so sharing one info between actions shares its
		/// position in the free values.
		/// </summary>
		public ReadOnlyCollection<DuplicateReplacementInfo> DuplicateReplacementInfos => m_DuplicateReplacementInfos.AsReadOnly();

		/// <summary>
		/// Specifies whether and in what way rows are filtered by comparison result.
		/// </summary>
		public RowComparisonResultType ResultTypeFilter => m_ResultTypeFilter;

		/// <summary>
		/// Specifies whether and in what way rows are filtered by inclusion/exclusion.
		/// </summary>
		public ActionRowIncludeStates RowIncludeStatesFilter => m_RowIncludeStatesFilter;

		public ISet<long> RowIDsFilter => m_RowIDsFilter;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			// The count comes from the copied list and is 0 when no duplicate infos were given.
			return $"InsertRowsAction {{ {TableComparisonResult}, {ResultTypeFilter}, {DuplicateReplacementInfos.Count} DuplicateReplacementInfo(s) }}";
		}
	}
}
