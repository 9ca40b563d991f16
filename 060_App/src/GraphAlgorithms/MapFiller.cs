/*
 * Fills node or edge maps with graph measures. Betweenness, closeness and eccentricity are
 * delegated to other classes: the weighted variant runs when a weight accessor is given, the
 * unweighted one when it is null. Degree sums are computed here. Two helpers rescale a node or
 * edge map in place so that its largest value becomes 1.
 */
using GraphLayout;
using GraphAlgorithms;
using App.Maps;

namespace GraphAlgorithms
{
	internal class MapFiller
	{
		public static void FillNodeValues(Graph2 graph, IMutableStore nodeMap, bool directed, ITypedAccessor weights)
		{
			if (weights == null)
			{
				BetweennessCentrality.ComputeVertexBetweenness(graph, nodeMap, directed);
				return;
			}
			BetweennessCentrality.ComputeWeightedVertexBetweenness(graph, nodeMap, weights, directed);
		}

		public static void FillEdgeValues(Graph2 graph, IMutablePropertyStore edgeMap, bool directed, ITypedAccessor weights)
		{
			if (weights == null)
			{
				BetweennessCentrality.ComputeEdgeBetweenness(graph, edgeMap, directed);
				return;
			}
			BetweennessCentrality.ComputeWeightedEdgeBetweenness(graph, edgeMap, weights, directed);
		}

		/// <summary>
		/// Node and edge betweenness are filled together through one delegated call.
		/// </summary>
		public static void FillNodeValues(Graph2 graph, IMutableStore nodeMap, IMutablePropertyStore edgeMap, bool directed, ITypedAccessor weights)
		{
			if (weights == null)
			{
				BetweennessCentrality.ComputeVertexAndEdgeBetweenness(graph, nodeMap, edgeMap, directed);
				return;
			}
			BetweennessCentrality.ComputeWeightedVertexAndEdgeBetweenness(graph, nodeMap, edgeMap, weights, directed);
		}

		public static void FillNodeScores(Graph2 graph, IMutableStore nodeMap, bool directed, ITypedAccessor weights)
		{
			if (weights == null)
			{
				ClosenessCalculator.ComputeClosenessFromTraversal(graph, nodeMap, directed);
				return;
			}
			ClosenessCalculator.ComputeClosenessFromDistances(graph, nodeMap, weights, directed);
		}

		public static void FillNodeCosts(Graph2 graph, IMutableStore nodeMap, bool directed, ITypedAccessor weights)
		{
			if (weights == null)
			{
				GraphCentrality.ComputeEccentricity(graph, nodeMap, directed);
				return;
			}
			GraphCentrality.ComputeWeightedEccentricity(graph, nodeMap, weights, directed);
		}

		/// <summary>
		/// Degrees are written as doubles. A node with 2 in-edges and 3 out-edges gets 5 with both
		/// flags set, 2 with only incoming, and 0 with neither.
		/// </summary>
		public static void FillNodeDegrees(Graph2 graph, IMutableStore nodeMap, bool includeIncoming, bool includeOutgoing)
		{
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				int value = 0;
				if (includeIncoming)
				{
					value += cursor.Node.InDegree;
				}
				if (includeOutgoing)
				{
					value += cursor.Node.OutDegree;
				}
				nodeMap.SetDouble(cursor.Node, value);
				cursor.Advance();
			}
		}

		public static void FillNodeWeightedDegrees(Graph2 graph, IMutableStore nodeMap, bool includeIncoming, bool includeOutgoing, ITypedAccessor weights)
		{
			// Without weights this falls back to plain edge counts.
			if (weights == null)
			{
				MapFiller.FillNodeDegrees(graph, nodeMap, includeIncoming, includeOutgoing);
				return;
			}
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				// The sum restarts at 0 for each node and stays 0 when both flags are false.
				double sum = 0.0;
				if (includeIncoming)
				{
					for (IEdgeCursor outEdges = cursor.Node.EnumerateOutEdgeList(); outEdges.IsValid; outEdges.Advance())
					{
						sum += weights.GetDoubleValue(outEdges.Edge);
					}
				}
				if (includeOutgoing)
				{
					for (IEdgeCursor inEdges = cursor.Node.EnumerateInEdgeList(); inEdges.IsValid; inEdges.Advance())
					{
						sum += weights.GetDoubleValue(inEdges.Edge);
					}
				}
				nodeMap.SetDouble(cursor.Node, sum);
				cursor.Advance();
			}
		}

		/// <summary>
		/// Finds the largest value, then divides every value by it; values 2, 4 and 1 become 0.5, 1
		/// and 0.25.
		/// </summary>
		public static void NormalizeNodeValues(Graph2 graph, IMutableStore nodeMap)
		{
			double max = double.MinValue;
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				if (nodeMap.GetDoubleValue(cursor.Node) > max)
				{
					max = nodeMap.GetDoubleValue(cursor.Node);
				}
				cursor.Advance();
			}
			// When no value is positive, the map is left unchanged, which avoids dividing by zero
			// or a negative. This includes an empty graph, where max stays double.MinValue.
			if (max > 0.0)
			{
				INodeCursor scaleCursor = graph.GetNodeCursor();
				while (scaleCursor.IsValid)
				{
					nodeMap.SetDouble(scaleCursor.Node, nodeMap.GetDoubleValue(scaleCursor.Node) / max);
					scaleCursor.Advance();
				}
			}
		}

		/// <summary>
		/// Applies the same scaling as NormalizeNodeValues to every edge's value.
		/// </summary>
		public static void NormalizeEdgeValues(Graph2 graph, IMutablePropertyStore edgeMap)
		{
			double max = double.MinValue;
			IEdgeCursor cursor = graph.GetEdgeCursor();
			while (cursor.IsValid)
			{
				if (edgeMap.GetDoubleValue(cursor.Edge) > max)
				{
					max = edgeMap.GetDoubleValue(cursor.Edge);
				}
				cursor.Advance();
			}
			if (max > 0.0)
			{
				IEdgeCursor scaleCursor = graph.GetEdgeCursor();
				while (scaleCursor.IsValid)
				{
					edgeMap.SetDouble(scaleCursor.Edge, edgeMap.GetDoubleValue(scaleCursor.Edge) / max);
					scaleCursor.Advance();
				}
			}
		}
	}
}
