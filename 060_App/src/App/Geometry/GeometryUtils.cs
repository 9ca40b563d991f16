/*
 * Static helpers for plane geometry: sign tests for orientation, in-circle and segment side,
 * nearest points on segments, angle conversion, and rectangle union, intersection and transformed
 * bounds. The sign tests return -1, 0 or 1 from a determinant with no tolerance. Union and
 * intersection treat a negative width or height as empty and write into a given result, allocating
 * one only when it is null.
 */
using System;
using System.Drawing.Drawing2D;
using GraphLayout;
using GraphAlgorithms;
using Geometry;

namespace App.Geometry
{
	internal sealed class GeometryUtils
	{
		private GeometryUtils()
		{
		}

		public static int Orientation(Point2 origin, Point2 first, Point2 second)
		{
			return ComputeOrientation(origin.XCoord, origin.YCoord, first.XCoord, first.YCoord, second.XCoord, second.YCoord);
		}

		/// <summary>
		/// Works on offsets from the origin; for origin (0,0), first (1,0) and second (0,1) the
		/// cross value is 0*0 - 1*1 = -1, so the result is 1, which IsCounterClockwise reports as
		/// true.
		/// </summary>
		public static int ComputeOrientation(double originX, double originY, double firstX, double firstY, double secondX, double secondY)
		{
			firstX -= originX;
			firstY -= originY;
			secondX -= originX;
			secondY -= originY;
			double cross = secondX * firstY - secondY * firstX;
			if (cross < 0.0)
			{
				return 1;
			}
			if (cross > 0.0)
			{
				return -1;
			}
			return 0;
		}

		public static bool IsCounterClockwise(Point2 origin, Point2 first, Point2 second)
		{
			return Orientation(origin, first, second) > 0;
		}

		public static bool IsClockwise(Point2 origin, Point2 first, Point2 second)
		{
			return Orientation(origin, first, second) < 0;
		}

		public static bool AreCollinear(Point2 origin, Point2 first, Point2 second)
		{
			return Orientation(origin, first, second) == 0;
		}

		/// <summary>
		/// Sign of the in-circle determinant with first as origin: for (0,0), (1,0), (0,1),
		/// candidate (0.5,0.5) gives 0.5 and returns 1, (1,1) lies on the circle and gives 0, and
		/// (2,2) gives -4 and returns -1. Swapping second and third flips the sign.
		/// </summary>
		public static int CompareInCircle(Point2 first, Point2 second, Point2 third, Point2 candidate)
		{
			double originX = first.XCoord;
			double originY = first.YCoord;
			double secondX = second.XCoord - originX;
			double secondY = second.YCoord - originY;
			double secondSquared = secondX * secondX + secondY * secondY;
			double thirdX = third.XCoord - originX;
			double thirdY = third.YCoord - originY;
			double thirdSquared = thirdX * thirdX + thirdY * thirdY;
			double minorX = thirdY * secondSquared - secondY * thirdSquared;
			double minorY = secondX * thirdSquared - thirdX * secondSquared;
			double minorSquared = secondY * thirdX - secondX * thirdY;
			double candidateX = candidate.XCoord - originX;
			double candidateY = candidate.YCoord - originY;
			double candidateSquared = candidateX * candidateX + candidateY * candidateY;
			double determinant = minorX * candidateX + minorY * candidateY + minorSquared * candidateSquared;
			if (determinant == 0.0)
			{
				return 0;
			}
			if (determinant > 0.0)
			{
				return 1;
			}
			return -1;
		}

		public static ObjectLinkedList CloneMesh(ObjectLinkedList list)
		{
			return PathSimplifier.Simplify(list);
		}

		public static double DegreesToRadians(double degrees)
		{
			return degrees / 180.0 * 3.1415926535897931;
		}

		public static double RadiansToDegrees(double radians)
		{
			return radians * 180.0 / 3.1415926535897931;
		}

		/// <summary>
		/// Each segment's endpoints must lie on opposite sides of, or touch, the other's line;
		/// because SideOfLine gives 0 for a collinear point on the segment, touching and
		/// overlapping collinear segments count as intersecting.
		/// </summary>
		public static bool SegmentsIntersect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			return SideOfLine(x1, y1, x2, y2, x3, y3) * SideOfLine(x1, y1, x2, y2, x4, y4) <= 0 && SideOfLine(x3, y3, x4, y4, x1, y1) * SideOfLine(x3, y3, x4, y4, x2, y2) <= 0;
		}

