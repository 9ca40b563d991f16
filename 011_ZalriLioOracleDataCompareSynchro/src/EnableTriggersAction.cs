using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// An action to enable all triggers of a target table.
	/// </summary>
	public class EnableTriggersAction : ISynchronizationAction
	{
		private readonly IHasConstraints m_Table;
		/// <summary>
		/// This is null when built without a skip list. Readers must treat null and an empty list
		/// as both meaning that no trigger is skipped.
		/// </summary>
		private readonly IList<ITrigger> m_Triggers;

		/// <summary>
		/// Constructs an action to enable triggers without triggers to skip.
		/// </summary>
		internal EnableTriggersAction(IHasConstraints table)
		{
			m_Table = table;
			// The explicit null marks that no skip list was given, as distinct from an empty list
			// passed to the other constructor.
			m_Triggers = null;
		}

		/// <summary>
		/// Constructs an action to enable triggers with triggers to skip.
		/// </summary>
		internal EnableTriggersAction(IHasConstraints table, IList<ITrigger> triggers)
		{
			m_Table = table;
			// The list is stored by reference, so changes the caller makes after construction are
			// seen by this action.
			m_Triggers = triggers;
		}

		/// <summary>
		/// The action type: EnableTriggers.
		/// </summary>
		public SynchronizationActionType ActionType => SynchronizationActionType.EnableTriggers;

		/// <summary>
		/// The table to enable all triggers for.
		/// </summary>
		public IHasConstraints Table => m_Table;

		/// <summary>
		/// The individual triggers to not enable.
		/// </summary>
		public IList<ITrigger> Triggers => m_Triggers;

		/// <summary>
		/// String representation, for diagnostics.
		/// </summary>
		public override string ToString()
		{
			return $"EnableTriggers {{ {m_Table.FullyQualifiedName} }}";
		}
	}
}
