/*
 * Gives PolygonRegion constructors that default keepOrientation to false and the operations to the
 * shared PredicateKernel, so input that DetermineOrientation reports as 1 is stored reversed.
 */
namespace GraphLayout;

internal class DefaultPolygonRegion : PolygonRegion
{
	public DefaultPolygonRegion(object[] points)
		: base(points, false, PredicateKernel.GetInstance())
	{
	}

	public DefaultPolygonRegion(object[] points, bool keepOrientation)
		: base(points, keepOrientation, PredicateKernel.GetInstance())
	{
	}

	public DefaultPolygonRegion(object[] points, bool keepOrientation, IValueOperations operations)
		: base(points, keepOrientation, operations)
	{
	}
}
