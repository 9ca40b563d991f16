/*
 * Decides whether each right-click menu item is enabled, disabled or hidden for the rows
 * highlighted in the to-commit list. Each item has its own rule over the highlighted differences,
 * mostly by object type and simplified change type. Script editing and migration undo are offered
 * only for a single script row. An unknown item throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu
{
	class ToCommitContextMenu : IContextMenu
	{
		public MenuItemState GetState(IList<IDifference> highlightedDiffs, ContextMenuItem item)
		{
			var highlightedDatabaseDiffs = highlightedDiffs.OfType<IDatabaseObjectIdDifference>();

			switch (item)
			{
				case ContextMenuItem.Revert:
					// Enabled if any highlighted database object is not a table, or if any row is
					// a pre-data, post-data or migration script; a selection made only of tables
					// stays disabled.
					if (highlightedDatabaseDiffs.Any(d => d.ObjectType != Engine.Model.Comparison.Object.PresentableObjectType.Table) ||
						highlightedDiffs.Any(d => s_ToRevertHighlightedObjectTypes.Contains(d.ObjectType)))
					{
						return MenuItemState.Enabled;
					}
					return MenuItemState.Disabled;
				case ContextMenuItem.History:
					var obj = highlightedDatabaseDiffs.Cast<IDifference>().Concat(highlightedDiffs.OfType<Engine.Diff.IDifferences.PrePostScriptDifference>());
					// Needs exactly one row, and it must be a database object or pre/post script
					// difference that is not an addition; e.g. one modified view gives Enabled,
					// one added view gives Disabled.
					if (highlightedDiffs.Count == 1 && obj.Any(d => d.ChangeType.ConvertToSimpleChangeType() != Engine.Model.Comparison.ThreeDatabase.SimpleChangeType.Added))
					{
						return MenuItemState.Enabled;
					}
					return MenuItemState.Disabled;
				case ContextMenuItem.Filter:
					if (highlightedDiffs.Any(d => Engine.Diff.EngineUtils.IsRelevantToFiltering(d.ObjectType)))
					{
						return MenuItemState.Enabled;
					}
					return MenuItemState.Disabled;
				case ContextMenuItem.EditScriptContents:
					if (IsSingleScriptDifference(highlightedDiffs))
					{
						switch (highlightedDiffs.Single().ChangeType.ConvertToSimpleChangeType())
						{
						case Engine.Model.Comparison.ThreeDatabase.SimpleChangeType.Added:
						case Engine.Model.Comparison.ThreeDatabase.SimpleChangeType.Modified:
							return MenuItemState.Enabled;
						}
					}
					// Hidden rather than disabled, so the item does not show for other selections
					// or for a single script with any other change type.
					return MenuItemState.Hidden;
				case ContextMenuItem.UndoChangeToMigrationScript:
					// A single migration script whose change type is MigrationScriptEmpty is also
					// hidden.
					if (IsSingleMigrationScriptDifference(highlightedDiffs) && highlightedDiffs.Single().ChangeType != Engine.Model.Comparison.ThreeDatabase.ChangeType.MigrationScriptEmpty)
					{
						return MenuItemState.Enabled;
					}
					return MenuItemState.Hidden;
				default:
					throw new ArgumentOutOfRangeException("item");
			}
		}

		private static bool IsSingleMigrationScriptDifference(IList<IDifference> allDiffs)
		{
			if (allDiffs.Count == 1)
			{
				return allDiffs[0].ObjectType == Engine.Model.Comparison.Object.PresentableObjectType.MigrationScript;
			}
			return false;
		}

		/// <summary>
		/// True only for exactly one row that is a migration, pre-data or post-data script.
		/// </summary>
		private static bool IsSingleScriptDifference(IList<IDifference> allDiffs)
		{
			if (allDiffs.Count == 1)
			{
				if (allDiffs[0].ObjectType != Engine.Model.Comparison.Object.PresentableObjectType.MigrationScript && allDiffs[0].ObjectType != Engine.Model.Comparison.Object.PresentableObjectType.PreDataScript)
				{
					return allDiffs[0].ObjectType == Engine.Model.Comparison.Object.PresentableObjectType.PostDataScript;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Script types that make Revert available even when they are not database object
		/// differences.
		/// </summary>
		private static readonly Engine.Model.Comparison.Object.PresentableObjectType[] s_ToRevertHighlightedObjectTypes = new Engine.Model.Comparison.Object.PresentableObjectType[3]
		{
			Engine.Model.Comparison.Object.PresentableObjectType.PreDataScript,
			Engine.Model.Comparison.Object.PresentableObjectType.PostDataScript,
			Engine.Model.Comparison.Object.PresentableObjectType.MigrationScript
		};
	}
}
