using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class GridLinesRenderer : IBackgroundPainter
	{
		public void Paint(GraphPanel panel, Graphics graphics, Rectangle clipRectangle, bool highQuality)
		{
			int gridSize = panel.GridSize;
			float gridLineThickness = panel.GridLineThickness;
			using (Pen pen = new Pen(panel.GridColor, gridLineThickness))
			{
				int i;

				// Lines start at the first grid position at or before the clip rectangle's edge. GridSize
				// must be positive or these loops never end.
				for (i = clipRectangle.X - (((clipRectangle.X % gridSize) + gridSize) % gridSize); i < clipRectangle.X + clipRectangle.Width; i += gridSize)
				{
					graphics.DrawLine(pen, i, clipRectangle.Y, i, clipRectangle.Y + clipRectangle.Height);
				}
				for (i = clipRectangle.Y - (((clipRectangle.Y % gridSize) + gridSize) % gridSize); i < clipRectangle.Y + clipRectangle.Height; i += gridSize)
				{
					graphics.DrawLine(pen, clipRectangle.X, i, clipRectangle.X + clipRectangle.Width, i);
				}
			}
		}
	}
}
