using System;
using App.Maps;
using TreeLayout;

namespace GraphLayout
{
	/// <summary>
	/// A node's box seen through one of the tree layouts' orientation matrices: the placers build it
	/// with the inverse of their modification matrix, so x, y, width and height are those of the box
	/// in the layout's own (upward-facing) coordinates. The anchor is the box's center.
	/// </summary>
	internal class BoxExtent
	{
		private readonly double x;

		private readonly double y;

		private readonly double width;

		private readonly double height;

		internal BoxExtent(TreeLayoutBase.OrientationMatrix matrix, IRectangle box)
		{
			// Two opposite corners are turned as CompassDirection.Transform turns a vector; the
			// turned box spans them.
			double x1 = box.X * matrix.GetValue(0, 0) + box.Y * matrix.GetValue(1, 0);
			double y1 = box.X * matrix.GetValue(0, 1) + box.Y * matrix.GetValue(1, 1);
			double x2 = (box.X + box.Width) * matrix.GetValue(0, 0) + (box.Y + box.Height) * matrix.GetValue(1, 0);
			double y2 = (box.X + box.Width) * matrix.GetValue(0, 1) + (box.Y + box.Height) * matrix.GetValue(1, 1);
			x = Math.Min(x1, x2);
			y = Math.Min(y1, y2);
			width = Math.Abs(x2 - x1);
			height = Math.Abs(y2 - y1);
		}

		internal virtual double GetX()
		{
			return x;
		}

		internal virtual double GetY()
		{
			return y;
		}

		internal virtual double GetWidth()
		{
			return width;
		}

		internal virtual double GetHeight()
		{
			return height;
		}

		internal virtual double GetAnchorX()
		{
			return x + width / 2.0;
		}
	}
}
