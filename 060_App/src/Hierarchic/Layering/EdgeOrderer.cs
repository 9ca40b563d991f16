/*
 * Orders each node's edges by the position, within its layer, of the node at the other end. It
 * then spreads edge end points evenly across the bottom and top of every node that has no port
 * constraint. OrderEdges builds a per-node position index from the layer lists, sorts each node's
 * own edge lists with two EndpointComparer instances and then calls AssignPortPositions. SortEdges
 * spreads end points the same way, but it sorts a temporary buffer with comparers supplied by the
 * caller and leaves the node's lists untouched.
 */
using System;
using System.Collections;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;

namespace Hierarchic.Layering
{
	internal class EdgeOrderer
	{
		public static void OrderEdges(LayoutGraph graph, NodeList[] layers, ITypedAccessor portConstraints)
		{
			// Positions restart at 0 in each layer, so the index only compares nodes of the same
			// layer; layers [a,b] and [c] give a=0, b=1, c=0.
			int[] nodeOrder = new int[graph.NodeCount];
			int layerIndex;
			INodeCursor cursor;
			for (layerIndex = 0; layerIndex < layers.Length; layerIndex++)
			{
				int position = 0;
				cursor = layers[layerIndex].GetNodeCursor();
				for ( ; cursor.IsValid; cursor.Advance())
				{
					nodeOrder[cursor.Node.Index] = position++;
				}
			}
			IComparer sourceComparer = new EndpointComparer(nodeOrder, true);
			IComparer targetComparer = new EndpointComparer(nodeOrder, false);
			cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				// Out-edges are sorted by target position, and in-edges by source position.
				cursor.Node.SortOutEdges(targetComparer);
				cursor.Node.SortInEdges(sourceComparer);
				cursor.Advance();
			}
			AssignPortPositions(graph, portConstraints);
		}

		private static void AssignPortPositions(LayoutGraph graph, ITypedAccessor portConstraints)
		{
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				double width = graph.GetWidth(node);
				// Nodes with a port constraint keep their existing end points.
				if (node.OutDegree > 0 && portConstraints.GetValue(node) == null)
				{
					// Ends are centered in equal slots: a width of 30 with 3 edges gives a step of
					// 10 and offsets of 5, 15 and 25 from GetX.
					double step = width / (double)node.OutDegree;
					double x = graph.GetX(node) + step / 2.0;
					IEdgeCursor sourceSideEdges = node.EnumerateInEdgeList();
					for ( ; sourceSideEdges.IsValid; sourceSideEdges.Advance())
					{
						Edge edge = sourceSideEdges.Edge;
						// Source points are placed at GetY plus the node height.
						graph.SetSourcePointAbs(edge, new Point2(x, graph.GetY(node) + graph.GetHeight(node)));
						x += step;
					}
				}
				if (node.InDegree > 0 && portConstraints.GetValue(node) == null)
				{
					double inStep = width / (double)node.InDegree;
					double inX = graph.GetX(node) + inStep / 2.0;
					IEdgeCursor targetSideEdges = node.EnumerateOutEdgeList();
					for ( ; targetSideEdges.IsValid; targetSideEdges.Advance())
					{
						Edge inEdge = targetSideEdges.Edge;
						// Target points are placed at the node's GetY.
						graph.SetTargetPointAbs(inEdge, new Point2(inX, graph.GetY(node)));
						inX += inStep;
					}
				}
				cursor.Advance();
			}
		}

		public static void SortEdges(LayoutGraph graph, ITypedAccessor portConstraints, IComparer targetSideComparer, IComparer sourceSideComparer)
		{
			// One buffer is reused for every node; a single side of a node never has more edges
			// than EdgeCount, so it always fits.
			Edge[] edgeBuffer = new Edge[graph.EdgeCount];
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				double width = graph.GetWidth(node);
				if (node.OutDegree > 0 && portConstraints.GetValue(node) == null)
				{
					double step = width / (double)node.OutDegree;
					double x = graph.GetX(node) + step / 2.0;
					int count = 0;
					IEdgeCursor sourceSideEdges = node.EnumerateInEdgeList();
					while (sourceSideEdges.IsValid)
					{
						edgeBuffer[count] = sourceSideEdges.Edge;
						sourceSideEdges.Advance();
						count++;
					}
					// Only the first count entries are sorted; anything left over from earlier
					// nodes lies beyond count and is ignored.
					ArraySorter.Sort(edgeBuffer, 0, count, sourceSideComparer);
					for (int i = 0; i < count; i++)
					{
						graph.SetSourcePointAbs(edgeBuffer[i], new Point2(x, graph.GetY(node) + graph.GetHeight(node)));
						x += step;
					}
				}
				if (node.InDegree > 0 && portConstraints.GetValue(node) == null)
				{
					double inStep = width / (double)node.InDegree;
					double inX = graph.GetX(node) + inStep / 2.0;
					int inCount = 0;
					IEdgeCursor targetSideEdges = node.EnumerateOutEdgeList();
					while (targetSideEdges.IsValid)
					{
						edgeBuffer[inCount] = targetSideEdges.Edge;
						targetSideEdges.Advance();
						inCount++;
					}
					ArraySorter.Sort(edgeBuffer, 0, inCount, targetSideComparer);
					for (int j = 0; j < inCount; j++)
					{
						graph.SetTargetPointAbs(edgeBuffer[j], new Point2(inX, graph.GetY(node)));
						inX += inStep;
					}
				}
				cursor.Advance();
			}
		}

		/// <summary>
		/// Compares edges by the stored position of either their source or their target, chosen
		/// once in the constructor.
		/// </summary>
		internal class EndpointComparer : IComparer
		{
			internal bool BySource;
			internal int[] NodeOrder;

			internal EndpointComparer(int[] nodeOrder, bool bySource)
			{
				this.NodeOrder = nodeOrder;
				this.BySource = bySource;
			}

			int IComparer.Compare(object x, object y)
			{
				int sourceX;
				int sourceY;
				int targetX;
				int targetY;
				if (this.BySource)
				{
					sourceX = NodeOrder[((Edge)x).Source.Index];
					sourceY = NodeOrder[((Edge)y).Source.Index];
					// Plain subtraction gives the sign; positions stay below the node count, so it
					// cannot overflow.
					return sourceX - sourceY;
				}
				targetX = NodeOrder[((Edge)x).Target.Index];
				targetY = NodeOrder[((Edge)y).Target.Index];
				return targetX - targetY;
			}
		}
	}
}
