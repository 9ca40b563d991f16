/*
 * Paints a checkerboard of shaded cells and grid lines over the panel's padded visible bounds,
 * limited to the clip rectangle. The graphics clip is narrowed to that overlap while drawing and
 * restored afterwards. Shading is drawn only in high-quality mode or above 15 percent zoom.
 */
using System;
using System.Drawing;
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class GridBackgroundRenderer : IBackgroundPainter
	{
		public void Paint(GraphPanel panel, Graphics graphics, Rectangle clipRectangle, bool highQuality)
		{
			Rectangle bounds = panel.GetPaddedVisibleBounds();
			int gridSize = panel.GridSize;
			int startX = bounds.X;
			int startY = bounds.Y;
			if (startX < clipRectangle.X)
			{
				// Advances to the last grid line at or before the clip edge, keeping lines aligned
				// to the bounds origin: bounds.X 10, clip.X 57 and grid 20 give 50.
				startX += (clipRectangle.X - startX) / gridSize * gridSize;
			}
			if (startY < clipRectangle.Y)
			{
				startY += (clipRectangle.Y - startY) / gridSize * gridSize;
			}
			int endX = Math.Min(clipRectangle.X + clipRectangle.Width, bounds.X + bounds.Width);
			int endY = Math.Min(clipRectangle.Y + clipRectangle.Height, bounds.Y + bounds.Height);
			if (startX < 0)
			{
				startX -= gridSize;
			}
			if (startY < 0)
			{
				startY -= gridSize;
			}
			Color backColor = panel.BackColor;
			if (endX > startX && endY > startY)
			{
				Region clip = graphics.Clip;
				graphics.SetClip(Rectangle.Intersect(bounds, clipRectangle));
				if (highQuality || panel.ZoomPercent > 15f)
				{
					using (Brush brush = new SolidBrush(ColorUtility.Blend(ColorUtility.Blend(panel.GridColor, ColorUtility.Blend(SystemColors.ActiveCaption, backColor, 1, 3), 1, 1), backColor, 1, 3)))
					{
						// Cell parity comes from floored grid indices, so the pattern stays fixed
						// while scrolling; the flag starts inverted because each column flips it
						// first.
						bool columnShaded = (FloorDivide(startX, panel.GridSize) % 2 == 0) ^ (FloorDivide(startY, panel.GridSize) % 2 != 0);
						bool cellShaded = false;
						for (int i = startX; i < endX; i += gridSize)
						{
							cellShaded = (columnShaded = !columnShaded);
							for (int j = startY; j < endY; j += gridSize)
							{
								if (cellShaded)
								{
									graphics.FillRectangle(brush, i, j, gridSize, gridSize);
								}
								cellShaded = !cellShaded;
							}
						}
					}
				}
				float gridLineThickness = panel.GridLineThickness;
				using (Pen pen = new Pen(panel.GridColor, gridLineThickness))
				{
					for (int i = startX; i < endX; i += gridSize)
					{
						graphics.DrawLine(pen, i, startY, i, endY - 1);
					}
					for (int j = startY; j < endY; j += gridSize)
					{
						graphics.DrawLine(pen, startX, j, endX - 1, j);
					}
				}
				graphics.Clip = clip;
				clip.Dispose();
			}
		}
		private int FloorDivide(int value, int divisor)
		{
			if (value < 0)
			{
				// Rounds toward negative infinity where C# division truncates: -1 / 20 gives -1,
				// not 0.
				return (value + 1) / divisor - 1;
			}
			return value / divisor;
		}
	}
}
