/*
 * A LargeTextBox that refuses clipboard copies when AppHelp.IllegalBulkCopy returns true for this
 * box; otherwise the base copy runs.
 */
using ZalriLio.SQL.Controls;
using System.Windows.Forms;
using ZalriLio.LogRescue.Engine;

internal class ScriptTextBox : LargeTextBox
{
	public ScriptTextBox()
	{
	}

	protected override void CopyToClipBoard(long fromCharIndex, long toCharIndex, int fromLineIndex, int toLineIndex)
	{
		if (AppHelp.IllegalBulkCopy(this, true))
			return;
		base.CopyToClipBoard(fromCharIndex, toCharIndex, fromLineIndex, toLineIndex);
	}
}
