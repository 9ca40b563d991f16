using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to disable all triggers of a target table prior to performing a data synchronization.
	/// </summary>
	public class DisableTriggersAction : ISynchronizationAction
	{
		/// <summary>
		/// No null check is made here, so a null table only fails later, when ToString reads
		/// FullyQualifiedName.
		/// </summary>
		private readonly IHasConstraints m_Table;

		/// <summary>
		/// Constructs an action to disable triggers.
		/// </summary>
		internal DisableTriggersAction(IHasConstraints table)
		{
			m_Table = table;
		}

		/// <summary>
		/// The action type: DisableTriggers.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.DisableTriggers;

		/// <summary>
		/// The target table to disable all triggers for.
		/// </summary>
		public IHasConstraints Table => m_Table;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			// This throws NullReferenceException if the action was built with a null table.
			return $"DisableTriggers {{ {m_Table.FullyQualifiedName} }}";
		}
	}
}
