/*
 * Renderer for grid cells that paints on the system control colour instead of the window
 * background; all drawing is left to the default renderer.
 */
using System.Drawing;

using ZalriLio.LogRescue.Grid;

internal class ControlBackgroundCellRenderer : DefaultGridCellRenderer
{
	public ControlBackgroundCellRenderer()
	{
		this.Background = SystemColors.Control;
	}
	
	public override void RenderCell( LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds, bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent )
	{
		base.RenderCell( grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent );
	}
}
