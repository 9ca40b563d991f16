/*
 * A segment between two points that also caches its line's slope and y-intercept as Scope and
 * XOffset, used by IntersectSegments. Range and point tests are strict and shrunk by a 1e-8
 * tolerance, so endpoints count as outside. Box and point-containment tests clip the segment
 * against a rectangle with outcodes.
 */
using System;
using System.Drawing.Drawing2D;
using Geometry;

namespace App.Geometry
{
	internal class LineSegment : IBoundingBoxHolder
	{
		private const sbyte OutcodeLeft = 1;

		private const sbyte OutcodeRight = 2;

		private const sbyte OutcodeTop = 4;

		private const sbyte OutcodeBottom = 8;

		private Point2 firstEndPoint;

		private Point2 secondEndPoint;

		/// <summary>
		/// dy/dx; a vertical segment gets double.MaxValue when it runs toward larger y and
		/// double.MinValue otherwise, including equal endpoints.
		/// </summary>
		private double scope;

		/// <summary>
		/// Value of y at x = 0, so y = XOffset + Scope * x; NaN for vertical segments.
		/// </summary>
		private double xOffset;

		private static double tolerance;

		public virtual Point2 FirstEndPoint
		{
			get
			{
				return firstEndPoint;
			}
		}

		public virtual Point2 SecondEndPoint
		{
			get
			{
				return secondEndPoint;
			}
		}

		public virtual double XOffset
		{
			get
			{
				return xOffset;
			}
		}

		public virtual double Scope
		{
			get
			{
				return scope;
			}
		}

		/// <summary>
		/// Horizontal or vertical segments give a zero height or width, which the sweep still
		/// accepts.
		/// </summary>
		public virtual Rectangle2 BoundingBox
		{
			get
			{
				double left = (firstEndPoint.XCoord < secondEndPoint.XCoord) ? firstEndPoint.XCoord : secondEndPoint.XCoord;
				double right = (firstEndPoint.XCoord > secondEndPoint.XCoord) ? firstEndPoint.XCoord : secondEndPoint.XCoord;
				double top = (firstEndPoint.YCoord < secondEndPoint.YCoord) ? firstEndPoint.YCoord : secondEndPoint.YCoord;
				double bottom = (firstEndPoint.YCoord > secondEndPoint.YCoord) ? firstEndPoint.YCoord : secondEndPoint.YCoord;
				return new Rectangle2(left, top, right - left, bottom - top);
			}
		}

		static LineSegment()
		{
			tolerance = 1E-08;
		}

		public LineSegment(Point2 p1, Point2 p2)
		{
			firstEndPoint = p1;
			secondEndPoint = p2;
			if (p2.XCoord == p1.XCoord)
			{
				if (p1.YCoord < p2.YCoord)
				{
					scope = double.MaxValue;
					xOffset = double.NaN;
				}
				else
				{
					scope = double.MinValue;
					xOffset = double.NaN;
				}
			}
			else
			{
				scope = (p2.YCoord - p1.YCoord) / (p2.XCoord - p1.XCoord);
				xOffset = p1.YCoord - p1.XCoord * scope;
			}
		}

		/// <summary>
		/// Coordinates within 1e-8 of an endpoint count as outside: for endpoints 0 and 4, 1e-9 is
		/// outside and 2 is inside.
		/// </summary>
		public virtual bool IsYWithin(double y)
		{
			if (firstEndPoint.YCoord < secondEndPoint.YCoord)
			{
				return y > firstEndPoint.YCoord + tolerance && y < secondEndPoint.YCoord - tolerance;
			}
			return y > secondEndPoint.YCoord + tolerance && y < firstEndPoint.YCoord - tolerance;
		}

		public virtual bool IsXWithin(double x)
		{
			if (firstEndPoint.XCoord < secondEndPoint.XCoord)
			{
				return x > firstEndPoint.XCoord + tolerance && x < secondEndPoint.XCoord - tolerance;
			}
			return x > secondEndPoint.XCoord + tolerance && x < firstEndPoint.XCoord - tolerance;
		}

		public virtual double GetReversedScope()
		{
			return GetReversedSegment().Length();
		}

		public virtual bool IntersectsBox(Rectangle2 box)
		{
			return ClipSegmentToRect(box, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord);
		}

		public virtual bool Contains(Point2 point)
		{
			Rectangle2 box = new Rectangle2(point.XCoord - tolerance, point.YCoord - tolerance, 2.0 * tolerance, 2.0 * tolerance);
			return ClipSegmentToRect(box, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord);
		}

