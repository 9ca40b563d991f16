/*
 * Computes new positions for all segments of a constraint graph by turning the graph into a flow
 * problem and reading node potentials back as coordinates. Apply runs this for the vertical graph
 * and then for the horizontal one. CompactGraph temporarily adds reverse edges for
 * minimum-distance pairs and solves. It then writes each node's dual value into its segment's
 * position and removes those edges again, so the graph keeps the edge set it had before.
 */
using System;
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class FlowCompactor : ISegmentAction
	{
		public virtual void Apply(OrthogonalRepresentation representation, ConstraintGraph verticalConstraints, ConstraintGraph horizontalConstraints)
		{
			Logger.TraceLineAtLevel(this, 3, "Flow Compaction");
			CompactGraph(verticalConstraints);
			CompactGraph(horizontalConstraints);
		}

		public virtual void CompactGraph(ConstraintGraph constraintGraph)
		{
			Graph2 graph = constraintGraph.Graph;
			int[] supply = new int[graph.NodeCount];
			IMutablePropertyStore lengthMap = graph.CreateEdgeMap();
			EdgeList2 addedEdges = new EdgeList2();
			int totalWeight = 0;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				lengthMap.SetInt(edge, (int)constraintGraph.GetMinDist(edge));
				// Each edge's mark is its weight: it moves that much supply from the source node
				// to the target node.
				int weight = constraintGraph.GetEdgeMark(edge);
				supply[edge.Source.Index] -= weight;
				supply[edge.Target.Index] += weight;
				totalWeight += weight;
				edgeCursor.Advance();
			}
			Logger.TraceLine(this, "Total weight: " + totalWeight);
			// The penalty is one more than the sum of all weights: weights summing to 5 give a
			// penalty of 6, and a node with out-degree 2 and in-degree 1 then gains 6 supply.
			// Degrees are read in the next loop, before the reverse edges are added, so those
			// edges do not change supply.
			int penalty = totalWeight + 1;
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				supply[node.Index] += penalty * node.OutDegree - penalty * node.InDegree;
				nodeCursor.Advance();
			}
			INodeCursor segmentCursor = graph.GetNodeCursor();
			while (segmentCursor.IsValid)
			{
				Segment segment = constraintGraph.GetSegmentOf(segmentCursor.Node);
				MinDistEdge minDist = constraintGraph.FindMinDistEdge(segment);
				// Only the From side of a minimum-distance pair adds a reverse edge, running from
				// To's start node back to From's start node, with the pair's distance as its
				// length.
				if (minDist != null && minDist.From == segment)
				{
					Edge reverseEdge = graph.CreateEdge(minDist.To.StartNode(), minDist.From.StartNode());
					lengthMap.SetInt(reverseEdge, (int)minDist.Distance);
					addedEdges.Add(reverseEdge);
				}
				segmentCursor.Advance();
			}
			// Every edge gets the same penalty value from one map and zero from the other.
			IMutablePropertyStore constantCost = new ConstantLengthCost(penalty);
			IMutablePropertyStore zeroCost = new ZeroLengthCost();
			IMutableStore supplyMap = MapFactory.NodeMapFromInts(supply);
			IMutablePropertyStore flowMap = graph.CreateEdgeMap();
			IMutableStore dualMap = graph.CreateNodeMap();
			FlowSearch.ComputeMaxFlow(graph, zeroCost, constantCost, lengthMap, supplyMap, flowMap, dualMap);
			INodeCursor positionCursor = graph.GetNodeCursor();
			while (positionCursor.IsValid)
			{
				Segment segment = constraintGraph.GetSegmentOf(positionCursor.Node);
				// The potential computed for each node becomes the position of that node's
				// segment.
				segment.Position(dualMap.GetIntValue(positionCursor.Node));
				positionCursor.Advance();
			}
			// The reverse edges exist only for the solve and are removed here, before the maps are
			// registered back with the graph.
			IEdgeCursor addedCursor = addedEdges.GetCursor2();
			while (addedCursor.IsValid)
			{
				graph.RemoveEdge(addedCursor.Edge);
				addedCursor.Advance();
			}
			graph.RegisterEdgeMap(lengthMap);
			graph.RegisterEdgeMap(flowMap);
			graph.RegisterNodeMap(dualMap);
		}

		private sealed class ConstantLengthCost : DefaultGraphMap
		{
			private readonly int length;

			public ConstantLengthCost(int length)
			{
				this.length = length;
			}

			public override int GetIntValue(object key)
			{
				return this.length;
			}
		}

		private sealed class ZeroLengthCost : DefaultGraphMap
		{
			public override int GetIntValue(object key)
			{
				return 0;
			}
		}
	}
}
