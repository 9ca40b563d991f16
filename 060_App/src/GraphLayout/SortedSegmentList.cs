using App.Geometry;

namespace GraphLayout
{
	/// <summary>
	/// Thin constructors over PolygonRegion. When no operations are given, PredicateKernel's
	/// instance is used.
	/// </summary>
	internal class SortedSegmentList : PolygonRegion
	{
		public SortedSegmentList(object[] items) : base(items, false, PredicateKernel.GetInstance())
		{
		}

		public SortedSegmentList(object[] items, bool flag) : base(items, flag, PredicateKernel.GetInstance())
		{
		}

		public SortedSegmentList(object[] items, bool flag, IValueOperations operations) : base(items, flag, operations)
		{
		}
	}
}
