/*
 * Orders edges by the values stored for their target nodes under NodeOrderKey. Without that
 * provider, every pair compares equal. A value that is not IComparable, including null, sorts
 * before an IComparable one. Two non-comparable values tie.
 */
using System;
using System.Collections.Generic;
using GraphAlgorithms;

namespace TreeLayout
{
	internal class NodeOrderComparer : System.Collections.IComparer
	{
		public static readonly object NodeOrderKey = "y.layout.tree.TreeLayouter.NODE_ORDER_DPKEY";

		int System.Collections.IComparer.Compare(object x, object y)
		{
			Vertex target = ((Edge)x).Target;
			Vertex target2 = ((Edge)y).Target;
			ITypedAccessor orderMap = target.Graph.GetDataProvider(NodeOrderComparer.NodeOrderKey);
			if (orderMap == null)
			{
				return 0;
			}
			object order = orderMap.GetValue(target);
			object order2 = orderMap.GetValue(target2);
			if (!(order is IComparable))
			{
				if (order2 is IComparable)
				{
					return -1;
				}
				return 0;
			}
			else
			{
				IComparable comparable = (IComparable)order;
				if (!(order2 is IComparable))
				{
					return 1;
				}
				// Both values are IComparable here, and the first value's own CompareTo decides.
				return comparable.CompareTo(order2);
			}
		}
	}
}
