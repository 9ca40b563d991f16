/*
 * Draws a small plus sign at every grid point covering the given bounds, using the panel's grid
 * size, color and line thickness. Both loops start on the grid point at or before the bounds' edge
 * so crosses partly outside the bounds are still drawn.
 */
using System;
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class CrossGridPainter : IBackgroundPainter
	{
		public CrossGridPainter()
		{
		}

		public void Paint(GraphPanel panel, Graphics graphics, Rectangle bounds, bool flag)
		{
			int gridSize = panel.GridSize;
			float gridLineThickness = panel.GridLineThickness;
			using (Pen pen = new Pen(panel.GridColor, gridLineThickness))
			{
				// Each arm extends this far from the center, e.g. grid size 20 gives Max(3, 5) / 2
				// = 2 pixels; very small grids fall back to 3 / 2 = 1.
				int halfCross = Math.Max(3, gridSize / 4) / 2;
				// Starts at the first grid position at or before the bounds' edge, not at the edge.
				int x = bounds.X - (((bounds.X % gridSize) + gridSize) % gridSize);
				int right = bounds.X + bounds.Width;
				while (x < right)
				{
					// For Y = -7 and grid 20: -7 % 20 = -7, (-7 + 20) % 20 = 13, so y starts at
					// -20.
					int y = bounds.Y - (((bounds.Y % gridSize) + gridSize) % gridSize);
					int bottom = bounds.Y + bounds.Height;
					while (y < bottom)
					{
						graphics.DrawLine(pen, x, y - halfCross, x, y + halfCross);
						graphics.DrawLine(pen, x - halfCross, y, x + halfCross, y);
						y += gridSize;
					}
					x += gridSize;
				}
			}
		}
	}
}
