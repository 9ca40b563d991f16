/*
 * Shades alternate grid-sized cells in the panel's grid color to form a checkerboard over the
 * given bounds, leaving the other cells unpainted. Cells are stepped from the bounds' own corner,
 * and the cell-index parity of that corner decides which cells are filled.
 */
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class CheckerboardGridPainter : IBackgroundPainter
	{
		public CheckerboardGridPainter()
		{
		}

		public void Paint(GraphPanel panel, Graphics graphics, Rectangle bounds, bool flag)
		{
			int gridSize = panel.GridSize;
			int x = bounds.X;
			int right = bounds.X + bounds.Width;
			using (Brush brush = new SolidBrush(panel.GridColor))
			{
				// True when the corner's cell indices sum to an even number; for bounds at (0,0)
				// this is true, so the first column starts unfilled.
				bool columnStartsFilled = (bounds.X / panel.GridSize + bounds.Y / panel.GridSize) % 2 == 0;
				bool filled = false;
				while (x < right)
				{
					// Flips the column's starting state and resets the row toggle to it, so
					// neighbouring columns start on opposite states and the cells alternate in
					// both directions.
					columnStartsFilled = (filled = !columnStartsFilled);
					int y = bounds.Y;
					int bottom = bounds.Y + bounds.Height;
					while (y < bottom)
					{
						if (filled)
						{
							graphics.FillRectangle(brush, x, y, gridSize, gridSize);
						}
						filled = !filled;
						y += gridSize;
					}
					x += gridSize;
				}
			}
		}
	}
}
