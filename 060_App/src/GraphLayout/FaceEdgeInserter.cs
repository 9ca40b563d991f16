/*
 * Routes edge lists through a new EdgeRouter3 on each call, every router sharing the EdgeRecoverer
 * given to the constructor; lists are routed whole or rerouted at an index, with -1 used for
 * appending.
 */
using FlowSupport;
namespace GraphLayout
{
	using EdgeList2 = GraphAlgorithms.EdgeList2;

	internal class FaceEdgeInserter
	{
		public virtual void Insert(EdgeList2 edges)
		{
			EdgeRouter3 gbuilderChangeEdge = new EdgeRouter3(recoverer);
			gbuilderChangeEdge.RouteAll(edges);
		}
		
		public virtual void InsertAt(int index, EdgeList2 edges)
		{
			// the shape has to be created so we need a builder
			EdgeRouter3 gbuilderAddEdgePos = new EdgeRouter3(recoverer);
			gbuilderAddEdgePos.RerouteEdges(index, edges);
		}
		
		virtual public void Append(EdgeList2 edges)
		{
			InsertAt(- 1, edges);
		}

		private EdgeRecoverer recoverer;

		public FaceEdgeInserter(EdgeRecoverer recoverer)
		{
			this.recoverer = recoverer;
		}
	}
}
