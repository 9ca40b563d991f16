/*
 * Sets menu item states for the to-retrieve list. Revert needs a conflicted non-table database
 * object. History needs a single database object or pre/post script row. Filter needs a row of a
 * filter-relevant type. Script editing and migration undo are always hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu
{
	class ToRetrieveContextMenu : IContextMenu
	{
		public MenuItemState GetState(IList<IDifference> highlightedDiffs, ContextMenuItem item)
		{
			var highlightedDatabaseDiffs = highlightedDiffs.OfType<IDatabaseObjectIdDifference>();

			switch (item)
			{
				case ContextMenuItem.Revert:
					// Both conditions must hold for the same row; a conflicted table next to a
					// non-conflicted view does not enable it.
					if (highlightedDatabaseDiffs.Any(d => d.ObjectType != Engine.Model.Comparison.Object.PresentableObjectType.Table && d is IConflictedDifference))
					{
						return MenuItemState.Enabled;
					}
					return MenuItemState.Disabled;
				case ContextMenuItem.History:
                    var itemsToDisplayHistory = highlightedDatabaseDiffs.Cast<IDifference>()
				        .Concat(highlightedDiffs.OfType<Engine.Diff.IDifferences.PrePostScriptDifference>());
					// Unlike the to-commit menu, an added item is not excluded here.
					if (highlightedDiffs.Count == 1 && itemsToDisplayHistory.Count() == 1)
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
					return MenuItemState.Hidden;
				case ContextMenuItem.UndoChangeToMigrationScript:
					return MenuItemState.Hidden;
				default:
					throw new ArgumentOutOfRangeException("item");
			}
		}
	}
}
