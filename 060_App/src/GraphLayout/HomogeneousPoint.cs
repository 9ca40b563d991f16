/*
 * Holds a plane point as a homogeneous triple (x, y, w) standing for (x/w, y/w). The constructor
 * flips all signs so that a nonzero w is positive. The exact INumber coordinates drive
 * CrossProduct, Equals and Normalize, while double copies feed the floating-point filters in
 * PredicateKernel and the XOverW and YOverW ratios. Normalize rewrites both forms together.
 */
namespace GraphLayout;

internal class HomogeneousPoint
{
	/// <summary>
	/// Constructors without an operations argument use PredicateKernel.GetInstance().
	/// </summary>
	protected IValueOperations operations;

	private INumber x;

	private INumber y;

	private INumber w;

	/// <summary>
	/// Double copies of x, y and w, set by the constructor and Normalize; PredicateKernel reads
	/// them for its filtered comparisons.
	/// </summary>
	private double xValue;

	private double yValue;

	private double wValue;

	private int hashCode;

	public HomogeneousPoint(INumber x, INumber y, INumber w, IValueOperations operations)
	{
		// A nonpositive w negates all three coordinates, which keeps the point and makes a
		// negative w positive; for example (2, 4, -2) is stored as (-2, -4, 2), still the point
		// (-1, -2). A zero w stays zero.
		if (w.CompareTo(w.GetZero()) > 0)
		{
			this.x = x;
			this.y = y;
			this.w = w;
		}
		else
		{
			this.x = x.Negate();
			this.y = y.Negate();
			this.w = w.Negate();
		}
		xValue = this.x.ToDouble();
		yValue = this.y.ToDouble();
		wValue = this.w.ToDouble();
		// The hash is taken from the ratios x/w and y/w, so equal points scaled differently hash
		// alike. Normalize keeps the ratios and so does not recompute it.
		hashCode = this.w.GetSign() == 0 ? 0 : this.x.Divide(this.w).ToDouble().GetHashCode() * 31 + this.y.Divide(this.w).ToDouble().GetHashCode();
		this.operations = operations;
	}

	public HomogeneousPoint(INumber x, INumber y, IValueOperations operations)
		: this(x, y, x.GetOne(), operations)
	{
	}

	public HomogeneousPoint(INumber x, INumber y, INumber w)
		: this(x, y, w, PredicateKernel.GetInstance())
	{
	}

	public HomogeneousPoint(INumber x, INumber y)
		: this(x, y, x.GetOne(), PredicateKernel.GetInstance())
	{
	}

	public INumber X()
	{
		return x;
	}

	public INumber Y()
	{
		return y;
	}

	public INumber W()
	{
		return w;
	}

	public double XDouble()
	{
		return xValue;
	}

	public double YDouble()
	{
		return yValue;
	}

	public double WDouble()
	{
		return wValue;
	}

	/// <summary>
	/// Uses the cached doubles, so a zero w gives an infinite or NaN result under IEEE division.
	/// </summary>
	public double XOverW()
	{
		return xValue / wValue;
	}

	public double YOverW()
	{
		return yValue / wValue;
	}

	public Triangle CrossProduct(HomogeneousPoint other)
	{
		// Each component is scaled by w*w', so (first/third, second/third) is this point minus
		// other in Cartesian terms, with no division.
		INumber first = x.Multiply(other.W()).Subtract(other.X().Multiply(w));
		INumber second = y.Multiply(other.W()).Subtract(other.Y().Multiply(w));
		INumber third = w.Multiply(other.W());
		return new Triangle(first, second, third);
	}

	public void Normalize()
	{
		// All three are divided by one common divisor, and the cached doubles are then refreshed,
		// since the filtered comparers read only those.
		INumber divisor = x.Power(y);
		divisor = divisor.Power(w);
		x = x.Divide(divisor);
		y = y.Divide(divisor);
		w = w.Divide(divisor);
		xValue = x.ToDouble();
		yValue = y.ToDouble();
		wValue = w.ToDouble();
	}

	public sealed override bool Equals(object @object)
	{
		if (@object == this)
		{
			return true;
		}
		if (!(@object is HomogeneousPoint other))
		{
			return false;
		}
		// Cross-multiplication tests x/w == x'/w' and y/w == y'/w' exactly, so (1, 2, 1) equals
		// (2, 4, 2).
		INumber xDifference = x.Multiply(other.W()).Subtract(other.X().Multiply(w));
		INumber yDifference = y.Multiply(other.W()).Subtract(other.Y().Multiply(w));
		if (xDifference.GetSign() == 0)
		{
			return yDifference.GetSign() == 0;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return hashCode;
	}

	public override string ToString()
	{
		return "X: " + x + " Y: " + y + " W: " + w;
	}
}
