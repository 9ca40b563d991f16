/*
 * Sets menu item states for the to-revert list. Revert, script editing and migration undo are
 * hidden, Filter follows the filter-relevant types, and History depends on the kind of every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff.IDifferences;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid.RightClickContextMenu
{
	class ToRevertContextMenu : IContextMenu
	{
		public MenuItemState GetState(IList<IDifference> highlightedDiffs, ContextMenuItem item)
		{
			switch (item)
			{
				case ContextMenuItem.Revert:
					return MenuItemState.Hidden;
				case ContextMenuItem.History:
					// Every row must be a database object or pre/post script difference; any other
					// row disables the item. An empty selection passes All, so it is enabled.
					if (!highlightedDiffs.All(x => x is IDatabaseObjectIdDifference || x is Engine.Diff.IDifferences.PrePostScriptDifference))
					{
						return MenuItemState.Disabled;
					}
					return MenuItemState.Enabled;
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
