/*
 * Produces synonym actions: creates and drops come from the base generator using SynonymScripter,
 * while each modified synonym gets one alter action scripted by SynonymDifferenceScripter and
 * registered through state.AddAction.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Scripters;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(SynonymDifference))]
	internal sealed class SynonymActionGenerator : DatabaseObjectActionGenerator<ISynonym, SynonymDifference>
	{
		public SynonymActionGenerator() :
			base(SynonymScripter.ScriptObject, false)
		{
		}

		protected override void AddModifyActions(IEnumerable<SynonymDifference> differences, ActionState state)
		{
			foreach(var d in differences)
			{
				var action = new ModifyObjectAction<ISynonym, SynonymDifference>(
					d,
					state.ScriptInfo,
					SynonymDifferenceScripter.ScriptAlterObject,
					ActionType.ModifySynonym);

				state.AddAction(d, action);
			}
		}
	}
}
