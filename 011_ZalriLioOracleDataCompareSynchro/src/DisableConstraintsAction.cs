/*
 * Holds the tables whose constraints are to be disabled, marked with the DisableConstraints action
 * type. RelevantTables keeps the caller's sequence reference as given.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	internal class DisableConstraintsAction : ISynchronizationAction
	{
		public IEnumerable<IHasConstraints> RelevantTables { get; private set; }

		public DisableConstraintsAction(IEnumerable<IHasConstraints> relevantTables)
		{
			RelevantTables = relevantTables;
		}

		#region ISynchronizationAction Members

		public SynchronizationActionType ActionType => SynchronizationActionType.DisableConstraints;

		#endregion
	}
}
