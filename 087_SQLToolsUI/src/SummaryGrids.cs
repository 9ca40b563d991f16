using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.Synchronization;
using Message = ZalriLio.DalbeBex.Engine.Message;

/// <summary>
/// The sync review's left summary grid (written from SyncReviewPage, its one user): a title row
/// ("All Objects (n items)") and then one row per group. Its one column is added by the page.
/// </summary>
internal sealed class SummaryGroupGrid : DataGridView
{
	private SummaryGroupList m_Groups;

	/// <summary>
	/// The groups shown; an empty list until the page sets some.
	/// </summary>
	public SummaryGroupList GetSummaryGroups()
	{
		return m_Groups ?? new SummaryGroupList(new Message[0], SummaryGroupBy.Object);
	}

	/// <summary>
	/// Shows the groups (null: none) and selects the title row, so every message shows beside.
	/// </summary>
	public void SetSummaryGroups(SummaryGroupList groups)
	{
		m_Groups = groups;
		Rows.Clear();
		if (groups == null || Columns.Count == 0)
		{
			return;
		}
		Rows.Add(groups.GetTitle());
		Rows[0].DefaultCellStyle.Font = new Font(DefaultCellStyle.Font ?? Font, FontStyle.Bold);
		foreach (SummaryGroup group in groups)
		{
			var row = new DataGridViewRow();
			row.Cells.Add(new SummaryGroupCell(group));
			Rows.Add(row);
		}
		Rows[0].Selected = true;
	}

	/// <summary>
	/// The selected group; null for the title row (all groups).
	/// </summary>
	internal SummaryGroup SelectedGroup
	{
		get
		{
			return SelectedRows.Count == 0 ? null : SelectedRows[0].Cells[0].Value as SummaryGroup;
		}
	}
}

/// <summary>
/// The sync review's right summary grid (written from SyncReviewPage): the messages of the group
/// selected in the summary group grid, or of every group while its title row is selected.
/// </summary>
internal sealed class SummaryMessageGrid : DataGridView
{
	private SummaryGroupGrid m_GroupGrid;

	public void SetSummaryGridView(SummaryGroupGrid groupGrid)
	{
		if (m_GroupGrid != null)
		{
			m_GroupGrid.SelectionChanged -= OnGroupChanged;
		}
		m_GroupGrid = groupGrid;
		if (groupGrid != null)
		{
			groupGrid.SelectionChanged += OnGroupChanged;
		}
	}

	private void OnGroupChanged(object sender, System.EventArgs e)
	{
		Rows.Clear();
		if (Columns.Count == 0)
		{
			return;
		}
		SummaryGroup selected = m_GroupGrid.SelectedGroup;
		foreach (SummaryGroup group in m_GroupGrid.GetSummaryGroups())
		{
			if (selected != null && group != selected)
			{
				continue;
			}
			foreach (Message message in group)
			{
				Rows.Add(message.Text);
			}
		}
	}
}
