/*
 * Depth-first search removes every edge reported with the twin flag false and records it in
 * edgeOrder. Each remaining edge then gets a reverse edge, faces are found and the last edge's
 * face becomes the outer face. GetContent returns the removed edges in traversal order.
 */
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class ReversedEdgeBuilder : DepthFirstVisitor, IContainerView
	{

		private EdgeList2 edgeOrder;
		private Graph2 graph;

		public virtual void AddChild(EdgeRecoverer recoverer)
		{
			graph = recoverer.Graph();
			Run(graph);
			Logger.WriteIfLevel(0, "  Create reversed edges ...");
			IEdgeCursor edges = graph.GetEdgeCursor();
			edges.Reset();
			Edge outerEdge = null;
			while (edges.IsValid)
			{
				outerEdge = edges.Edge;
				recoverer.AddReverseEdge(outerEdge);
				edges.Remove2();
			}
			recoverer.FindFaces();
			recoverer.SetOuterFace(recoverer.GetFace(outerEdge));
		}

		public virtual EdgeList2 GetContent()
		{
			return edgeOrder;
		}

		public ReversedEdgeBuilder()
		{
			edgeOrder = new EdgeList2();
			graph = null;
		}

		protected override void OnEdgeTraversed(Edge edge, Vertex node, bool mvedTwinEdge)
		{
			if (!mvedTwinEdge)
			{
				edgeOrder.Add(edge);
				node.Graph.RemoveEdgeSilently(edge);
			}
		}
	}
}
