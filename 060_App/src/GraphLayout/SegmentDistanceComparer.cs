/*
 * Sorts segments by ascending distance from a target point. SetTarget can swap the point so one
 * instance serves several sorts. A null first argument sorts before the other.
 */
using System.Collections;
using App.Geometry;

namespace GraphLayout
{
	internal class SegmentDistanceComparer : IComparer
	{
		private Point2 target;
		public SegmentDistanceComparer(Point2 target)
		{
			this.target = target;
		}

		public virtual void SetTarget(Point2 value)
		{
			target = value;
		}

		int IComparer.Compare(object x, object y)
		{
			Segment2 first = (Segment2)x;
			Segment2 second = (Segment2)y;
			if (first == null)
			{
				return -1;
			}
			if (second == null)
			{
				return 1;
			}
			// Only the axis across the segment counts: vertical segments compare center X with
			// target X, and horizontal ones compare center Y with target Y. So a horizontal
			// segment at Y 3 with target Y 7 scores 4 whatever its X.
			double firstDistance;
			if (first.GetVertical())
			{
				firstDistance = global::System.Math.Abs(first.GetCenterX() - target.XCoord);
			}
			else
			{
				firstDistance = global::System.Math.Abs(first.GetCenterY() - target.YCoord);
			}
			double secondDistance;
			if (second.GetVertical())
			{
				secondDistance = global::System.Math.Abs(second.GetCenterX() - target.XCoord);
			}
			else
			{
				secondDistance = global::System.Math.Abs(second.GetCenterY() - target.YCoord);
			}
			if (firstDistance >= secondDistance)
			{
				if (firstDistance <= secondDistance)
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}
}
