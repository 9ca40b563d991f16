/// <summary>
/// The scope BrowseFolder was last given, and the chooser's reload of the folder.
/// </summary>
partial class ProjectGridControl
{
	private ProjectListScope m_ProjectTypeFilter;

	/// <summary>
	/// Reads the grid's folder again, passes times (a read asked for while one runs is dropped).
	/// </summary>
	public void ReloadFiles(int passes)
	{
		for (int i = 0; i < passes; i++)
		{
			m_ProjectList.RefreshList();
		}
	}
}

partial class ProjectGridControl
{
	/// <summary>
	/// After a refresh the grid reads the project list again.
	/// </summary>
	private void RebindDataSource()
	{
		m_ProjectGridControl.RefreshDataSource();
	}

	/// <summary>
	/// A refresh that took the highlighted project away highlights the first one.
	/// </summary>
	private void UpdateSelectionAfterRefresh()
	{
		if (SelectedProject == null && m_ProjectGridView.RowCount > 0)
		{
			m_LastClickedRowHandle = -1;
			SelectFirstRow();
		}
	}
}
