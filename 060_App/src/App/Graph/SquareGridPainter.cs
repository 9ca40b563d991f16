/*
 * Marks each grid point covering the given bounds with a tiny outlined square in the panel's grid
 * color. Both loops start on the grid point at or before the bounds' edge, so marks partly outside
 * the bounds are still drawn.
 */
using System;
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class SquareGridPainter : IBackgroundPainter
	{
		public SquareGridPainter()
		{
		}

		public void Paint(GraphPanel panel, Graphics graphics, Rectangle bounds, bool flag)
		{
			int gridSize = panel.GridSize;
			float gridLineThickness = panel.GridLineThickness;
			// Square side length taken from the line thickness, e.g. 2.5 gives 2 and anything
			// below 1 gives 1, so the mark never collapses to nothing.
			int width = Math.Max((int)gridLineThickness, 1);
			using (Pen pen = new Pen(panel.GridColor, gridLineThickness))
			{
				// Starts at the first grid position at or before the bounds' edge, not at the edge.
				int x = bounds.X - (((bounds.X % gridSize) + gridSize) % gridSize);
				int right = bounds.X + bounds.Width;
				while (x < right)
				{
					int y = bounds.Y - (((bounds.Y % gridSize) + gridSize) % gridSize);
					int bottom = bounds.Y + bounds.Height;
					while (y < bottom)
					{
						// Each square's top-left corner sits on the grid point, so the mark
						// extends right and down from it.
						graphics.DrawRectangle(pen, x, y, width, width);
						y += gridSize;
					}
					x += gridSize;
				}
			}
		}
	}
}
