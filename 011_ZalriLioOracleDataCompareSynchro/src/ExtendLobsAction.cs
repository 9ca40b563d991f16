using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to extend the values of LOB (Large OBject) columns in a specified set of rows from the target table by comparison with a source table.
	/// </summary>
	public sealed class ExtendLobsAction : IRowSynchronizationAction
	{
		private readonly TableComparisonResult m_TableComparisonResult;
		/// <summary>
		/// The indices are copied into a list this action owns, so the caller's sequence can change
		/// afterwards without effect here.
		/// </summary>
		private readonly List<int> m_ColumnIndices = new List<int>();
		private readonly RowComparisonResultType m_ResultTypeFilter;
		private readonly ActionRowIncludeStates m_RowIncludeStatesFilter;

		/// <summary>
		/// Constructs an action to extend lobs.
		/// </summary>
		internal ExtendLobsAction(TableComparisonResult tableComparisonResult, IEnumerable<int> columnIndices, RowComparisonResultType resultTypeFilter, ActionRowIncludeStates rowIncludeStatesFilter)
		{
			// The indices are null-checked because AddRange below would throw
			// ArgumentNullException on null instead.
			if (tableComparisonResult == null || columnIndices == null || rowIncludeStatesFilter == null)
				throw new InvalidOperationException();

			m_TableComparisonResult = tableComparisonResult;
			// An empty sequence is accepted and gives an action with no columns to extend.
			m_ColumnIndices.AddRange(columnIndices);
			m_ResultTypeFilter = resultTypeFilter;
			m_RowIncludeStatesFilter = rowIncludeStatesFilter;
		}

		/// <summary>
		/// The action type: ExtendLobs.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.ExtendLobs;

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
		/// Each call wraps the same inner list in a new read-only view. Callers cannot change it,
		/// but two views are not equal as references.
		/// </summary>
		public ReadOnlyCollection<int> ColumnIndices => m_ColumnIndices.AsReadOnly();

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			return $"ExtendLobsAction {{ {TableComparisonResult}, {ResultTypeFilter} }}";
		}
	}
}
