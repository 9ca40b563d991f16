/*
 * Runs an EdgeLabelSolver on the ordering's graph and side table, silently removes the edges it
 * returns from that graph, and keeps those edges for GetGraphics. It then adds the solver's tree
 * edges through the ordering before calling Restore on the solver.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class EmbeddingApplier : IPaintable
	{
		private EdgeList2 removedEdges;
		private Graph2 graph;

		public EmbeddingApplier()
		{
			removedEdges = new EdgeList2();
		}

		public virtual EdgeList2 GetGraphics()
		{
			return removedEdges;
		}

		public virtual void Paint(PlanarOrdering ordering)
		{
			graph = ordering.OwningGraph();
			// Clearing here means GetGraphics returns only the edges removed by the latest Paint
			// call.
			removedEdges.Clear();
			EdgeLabelSolver solver = new EdgeLabelSolver(ordering.OwningGraph(), ordering.SideTable());
			solver.Run();
			removedEdges.AddAll(solver.GetResultEdges());
			for (IEdgeCursor c = removedEdges.GetCursor2(); c.IsValid; c.Advance())
				graph.RemoveEdgeSilently(c.Edge);
			for (IEdgeCursor c = solver.GetTreeEdges().GetCursor2(); c.IsValid; c.Advance())
				ordering.CreateEdge(c.Edge);
			solver.Restore();
		}
	}
}
