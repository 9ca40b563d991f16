using Algorithms;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Implementation of closeness centrality.
	/// </summary>
	internal class ClosenessCalculator
	{
		/// <summary>
		/// Sets the closeness of each node to the inverse of the sum of its distances to all nodes, using the edge costs.
		/// </summary>
		/// <param name="graph">The underlying graph.</param>
		/// <param name="closeness">The map the closeness values are stored in.</param>
		/// <param name="edgeCosts">The cost of each edge.</param>
		/// <param name="directed">Indicates whether to consider edge direction or not.</param>
		internal static void ComputeClosenessFromDistances(Graph2 graph, IMutableStore closeness, ITypedAccessor edgeCosts, bool directed)
		{
			// Edge costs are copied to an array in graph edge order for the all-pairs routine.
			double[] costs = new double[graph.EdgeCount];
			int index = 0;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			for (; edgeCursor.IsValid; index++, edgeCursor.Advance()) costs[index] = edgeCosts.GetDoubleValue(edgeCursor.Edge);
			int nodeCount = graph.NodeCount;
			double[][] distances = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), nodeCount, nodeCount);
			// Fills a node-by-node distance matrix; row i is read as node i of the node cursor
			// order.
			ShortestPaths.TryUpdatePotentials(graph, directed, costs, distances);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			for (int i = 0; i != nodeCount; i++)
			{
				double sum = 0d;
				for (int j = 0; j != nodeCount; j++) sum += distances[i][j];
				// Closeness is 1 / total distance. Example: distances 0, 1, 2 give 1 / 3. A node
				// with no other nodes gives 1 / 0 = infinity.
				closeness.SetDouble(nodeCursor.Node, 1d / sum);
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Sets the closeness of each node to the inverse of the sum of its breadth-first distances to all nodes.
		/// </summary>
		/// <param name="graph">The underlying graph.</param>
		/// <param name="closeness">The map the closeness values are stored in.</param>
		/// <param name="directed">Indicates whether to consider edge direction or not.</param>
		internal static void ComputeClosenessFromTraversal(Graph2 graph, IMutableStore closeness, bool directed)
		{
			double[] distances = new double[graph.NodeCount];
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				double sum = 0d;
				// The distance array is reused for each start node, so the routine must overwrite
				// every entry.
				ShortestPaths.BreadthFirstSearch(graph, node, directed, distances);
				for (int i = 0; i != graph.NodeCount; i++) sum += distances[i];
				closeness.SetDouble(node, 1d / sum);
				cursor.Advance();
			}
		}
	}
}
