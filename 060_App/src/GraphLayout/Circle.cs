/*
 * Describes a circle by a readonly center and radius. It can be built from two points and a
 * radius, or from three points, and it intersects with horizontal, vertical and general lines and
 * with an axis-aligned rectangle. Each line intersection solves a monic quadratic by its reduced
 * discriminant and returns null, one tangent point or two points. The rectangle test combines the
 * horizontal and vertical line tests. Equality, hashing and ordering use the center and radius.
 */
using System;
using Collections;
using App.Geometry;

namespace GraphLayout
{
	internal class Circle : IComparable
	{
		public Circle(double radius)
		{
			Center = Point2.Origin;
			Radius = radius;
		}

		/// <summary>
		/// If radius is less than half the distance between the points, Math.Sqrt gets a negative
		/// argument and the center coordinates become NaN.
		/// </summary>
		public Circle(Point2 first, Point2 second, double radius)
		{
			Vector half = new Vector(second, first);
			half.Scale(0.5);
			Point2 midpoint = Vector.Add(first, half);
			// The offset is scaled by offsetLength directly, so it has length offsetLength only if Perpendicular
			// returns a unit vector; which of the two centers is chosen depends on the direction
			// Perpendicular picks.
			Vector offset = Vector.Perpendicular(half);
			double halfLength = half.Length();
			double offsetLength = Math.Sqrt(radius * radius - halfLength * halfLength);
			offset.Scale(offsetLength);
			Center = Vector.Add(midpoint, offset);
			Radius = radius;
		}

		/// <summary>
		/// Example: (0,0), (2,0), (0,2) give x = 8, y = 8 and denominator = 8, so the center is
		/// (1,1) and the radius is √2. The radius is measured to the first point only.
		/// </summary>
		public Circle(Point2 first, Point2 second, Point2 third)
		{
			double x1 = first.X;
			double y1 = first.Y;
			double x2 = second.X;
			double y2 = second.Y;
			double x3 = third.X;
			double y3 = third.Y;
			// Circumcenter from the standard determinant formula; x and y are numerators that
			// share the denominator below.
			double x = (x1 * x1 + y1 * y1) * (y2 - y3) + (x2 * x2 + y2 * y2) * (y3 - y1) + (x3 * x3 + y3 * y3) * (y1 - y2);
			double y = -(x1 * x1 + y1 * y1) * (x2 - x3) - (x2 * x2 + y2 * y2) * (x3 - x1) - (x3 * x3 + y3 * y3) * (x1 - x2);
			double denominator = 2.0 * ((x2 - x1) * (y3 - y1) - (x3 - x1) * (y2 - y1));
			// The denominator is zero exactly when the points are collinear. The test uses exact
			// equality, so nearly collinear points pass and give a very distant center.
			if (denominator == 0.0)
			{
				throw new ArgumentException("Points are collinear");
			}
			Center = new Point2(x / denominator, y / denominator);
			Radius = Point2.Distance(Center, first);
		}

		public Circle(Point2 center, double radius)
		{
			Center = center;
			Radius = radius;
		}

		public virtual Point2 GetCenter()
		{
			return Center;
		}

		public double GetRadius()
		{
			return Radius;
		}

		/// <summary>
		/// Putting y into (X − cx)² + (y − cy)² = r² gives X² − 2·cx·X + constantTerm = 0. Example:
		/// center (0,0), r = 5, y = 3 gives constantTerm −16 and discriminant 16, so the result is
		/// (−4,3), (4,3). Two points come out with the smaller x first. Tangency is found only when
		/// the discriminant is exactly 0.
		/// </summary>
		public virtual Point2[] IntersectWithHorizontal(double y)
		{
			double linearCoefficient = -2.0 * Center.X;
			double constantTerm = Center.X * Center.X + y * y - 2.0 * Center.Y * y + Center.Y * Center.Y - Radius * Radius;
			double discriminant = linearCoefficient * linearCoefficient / 4.0 - constantTerm;
			Point2[] result;
			if (discriminant < 0.0)
			{
				result = null;
			}
			else if (discriminant == 0.0)
			{
				result = new Point2[1];
				result[0] = new Point2(-linearCoefficient / 2.0, y);
			}
			else
			{
				result = new Point2[2];
				discriminant = Math.Sqrt(discriminant);
				result[0] = new Point2(-linearCoefficient / 2.0 - discriminant, y);
				result[1] = new Point2(-linearCoefficient / 2.0 + discriminant, y);
			}
			return result;
		}

