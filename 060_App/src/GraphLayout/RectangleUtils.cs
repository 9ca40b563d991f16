using System;
using App.Geometry;
using GraphAlgorithms;
namespace GraphLayout
{
	/// <summary>
	/// Static rectangle helpers; a null argument to UnionRectangles means an empty rectangle.
	/// </summary>
	internal class RectangleUtils
	{
		internal static Rectangle2 UnionRectangles(Rectangle2 first, Rectangle2 second)
		{
			if (first != null && second != null)
			{
				double num = Math.Min(first.X, second.X);
				double num2 = Math.Max(first.X + first.Width, second.X + second.Width);
				double num3 = Math.Min(first.Y, second.Y);
				double num4 = Math.Max(first.Y + first.Height, second.Y + second.Height);
				return new Rectangle2(num, num3, num2 - num, num4 - num3);
			}
			// With one null the other is returned as is; with both null the result is null.
			return (first != null) ? first : second;
		}

		internal static double RectangleDistance(Rectangle2 first, Rectangle2 second)
		{
			// Overlapping or touching rectangles are at distance 0.
			if (Rectangle2.Intersects(first, second))
			{
				return 0.0;
			}
			// Measures along the line joining the centers, from where it leaves one rectangle to
			// where it enters the other.
			Point2 firstCenter = new Point2((double)first.X + (double)first.Width * 0.5, (double)first.Y + (double)first.Height * 0.5);
			Point2 secondCenter = new Point2((double)second.X + (double)second.Width * 0.5, (double)second.Y + (double)second.Height * 0.5);
			LineSegment line = new LineSegment(firstCenter, secondCenter);
			// Each center lies inside its rectangle, so the segment crosses that border at least
			// once and the array is not null here.
			Point2 point = RectangleUtils.GetIntersectionPoints(first, line)[0];
			Point2 point2 = RectangleUtils.GetIntersectionPoints(second, line)[0];
			return Point2.Distance(point, point2);
		}

		private static Point2[] GetIntersectionPoints(Rectangle2 rectangle, LineSegment line)
		{
			Point2 location = rectangle.Location;
			// Corners go location, then +Height, then +Height+Width, then +Width, and the four
			// sides are built from these pairs.
			Point2 corner2 = new Point2(location.XCoord, location.YCoord + rectangle.Height);
			Point2 corner3 = new Point2(corner2.XCoord + rectangle.Width, corner2.YCoord);
			Point2 corner4 = new Point2(corner3.XCoord, location.YCoord);
			ObjectLinkedList points = new ObjectLinkedList();
			LineSegment side = new LineSegment(location, corner2);
			Point2 item = LineSegment.IntersectSegments(side, line);
			if (item != null)
			{
				points.Add(item);
			}
			side = new LineSegment(corner4, corner3);
			item = LineSegment.IntersectSegments(side, line);
			if (item != null)
			{
				points.Add(item);
			}
			side = new LineSegment(location, corner4);
			item = LineSegment.IntersectSegments(side, line);
			if (item != null)
			{
				points.Add(item);
			}
			side = new LineSegment(corner2, corner3);
			item = LineSegment.IntersectSegments(side, line);
			if (item != null)
			{
				points.Add(item);
			}
			// Corners on the line are added as well, so one crossing can show up more than once.
			if (line.ContainsPoint(location))
			{
				points.Add(location);
			}
			if (line.ContainsPoint(corner4))
			{
				points.Add(corner4);
			}
			if (line.ContainsPoint(corner2))
			{
				points.Add(corner2);
			}
			if (line.ContainsPoint(corner3))
			{
				points.Add(corner3);
			}
			if (points.Empty)
			{
				return null;
			}
			Point2[] array = new Point2[points.Count];
			int num = 0;
			GraphAlgorithms.ICursor cursor = points.GetCursor();
			while (cursor.IsValid)
			{
				array[num++] = (Point2)cursor.Current;
				cursor.Advance();
			}
			return array;
		}
	}
}
