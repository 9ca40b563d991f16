using System;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

/// <summary>
/// The rest of BackupFilePasswordControl (in no file: written from its callers).
/// </summary>
internal partial class BackupFilePasswordControl
{
	/// <summary>
	/// The grid's columns: each backup's name and, drawn by BackupFileCellRenderer2 from the same
	/// BackupFile, whether its password is set or why it failed.
	/// </summary>
	protected override void OnLoad(EventArgs e)
	{
		m_Grid.AddColumn(new Column("File", 200), new AlternatingRowRenderer());
		m_Grid.AddColumn(new Column("Password", 320), new BackupFileCellRenderer2());
		base.OnLoad(e);
	}

	/// <summary>
	/// Shows the files again after the list or the ticks changed, keeping the selection.
	/// </summary>
	private void RefreshGrid()
	{
		m_Grid.Start(true, true);
	}
}
