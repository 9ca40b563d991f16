/*
 * Stores, for each node, the reciprocal of its eccentricity, meaning the largest distance from
 * that node. One version uses all-pairs weighted distances and the other uses one breadth-first
 * search per node.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class GraphCentrality
	{
		protected internal static void ComputeWeightedEccentricity(Graph2 graph, IMutableStore result, ITypedAccessor edgeWeights, bool directed)
		{
			// Edge weights are copied into an array in edge-cursor order before the distance
			// matrix is computed.
			double[] weights = new double[graph.EdgeCount];
			int edgeIndex = 0;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				weights[edgeIndex] = edgeWeights.GetDoubleValue(edgeCursor.Edge);
				edgeIndex++;
				edgeCursor.Advance();
			}
			int nodeCount = graph.NodeCount;
			double[][] distances = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), nodeCount, nodeCount);
			ShortestPaths.TryUpdatePotentials(graph, directed, weights, distances);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			// Row i of distances is paired with the i-th node the node cursor yields.
			for (int i = 0; i != nodeCount; i++)
			{
				double maxDistance = 0.0;
				for (int j = 0; j != nodeCount; j++)
				{
					if (distances[i][j] > maxDistance)
					{
						maxDistance = distances[i][j];
					}
				}
				// If every distance is zero or non-positive, maxDistance stays 0 and the result is
				// +infinity. Unreachable distances count only if the path routine stores them as
				// large values.
				result.SetDouble(nodeCursor.Node, 1.0 / maxDistance);
				nodeCursor.Advance();
			}
		}

		protected internal static void ComputeEccentricity(Graph2 graph, IMutableStore result, bool directed)
		{
			// One distance array is reused and overwritten by the search for each source node.
			double[] distances = new double[graph.NodeCount];
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				double maxDistance = 0.0;
				ShortestPaths.BreadthFirstSearch(graph, node, directed, distances);
				for (int i = 0; i != graph.NodeCount; i++)
				{
					if (distances[i] > maxDistance)
					{
						maxDistance = distances[i];
					}
				}
				// Example: on the path a–b–c, b gets 1/1 = 1 and a and c get 1/2 = 0.5. A node
				// with no positive distance gets 1/0 = +infinity.
				result.SetDouble(node, 1.0 / maxDistance);
				nodeCursor.Advance();
			}
		}
	}
}
