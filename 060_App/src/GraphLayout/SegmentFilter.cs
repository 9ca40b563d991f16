/*
 * Maps Segment2 items to values given through Store and reads them back by key in GetValue.
 * IsExcluded reports true for every Segment2 item and false otherwise.
 */
using Algorithms;

namespace GraphLayout
{
	internal class SegmentFilter : DataProviderBase2
	{
		private HashMap map;
		public SegmentFilter()
		{
			map = new HashMap();
		}
		public override bool IsExcluded(object item)
		{
			if (item is Segment2)
			{
				return true;
			}
			return false;
		}

		public override object GetValue(object item)
		{
			return map.Get(item);
		}

		public virtual void Store(Segment2 segment, object value)
		{
			map.Put(segment, value);
		}
	}
}
