using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
	public static class PlannedChangesExtensions
	{
		/// <summary>
		/// Gets the view or table that a supplied database object will target.
		/// </summary>
		internal static ViewTableSuperClass GetCorrespondingViewOrTable(this PlannedChanges plannedChanges, IDatabaseObject databaseObject)
		{
			var view = databaseObject as View;
			if (view != null)
			{
				View targetView;
				// TryGetValue leaves targetView null when there is no entry, and that null is
				// returned.
				plannedChanges.Views.ViewTargets.TryGetValue(view, out targetView);
				return targetView;
			}
			var table = databaseObject as Table;
			if (table != null)
			{
				Table targetTable;
				plannedChanges.Tables.TableTargets.TryGetValue(table, out targetTable);
				return targetTable;
			}
			return null;
		}
	}
}
