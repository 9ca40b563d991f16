/*
 * Builds a node order by depth-first search with an explicit stack, tracking each node in a node
 * map of three states. A node starts a search when its count is zero. With edgeFilter, the count
 * is its out-edges whose filter value is true; without it, the count is its in-degree. Each node
 * is pushed back while Visiting and, when popped again, becomes Finished and is prepended to
 * order, so it ends up ahead of every node it reached.
 */
using System.Runtime.CompilerServices;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class TopologicalOrdering {
		/// <summary>
		/// Unvisited is null and the states are compared by reference.
		/// </summary>
		private static readonly object Unvisited = null;

		private static readonly object Visiting = new object();

		private static readonly object Finished = new object();
		
		public static NodeList SortNodes( Graph2 graph, IMutablePropertyStore edgeFilter )
		{
			NodeList stack = new NodeList();
			NodeList order = new NodeList();
			IMutableStore states = graph.CreateNodeMap();
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid) {
				Vertex node = nodes.Node;
				int count = 0;
				if (edgeFilter != null) {
					IEdgeCursor edges = node.EnumerateOutEdgeList();
					while (edges.IsValid) {
						if (edgeFilter.GetBoolValue( edges.Edge )) {
							count++;
						}
						edges.Advance();
					}
				} else {
					count = node.InDegree;
				}
				if (count == 0) {
					stack.PushFirst( node );
					while (!stack.Empty) {
						Vertex current = (Vertex)stack.PopFirst();
						if (states.GetValue( current ) == Visiting) {
							states.SetObject( current, Finished );
							order.AddFirst( current );
						} else if (states.GetValue( current ) == Unvisited) {
							states.SetObject( current, Visiting );
							stack.PushFirst( current );
							// Follows the edges from EnumerateInEdgeList to their Target, skipping
							// edges the filter rejects. Targets already visiting or finished are
							// not pushed.
							IEdgeCursor nextEdges = current.EnumerateInEdgeList();
							while (nextEdges.IsValid) {
								Edge edge = nextEdges.Edge;
								if (edgeFilter == null || edgeFilter.GetBoolValue( edge )) {
									Vertex target = edge.Target;
									if (states.GetValue( target ) == Unvisited) {
										stack.PushFirst( target );
									}
								}
								nextEdges.Advance();
							}
						}
					}
				}
				nodes.Advance();
			}
			graph.RegisterNodeMap( states );
			return order;
		}
	}
}
