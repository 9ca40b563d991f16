/*
 * Maps line segments to values given through Store and reads them back by key in GetValue.
 * IsExcluded reports true for every LineSegment item and false otherwise.
 */
using App.Geometry;
using Algorithms;

namespace GraphLayout
{
	internal class PortFilter : DataProviderBase2
	{
		private HashMap map;
		public PortFilter()
		{
			map = new HashMap();
		}

		public override bool IsExcluded(object item)
		{
			if (item is LineSegment)
			{
				return true;
			}
			return false;
		}

		public override object GetValue(object item)
		{
			return map.Get(item);
		}

		public virtual void Store(LineSegment port, object value)
		{
			map.Put(port, value);
		}
	}
}
