/*
 * Geometry helpers for axis-aligned rectangles given by X, Y, Width and Height. UnionRectangles
 * returns a bounding box. RectangleDistance measures the gap between two rectangles along the line
 * joining their centers: it clips that line against each border with GetIntersectionPoints and
 * returns the distance between the two border points.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
namespace GraphLayout
{
	internal class RectangleUtils
	{
		internal static Rectangle2 UnionRectangles(Rectangle2 first, Rectangle2 second)
		{
			// Bounding box of both; (0,0,2,2) with (1,1,3,1) spans x 0..4 and y 0..2, giving
			// (0,0,4,2).
			if (first != null && second != null)
			{
				double left = Math.Min(first.X, second.X);
				double right = Math.Max(first.X + first.Width, second.X + second.Width);
				double top = Math.Min(first.Y, second.Y);
				double bottom = Math.Max(first.Y + first.Height, second.Y + second.Height);
				return new Rectangle2(left, top, right - left, bottom - top);
			}
			// If only one rectangle is null, the other is returned; if both are null, the result
			// is null.
			return (first != null) ? first : second;
		}

		internal static double RectangleDistance(Rectangle2 first, Rectangle2 second)
		{
			if (Rectangle2.Intersects(first, second))
			{
				return 0.0;
			}
			// Without an intersection, each center lies outside the other rectangle, so the center
			// line crosses each border.
			Point2 firstCenter = new Point2(first.X + first.Width * 0.5, first.Y + first.Height * 0.5);
			Point2 secondCenter = new Point2(second.X + second.Width * 0.5, second.Y + second.Height * 0.5);
			LineSegment line = new LineSegment(firstCenter, secondCenter);
			// Index 0 is the first crossing found in GetIntersectionPoints' order: the two
			// vertical sides, then the two horizontal sides, then the corners.
			Point2 firstExit = RectangleUtils.GetIntersectionPoints(first, line)[0];
			Point2 secondEntry = RectangleUtils.GetIntersectionPoints(second, line)[0];
			return Point2.Distance(firstExit, secondEntry);
		}

		private static Point2[] GetIntersectionPoints(Rectangle2 rectangle, LineSegment line)
		{
			Point2 location = rectangle.Location;
			// The corners run location, location+Height, then across by Width, then back to
			// location's Y, so each pair used below forms one side.
			Point2 corner2 = new Point2(location.XCoord, location.YCoord + rectangle.Height);
			Point2 corner3 = new Point2(corner2.XCoord + rectangle.Width, corner2.YCoord);
			Point2 corner4 = new Point2(corner3.XCoord, location.YCoord);
			ObjectLinkedList points = new ObjectLinkedList();
			LineSegment side = new LineSegment(location, corner2);
			Point2 crossing = LineSegment.IntersectSegments(side, line);
			if (crossing != null)
			{
				points.Add(crossing);
			}
			side = new LineSegment(corner4, corner3);
			crossing = LineSegment.IntersectSegments(side, line);
			if (crossing != null)
			{
				points.Add(crossing);
			}
			side = new LineSegment(location, corner4);
			crossing = LineSegment.IntersectSegments(side, line);
			if (crossing != null)
			{
				points.Add(crossing);
			}
			side = new LineSegment(corner2, corner3);
			crossing = LineSegment.IntersectSegments(side, line);
			if (crossing != null)
			{
				points.Add(crossing);
			}
			// A corner on the line can be listed a second time here after a side crossing has
			// already found it.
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
			// Null, not an empty array, when the line touches no side or corner.
			if (points.Empty)
			{
				return null;
			}
			Point2[] result = new Point2[points.Count];
			int nextIndex = 0;
			GraphAlgorithms.ICursor cursor = points.GetCursor();
			while (cursor.IsValid)
			{
				result[nextIndex++] = (Point2)cursor.Current;
				cursor.Advance();
			}
			return result;
		}
	}
}
