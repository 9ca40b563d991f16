/*
 * Extends the predicate kernel into a point and polygon factory: Combine and Combine3 wrap numbers
 * into HomogeneousPoint objects tied to this kernel, with Combine taking w as one, Create gives
 * null, and CreateFromArray builds a polygon region that reorders its input.
 */
namespace GraphLayout;

internal class DefaultKernel : PredicateKernel, IExpressionFactory
{
	public virtual object Create(double x, double y)
	{
		return null;
	}

	public virtual object Combine(INumber x, INumber y)
	{
		return new HomogeneousPoint(x, y, this);
	}

	public virtual object Combine3(INumber x, INumber y, INumber w)
	{
		return new HomogeneousPoint(x, y, w, this);
	}

	public virtual object CreateFromArray(object[] points)
	{
		return new DefaultPolygonRegion(points, false, this);
	}
}
