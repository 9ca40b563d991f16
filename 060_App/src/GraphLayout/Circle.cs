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
		/// Builds the circle of the given radius through both points. The center sits on the
		/// perpendicular bisector, offset from the midpoint by sqrt(r² − (d/2)²); e.g. points 6
		/// apart with radius 5 put the center 4 from the midpoint. A radius shorter than half the
		/// distance makes the square root NaN.
		/// </summary>
		public Circle(Point2 first, Point2 second, double radius)
		{
			Vector half = new Vector(second, first);
			half.Scale(0.5);
			Point2 midpoint = Vector.Add(first, half);
			// The offset is scaled by num directly, so it has length num only if Perpendicular
			// returns a unit vector; which of the two centers is chosen depends on the direction
			// Perpendicular picks.
			Vector offset = Vector.Perpendicular(half);
			double value = half.Length();
			double num = Math.Sqrt(radius * radius - value * value);
			offset.Scale(num);
			Center = Vector.Add(midpoint, offset);
			Radius = radius;
		}

		public Circle(Point2 first, Point2 second, Point2 third)
		{
			double num = first.X;
			double num2 = first.Y;
			double num3 = second.X;
			double num4 = second.Y;
			double num5 = third.X;
			double num6 = third.Y;
			// Circumcenter from the standard determinant formula; x and y are numerators that
			// share the denominator num7 below.
			double x = (num * num + num2 * num2) * (num4 - num6) + (num3 * num3 + num4 * num4) * (num6 - num2) + (num5 * num5 + num6 * num6) * (num2 - num4);
			double y = -(num * num + num2 * num2) * (num3 - num5) - (num3 * num3 + num4 * num4) * (num5 - num) - (num5 * num5 + num6 * num6) * (num - num3);
			double num7 = 2.0 * ((num3 - num) * (num6 - num2) - (num5 - num) * (num4 - num2));
			// An exact zero test only: nearly collinear points pass and give a very large center
			// and radius.
			if (num7 == 0.0)
			{
				throw new ArgumentException("Points are collinear");
			}
			Center = new Point2(x / num7, y / num7);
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
		/// Solves (x − cx)² + (y − cy)² = r² for x at a fixed y. Returns null with no intersection,
		/// one point on tangency, and otherwise two points with the smaller x first.
		/// </summary>
		public virtual Point2[] IntersectWithHorizontal(double y)
		{
			double num = -2.0 * Center.X;
			double num2 = Center.X * Center.X + y * y - 2.0 * Center.Y * y + Center.Y * Center.Y - Radius * Radius;
			double num3 = num * num / 4.0 - num2;
			Point2[] result;
			// Tangency is detected only when the discriminant is exactly zero, so rounding usually
			// yields two nearly equal points.
			if (num3 < 0.0)
			{
				result = null;
			}
			else if (num3 == 0.0)
			{
				result = new Point2[1];
				result[0] = new Point2(-num / 2.0, y);
			}
			else
			{
				result = new Point2[2];
				num3 = Math.Sqrt(num3);
				result[0] = new Point2(-num / 2.0 - num3, y);
				result[1] = new Point2(-num / 2.0 + num3, y);
			}
			return result;
		}

		/// <summary>
		/// Same as IntersectWithHorizontal with the axes swapped; two results are ordered by
		/// increasing y.
		/// </summary>
		public virtual Point2[] IntersectWithVertical(double x)
		{
			double num = -2.0 * Center.Y;
			double num2 = Center.Y * Center.Y + x * x - 2.0 * Center.X * x + Center.X * Center.X - Radius * Radius;
			double num3 = num * num / 4.0 - num2;
			Point2[] result;
			if (num3 < 0.0)
			{
				result = null;
			}
			else if (num3 == 0.0)
			{
				result = new Point2[1];
				result[0] = new Point2(x, -num / 2.0);
			}
			else
			{
				result = new Point2[2];
				num3 = Math.Sqrt(num3);
				result[0] = new Point2(x, -num / 2.0 - num3);
				result[1] = new Point2(x, -num / 2.0 + num3);
			}
			return result;
		}

		/// <summary>
		/// Line is taken as A·x + B·y + C = 0. When A is zero the line is horizontal at y = −C/B;
		/// otherwise x is eliminated and the quadratic is solved in y. Null means no intersection.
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
				double num = -c / b;
				double num2 = -2.0 * x;
				double num3 = (c / b + y) * (c / b + y) - Radius * Radius + x * x;
				double num4 = num2 * num2 / 4.0 - num3;
				if (num4 < 0.0)
				{
					result = null;
				}
				else if (num4 == 0.0)
				{
					result = new Point2[1];
					double x2 = -num2 / 2.0;
					result[0] = new Point2(x2, num);
				}
				else
				{
					result = new Point2[2];
					num4 = Math.Sqrt(num4);
					double x3 = -num2 / 2.0 - num4;
					result[0] = new Point2(x3, num);
					x3 = -num2 / 2.0 + num4;
					result[1] = new Point2(x3, num);
				}
			}
			else
			{
				// Both coefficients are divided by 1 + B²/A² to make the quadratic in y monic, so
				// −num5/2 is the vertex and num7 the reduced discriminant.
				double num5 = ((2.0 * b * c + 2.0 * b * a * x) / (a * a) - 2.0 * y) / (1.0 + b * b / (a * a));
				double num6 = (c * c / (a * a) + 2.0 * c * x / a + x * x + y * y - Radius * Radius) / (1.0 + b * b / (a * a));
				double num7 = num5 * num5 / 4.0 - num6;
				if (num7 < 0.0)
				{
					result = null;
				}
				else
				{
					double num9;
					if (num7 == 0.0)
					{
						result = new Point2[1];
						double num8 = -num5 / 2.0;
						num9 = (-b * num8 - c) / a;
						result[0] = new Point2(num9, num8);
					}
					else
					{
						result = new Point2[2];
						num7 = Math.Sqrt(num7);
						double num8 = -num5 / 2.0 - num7;
						num9 = (-b * num8 - c) / a;
						result[0] = new Point2(num9, num8);
						num8 = -num5 / 2.0 + num7;
						num9 = (-b * num8 - c) / a;
						result[1] = new Point2(num9, num8);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Intersects the circle with the boundary of the axis-aligned rectangle at corner with the
		/// given size. Horizontal-edge hits are kept only within the x span and vertical-edge hits
		/// only within the y span. Returns null when there are no hits.
		/// </summary>
		public virtual Point2[] IntersectWithRectangle(Point2 corner, Extent size)
		{
			Point2[] array = null;
			ObjectList hits = new ObjectList(2);
			ObjectList horizontalPoints = new ObjectList(4);
			Point2[] array2 = this.IntersectWithHorizontal(corner.Y);
			if (array2 != null)
			{
				for (int i = 0; i < array2.Length; i++)
				{
					horizontalPoints.Add(array2[i]);
				}
			}
			array2 = this.IntersectWithHorizontal(corner.Y + size.Height);
			if (array2 != null)
			{
				for (int i = 0; i < array2.Length; i++)
				{
					horizontalPoints.Add(array2[i]);
				}
			}
			IObjectIterator enumerator = horizontalPoints.GetIterator();
			while (enumerator.HasNext)
			{
				Point2 point = (Point2)enumerator.Next();
				// Bounds are inclusive, so a hit exactly at a corner can pass both filters and be
				// added twice.
				if (point.X >= corner.X && point.X <= corner.X + size.Width)
				{
					hits.Add(point);
				}
			}
			ObjectList verticalPoints = new ObjectList(4);
			array2 = this.IntersectWithVertical(corner.X);
			if (array2 != null)
			{
				for (int i = 0; i < array2.Length; i++)
				{
					verticalPoints.Add(array2[i]);
				}
			}
			array2 = this.IntersectWithVertical(corner.X + size.Width);
			if (array2 != null)
			{
				for (int i = 0; i < array2.Length; i++)
				{
					verticalPoints.Add(array2[i]);
				}
			}
			enumerator = verticalPoints.GetIterator();
			while (enumerator.HasNext)
			{
				Point2 point2 = (Point2)enumerator.Next();
				if (point2.Y >= corner.Y && point2.Y <= corner.Y + size.Height)
				{
					hits.Add(point2);
				}
			}
			if (hits.Count == 0)
			{
				return null;
			}
			array = new Point2[hits.Count];
			// With exactly two hits they are ordered by polar angle about the origin relative to
			// the rectangle center's angle, not about the center itself. Any other count keeps
			// discovery order.
			if (hits.Count == 2)
			{
				Point2 first = (Point2)hits.GetElementAt(0);
				Point2 second = (Point2)hits.GetElementAt(1);
				Vector axis = new Vector(1.0, 0.0);
				Vector centerVector = new Vector(corner.X + size.Width / 2.0, corner.Y + size.Height / 2.0);
				Vector firstVector = new Vector(first.X, first.Y);
				Vector secondVector = new Vector(second.X, second.Y);
				double value = Vector.AngleBetween(axis, centerVector);
				double value2 = Vector.AngleBetween(axis, firstVector);
				double value3 = Vector.AngleBetween(axis, secondVector);
				if (AngleMath.AddAngles(value2, -value) < AngleMath.AddAngles(value3, -value))
				{
					array[0] = first;
					array[1] = second;
				}
				else
				{
					array[0] = second;
					array[1] = first;
				}
			}
			else
			{
				for (int i = 0; i < hits.Count; i++)
				{
					array[i] = (Point2)hits.GetElementAt(i);
				}
			}
			return array;
		}

		/// <summary>
		/// Exact double comparison of radius and center; no tolerance is applied.
		/// </summary>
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
			return other.Radius == this.Radius && other.Center.Equals(this.Center);
		}

		public override int GetHashCode()
		{
			// Only the low 32 bits of the radius bit pattern reach the hash after the cast.
			return this.Center.GetHashCode() ^ (int)UtilityHelpers.ReinterpretDoubleAsLong(this.Radius);
		}

		/// <summary>
		/// Orders by center X, then center Y, then radius. Casting throws for a non-Circle
		/// argument.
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
