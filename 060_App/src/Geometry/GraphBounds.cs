using System;

namespace Geometry
{
	/// <summary>
	/// Rectangle in whole units: the bounds of a graph's layout or of one node.
	/// </summary>
	internal class GraphBounds
	{
		public int X;

		public int Y;

		public int Width;

		public int Height;

		public GraphBounds(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// The common part of both rectangles; an empty rectangle where they do not overlap.
		/// </summary>
		public GraphBounds Intersection(GraphBounds other)
		{
			int left = Math.Max(X, other.X);
			int top = Math.Max(Y, other.Y);
			int right = Math.Min(X + Width, other.X + other.Width);
			int bottom = Math.Min(Y + Height, other.Y + other.Height);
			if (right < left || bottom < top)
			{
				return new GraphBounds(0, 0, 0, 0);
			}
			return new GraphBounds(left, top, right - left, bottom - top);
		}
	}
}
