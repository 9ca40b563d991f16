/*
 * Creates a table that exists only in the source and, through IDependencyBreaker, lets the
 * creation be split in two. The first action scripts the table with
 * TableScripter.ScriptDependencyFreeTable. A cleanup action later adds the foreign keys with
 * TableScripter.AddFKs as a ModifyTable step. Both helper actions are built on first access and
 * cached in their fields, so repeated reads return the same instances.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class CreateTableAction : CreateObjectAction<ITable>, IDependencyBreaker
	{
		public CreateTableAction(SchemaObjectDifference<ITable> d, SyncScriptInformation syncScriptInformation)
			: this(d, TableScripter.ScriptObject, syncScriptInformation)
		{
		}

		/// <summary>
		/// Shared by the public constructor and FreeDependenciesAction, which differ only in the
		/// scripter delegate they pass.
		/// </summary>
		private CreateTableAction(SchemaObjectDifference<ITable> d, Func<ITable, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation) :
			base(d, scripter, false, syncScriptInformation)
		{
		}

		#region IDependencyBreaker members

		private Action m_FreeDepsAction;
		Action IDependencyBreaker.FreeDependenciesAction
		{
			get
			{
				return m_FreeDepsAction ?? (m_FreeDepsAction = new CreateTableAction(Difference, TableScripter.ScriptDependencyFreeTable, ScriptInfo));
			}
		}

		private Action m_CleanupAction;
		Action IDependencyBreaker.CleanupAction
		{
			get
			{
				return m_CleanupAction ?? (m_CleanupAction = new ModifyObjectAction<ITable, SchemaObjectDifference<ITable>>(Difference, ScriptInfo,
																(d, si) =>
																new RegionCollection()
																	{
																		TableScripter.AddFKs(d.ObjectInSource, si)
																	}
																, ActionType.ModifyTable, false));
			}
		}
		#endregion
	}
}
