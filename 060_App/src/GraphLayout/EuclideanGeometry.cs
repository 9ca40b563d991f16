/*
 * Serves as a shared singleton that supplies a generic numeric and expression interface over plane
 * geometry. Each NumericBase operator is overridden to act on Point2, LineSegment, Line2, Vector
 * or PolygonRegion objects passed as object. Each argument is cast to the type that operator
 * expects. The three point comparers are built once in the constructor and handed out again, while
 * the segment comparer is new on each call.
 */
using System;
using System.Collections;
using Collections;
using App.Geometry;

namespace GraphLayout
{
	internal class EuclideanGeometry : NumericBase, IExpressionFactory
	{
		/// <summary>
		/// The instance is created in the static constructor before first use.
		/// </summary>
		public static EuclideanGeometry GetInstance()
		{
			return EuclideanGeometry.instance;
		}

		public virtual object Create(double x, double y)
		{
			return new Point2(x, y);
		}

		public virtual object Combine(INumber x, INumber y)
		{
			return new Point2(x.ToDouble(), y.ToDouble());
		}

		/// <summary>
		/// Divides x and y by w to turn homogeneous coordinates into Cartesian ones. When w is 0,
		/// the division yields infinities or NaN.
		/// </summary>
		public virtual object Combine3(INumber x, INumber y, INumber w)
		{
			return new Point2(x.ToDouble() / w.ToDouble(), y.ToDouble() / w.ToDouble());
		}

		/// <summary>
		/// Returns the point's x coordinate wrapped in a DoubleNumber. Reciprocal does the same for
		/// y.
		/// </summary>
		public override INumber Negate(object point)
		{
			return new DoubleNumber(((Point2)point).X);
		}

		public override INumber Reciprocal(object point)
		{
			return new DoubleNumber(((Point2)point).Y);
		}

		public override object Multiply(object first, object second)
		{
			return new LineSegment((Point2)first, (Point2)second);
		}

		public override bool IsLess(object segment, object point)
		{
			return ((LineSegment)segment).Contains((Point2)point);
		}

		public override object Square(object segment)
		{
			return ((LineSegment)segment).FirstEndPoint;
		}

		public override object Abs(object segment)
		{
			return ((LineSegment)segment).SecondEndPoint;
		}

		/// <summary>
		/// Intersects the infinite lines through both segments, while Min intersects the segments
		/// themselves.
		/// </summary>
		public override object Max(object first, object second)
		{
			LineSegment firstSegment = (LineSegment)first;
			LineSegment secondSegment = (LineSegment)second;
			Line2 firstLine = new Line2(firstSegment.FirstEndPoint, firstSegment.SecondEndPoint);
			Line2 secondLine = new Line2(secondSegment.FirstEndPoint, secondSegment.SecondEndPoint);
			return Line2.Intersect(firstLine, secondLine);
		}

		public override object Min(object first, object second)
		{
			LineSegment firstSegment = (LineSegment)first;
			LineSegment secondSegment = (LineSegment)second;
			return LineSegment.IntersectSegments(firstSegment, secondSegment);
		}

		public override IComparer GetDivideOperator()
		{
			return new EuclideanGeometry.ScopeComparer();
		}

		public virtual object CreateFromArray(object[] items)
		{
			return new SortedSegmentList(items, false, this);
		}

		public override bool IsEqual(object region, object point)
		{
			return ((PolygonRegion)region).RegionOf(point) > 0;
		}

		public override object[] Split(object region, object point)
		{
			return ((PolygonRegion)region).CollectSegments(point);
		}

		/// <summary>
		/// The Vector is built with the second argument first and the first argument second.
		/// </summary>
		public override object Add(object first, object second)
		{
			return new Vector((Point2)second, (Point2)first);
		}

		public override double Distance(object first, object second)
		{
			return Vector.AngleBetween((Vector)first, (Vector)second);
		}

		public override IComparer GetAddOperator()
		{
			return this.xyComparer;
		}

		public override IComparer GetSubtractOperator()
		{
			return this.xComparer;
		}

		public override IComparer GetMultiplyOperator()
		{
			return this.yComparer;
		}

