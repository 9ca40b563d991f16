/*
 * Derives from PolygonRegion and forwards the items to it. Shorter constructors pass
 * keepOrientation as false and PredicateKernel's instance as the operations.
 */
using App.Geometry;

namespace GraphLayout
{
	internal class SortedSegmentList : PolygonRegion
	{
		public SortedSegmentList(object[] items) : base(items, false, PredicateKernel.GetInstance())
		{
		}

		public SortedSegmentList(object[] items, bool keepOrientation) : base(items, keepOrientation, PredicateKernel.GetInstance())
		{
		}

		public SortedSegmentList(object[] items, bool keepOrientation, IValueOperations operations) : base(items, keepOrientation, operations)
		{
		}
	}
}
