/*
 * Orders edges at a vertex by how close the segment assigned to each edge's far vertex lies to a
 * target point. The provider maps vertices to Segment2 values. The vertex must be given through
 * SetNode before comparing, because the constructor sets only the target and the provider.
 */
using System.Collections;
using App.Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class ProviderDistanceComparer : IComparer
	{
		private Point2 target;
		private Vertex node;
		private ITypedAccessor provider;

		public ProviderDistanceComparer(Point2 target, ITypedAccessor provider)
		{
			this.target = target;
			this.provider = provider;
		}

		public virtual void SetTarget(Point2 value)
		{
			target = value;
		}

		public virtual void SetNode(Vertex value)
		{
			node = value;
		}

		public virtual void SetProvider(ITypedAccessor value)
		{
			provider = value;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge firstEdge = (Edge)x;
			Edge secondEdge = (Edge)y;
			Segment2 first = (Segment2)provider.GetValue(firstEdge.GetOpposite(node));
			// A missing first segment sorts first unless the second is missing too, in which case
			// the two compare equal.
			if (first == null)
			{
				return provider.GetValue(secondEdge.GetOpposite(node)) == null ? 0 : -1;
			}
			Segment2 second = (Segment2)provider.GetValue(secondEdge.GetOpposite(node));
			if (second == null)
			{
				return 1;
			}
			// A vertical segment is measured horizontally, from its center X to the target X; a
			// horizontal one is measured vertically, from its center Y to the target Y. For
			// example, a vertical segment centered at X 10 with target X 4 gives 6.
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
