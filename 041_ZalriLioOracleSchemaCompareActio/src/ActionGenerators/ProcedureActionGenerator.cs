using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(ProcedureDifference))]
	sealed class ProcedureActionGenerator : DatabaseObjectActionGenerator<IProcedure, ProcedureDifference>
	{
		public ProcedureActionGenerator() : base(PLSQLScripter.ScriptObject, true)
		{ }

		#region DatabaseObjectActionGenerator Implementations

		/// <summary>
		/// Add the relevant actions to Alter Routine changes
		/// </summary>
		/// <param name="differences">IEnumerable of types <see cref="ProcedureDifference"/></param>
		/// <param name="state">The <see cref="ActionState"/></param>
		protected override void AddModifyActions(IEnumerable<ProcedureDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				var actionGroup = state.AddActionGroup(difference, ActionGroupType.Alter);
				// Built up front but added only when the text or the CC flags differ.
				var action = new ModifyPLSQLObjectAction<IProcedure>(difference, state.ScriptInfo);

				// A change in the editionable setting is handled as a drop and create, which also
				// applies any text change; otherwise the modify action applies it.
				if (difference.EditionableDifferent)
				{
					actionGroup.ActionsList.AddLast(Drop(difference, state));
					actionGroup.ActionsList.AddLast(Create(difference, state));
				}
				else if (difference.TextDifferent || difference.CCFlagsDifferent)
				{
					actionGroup.ActionsList.AddLast(action);
				}
			}
		}
		#endregion
	}
}
