/*
 * Moves edges whose endpoints sit on partition nodes of a PlanarOrdering's side table onto leaf
 * vertices, and links each removed edge to its replacement as its twin. Later, it walks the lists
 * that own those twins and marks as visited the edges that lie outside a chain's endpoints.
 * RedirectVirtualEdges does the moving and can copy per-edge data; RedirectEdges is the same
 * without the data copy. RestoreEdgeChains reads the twin links that RedirectVirtualEdges sets
 * through SetTwinNode.
 */
using GraphAlgorithms;
namespace GraphLayout
{
	internal class EdgeRerouter
	{
		public static void RedirectVirtualEdges(PlanarOrdering ordering, IMutablePropertyStore edgeData)
		{
			Graph2 graph = ordering.OwningGraph();
			PartitionTree sides = ordering.SideTable();
			// The edge array is a snapshot, so the replacement edges created in this loop are
			// never revisited.
			Edge[] edges = graph.GetEdgeArray();
			for (int i = 0; i < edges.Length; i++)
			{
				bool redirected = false;
				Edge edge = edges[i];
				Vertex source = edge.Source;
				Vertex target = edge.Target;
				DepthTreeNode sourcePart = sides.GetPartition(source);
				DepthTreeNode targetPart = sides.GetPartition(target);
				// When IsLast is false for a partition node, that endpoint moves to the vertex of
				// the first leaf under it. Source and target are checked independently, so either
				// or both may move.
				if (!sourcePart.IsLast())
				{
					DepthTreeNode sourceLeaf = (DepthTreeNode)TreeNodeUtils.FindFirstLeaf(sourcePart);
					source = sourceLeaf.Node;
					redirected = true;
				}
				if (!targetPart.IsLast())
				{
					DepthTreeNode targetLeaf = (DepthTreeNode)TreeNodeUtils.FindFirstLeaf(targetPart);
					target = targetLeaf.Node;
					redirected = true;
				}
				if (redirected)
				{
					// A new edge replaces the old one instead of rewiring it. The old edge is
					// mapped to the new one as its twin, any edgeData value is copied across, and
					// only then is the old edge removed.
					Edge replacement = graph.CreateEdge(source, target);
					ordering.MarkProcessed(replacement);
					ordering.SetTwinNode(edge, replacement);
					if (edgeData != null)
					{
						edgeData.SetObject(replacement, edgeData.GetValue(edge));
					}
					graph.RemoveEdgeSilently(edge);
				}
			}
		}

		public static void RedirectEdges(PlanarOrdering ordering)
		{
			EdgeRerouter.RedirectVirtualEdges(ordering, null);
		}

		public static void RestoreEdgeChains(PlanarOrdering ordering, EdgeList2 edges)
		{
			IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid)
			{
				Edge edge = cursor.Edge;
				// A non-null primary list means the edge belongs to a chain; only the chain's last
				// and first edges are looked up through their twins.
				EdgeList2 chain = ordering.GetPrimaryList(edge);
				if (chain != null)
				{
					Edge chainEdge = (Edge)chain.Last;
					Edge twin = ordering.GetTwinNode(chainEdge);
					if (twin != null)
					{
						EdgeRerouter.MarkEdgesOutsideChain(ordering, ordering.GetOwnerList(twin), chainEdge.Source, chainEdge.Target);
					}
					chainEdge = (Edge)chain.First;
					twin = ordering.GetTwinNode(chainEdge);
					if (twin != null)
					{
						EdgeRerouter.MarkEdgesOutsideChain(ordering, ordering.GetOwnerList(twin), chainEdge.Source, chainEdge.Target);
					}
				}
				else
				{
					Edge twin = ordering.GetTwinNode(edge);
					if (twin != null)
					{
						EdgeRerouter.MarkEdgesOutsideChain(ordering, ordering.GetOwnerList(twin), edge.Source, edge.Target);
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Marks the list's edges that come before the first edge whose source is from. It then
		/// skips ahead to the first edge whose source is to, and marks that edge and every edge
		/// after it. For sources a,b,c,d,e with from=b and to=d, the edges from a, d and e are
		/// marked. If from never appears, every edge is marked.
		/// </summary>
		private static void MarkEdgesOutsideChain(PlanarOrdering ordering, EdgeList2 edges, Vertex from, Vertex to)
		{
			IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid && cursor.Edge.Source != from)
			{
				ordering.MarkVisited(cursor.Edge);
				cursor.Advance();
			}
			while (cursor.IsValid && cursor.Edge.Source != to)
			{
				cursor.Advance();
			}
			while (cursor.IsValid)
			{
				ordering.MarkVisited(cursor.Edge);
				cursor.Advance();
			}
		}
	}
}
