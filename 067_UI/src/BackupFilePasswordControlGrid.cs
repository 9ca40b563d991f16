/// <summary>
/// The rest of BackupFilePasswordControl (in no file: written from its callers).
/// </summary>
internal partial class BackupFilePasswordControl
{
	/// <summary>
	/// Shows the files again after the list or the ticks changed, keeping the selection.
	/// </summary>
	private void RefreshGrid()
	{
		m_Grid.Start(true, true);
	}
}