		/// <summary>
		/// Sign of the cross product, with dot products deciding for collinear points: for start
		/// (0,0) and end (2,0), point (-1,0) gives -1, (1,0) and (2,0) give 0, and (3,0) gives 1.
		/// </summary>
		internal static int SideOfLine(double startX, double startY, double endX, double endY, double pointX, double pointY)
		{
			endX -= startX;
			endY -= startY;
			pointX -= startX;
			pointY -= startY;
			double side = pointX * endY - pointY * endX;
			if (side == 0.0)
			{
				side = pointX * endX + pointY * endY;
				if (side > 0.0)
				{
					pointX -= endX;
					pointY -= endY;
					side = pointX * endX + pointY * endY;
					if (side < 0.0)
					{
						side = 0.0;
					}
				}
			}
			if (side > 0.0)
			{
				return 1;
			}
			if (side < 0.0)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Projects the point onto the segment as a fraction clamped to 0..1: for (0,0)-(2,0),
		/// point (1,1) gives 0.5 and (1,0), while (5,3) gives 2.5, clamped to (2,0). A zero-length
		/// segment returns its start.
		/// </summary>
		public static Point2 ClosestPointOnSegment(double pointX, double pointY, double startX, double startY, double endX, double endY)
		{
			double deltaX = endX - startX;
			double deltaY = endY - startY;
			double lengthSquared = deltaX * deltaX + deltaY * deltaY;
			double fraction = 0.0;
			if (lengthSquared != 0.0)
			{
				fraction = ((pointX - startX) * deltaX + (pointY - startY) * deltaY) / lengthSquared;
				fraction = System.Math.Min(1.0, System.Math.Max(0.0, fraction));
			}
			return new Point2(startX * (1.0 - fraction) + endX * fraction, startY * (1.0 - fraction) + endY * fraction);
		}

		public static double DistanceToSegment(double pointX, double pointY, double startX, double startY, double endX, double endY)
		{
			return ClosestPointOnSegment(pointX, pointY, startX, startY, endX, endY).DistanceTo(pointX, pointY);
		}

		/// <summary>
		/// When result is second itself, copying first into it would lose second, so that case adds
		/// first into it instead; an empty first is skipped and an empty second is replaced by
		/// first.
		/// </summary>
		public static RectangleBase UnionRectangles(RectangleBase first, RectangleBase second, RectangleBase result)
		{
			if (result == null)
			{
				result = new RectangleBase.FrameRectangle();
			}
			if (result != second)
			{
				result.Rect = first;
				if (result.Width < 0.0 || !(result.Height >= 0.0))
				{
					result.Rect = second;
				}
				else if (second.Width >= 0.0 && second.Height >= 0.0)
				{
					result.Add(second);
				}
			}
			else if (!(result.Width < 0.0) && result.Height >= 0.0)
			{
				if (first.Width >= 0.0 && first.Height >= 0.0)
				{
					result.Add(first);
				}
			}
			else
			{
				result.Rect = first;
			}
			return result;
		}

		/// <summary>
		/// Non-overlapping inputs give a negative size: (0,0,2,2) with (3,0,2,2) yields left 3 and
		/// right 2, so width -1.
		/// </summary>
		public static RectangleBase IntersectRectangles(RectangleBase first, RectangleBase second, RectangleBase result)
		{
			if (result == null)
			{
				result = new RectangleBase.FrameRectangle(0.0, 0.0, -1.0, -1.0);
			}
			double firstX = first.X;
			double secondX = second.X;
			double firstY = first.Y;
			double secondY = second.Y;
			double firstWidth = first.Width;
			double secondWidth = second.Width;
			double firstHeight = first.Height;
			double secondHeight = second.Height;
			if (!(firstWidth < 0.0) && !(firstHeight < 0.0) && !(secondWidth < 0.0) && secondHeight >= 0.0)
			{
				double left = System.Math.Max(firstX, secondX);
				double top = System.Math.Max(firstY, secondY);
				double right = System.Math.Min(firstX + firstWidth, secondX + secondWidth);
				double bottom = System.Math.Min(firstY + firstHeight, secondY + secondHeight);
				result.SetFrame(left, top, right - left, bottom - top);
			}
			else
			{
				result.SetFrame(0.0, 0.0, -1.0, -1.0);
			}
			return result;
		}

		/// <summary>
		/// All four corners are transformed because a rotation or shear can make any of them
		/// extreme; the box is then widened to whole units plus a margin of 2, so X 1.3 and width
		/// 4.2 become -1 and 9.
		/// </summary>
		internal static RectangleBase GetTransformedBounds(double x, double y, double width, double height, AffineTransform transform, RectangleBase bounds)
		{
			double[] corners = new double[8]
			{
				x,
				y,
				x + width,
				y,
				x,
				y + height,
				0.0,
				0.0
			};
			corners[6] = corners[2];
			corners[7] = corners[5];
			transform.Transform(corners, 0, corners, 0, corners.Length / 2);
			if (bounds == null)
			{
				bounds = new RectangleBase.FrameRectangle(corners[0], corners[1], 0.0, 0.0);
			}
			else
			{
				bounds.SetFrame(corners[0], corners[1], 0.0, 0.0);
			}
			for (int i = 2; i < corners.Length - 1; i += 2)
			{
				bounds.Add(corners[i], corners[i + 1]);
			}
			bounds.SetFrame(System.Math.Floor(bounds.X) - 2.0, System.Math.Floor(bounds.Y) - 2.0, System.Math.Ceiling(bounds.Width) + 4.0, System.Math.Ceiling(bounds.Height) + 4.0);
			return bounds;
		}
	}
}
