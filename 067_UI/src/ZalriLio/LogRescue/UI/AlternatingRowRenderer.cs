/*
 * Paints grid cells with alternating backgrounds chosen by row index, leaving the drawing itself
 * to the default grid cell renderer.
 */
using System.Drawing;

namespace ZalriLio.LogRescue.UI
{
	internal class AlternatingRowRenderer : ZalriLio.LogRescue.Grid.DefaultGridCellRenderer
	{
        public override void RenderCell(ZalriLio.LogRescue.Grid.LightweightGrid grid, ZalriLio.LogRescue.Grid.RowInfo rowInfo, System.Drawing.Graphics g, Rectangle bounds, bool highlightSelection, ZalriLio.LogRescue.Grid.GetCellEventArgs cellEvent, ZalriLio.LogRescue.Grid.GetCellInfoEventArgs cellInfoEvent)
		{
            // Background is set before the base call draws the cell; row 0 gets DarkAlternate, row
            // 3 gets LightAlternate.
            Background = cellInfoEvent.Row % 2 == 0 ? RowColors.DarkAlternate : RowColors.LightAlternate;
            base.RenderCell(grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
        }
	}
}