		/// <summary>
		/// Same as IntersectWithHorizontal with the axes swapped. Two points come out with the
		/// smaller y first.
		/// </summary>
		public virtual Point2[] IntersectWithVertical(double x)
		{
			double linearCoefficient = -2.0 * Center.Y;
			double constantTerm = Center.Y * Center.Y + x * x - 2.0 * Center.X * x + Center.X * Center.X - Radius * Radius;
			double discriminant = linearCoefficient * linearCoefficient / 4.0 - constantTerm;
			Point2[] result;
			if (discriminant < 0.0)
			{
				result = null;
			}
			else if (discriminant == 0.0)
			{
				result = new Point2[1];
				result[0] = new Point2(x, -linearCoefficient / 2.0);
			}
			else
			{
				result = new Point2[2];
				discriminant = Math.Sqrt(discriminant);
				result[0] = new Point2(x, -linearCoefficient / 2.0 - discriminant);
				result[1] = new Point2(x, -linearCoefficient / 2.0 + discriminant);
			}
			return result;
		}

		/// <summary>
		/// The line is taken as A·x + B·y + C = 0, as the back-substitution x = (−B·y − C)/A shows.
		/// A horizontal line (A = 0) is solved for x at y = −C/B. Otherwise the quadratic is solved
		/// for y and each x is recovered from the line equation.
		/// </summary>
		public virtual Point2[] IntersectWithLine(Line2 line)
		{
			double a = line.A;
			double b = line.B;
			double c = line.C;
			double x = Center.X;
			double y = Center.Y;
			Point2[] result;
			if (line.A == 0.0)
			{
				double lineY = -c / b;
				double linearCoefficient = -2.0 * x;
				double constantTerm = (c / b + y) * (c / b + y) - Radius * Radius + x * x;
				double discriminant = linearCoefficient * linearCoefficient / 4.0 - constantTerm;
				if (discriminant < 0.0)
				{
					result = null;
				}
				else if (discriminant == 0.0)
				{
					result = new Point2[1];
					double tangentX = -linearCoefficient / 2.0;
					result[0] = new Point2(tangentX, lineY);
				}
				else
				{
					result = new Point2[2];
					discriminant = Math.Sqrt(discriminant);
					double hitX = -linearCoefficient / 2.0 - discriminant;
					result[0] = new Point2(hitX, lineY);
					hitX = -linearCoefficient / 2.0 + discriminant;
					result[1] = new Point2(hitX, lineY);
				}
			}
			else
			{
				// Both coefficients are divided by 1 + B²/A² to make the quadratic in y monic, so
				// −linearCoefficient/2 is the vertex and discriminant is the reduced one.
				double linearCoefficient = ((2.0 * b * c + 2.0 * b * a * x) / (a * a) - 2.0 * y) / (1.0 + b * b / (a * a));
				double constantTerm = (c * c / (a * a) + 2.0 * c * x / a + x * x + y * y - Radius * Radius) / (1.0 + b * b / (a * a));
				double discriminant = linearCoefficient * linearCoefficient / 4.0 - constantTerm;
				if (discriminant < 0.0)
				{
					result = null;
				}
				else
				{
					double hitX;
					if (discriminant == 0.0)
					{
						result = new Point2[1];
						double hitY = -linearCoefficient / 2.0;
						hitX = (-b * hitY - c) / a;
						result[0] = new Point2(hitX, hitY);
					}
					else
					{
						result = new Point2[2];
						discriminant = Math.Sqrt(discriminant);
						double hitY = -linearCoefficient / 2.0 - discriminant;
						hitX = (-b * hitY - c) / a;
						result[0] = new Point2(hitX, hitY);
						hitY = -linearCoefficient / 2.0 + discriminant;
						hitX = (-b * hitY - c) / a;
						result[1] = new Point2(hitX, hitY);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Crossings with the two horizontal edges are kept when their x lies within the
		/// rectangle's width. Crossings with the two vertical edges are kept when their y lies
		/// within its height, with bounds inclusive. Returns null when nothing is kept.
		/// </summary>
		public virtual Point2[] IntersectWithRectangle(Point2 corner, Extent size)
		{
			Point2[] result = null;
			ObjectList hits = new ObjectList(2);
			ObjectList horizontalPoints = new ObjectList(4);
			Point2[] crossings = this.IntersectWithHorizontal(corner.Y);
			if (crossings != null)
			{
				for (int i = 0; i < crossings.Length; i++)
				{
					horizontalPoints.Add(crossings[i]);
				}
			}
			crossings = this.IntersectWithHorizontal(corner.Y + size.Height);
			if (crossings != null)
			{
				for (int i = 0; i < crossings.Length; i++)
				{
					horizontalPoints.Add(crossings[i]);
				}
			}
			IObjectIterator enumerator = horizontalPoints.GetIterator();
			while (enumerator.HasNext)
			{
				Point2 point = (Point2)enumerator.Next();
				if (point.X >= corner.X && point.X <= corner.X + size.Width)
				{
					hits.Add(point);
				}
			}
			ObjectList verticalPoints = new ObjectList(4);
			crossings = this.IntersectWithVertical(corner.X);
			if (crossings != null)
			{
				for (int i = 0; i < crossings.Length; i++)
				{
					verticalPoints.Add(crossings[i]);
				}
			}
			crossings = this.IntersectWithVertical(corner.X + size.Width);
			if (crossings != null)
			{
				for (int i = 0; i < crossings.Length; i++)
				{
					verticalPoints.Add(crossings[i]);
				}
			}
			enumerator = verticalPoints.GetIterator();
			while (enumerator.HasNext)
			{
				Point2 point = (Point2)enumerator.Next();
				if (point.Y >= corner.Y && point.Y <= corner.Y + size.Height)
				{
					hits.Add(point);
				}
			}
			if (hits.Count == 0)
			{
				return null;
			}
			result = new Point2[hits.Count];
			// With exactly two hits, each hit's position vector is measured against the x axis.
			// The hits are then ordered by that angle minus the angle of the rectangle center's
			// position vector, combined through AngleMath.AddAngles.
			if (hits.Count == 2)
			{
				Point2 first = (Point2)hits.GetElementAt(0);
				Point2 second = (Point2)hits.GetElementAt(1);
				Vector axis = new Vector(1.0, 0.0);
				Vector centerVector = new Vector(corner.X + size.Width / 2.0, corner.Y + size.Height / 2.0);
				Vector firstVector = new Vector(first.X, first.Y);
				Vector secondVector = new Vector(second.X, second.Y);
				double centerAngle = Vector.AngleBetween(axis, centerVector);
				double firstAngle = Vector.AngleBetween(axis, firstVector);
				double secondAngle = Vector.AngleBetween(axis, secondVector);
				if (AngleMath.AddAngles(firstAngle, -centerAngle) < AngleMath.AddAngles(secondAngle, -centerAngle))
				{
					result[0] = first;
					result[1] = second;
				}
				else
				{
					result[0] = second;
					result[1] = first;
				}
			}
			else
			{
				// Any other count keeps discovery order: lower edge, upper edge, left edge, right
				// edge.
				for (int i = 0; i < hits.Count; i++)
				{
					result[i] = (Point2)hits.GetElementAt(i);
				}
			}
			return result;
		}

		public override bool Equals(object @object)
		{
			if (this == @object)
			{
				return true;
			}
			if (!(@object is Circle))
			{
				return false;
			}
			Circle other = (Circle)@object;
			// Uses exact double comparison, so circles whose values differ only by rounding are
			// not equal.
			return other.Radius == this.Radius && other.Center.Equals(this.Center);
		}

		public override int GetHashCode()
		{
			// Uses the same two fields as Equals, so equal circles hash alike.
			return this.Center.GetHashCode() ^ (int)UtilityHelpers.ReinterpretDoubleAsLong(this.Radius);
		}

		/// <summary>
		/// Orders by center x, then center y, then radius. An argument that is not a Circle throws
		/// InvalidCastException.
		/// </summary>
		public virtual int CompareTo(object o)
		{
			Circle other = (Circle)o;
			if (this.Center.XCoord < other.Center.XCoord)
			{
				return -1;
			}
			if (this.Center.XCoord > other.Center.XCoord)
			{
				return 1;
			}
			if (this.Center.YCoord < other.Center.YCoord)
			{
				return -1;
			}
			if (this.Center.YCoord > other.Center.YCoord)
			{
				return 1;
			}
			if (this.Radius > other.Radius)
			{
				return 1;
			}
			if (this.Radius < other.Radius)
			{
				return -1;
			}
			return 0;
		}

		public readonly Point2 Center;

		public readonly double Radius;
	}
}
