using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// Eccentricity centrality: each node gets 1 / (largest shortest-path distance from it).
	/// </summary>
	internal class GraphCentrality
	{
		protected internal static void ComputeWeightedEccentricity(Graph2 graph, IMutableStore result, ITypedAccessor edgeWeights, bool directed)
		{
			double[] array = new double[graph.EdgeCount];
			int num = 0;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				// Weights are stored in edge-cursor order, which the shortest-path call relies on
				// to match edges.
				array[num] = edgeWeights.GetDoubleValue(edgeCursor.Edge);
				num++;
				edgeCursor.Advance();
			}
			int nodeCount = graph.NodeCount;
			double[][] array2 = (double[][])UtilityHelpers.CreateJaggedArray(typeof(double), nodeCount, nodeCount);
			ShortestPaths.TryUpdatePotentials(graph, directed, array, array2);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			for (int i = 0; i != nodeCount; i++)
			{
				double num2 = 0.0;
				for (int j = 0; j != nodeCount; j++)
				{
					if (array2[i][j] > num2)
					{
						num2 = array2[i][j];
					}
				}
				// If every distance is zero or non-positive, num2 stays 0 and the result is
				// +infinity. Unreachable distances count only if the path routine stores them as
				// large values.
				result.SetDouble(nodeCursor.Node, 1.0 / num2);
				nodeCursor.Advance();
			}
		}

		protected internal static void ComputeEccentricity(Graph2 graph, IMutableStore result, bool directed)
		{
			double[] array = new double[graph.NodeCount];
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				double num = 0.0;
				ShortestPaths.BreadthFirstSearch(graph, node, directed, array);
				for (int i = 0; i != graph.NodeCount; i++)
				{
					if (array[i] > num)
					{
						num = array[i];
					}
				}
				result.SetDouble(node, 1.0 / num);
				nodeCursor.Advance();
			}
		}
	}
}
