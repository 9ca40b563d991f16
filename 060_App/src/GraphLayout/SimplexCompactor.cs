/*
 * Compacts a constraint graph by passing edge lengths, edge costs and initial node ranks to
 * FlowSolver.ComputeMaxFlow, then copying the resulting ranks back into segment positions. Lengths
 * are the edges' minimum distances and costs are their marks. The exception is edges of
 * minimum-distance pairs, which get a fixed cost of 20000.
 */
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class SimplexCompactor : ISegmentAction
	{
		private bool skipSsp;

		public virtual void Apply(OrthogonalRepresentation representation, ConstraintGraph verticalConstraints, ConstraintGraph horizontalConstraints)
		{
			Logger.TraceLineAtLevel(this, 3, "Simplex Compaction");
			this.CompactGraph(verticalConstraints);
			this.CompactGraph(horizontalConstraints);
		}

		public virtual void SkipSsp(bool skip)
		{
			this.skipSsp = skip;
		}

		public virtual void CompactGraph(ConstraintGraph constraintGraph)
		{
			Graph2 graph = constraintGraph.Graph;
			IMutablePropertyStore costMap = graph.CreateEdgeMap();
			IMutablePropertyStore lengthMap = graph.CreateEdgeMap();
			IMutableStore rankMap = graph.CreateNodeMap();
			IMutableStore edgeListMap = graph.CreateNodeMap();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				edgeListMap.SetObject(node, new EdgeList2());
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				lengthMap.SetInt(edge, (int)constraintGraph.GetMinDist(edge));
				costMap.SetInt(edge, constraintGraph.GetEdgeMark(edge));
				edgeCursor.Advance();
			}
			// Unless skipped, SSP compaction first sets segment positions, which then seed the
			// ranks. IterativeCompactor skips it so the ranks start from the positions already in
			// place.
			if (!this.skipSsp)
			{
				new SspCompactor().CompactGraph(constraintGraph);
			}
			INodeCursor rankCursor = graph.GetNodeCursor();
			while (rankCursor.IsValid)
			{
				Vertex node = rankCursor.Node;
				rankMap.SetInt(node, constraintGraph.GetSegmentOf(node).Position());
				rankCursor.Advance();
			}
			INodeCursor minDistCursor = graph.GetNodeCursor();
			while (minDistCursor.IsValid)
			{
				Vertex node = minDistCursor.Node;
				Segment segment = constraintGraph.GetSegmentOf(node);
				MinDistEdge minDist = constraintGraph.FindMinDistEdge(segment);
				// Only the From side of a pair raises the cost, on its out-edge to To's start
				// node.
				if (minDist != null && minDist.from == segment)
				{
					Edge edge = node.FindOutEdgeTo(minDist.to.StartNode());
					costMap.SetInt(edge, 20000);
				}
				minDistCursor.Advance();
			}
			// The loop below reads rankMap after this call, so the ranks ComputeMaxFlow leaves
			// there become the segment positions.
			FlowSolver.ComputeMaxFlow(graph, rankMap, costMap, lengthMap);
			INodeCursor resultCursor = graph.GetNodeCursor();
			while (resultCursor.IsValid)
			{
				Vertex node = resultCursor.Node;
				Segment segment = constraintGraph.GetSegmentOf(node);
				segment.Position(rankMap.GetIntValue(resultCursor.Node));
				resultCursor.Advance();
			}
			graph.RegisterNodeMap(rankMap);
			graph.RegisterNodeMap(edgeListMap);
			graph.RegisterEdgeMap(costMap);
			graph.RegisterEdgeMap(lengthMap);
		}
	}
}
