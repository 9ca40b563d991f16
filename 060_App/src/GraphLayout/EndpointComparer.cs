/*
 * Orders sweep intervals for the two sorted lists an interval tree node keeps: ascending mode
 * sorts by Start from smallest up, descending mode by End from largest down, with Kind breaking
 * ties in each.
 */
using System.Collections;
using App.Geometry;

namespace GraphLayout
{
	internal class EndpointComparer : IComparer
	{
		public const bool AscendingOrder = true;

		public const bool DescendingOrder = false;

		private bool ascending;

		public EndpointComparer(bool ascending)
		{
			this.ascending = ascending;
		}

		int IComparer.Compare(object x, object y)
		{
			double endX = ((IntervalSweep.SweepInterval)x).End;
			double endY = ((IntervalSweep.SweepInterval)y).End;
			double startX = ((IntervalSweep.SweepInterval)x).Start;
			double startY = ((IntervalSweep.SweepInterval)y).Start;
			int kindX = ((IntervalSweep.SweepInterval)x).Kind;
			int kindY = ((IntervalSweep.SweepInterval)y).Kind;
			int result;
			// Ascending never reads End, so two intervals with equal Start and Kind compare as 0,
			// which SortedItemList.TryInsert treats as an entry already present.
			if (this.ascending)
			{
				if (startX < startY)
				{
					result = -1;
				}
				else if (startX > startY)
				{
					result = 1;
				}
				else if (kindX < kindY)
				{
					result = -1;
				}
				else if (kindX > kindY)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			else if (endX > endY)
			{
				result = -1;
			}
			else if (endX < endY)
			{
				result = 1;
			}
			else if (kindX < kindY)
			{
				result = 1;
			}
			else if (kindX > kindY)
			{
				result = -1;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}
}
