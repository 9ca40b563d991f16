using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to extend the values of LOB (Large OBject) columns in a specified set of rows from the target table by comparison with a source table.
	/// </summary>
	public sealed class ExtendXmlLobsAction : IRowSynchronizationAction
	{
		/// <summary>
		/// This holds the same fields as ExtendLobsAction, plus the synchronization settings.
		/// </summary>
		private readonly TableComparisonResult m_TableComparisonResult;
		private readonly List<int> m_ColumnIndices = new List<int>();
		private readonly RowComparisonResultType m_ResultTypeFilter;
		private readonly ActionRowIncludeStates m_RowIncludeStatesFilter;
		private readonly SynchronizationSettings m_SynchronizationSettings;

		/// <summary>
		/// Constructs an action to extend lobs.
		/// </summary>
		internal ExtendXmlLobsAction(TableComparisonResult tableComparisonResult, IEnumerable<int> columnIndices, RowComparisonResultType resultTypeFilter, ActionRowIncludeStates rowIncludeStatesFilter,
		                             SynchronizationSettings synchronizationSettings)
		{
			// The settings are not checked, so a null settings object is accepted and passed out
			// through SynchronizationSettings.
			if (tableComparisonResult == null || columnIndices == null || rowIncludeStatesFilter == null)
				throw new InvalidOperationException();

			m_TableComparisonResult = tableComparisonResult;
			// Copying the indices keeps later changes to the caller's sequence out of this action.
			m_ColumnIndices.AddRange(columnIndices);
			m_ResultTypeFilter = resultTypeFilter;
			m_RowIncludeStatesFilter = rowIncludeStatesFilter;
			m_SynchronizationSettings = synchronizationSettings;
		}

		/// <summary>
		/// The action type: ExtendXmlLobs.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.ExtendXmlLobs;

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

		public ReadOnlyCollection<int> ColumnIndices => m_ColumnIndices.AsReadOnly();

		/// <summary>
		/// This may be null, since the constructor does not check it.
		/// </summary>
		public SynchronizationSettings SynchronizationSettings => m_SynchronizationSettings;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			// The column list and settings are left out of the text, so only the table and filter
			// tell actions apart.
			return $"ExtendXmlLobsAction {{ {TableComparisonResult}, {ResultTypeFilter} }}";
		}
	}
}
