/*
 * Collapses each group of parallel edges into one representative edge, removing the others from
 * the graph and keeping them in lists. MergeParallelEdges must run first: it fills the hidden-edge
 * list that SplitEdges sorts by edge kind and the per-representative lists that GetWeight counts.
 * When choosing a representative, a forward edge (kind 1) displaces a non-forward one and a fixed
 * edge displaces a non-fixed one.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class ParallelEdgeMerger
	{
		/// <summary>
		/// Per-edge integer kind; IsForward treats kind 1 as forward.
		/// </summary>
		private ITypedAccessor edgeKinds;

		/// <summary>
		/// Per-edge flag; a fixed edge takes over from a non-fixed representative.
		/// </summary>
		private ITypedAccessor fixedEdges;

		/// <summary>
		/// Every removed parallel edge, each pushed at the front, so the most recently removed edge
		/// comes first.
		/// </summary>
		private EdgeList2 hiddenEdges;

		/// <summary>
		/// Maps a representative edge to the list of edges merged into it; an edge with no merged
		/// parallels keeps a null entry.
		/// </summary>
		private IMutablePropertyStore parallelEdges;

		private Graph2 graph;

		public ParallelEdgeMerger(Graph2 graph, ITypedAccessor edgeKinds, ITypedAccessor fixedEdges)
		{
			this.graph = graph;
			this.edgeKinds = edgeKinds;
			this.fixedEdges = fixedEdges;
			hiddenEdges = new EdgeList2();
			parallelEdges = this.graph.CreateEdgeMap();
		}

		/// <summary>
		/// Visits each node's incident edges and keeps, in a temporary node map, the first edge
		/// seen to each neighbor; any later edge to the same neighbor is a parallel and is merged.
		/// Merged edges are removed from the graph as they are found.
		/// </summary>
		public virtual void MergeParallelEdges()
		{
			IMutableStore representatives = graph.CreateNodeMap();
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				IEdgeCursor edges = node.EnumerateIncidentEdges();
				while (edges.IsValid)
				{
					Edge edge = edges.Edge;
					Vertex opposite = edge.GetOpposite(node);
					Edge existing = (Edge)representatives.GetValue(opposite);
					// Skips an edge that is already the stored representative for this neighbor.
					if (existing != edge)
					{
						if (existing == null)
						{
							representatives.SetObject(opposite, edge);
						}
						else
						{
							// The list is created only when the first parallel turns up.
							if (parallelEdges.GetValue(existing) == null)
							{
								parallelEdges.SetObject(existing, new EdgeList2());
							}
							// Example: the stored edge has kind 2 and the new one kind 1, so the
							// new edge becomes the representative, takes over the list, and the
							// old edge is added to it and removed.
							if ((!IsForward(existing) && IsForward(edge)) || (!fixedEdges.GetBoolValue(existing) && fixedEdges.GetBoolValue(edge)))
							{
								EdgeList2 merged = (EdgeList2)parallelEdges.GetValue(existing);
								representatives.SetObject(opposite, edge);
								parallelEdges.SetObject(edge, merged);
								parallelEdges.SetObject(existing, null);
								merged.Add(existing);
								hiddenEdges.PushFirst(existing);
								graph.RemoveEdgeSilently(existing);
							}
							else
							{
								EdgeList2 merged = (EdgeList2)parallelEdges.GetValue(existing);
								merged.Add(edge);
								hiddenEdges.PushFirst(edge);
								graph.RemoveEdgeSilently(edge);
							}
						}
					}
					edges.Advance();
				}
				// The map is shared by all nodes, so the entries for this node's neighbors are
				// cleared before the next node is visited.
				IEdgeCursor incident = node.EnumerateIncidentEdges();
				while (incident.IsValid)
				{
					Edge incidentEdge = incident.Edge;
					Vertex neighbor = incidentEdge.GetOpposite(node);
					representatives.SetObject(neighbor, null);
					incident.Advance();
				}
				nodes.Advance();
			}
			graph.RegisterNodeMap(representatives);
		}

		/// <summary>
		/// Example: a representative with two merged parallels weighs 3; an edge with no list
		/// weighs 1.
		/// </summary>
		public virtual int GetWeight(Edge edge)
		{
			int weight = 1;
			if (parallelEdges.GetValue(edge) != null)
			{
				weight += ((EdgeList2)parallelEdges.GetValue(edge)).Count;
			}
			return weight;
		}

		public virtual void RestoreGraph()
		{
			graph.RegisterEdgeMap(parallelEdges);
		}

		/// <summary>
		/// Appends every hidden edge to forwardEdges if it has kind 1, otherwise to otherEdges;
		/// neither list is cleared first.
		/// </summary>
		public virtual void SplitEdges(EdgeRecoverer context, EdgeList2 otherEdges, EdgeList2 forwardEdges)
		{
			IEdgeCursor cursor = hiddenEdges.GetCursor2();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				if (IsForward(edge))
				{
					forwardEdges.Add(edge);
				}
				else
				{
					otherEdges.Add(edge);
				}
				cursor.Advance();
			}
		}

		private bool IsForward(Edge edge)
		{
			return edgeKinds.GetIntValue(edge) == 1;
		}
	}
}
