namespace App.Geometry
{
	/// <summary>
	/// Infinite straight line A·x + B·y + C = 0, through two points or through a point along a
	/// direction.
	/// </summary>
	internal class Line2
	{
		public Line2(Point2 first, Point2 second)
		{
			A = second.Y - first.Y;
			B = first.X - second.X;
			C = -(A * first.X + B * first.Y);
		}

		public Line2(Point2 point, Vector direction)
			: this(point, Vector.Add(point, direction))
		{
		}

		public double A { get; }

		public double B { get; }

		public double C { get; }

		/// <summary>
		/// The crossing point of both lines; null where they are parallel.
		/// </summary>
		public static Point2 Intersect(Line2 first, Line2 second)
		{
			double determinant = first.A * second.B - second.A * first.B;
			if (determinant == 0.0)
			{
				return null;
			}
			return new Point2((first.B * second.C - second.B * first.C) / determinant, (second.A * first.C - first.A * second.C) / determinant);
		}
	}
}
