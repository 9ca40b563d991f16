/*
 * Stores the layout of the My Projects window: the show-on-startup setting, the column widths and
 * the column sort. GetSavedColumnWidths takes the number of columns expected.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects
{
	public interface IMyProjectsWindowSettings
	{
		ISetting<bool> ShowMyProjectsOnStartupSetting { get; }

		List<double> GetSavedColumnWidths(int numberOfColumns);

		void SaveColumnWidths(IList<DataGridColumn> columns);

		ColumnSort GetSavedColumnSort();

		void SaveColumnSort(ColumnSort columnSort);
	}
}
