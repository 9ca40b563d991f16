/*
 * Implements the value operations for homogeneous points, PointPair segments and polygon regions,
 * mostly by casting and delegating to those classes. Its core is a set of predicates, coordinate
 * comparisons and a three-point orientation test, each first evaluated in doubles against an error
 * bound and, when the bound cannot decide, recomputed with exact INumber arithmetic. The
 * useFilters and useFilteredOrientation flags choose whether the double filters run. Static
 * counters record which path settled each call; they are shared by every instance and cleared
 * together by ResetCounters.
 */
using System;
using System.Collections;

namespace GraphLayout;

internal class PredicateKernel : NumericBase
{
	internal class FilteredXComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal FilteredXComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			PredicateKernel.FilterCount++;
			// Compares x1/w1 with x2/w2 as x1*w2 against x2*w1 in doubles. A difference beyond the
			// bound decides the sign: x=3, w=1 against x=1, w=1 gives difference 2 against a bound
			// of about 3.6e-15, so the result is 1.
			double left = kernel.GetXNumerator(x) * kernel.GetWDenominator(y);
			double right = kernel.GetXNumerator(y) * kernel.GetWDenominator(x);
			double difference = left - right;
			left = Math.Abs(left);
			right = Math.Abs(right);
			double bound = 4.0 * (left + right) * PredicateKernel.errorBound;
			if (difference > bound)
			{
				return 1;
			}
			if (difference < -bound)
			{
				return -1;
			}
			// Within the bound, a bound below 1.0 returns 0 directly; only larger bounds fall
			// through to exact CompareX, and FilterCount is decremented so that it counts only
			// calls the filter settled.
			if (bound < 1.0)
			{
				return 0;
			}
			PredicateKernel.FilterCount--;
			return kernel.CompareX(x, y);
		}
	}

	internal class FilteredYComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal FilteredYComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			PredicateKernel.FilterCount++;
			// Same filter as FilteredXComparer applied to y*w, falling back to CompareY.
			double left = kernel.GetYNumerator(x) * kernel.GetWDenominator(y);
			double right = kernel.GetYNumerator(y) * kernel.GetWDenominator(x);
			double difference = left - right;
			left = Math.Abs(left);
			right = Math.Abs(right);
			double bound = 4.0 * (left + right) * PredicateKernel.errorBound;
			if (difference > bound)
			{
				return 1;
			}
			if (difference < -bound)
			{
				return -1;
			}
			if (bound < 1.0)
			{
				return 0;
			}
			PredicateKernel.FilterCount--;
			return kernel.CompareY(x, y);
		}
	}

	internal class FilteredXThenYComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal FilteredXThenYComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			PredicateKernel.FilterCount++;
			double left = kernel.GetXNumerator(x) * kernel.GetWDenominator(y);
			double right = kernel.GetXNumerator(y) * kernel.GetWDenominator(x);
			double difference = left - right;
			left = Math.Abs(left);
			right = Math.Abs(right);
			double bound = 4.0 * (left + right) * PredicateKernel.errorBound;
			if (difference > bound)
			{
				return 1;
			}
			if (difference < -bound)
			{
				return -1;
			}
			// The y filter runs only when x is undecided with a bound below 1.0; an x bound of 1.0
			// or more goes straight to CompareXThenY, which redoes the x test exactly.
			if (bound < 1.0)
			{
				double upper = kernel.GetYNumerator(x) * kernel.GetWDenominator(y);
				double lower = kernel.GetYNumerator(y) * kernel.GetWDenominator(x);
				difference = upper - lower;
				upper = Math.Abs(upper);
				lower = Math.Abs(lower);
				bound = 4.0 * (upper + lower) * PredicateKernel.errorBound;
				if (difference > bound)
				{
					return 1;
				}
				if (difference < -bound)
				{
					return -1;
				}
				if (bound < 1.0)
				{
					return 0;
				}
			}
			PredicateKernel.FilterCount--;
			return kernel.CompareXThenY(x, y);
		}
	}

	/// <summary>
	/// Unfiltered comparers, returned when useFilters is false; they always take the exact INumber
	/// path.
	/// </summary>
	internal class ExactXComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal ExactXComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			return kernel.CompareX(x, y);
		}
	}

	internal class ExactYComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal ExactYComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			return kernel.CompareY(x, y);
		}
	}

	internal class ExactXThenYComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal ExactXThenYComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			return kernel.CompareXThenY(x, y);
		}
	}

	/// <summary>
	/// Orders PointPair segments through CompareExact; GetDivideOperator returns it whatever the
	/// filter flags.
	/// </summary>
	internal class LexicographicComparer : IComparer
	{
		private readonly PredicateKernel kernel;

		internal LexicographicComparer(PredicateKernel kernel)
		{
			this.kernel = kernel;
		}

		int IComparer.Compare(object x, object y)
		{
			return kernel.CompareExact(x, y);
		}
	}

	private static PredicateKernel instance = new PredicateKernel();

	/// <summary>
	/// CompareCount counts exact comparisons, FilterCount comparisons the filter settled,
	/// ExactFallbackCount exact orientation tests, and OrientationCount orientation tests the
	/// filter settled.
	/// </summary>
	public static int CompareCount = 0;

	public static int FilterCount = 0;

	public static int ExactFallbackCount = 0;

	public static int OrientationCount = 0;

	/// <summary>
	/// 2^-52, the spacing of doubles at 1.0; each filter bound scales it by the magnitudes of its
	/// operands.
	/// </summary>
	protected static readonly double errorBound = Math.Pow(0.5, 52.0);

	/// <summary>
	/// useFilters picks the filtered comparers in GetAddOperator, GetSubtractOperator and
	/// GetMultiplyOperator; useFilteredOrientation gates the double test in Clamp.
	/// </summary>
	protected bool useFilters = true;

	protected bool useFilteredOrientation = true;

	private IComparer filteredXThenYComparer;

	private IComparer exactXThenYComparer;

	private IComparer filteredXComparer;

	private IComparer exactXComparer;

	private IComparer filteredYComparer;

	private IComparer exactYComparer;

	private IComparer lexicographicComparer;

	public static PredicateKernel GetInstance()
	{
		return instance;
	}

	public virtual void ResetCounters()
	{
		CompareCount = (FilterCount = (ExactFallbackCount = (OrientationCount = 0)));
	}

	public PredicateKernel()
	{
		// Each comparer is built once per kernel and returned on every request, so all callers
		// share these instances.
		filteredXThenYComparer = new FilteredXThenYComparer(this);
		exactXThenYComparer = new ExactXThenYComparer(this);
		filteredXComparer = new FilteredXComparer(this);
		exactXComparer = new ExactXComparer(this);
		filteredYComparer = new FilteredYComparer(this);
		exactYComparer = new ExactYComparer(this);
		lexicographicComparer = new LexicographicComparer(this);
	}

	/// <summary>
	/// Builds a segment from two points; PolygonRegion uses this for its edges.
	/// </summary>
	public override object Multiply(object first, object second)
	{
		return new PointPair((HomogeneousPoint)first, (HomogeneousPoint)second, this);
	}

	public override bool IsEqual(object region, object point)
	{
		PolygonRegion polygon = (PolygonRegion)region;
		// True when RegionOf is positive: interior for orientation 0, exterior otherwise; a
		// boundary point gives false.
		return polygon.RegionOf(point) > 0;
	}

	public override object[] Split(object region, object segment)
	{
		PolygonRegion polygon = (PolygonRegion)region;
		return polygon.CollectSegments(segment);
	}

	public override bool IsGreater(object segment, object point)
	{
		PointPair pair = (PointPair)segment;
		HomogeneousPoint target = (HomogeneousPoint)point;
		return pair.ContainsStrictly(target);
	}

	public override bool IsLess(object segment, object point)
	{
		PointPair pair = (PointPair)segment;
		HomogeneousPoint target = (HomogeneousPoint)point;
		return pair.Contains(target);
	}

	/// <summary>
	/// Max and Min are both segment intersections; CollectSegments treats a null from Min as no
	/// intersection.
	/// </summary>
	public override object Max(object first, object second)
	{
		PointPair pair = (PointPair)first;
		PointPair other = (PointPair)second;
		return pair.ComputeIntersection(other);
	}

	public override object Min(object first, object second)
	{
		PointPair pair = (PointPair)first;
		PointPair other = (PointPair)second;
		return pair.FindIntersection(other);
	}

	/// <summary>
	/// Square and Abs give a segment's first and second endpoints, which is how ClassifyPoint reads
	/// segment ends.
	/// </summary>
	public override object Square(object segment)
	{
		return ((PointPair)segment).First();
	}

	public override object Abs(object segment)
	{
		return ((PointPair)segment).Second();
	}

	public virtual INumber GetFirstCoordinate(object point)
	{
		return ((HomogeneousPoint)point).X();
	}

	public virtual INumber GetSecondCoordinate(object point)
	{
		return ((HomogeneousPoint)point).Y();
	}

	public virtual INumber GetThirdCoordinate(object point)
	{
		return ((HomogeneousPoint)point).W();
	}

	public virtual double GetXNumerator(object point)
	{
		return ((HomogeneousPoint)point).XDouble();
	}

	public virtual double GetYNumerator(object point)
	{
		return ((HomogeneousPoint)point).YDouble();
	}

	public virtual double GetWDenominator(object point)
	{
		return ((HomogeneousPoint)point).WDouble();
	}

	public override INumber Negate(object point)
	{
		// Negate and Reciprocal return a point's Cartesian x and y as doubles, e.g. (2, 4, 2)
		// gives 1 and 2; a zero w gives infinity or NaN.
		return new DoubleNumber(GetXNumerator(point) / GetWDenominator(point));
	}

	public override INumber Reciprocal(object point)
	{
		return new DoubleNumber(GetYNumerator(point) / GetWDenominator(point));
	}

	public override IComparer GetDivideOperator()
	{
		return lexicographicComparer;
	}

	public override double Distance(object first, object second)
	{
		Triangle triangle = (Triangle)first;
		Triangle other = (Triangle)second;
		// Compares two Triangle values, such as the ones Add returns.
		return triangle.AngleTo(other);
	}

	public override object Add(object first, object second)
	{
		HomogeneousPoint start = (HomogeneousPoint)first;
		HomogeneousPoint end = (HomogeneousPoint)second;
		// second.CrossProduct(first) yields a Triangle for second minus first, the vector from
		// first to second.
		return end.CrossProduct(start);
	}

	public override IComparer GetAddOperator()
	{
		if (useFilters)
		{
			return filteredXThenYComparer;
		}
		return exactXThenYComparer;
	}

	public override IComparer GetSubtractOperator()
	{
		if (useFilters)
		{
			return filteredXComparer;
		}
		return exactXComparer;
	}

	public override IComparer GetMultiplyOperator()
	{
		if (useFilters)
		{
			return filteredYComparer;
		}
		return exactYComparer;
	}

	public override int Clamp(object first, object second, object third)
	{
		if (useFilteredOrientation)
		{
			OrientationCount++;
			double x0 = GetXNumerator(first);
			double y0 = GetYNumerator(first);
			double w0 = GetWDenominator(first);
			double x1 = GetXNumerator(second);
			double y1 = GetYNumerator(second);
			double w1 = GetWDenominator(second);
			double x2 = GetXNumerator(third);
			double y2 = GetYNumerator(third);
			double w2 = GetWDenominator(third);
			double y0w1 = y0 * w1;
			double y1w0 = y1 * w0;
			double x0w2 = x0 * w2;
			double x2w0 = x2 * w0;
			double x0w1 = x0 * w1;
			double x1w0 = x1 * w0;
			double y0w2 = y0 * w2;
			double y2w0 = y2 * w0;
			// Equals w0²·w1·w2 times the cross product (p1-p0)×(p2-p0), so with positive w a
			// counterclockwise turn is positive: (0,0), (1,0), (0,1) with w=1 gives (-1)(-1) -
			// 0·(-1) = 1.
			double determinant = (x0w1 - x1w0) * (y0w2 - y2w0) - (y0w1 - y1w0) * (x0w2 - x2w0);
			y0w1 = Math.Abs(y0w1);
			y1w0 = Math.Abs(y1w0);
			x0w2 = Math.Abs(x0w2);
			x2w0 = Math.Abs(x2w0);
			x0w1 = Math.Abs(x0w1);
			x1w0 = Math.Abs(x1w0);
			y0w2 = Math.Abs(y0w2);
			y2w0 = Math.Abs(y2w0);
			// Bound of 40 error units over the summed product magnitudes; as in the comparers, an
			// undecided case returns 0 when the bound is below 1.0, otherwise it undoes the count
			// and uses ExactOrientation.
			double bound = 40.0 * ((y0w1 + y1w0) * (x0w2 + x2w0) + (x0w1 + x1w0) * (y0w2 + y2w0)) * errorBound;
			if (determinant > bound)
			{
				return 1;
			}
			if (determinant < -bound)
			{
				return -1;
			}
			if (bound < 1.0)
			{
				return 0;
			}
			OrientationCount--;
		}
		return ExactOrientation(first, second, third);
	}

	protected internal virtual int CompareExact(object first, object second)
	{
		PointPair firstPair = (PointPair)first;
		PointPair secondPair = (PointPair)second;
		// Orders segments by RightCross/LeftCross without dividing: the cross difference has the
		// sign of the ratio difference times firstLeft*secondLeft, hence the flip when the
		// LeftCross values differ in sign. (left 2, right 4) against (left 1, right 1) gives 4 - 2
		// = 2, so 1. A zero LeftCross sorts after every nonzero one; two zeros compare equal.
		INumber firstLeft = firstPair.LeftCross();
		INumber secondLeft = secondPair.LeftCross();
		INumber firstRight = firstPair.RightCross();
		INumber secondRight = secondPair.RightCross();
		INumber zero = firstLeft.GetZero();
		bool firstIsZero = firstLeft.Equals(zero);
		bool secondIsZero = secondLeft.Equals(zero);
		if (!secondIsZero && !firstIsZero)
		{
			INumber difference = firstRight.Multiply(secondLeft).Subtract(secondRight.Multiply(firstLeft));
			int sign = difference.GetSign();
			if (firstLeft.GetSign() * secondLeft.GetSign() < 0)
			{
				return -sign;
			}
			return sign;
		}
		if (secondIsZero && firstIsZero)
		{
			return 0;
		}
		if (secondIsZero)
		{
			return -1;
		}
		return 1;
	}

	protected virtual int ExactOrientation(object first, object second, object third)
	{
		ExactFallbackCount++;
		INumber x0 = GetFirstCoordinate(first);
		INumber y0 = GetSecondCoordinate(first);
		INumber w0 = GetThirdCoordinate(first);
		INumber x1 = GetFirstCoordinate(second);
		INumber y1 = GetSecondCoordinate(second);
		INumber w1 = GetThirdCoordinate(second);
		INumber x2 = GetFirstCoordinate(third);
		INumber y2 = GetSecondCoordinate(third);
		INumber w2 = GetThirdCoordinate(third);
		// Same determinant as the filtered Clamp, written with deltaX = x1w0 - x0w1 and deltaY =
		// y1w0 - y0w1, so both paths agree in sign.
		INumber deltaX = SubtractNumbers(MultiplyNumbers(x1, w0), MultiplyNumbers(x0, w1));
		INumber deltaY = SubtractNumbers(MultiplyNumbers(y1, w0), MultiplyNumbers(y0, w1));
		INumber determinant = SubtractNumbers(MultiplyNumbers(deltaY, SubtractNumbers(MultiplyNumbers(x0, w2), MultiplyNumbers(x2, w0))), MultiplyNumbers(deltaX, SubtractNumbers(MultiplyNumbers(y0, w2), MultiplyNumbers(y2, w0))));
		return determinant.GetSign();
	}

	protected internal virtual int CompareX(object first, object second)
	{
		CompareCount++;
		// Cross-multiplying keeps the order of x/w only because HomogeneousPoint makes nonzero w
		// positive.
		INumber left = MultiplyNumbers(GetFirstCoordinate(first), GetThirdCoordinate(second));
		INumber right = MultiplyNumbers(GetFirstCoordinate(second), GetThirdCoordinate(first));
		if (left.CompareTo(right) < 0)
		{
			return -1;
		}
		if (left.CompareTo(right) > 0)
		{
			return 1;
		}
		return 0;
	}

	protected internal virtual int CompareY(object first, object second)
	{
		CompareCount++;
		INumber left = MultiplyNumbers(GetSecondCoordinate(first), GetThirdCoordinate(second));
		INumber right = MultiplyNumbers(GetSecondCoordinate(second), GetThirdCoordinate(first));
		if (left.CompareTo(right) < 0)
		{
			return -1;
		}
		if (left.CompareTo(right) > 0)
		{
			return 1;
		}
		return 0;
	}

	protected internal virtual int CompareXThenY(object first, object second)
	{
		CompareCount++;
		INumber leftX = MultiplyNumbers(GetFirstCoordinate(first), GetThirdCoordinate(second));
		INumber rightX = MultiplyNumbers(GetFirstCoordinate(second), GetThirdCoordinate(first));
		if (leftX.CompareTo(rightX) < 0)
		{
			return -1;
		}
		if (leftX.CompareTo(rightX) > 0)
		{
			return 1;
		}
		// Reached only on an exact x tie.
		INumber leftY = MultiplyNumbers(GetSecondCoordinate(first), GetThirdCoordinate(second));
		INumber rightY = MultiplyNumbers(GetSecondCoordinate(second), GetThirdCoordinate(first));
		if (leftY.CompareTo(rightY) < 0)
		{
			return -1;
		}
		if (leftY.CompareTo(rightY) > 0)
		{
			return 1;
		}
		return 0;
	}

	private static INumber MultiplyNumbers(INumber left, INumber right)
	{
		return left.Multiply(right);
	}

	private static INumber SubtractNumbers(INumber left, INumber right)
	{
		return left.Subtract(right);
	}

	private static INumber AddNumbers(INumber left, INumber right)
	{
		return left.Add(right);
	}

	private static INumber DivideNumbers(INumber left, INumber right)
	{
		return left.Divide(right);
	}
}
