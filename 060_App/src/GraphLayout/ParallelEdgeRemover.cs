/*
 * Strips self-loops and repeated edges between the same node pair from the ordering's graph, then
 * runs the inherited AddChild step with a sequencer built from the ordering's side table.
 * Afterwards, edges the recoverer has marked are flagged mirrored in the ordering and paired with
 * their twins. removedEdges gathers the stripped edges plus the inherited cut edges, and
 * GetGraphics exposes that list.
 */
using GraphAlgorithms;
namespace GraphLayout
{
	internal class ParallelEdgeRemover : PlanarizerBase, IPaintable
	{
		private EdgeList2 removedEdges;
		private Graph2 workGraph;

		public ParallelEdgeRemover()
		{
			this.removedEdges = new EdgeList2();
		}
		public virtual EdgeList2 GetGraphics()
		{
			return this.removedEdges;
		}
		public virtual void Paint(PlanarOrdering ordering)
		{
			this.workGraph = ordering.OwningGraph();
			EdgeRecoverer recoverer = new EdgeRecoverer(this.workGraph);
			this.removedEdges.Clear();
			this.RemoveSelfLoops();
			this.RemoveMultiEdges();
			// The constrained sequencer is installed before AddChild, which is where NodeSequencer
			// is read.
			this.NodeSequencer = new ConstrainedAcyclicOrderer(ordering.OwningGraph(), ordering.SideTable());
			this.AddChild(recoverer);
			IEdgeCursor cursor = this.workGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (recoverer.IsEdgeMarked(edge))
				{
					ordering.SetMirrored(edge, true);
					recoverer.SetEdgeMark(edge, false);
					Edge twin = recoverer.GetTwin(edge);
					ordering.PairEdges(edge, twin);
				}
				cursor.Advance();
			}
			// GetContent cannot throw here, because AddChild sets IsPlanarized on both of its
			// paths.
			this.removedEdges.AddAll(this.GetContent());
			recoverer.RemoveMarkedEdges();
		}

		private void RemoveSelfLoops()
		{
			IEdgeCursor cursor = this.workGraph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				if (cursor.Edge.SelfLoop)
				{
					// Removed edges are pushed to the front, so later removals appear earlier in
					// the list.
					this.removedEdges.PushFirst(cursor.Edge);
					this.workGraph.RemoveEdgeSilently(cursor.Edge);
				}
				cursor.Advance();
			}
		}
		private void RemoveMultiEdges()
		{
			// Maps each neighbor to the first edge that reaches it from the current node. Entries
			// are cleared after each node, so the map starts empty for the next one.
			IMutableStore seenEdges = this.workGraph.CreateNodeMap();
			INodeCursor cursor = this.workGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					Vertex neighbor = edge.GetOpposite(node);
					Edge seen = (Edge)seenEdges.GetValue(neighbor);
					// Example: for node u with edges e1(u,v), e2(u,v) and e3(u,w), e1 is stored
					// for v, e2 is removed, and e3 is stored for w. When v is visited later, e2 is
					// already gone.
					if (seen != edge)
					{
						if (seen == null)
						{
							seenEdges.SetObject(neighbor, edge);
						}
						else
						{
							this.removedEdges.PushFirst(edge);
							this.workGraph.RemoveEdgeSilently(edge);
						}
					}
					edgeCursor.Advance();
				}
				// This pass runs after the removals, so it sees only the kept edges, whose
				// neighbors are exactly the entries set above.
				IEdgeCursor resetCursor = node.EnumerateIncidentEdges();
				while (resetCursor.IsValid)
				{
					Edge incident = resetCursor.Edge;
					Vertex neighbor2 = incident.GetOpposite(node);
					seenEdges.SetObject(neighbor2, null);
					resetCursor.Advance();
				}
				cursor.Advance();
			}
			this.workGraph.RegisterNodeMap(seenEdges);
		}
	}
}
