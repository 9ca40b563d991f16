/*
 * Maps sweep events to values given through Store and reads them back by key in GetValue.
 * IsExcluded reports true for every SweepEvent item and false otherwise.
 */
using Algorithms;

namespace GraphLayout
{
	internal class GroupFilter : DataProviderBase2
	{
		private HashMap map;
		public GroupFilter()
		{
			map = new HashMap();
		}

		public override bool IsExcluded(object item)
		{
			if (item is SweepEvent)
			{
				return true;
			}
			return false;
		}

		public override object GetValue(object item)
		{
			return map.Get(item);
		}

		public virtual void Store(SweepEvent sweepEvent, object value)
		{
			map.Put(sweepEvent, value);
		}
	}
}
