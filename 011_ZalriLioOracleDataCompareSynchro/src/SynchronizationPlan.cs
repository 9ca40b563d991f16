using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// The structure representing a set of actions that will 'control' the
	/// synchronization of the data between two tables.
	/// </summary>
	public sealed class SynchronizationPlan
	{
		private readonly SynchronizationDirection m_Direction;
		private readonly List<SynchronizationWarnings.SynchronizationWarning> m_Warnings;
		private readonly List<ISynchronizationAction> m_Actions = new List<ISynchronizationAction>();
		private readonly List<ISynchronizationAction> m_RollBackActions;
		private readonly List<TableComparisonResult> m_TableComparisonResults;

		/// <summary>
		/// Only the rollback list is replaced by an empty list when null. Actions, warnings and
		/// results are stored as given, so a null there surfaces later when the matching property
		/// is used.
		/// </summary>
		internal SynchronizationPlan(List<ISynchronizationAction> actions, List<ISynchronizationAction> rollBackActions, SynchronizationDirection direction, List<SynchronizationWarnings.SynchronizationWarning> warnings, List<TableComparisonResult> tableComparisonResults)
		{
			// Keeps RollbackActions usable when a plan has no undo steps.
			m_RollBackActions = rollBackActions ?? new List<ISynchronizationAction>();
			// The list is kept by reference, so changes made to it after construction show through
			// Actions.
			m_Actions = actions;
			m_Direction = direction;
			m_Warnings = warnings;
			m_TableComparisonResults = tableComparisonResults;
		}
		/// <summary>
		/// The set of synchronize actions to execute.
		/// </summary>
		public ReadOnlyCollection<ISynchronizationAction> Actions => m_Actions.AsReadOnly();
		/// <summary>
		/// The set of rollback actions to execute when we are attempting to rollback.
		/// </summary>
		public ReadOnlyCollection<ISynchronizationAction> RollbackActions => m_RollBackActions.AsReadOnly();
		/// <summary>
		/// The direction of the synchronization.
		/// </summary>
		public SynchronizationDirection Direction => m_Direction;

		/// <summary>
		/// Warnings detected while creating the synchronization actions.
		/// </summary>
		public List<SynchronizationWarnings.SynchronizationWarning> SyncWarnings => m_Warnings;

		/// <summary>
		/// The results from the comparison used to create this synchronization job.
		/// </summary>
		public List<TableComparisonResult> TableComparisonResults => m_TableComparisonResults;
	}
}
