using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects
{
	/// <summary>
	/// The My Projects window's settings, under the application's "MyProjects" registry key:
	/// column widths as one string each, and the sort as a column index (-1 for none) and a
	/// direction.
	/// </summary>
	public class MyProjectsWindowSettings : IMyProjectsWindowSettings
	{
		private readonly StringArraySetting m_ColumnWidths;
		private readonly IntSetting m_SortColumn;
		private readonly BoolSetting m_SortAscending;

		public MyProjectsWindowSettings(IApplicationDetailsService appDetails)
		{
			var regKeyStem = appDetails.GetRegistryKey("MyProjects");
			ShowMyProjectsOnStartupSetting = new BoolSetting(regKeyStem, "ShowOnStartup", defaultValue: true);
			m_ColumnWidths = new StringArraySetting(regKeyStem, "ColumnWidths", new string[0]);
			m_SortColumn = new IntSetting(regKeyStem, "SortColumn", -1);
			m_SortAscending = new BoolSetting(regKeyStem, "SortAscending", defaultValue: true);
		}

		public ISetting<bool> ShowMyProjectsOnStartupSetting { get; }

		public List<double> GetSavedColumnWidths(int numberOfColumns)
		{
			var widths = m_ColumnWidths.Value;
			if (widths.Length != numberOfColumns)
				return null;
			return widths.Select(w => double.Parse(w, CultureInfo.InvariantCulture)).ToList();
		}

		public void SaveColumnWidths(IList<DataGridColumn> columns)
		{
			m_ColumnWidths.Value = columns.Select(c => c.Width.Value.ToString(CultureInfo.InvariantCulture)).ToArray();
		}

		public ColumnSort GetSavedColumnSort()
		{
			var column = m_SortColumn.Value;
			return column < 0 ? null : new ColumnSort(column, m_SortAscending.Value);
		}

		public void SaveColumnSort(ColumnSort columnSort)
		{
			m_SortColumn.Value = columnSort?.ColumnIndex ?? -1;
			m_SortAscending.Value = columnSort?.Ascending ?? true;
		}
	}
}
