/*
 * Generates actions for function differences. Creates are scripted with PLSQLScripter.ScriptObject
 * and flagged as PL/SQL. Creates and drops come from the base class, and AddModifyActions builds
 * one Alter group for each changed function.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(FunctionDifference))]
	internal sealed class FunctionActionGenerator : DatabaseObjectActionGenerator<IFunction, FunctionDifference>
	{
		public FunctionActionGenerator() : base(new Func<IFunction, ScriptInformation, RegionCollection>(PLSQLScripter.ScriptObject), true)
		{
		}

		protected override void AddModifyActions(IEnumerable<FunctionDifference> differences, ActionState state)
		{
			foreach (FunctionDifference d in differences)
			{
				// A function whose differences fall outside the editionable, text and CCFlags
				// checks still gets a group, but it stays empty.
				ActionGroup actionGroup = state.AddActionGroup(d, ActionGroupType.Alter);
				bool editionableDifferent = d.EditionableDifferent;
				// A change in editionable status is handled by dropping and recreating within the
				// same group, with the drop placed first.
				if (editionableDifferent)
				{
					actionGroup.ActionsList.AddLast(this.Drop(d, state));
					actionGroup.ActionsList.AddLast(this.Create(d, state));
				}
				// Text or flag changes are applied as a separate modify step when the function
				// is not dropped and recreated.
				if (!editionableDifferent && (d.TextDifferent || d.CCFlagsDifferent))
				{
					actionGroup.ActionsList.AddLast(new ModifyPLSQLObjectAction<IFunction>(d, state.ScriptInfo));
				}
			}
		}
	}
}
