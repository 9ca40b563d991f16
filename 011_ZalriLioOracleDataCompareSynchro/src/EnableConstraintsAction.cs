/*
 * Holds the tables whose constraints are to be enabled, marked with the EnableConstraints action
 * type. RelevantTables stores the caller's sequence reference, so that sequence is read whenever
 * it is enumerated.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	internal class EnableConstraintsAction : ISynchronizationAction
	{
		public IEnumerable<IHasConstraints> RelevantTables { get; private set; }

		public EnableConstraintsAction(IEnumerable<IHasConstraints> relevantTables)
		{
			RelevantTables = relevantTables;
		}

		#region ISynchronizationAction Members

		public SynchronizationActionType ActionType => SynchronizationActionType.EnableConstraints;

		#endregion
	}
}
