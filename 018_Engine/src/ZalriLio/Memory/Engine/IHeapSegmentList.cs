/*
 * Indexed, enumerable list of heap segments that also reports a list-wide Extent.
 */
using System.Collections;

namespace ZalriLio.Memory.Engine
{
	public interface IHeapSegmentList : IEnumerable
	{
		int Count
		{
			get;
		}

		IHeapSegment this[int index]
		{
			get;
		}

		long Extent
		{
			get;
		}
	}
}
