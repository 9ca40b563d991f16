/*
 * Alternating-row renderer whose only change is right-aligned cell text.
 */
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;

internal class RightAlignedCellRenderer : AlternatingRowRenderer
{
	public RightAlignedCellRenderer()
	{
		this.TextHorizontalAlignment = DefaultGridCellRenderer.Horizontal.Right;
	}
}
