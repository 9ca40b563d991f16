/*
 * Gives each segment of a constraint graph the smallest coordinate its constraints allow, in a
 * longest-path style. Nodes are visited in the order numbered by GraphSorting.IsAcyclic, every
 * node starts at 0, and each visited node pushes its edges' targets to at least its own coordinate
 * plus the edge's minimum distance. A minimum-distance pair can pull the From node forward and
 * restart the walk from it. A coordinate above 100000 aborts with an exception.
 */
using System;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class SspCompactor : ISegmentAction
	{
		public virtual void Apply(OrthogonalRepresentation representation, ConstraintGraph verticalConstraints, ConstraintGraph horizontalConstraints)
		{
			Logger.TraceLineAtLevel(this, 3, "SSP Compaction");
			Logger.TraceLineAtLevel(this, 3, "Vertical: ");
			this.CompactGraph(verticalConstraints);
			Logger.TraceLineAtLevel(this, 3, "Horizontal: ");
			this.CompactGraph(horizontalConstraints);
		}

		public virtual void CompactGraph(ConstraintGraph constraintGraph)
		{
			Graph2 graph = constraintGraph.Graph;
			IMutableStore coordinates = graph.CreateNodeMap();
			int[] order = new int[graph.NodeTally];
			GraphSorting.IsAcyclic(graph, order);
			Vertex[] sortedNodes = new Vertex[graph.NodeCount];
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				coordinates.SetDouble(node, 0.0);
				// order gives each node's slot in the walk, and sortedNodes is the inverse lookup
				// from slot to node.
				sortedNodes[order[node.Index]] = node;
				nodeCursor.Advance();
			}
			int index = 0;
			while (index < sortedNodes.Length)
			{
				Vertex node = sortedNodes[index];
				double coordinate = coordinates.GetDoubleValue(node);
				constraintGraph.GetSegmentOf(node).Position((int)coordinate);
				// Written as a negated <= so that a NaN coordinate throws as well as values over
				// 100000.
				if (!(coordinate <= 100000.0))
				{
					throw new Exception("Compaction did not terminate ...");
				}
				Segment segment = constraintGraph.GetSegmentOf(node);
				MinDistEdge minDist = constraintGraph.FindMinDistEdge(segment);
				// When this segment is the To side and From lies more than Distance below it, From
				// is raised and the walk jumps back to From's slot. For example, To at 20 with
				// distance 5 lifts From at 12 to 15.
				if (minDist != null && minDist.To == segment)
				{
					Vertex fromNode = minDist.From.StartNode();
					if (coordinates.GetDoubleValue(fromNode) < coordinate - minDist.Distance)
					{
						coordinates.SetDouble(fromNode, coordinate - minDist.Distance);
						index = order[fromNode.Index];
					}
					else
					{
						IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
						while (edgeCursor.IsValid)
						{
							Edge edge = edgeCursor.Edge;
							double length = constraintGraph.GetMinDist(edge);
							// A node at 10 with an edge of minimum distance 3 raises a target at 8
							// to 13 and leaves a target at 14 alone.
							if (coordinate + length > coordinates.GetDoubleValue(edge.Target))
							{
								coordinates.SetDouble(edge.Target, coordinate + length);
							}
							edgeCursor.Advance();
						}
						index++;
					}
				}
				else
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					while (edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						double length = constraintGraph.GetMinDist(edge);
						if (coordinate + length > coordinates.GetDoubleValue(edge.Target))
						{
							coordinates.SetDouble(edge.Target, coordinate + length);
						}
						edgeCursor.Advance();
					}
					index++;
				}
			}
			graph.RegisterNodeMap(coordinates);
		}

		/// <summary>
		/// The value is stored before the check, so it stays in the map even when the exception is
		/// thrown.
		/// </summary>
		public virtual void SetCoordinate(ConstraintGraph constraintGraph, IMutableStore coordinates, Vertex node, double value)
		{
			coordinates.SetDouble(node, value);
			if (value > 100000.0)
			{
				throw new Exception("Compaction did not terminate ...");
			}
		}
	}
}