		/// <summary>
		/// Same clipping test as Contains, but with a half-size of 0.01 instead of the tolerance.
		/// </summary>
		public virtual bool ContainsPoint(Point2 point)
		{
			double halfSize = 0.01;
			Rectangle2 box = new Rectangle2(point.XCoord - halfSize, point.YCoord - halfSize, 2.0 * halfSize, 2.0 * halfSize);
			return ClipSegmentToRect(box, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord);
		}

		public static bool RectIntersectsSegment(Rectangle2 box, Point2 start, Point2 end)
		{
			return ClipSegmentToRect(box, start.XCoord, start.YCoord, end.XCoord, end.YCoord);
		}

		/// <summary>
		/// True at once if either endpoint is inside or on the box; otherwise the start is moved
		/// onto the side it lies beyond, x sides first, until it lands inside or both ends lie
		/// beyond one common side.
		/// </summary>
		public static bool ClipSegmentToRect(Rectangle2 box, double startX, double startY, double endX, double endY)
		{
			double left = box.X;
			double top = box.Y;
			double right = left + box.Width;
			double bottom = top + box.Height;
			sbyte startCode = ComputeOutcode(left, top, right, bottom, startX, startY);
			if (startCode == 0)
			{
				return true;
			}
			sbyte endCode = ComputeOutcode(left, top, right, bottom, endX, endY);
			if (endCode == 0)
			{
				return true;
			}
			do
			{
				// This also returns before any zero division: a zero dx with the start left or
				// right puts the end on that same side.
				if ((startCode & endCode) != 0)
				{
					return false;
				}
				if ((startCode & 3) != 0)
				{
					double clipX = left;
					if ((startCode & 2) != 0)
					{
						clipX = right;
					}
					startY += (clipX - startX) * (endY - startY) / (endX - startX);
					startX = clipX;
				}
				else
				{
					double clipY = top;
					if ((startCode & 8) != 0)
					{
						clipY = bottom;
					}
					startX += (clipY - startY) * (endX - startX) / (endY - startY);
					startY = clipY;
				}
				startCode = ComputeOutcode(left, top, right, bottom, startX, startY);
			}
			while (startCode != 0);
			return true;
		}

		private static sbyte ComputeOutcode(double left, double top, double right, double bottom, double x, double y)
		{
			sbyte code = 0;
			if (x < left)
			{
				code = 1;
			}
			else if (x > right)
			{
				code = 2;
			}
			if (y < top)
			{
				code = (sbyte)(code | 4);
			}
			else if (y > bottom)
			{
				code = (sbyte)(code | 8);
			}
			return code;
		}

		/// <summary>
		/// Returns a point strictly inside both segments' x ranges, or null for endpoint contact,
		/// parallel lines and two vertical segments. For (0,0)-(4,4) and (0,4)-(4,0), slopes 1 and
		/// -1 with offsets 0 and 4 give x = 4/2 = 2 and (2,2).
		/// </summary>
		public static Point2 IntersectSegments(LineSegment first, LineSegment second)
		{
			// Puts a near-vertical segment into first so the slope formula is only applied to
			// second.
			if (System.Math.Abs(second.FirstEndPoint.XCoord - second.SecondEndPoint.XCoord) < tolerance)
			{
				LineSegment swap = first;
				first = second;
				second = swap;
			}
			if (System.Math.Abs(first.FirstEndPoint.XCoord - first.SecondEndPoint.XCoord) < tolerance)
			{
				if (!second.IsXWithin(first.FirstEndPoint.XCoord))
				{
					return null;
				}
				double secondScope = second.Scope;
				if (double.IsInfinity(secondScope) || double.IsNaN(secondScope))
				{
					return null;
				}
				double secondOffset = second.XOffset;
				if (double.IsInfinity(secondOffset) || double.IsNaN(secondOffset))
				{
					return null;
				}
				double y = second.XOffset + second.Scope * first.FirstEndPoint.XCoord;
				if (!first.IsYWithin(y))
				{
					return null;
				}
				return new Point2(first.FirstEndPoint.XCoord, y);
			}
			double firstScope = first.Scope;
			double otherScope = second.Scope;
			if (firstScope == otherScope)
			{
				return null;
			}
			// The point lies on both lines, so checking x ranges is enough.
			double x = (second.XOffset - first.XOffset) / (firstScope - otherScope);
			if (!first.IsXWithin(x) || !second.IsXWithin(x))
			{
				return null;
			}
			return new Point2(x, x * firstScope + first.XOffset);
		}

		public virtual Vector GetReversedSegment()
		{
			return new Vector(secondEndPoint, firstEndPoint);
		}

		public virtual Line2 GetReversedLine()
		{
			return new Line2(secondEndPoint, firstEndPoint);
		}

		public override string ToString()
		{
			return "SP: " + firstEndPoint.ToString() + " TP: " + secondEndPoint.ToString();
		}
	}
}
