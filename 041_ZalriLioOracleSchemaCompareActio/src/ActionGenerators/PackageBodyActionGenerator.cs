/*
 * Builds the actions for package body differences. A body is re-created when its editionable
 * setting differs or its source text is empty while the target's text is not. Otherwise a text or
 * CC flag change becomes a PL/SQL modify action. A body is not dropped on its own, either in a
 * re-create or as a plain drop, when an included package with the same fully qualified name is
 * target-only or has an editionable difference.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	[ActionGenerator(typeof(PackageBodyDifference))]
	sealed class PackageBodyActionGenerator : DatabaseObjectActionGenerator<IPackageBody, PackageBodyDifference>
	{
		public PackageBodyActionGenerator() : base(PLSQLScripter.ScriptObject, true)
		{ }

		#region DatabaseObjectActionGenerator implementations

		/// <summary>
		/// Add the relevant actions to Alter Routine changes
		/// </summary>
		/// <param name="differences">IEnumerable of types <see cref="PackageBodyDifference"/></param>
		/// <param name="state">The <see cref="ActionState"/></param>
		protected override void AddModifyActions(IEnumerable<PackageBodyDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				// && binds tighter than ||, so this reads: EditionableDifferent, or (source text
				// empty and target text not empty).
				var recreate = difference.EditionableDifferent || string.IsNullOrEmpty(difference.ObjectInSource.Text) && !string.IsNullOrEmpty(difference.ObjectInTarget.Text);
				// Re-creation always takes priority, so no alter is added alongside it.
				var alter = (difference.TextDifferent || difference.CCFlagsDifferent) && !recreate;

				// A group is added for every difference, even when none of the branches below adds
				// an action to it.
				var actionGroup = state.AddActionGroup(difference, ActionGroupType.Alter);

				if (recreate && !PackageBodyWillBeDroppedImplicitly(state, difference))
				{
					actionGroup.ActionsList.AddLast(Drop(difference, state));
				}

				if (alter)
				{
					actionGroup.ActionsList.AddLast(new ModifyPLSQLObjectAction<IPackageBody>(difference, state.ScriptInfo));
				}

				// Create is added only for an editionable change, so the empty-source-text case
				// ends with just the drop.
				if (difference.EditionableDifferent)
				{
					actionGroup.ActionsList.AddLast(Create(difference, state));
				}
			}
		}

		/// <summary>
		/// Add the relevant actions to drop Package Bodies
		/// </summary>
		/// <param name="differences">IEnumerable of types <see cref="PackageBodyDifference"/></param>
		/// <param name="state">The <see cref="ActionState"/></param>
		protected override void AddDropActions(IEnumerable<PackageBodyDifference> differences, ActionState state)
		{
			foreach (var difference in differences)
			{
				if (!PackageBodyWillBeDroppedImplicitly(state, difference))
				{
					state.AddAction(difference, Drop(difference, state));
					// Counted as processed only when the drop is actually added here.
					state.ObjectProcessed();
				}
			}
		}
		#endregion

		/// <summary>
		/// Scans every package difference in the comparison once for each body being checked.
		/// </summary>
		private static bool PackageBodyWillBeDroppedImplicitly(ActionState state, PackageBodyDifference packageBodyDifference)
		{
			return state.Comparison.OfType<PackageDifference>().Where(diff => diff.Include)
				.Where(diff => diff.ComparisonStatus == ComparisonStatus.OnlyInTarget || (diff.ComparisonStatus == ComparisonStatus.Different && diff.EditionableDifferent))
				.Any(diff => diff.ObjectInTarget.FullyQualifiedName == packageBodyDifference.ObjectInTarget.FullyQualifiedName);
		}
	}
}
