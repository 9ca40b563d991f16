using System;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

/// <summary>
/// The rest of BackupFileChooser (in no file: written from its grid handlers, which give every
/// column the row's BackupFile): the grid's columns, the file's name and its kind and status.
/// </summary>
internal partial class BackupFileChooser
{
	protected override void OnLoad(EventArgs e)
	{
		m_Grid.AddColumn(new Column("File", 170), new AlternatingRowRenderer());
		m_Grid.AddColumn(new Column("Type", 190), new BackupFileCellRenderer());
		base.OnLoad(e);
	}
}
