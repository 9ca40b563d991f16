/*
 * Sorts edges at a vertex by the Offset of the track entry attached to each edge's far vertex. The
 * accessor must map every far vertex to a SweepNode whose payload is a TrackEntry, otherwise the
 * casts throw.
 */
using System.Collections;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class ValueComparer : IComparer
	{
		private Vertex node;

		private ITypedAccessor accessor;

		public ValueComparer(Vertex node, ITypedAccessor accessor)
		{
			this.node = node;
			this.accessor = accessor;
		}

		int IComparer.Compare(object x, object y)
		{
			Edge firstEdge = (Edge)x;
			Edge secondEdge = (Edge)y;
			Vertex firstOpposite = firstEdge.GetOpposite(node);
			Vertex secondOpposite = secondEdge.GetOpposite(node);
			OrthogonalRouter4.SweepNode firstNode = (OrthogonalRouter4.SweepNode)accessor.GetValue(firstOpposite);
			OrthogonalRouter4.SweepNode secondNode = (OrthogonalRouter4.SweepNode)accessor.GetValue(secondOpposite);
			double firstOffset = ((OrthogonalRouter4.TrackEntry)firstNode.GetPayload()).Offset;
			double secondOffset = ((OrthogonalRouter4.TrackEntry)secondNode.GetPayload()).Offset;
			// Ascending order: the smaller offset sorts first.
			if (firstOffset >= secondOffset)
			{
				if (firstOffset <= secondOffset)
				{
					return 0;
				}
				return 1;
			}
			return -1;
		}
	}
}
