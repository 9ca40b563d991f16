/*
 * Static yes/no tests on a Graph2. Most methods return the result of one call into another
 * algorithm class unchanged. The last three walk the graph directly: one scans every edge for a
 * self-loop, and two check node by node whether the same neighbor shows up twice in that node's
 * enumeration.
 */
using System;
using GraphLayout;
namespace GraphAlgorithms
{
	internal sealed class GraphPredicates
	{
		private GraphPredicates()
		{
		}

		public static bool IsConnected(Graph2 graph)
		{
			return GraphSorting.IsAcyclic(graph, new int[graph.NodeCount]);
		}

		public static bool IsDisconnected(Graph2 graph)
		{
			return !GraphPredicates.IsConnected(graph);
		}

		public static bool IsPlanar(Graph2 graph)
		{
			return new PlanarityTester().TestPlanarity(graph);
		}

		public static bool IsBiconnected(Graph2 graph)
		{
			return ComponentAlgorithms.IsConnected(graph);
		}

		public static bool IsTree(Graph2 graph)
		{
			return ComponentAlgorithms.IsStronglyConnected(graph);
		}

		public static bool IsAcyclicDirected(Graph2 graph)
		{
			return ComponentAlgorithms.IsBiconnected(graph);
		}

		public static bool IsCycleFree(Graph2 graph)
		{
			return BipartiteColoring.IsBipartite(graph);
		}

		public static bool IsNodeInCycle(Graph2 graph, int maxDegree)
		{
			return TreeAlgorithms.IsTreeWithMaxOutDegree(graph, maxDegree);
		}

		public static bool HasNoParallelEdges(Graph2 graph)
		{
			return TreeAlgorithms.IsTree(graph);
		}

		public static bool HasNoMultiEdges(Graph2 graph)
		{
			return TreeAlgorithms.IsTreeByTraversal(graph);
		}

		public static bool HasNoSelfLoops(Graph2 graph)
		{
			return TreeAlgorithms.IsRootedForest(graph);
		}

		public static bool IsLoopFree(Graph2 graph)
		{
			// Returns false at the first self-loop it finds; a graph without edges yields true.
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				if (edges.Edge.SelfLoop)
				{
					return false;
				}
				edges.Advance();
			}
			return true;
		}

		/// <summary>
		/// Returns false as soon as some node reaches the same target node twice through its
		/// outgoing enumeration; a graph with no nodes yields true.
		/// </summary>
		public static bool IsSimpleOutgoing(Graph2 graph)
		{
			int[] marks = new int[graph.NodeTally];
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				// A stamp is the node index plus one, so the zero-filled array never matches a
				// fresh stamp. Each node's distinct stamp makes earlier marks stale without
				// clearing the array. For example, node 3 stamps 4, and targets A, B, A make it
				// return false at the second A. Every neighbor index must be below NodeTally.
				int stamp = node.Index + 1;
				INodeCursor pre = node.EnumerateOutTargetNodes();
				while (pre.IsValid)
				{
					Vertex neighbor = pre.Node;
					int index = neighbor.Index;
					if (marks[index] == stamp)
					{
						return false;
					}
					marks[index] = stamp;
					pre.Advance();
				}
				nodes.Advance();
			}
			return true;
		}

		/// <summary>
		/// Uses the same stamping scheme as IsSimpleOutgoing on the nodes from
		/// EnumerateNeighborNodes, so any neighbor listed twice for one node gives false.
		/// </summary>
		public static bool IsSimpleIncoming(Graph2 graph)
		{
			int[] marks = new int[graph.NodeTally];
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				int stamp = node.Index + 1;
				INodeCursor suc = node.EnumerateNeighborNodes();
				while (suc.IsValid)
				{
					Vertex neighbor = suc.Node;
					int index = neighbor.Index;
					if (marks[index] == stamp)
					{
						return false;
					}
					marks[index] = stamp;
					suc.Advance();
				}
				nodes.Advance();
			}
			return true;
		}
	}
}
