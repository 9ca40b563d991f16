using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(PackageDifference))]
	sealed class PackageActionGenerator : DatabaseObjectActionGenerator<IPackage, PackageDifference>
	{
		public PackageActionGenerator() : base(PLSQLScripter.ScriptObject, true)
		{ }

		#region DatabaseObjectActionGenerator Implementations

		/// <summary>
		/// Add the relevant actions to Alter Packages
		/// </summary>
		/// <param name="differences">IEnumerable of types <see cref="PackageDifference"/></param>
		/// <param name="state">The <see cref="ActionState"/></param>
		protected override void AddModifyActions(IEnumerable<PackageDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				// Every modified package gets its own alter group, even when neither branch below
				// adds an action to it.
				var actionGroup = state.AddActionGroup(difference, ActionGroupType.Alter);
				// A change in the editionable setting is handled as a drop and create, which also
				// applies the text and the CC flags; otherwise the modify action applies them.
				if (difference.EditionableDifferent)
				{
					actionGroup.ActionsList.AddLast(Drop(difference, state));
					actionGroup.ActionsList.AddLast(Create(difference, state));
				}
				else if (difference.TextDifferent || difference.CCFlagsDifferent)
				{
					actionGroup.ActionsList.AddLast(new ModifyPLSQLObjectAction<IPackage>(difference, state.ScriptInfo));
				}
			}
		}
		#endregion
	}
}
