using System.Collections;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.Scripting;

/// <summary>
/// The rest of WarningsPanel (in no file: written from WarningsPanel.cs): its columns, the sort of
/// its warnings and the grid's GetData and GetCell handlers.
/// </summary>
internal partial class WarningsPanel
{
	/// <summary>
	/// What a column of the panel shows of a warning.
	/// </summary>
	private enum WarningColumn
	{
		Severity,
		ID,
		Table,
		Message
	}

	private partial class ColumnComparer
	{
		public int Compare(object x, object y)
		{
			Warning first = (Warning)x;
			Warning second = (Warning)y;
			foreach (SortCriterion criterion in m_criteria)
			{
				int result;
				switch (criterion.ColumnDefinition)
				{
					case WarningColumn.Severity:
						result = first.Severity.CompareTo(second.Severity);
						break;
					case WarningColumn.ID:
						result = first.ID.CompareTo(second.ID);
						break;
					case WarningColumn.Table:
						result = string.Compare(first.TableName, second.TableName);
						break;
					default:
						result = string.Compare(first.Message, second.Message);
						break;
				}
				if (result != 0)
					return criterion.Descending ? -result : result;
			}
			return 0;
		}
	}

	/// <summary>
	/// Shows the copied warnings, the most severe first, each severity in the order raised.
	/// </summary>
	private void RefreshWarnings()
	{
		if (m_firstColumn == null)
		{
			m_firstColumn = new ZalriLio.LogRescue.Grid.Column("Severity", 80);
			m_secondColumn = new ZalriLio.LogRescue.Grid.Column("#", 40);
			m_thirdColumn = new ZalriLio.LogRescue.Grid.Column("Table", 150);
			m_fourthColumn = new ZalriLio.LogRescue.Grid.Column("Warning", 500);
			m_Grid.AddColumn(m_firstColumn, null);
			m_Grid.AddColumn(m_secondColumn, null);
			m_Grid.AddColumn(m_thirdColumn, new TextOrDashCellRenderer());
			m_Grid.AddColumn(m_fourthColumn, null);
		}
		ArrayList criteria = new ArrayList();
		criteria.Add(new SortCriterion(WarningColumn.Severity, true));
		criteria.Add(new SortCriterion(WarningColumn.ID, false));
		m_arrayList.Sort(new ColumnComparer(criteria));
		Refresh();
	}

	private void OnGetData(object sender, GetDataEventArgs e)
	{
		e.GridRegions.Add(new GridRegion(0, m_arrayList.Count));
	}

	private void OnGetCell(object sender, GetCellEventArgs e)
	{
		Warning warning = (Warning)m_arrayList[e.Row];
		if (e.Column == m_firstColumn)
			e.Value = WarningSeverityHelper.GetSeverityName(warning.Severity);
		else if (e.Column == m_secondColumn)
			e.Value = warning.ID.ToString();
		else if (e.Column == m_thirdColumn)
			e.Value = warning.TableName;
		else
			e.Value = warning.Message;
	}
}