		public override int Clamp(object first, object second, object third)
		{
			Point2 a = (Point2)first;
			Point2 b = (Point2)second;
			Point2 c = (Point2)third;
			return this.OrientationOf(a.X, a.Y, b.X, b.Y, c.X, c.Y);
		}

		/// <summary>
		/// Translates to the first point and takes the cross-product sign, with no tolerance.
		/// Example: (0,0), (1,0), (0,1) give x3·y2 − y3·x2 = −1, so the result is 1 for this
		/// counterclockwise turn. Clockwise gives −1, and collinear gives 0.
		/// </summary>
		public virtual int OrientationOf(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			x2 -= x1;
			y2 -= y1;
			x3 -= x1;
			y3 -= y1;
			if (x3 * y2 - y3 * x2 < 0.0)
			{
				return 1;
			}
			if (x3 * y2 - y3 * x2 > 0.0)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Takes the sign of the lifted 3×3 in-circle determinant relative to a. Example: a (0,0),
		/// b (1,0), c (0,1) with d (0.5,0.5) give 0.5, so the result is 1. With d (1,1), on the
		/// circle, the result is 0.
		/// </summary>
		public virtual int CompareInCircle(object first, object second, object third, object fourth)
		{
			Point2 a = (Point2)first;
			Point2 b = (Point2)second;
			Point2 c = (Point2)third;
			Point2 d = (Point2)fourth;
			double x = a.X;
			double y = a.Y;
			double dxB = b.X - x;
			double dyB = b.Y - y;
			double liftB = dxB * dxB + dyB * dyB;
			double dxC = c.X - x;
			double dyC = c.Y - y;
			double liftC = dxC * dxC + dyC * dyC;
			double cofactorX = dyC * liftB - dyB * liftC;
			double cofactorY = dxB * liftC - dxC * liftB;
			double cofactorLift = dyB * dxC - dxB * dyC;
			double dxD = d.X - x;
			double dyD = d.Y - y;
			double liftD = dxD * dxD + dyD * dyD;
			double determinant = cofactorX * dxD + cofactorY * dyD + cofactorLift * liftD;
			if (determinant != 0.0)
			{
				if (determinant > 0.0)
				{
					return 1;
				}
				return -1;
			}
			else
			{
				return 0;
			}
		}

		public EuclideanGeometry()
		{
			this.xyComparer = new EuclideanGeometry.XYComparer();
			this.xComparer = new EuclideanGeometry.XComparer();
			this.yComparer = new EuclideanGeometry.YComparer();
		}

		static EuclideanGeometry()
		{
			EuclideanGeometry.instance = new EuclideanGeometry();
		}

		private static readonly EuclideanGeometry instance;

		private IComparer xyComparer;

		private IComparer xComparer;

		private IComparer yComparer;

		internal class XYComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				// Same-reference arguments return 0 before any cast. All four comparers do this.
				if (x == y)
				{
					return 0;
				}
				Point2 first = (Point2)x;
				Point2 second = (Point2)y;
				// Compares by x, then by y.
				if (first.X < second.X)
				{
					return -1;
				}
				if (first.X > second.X)
				{
					return 1;
				}
				if (first.Y < second.Y)
				{
					return -1;
				}
				if (first.Y > second.Y)
				{
					return 1;
				}
				return 0;
			}
		}

		internal class YComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				Point2 first = (Point2)x;
				Point2 second = (Point2)y;
				if (first.Y < second.Y)
				{
					return -1;
				}
				if (first.Y > second.Y)
				{
					return 1;
				}
				return 0;
			}
		}

		internal class XComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				Point2 first = (Point2)x;
				Point2 second = (Point2)y;
				if (first.X < second.X)
				{
					return -1;
				}
				if (first.X > second.X)
				{
					return 1;
				}
				return 0;
			}
		}

		internal class ScopeComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				if (x == y)
				{
					return 0;
				}
				LineSegment first = (LineSegment)x;
				LineSegment second = (LineSegment)y;
				// Orders segments by the sign of the difference of their Scope values.
				double difference = first.Scope - second.Scope;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
