/*
 * Triangulates points stored on graph nodes, keeping every edge paired with its reverse through
 * reverseEdges. Nodes are sorted by point and added one by one; each new point is joined to the
 * hull vertices it reaches by walking the hull edges. The last created edge is returned, and
 * TriangulateAndOptimize passes it to FlipEdges, which walks the hull from it and then swaps
 * interior diagonals that fail the in-circle test.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using Algorithms;
using GraphAlgorithms;

namespace App.Geometry
{
	internal class Triangulator
	{
		private sealed class PointOrderComparer : IComparer
		{
			private readonly ITypedAccessor points;

			public PointOrderComparer(ITypedAccessor points)
			{
				this.points = points;
			}

			int IComparer.Compare(object x, object y)
			{
				return ((Point2)points.GetValue(x)).CompareTo(points.GetValue(y));
			}
		}

		/// <summary>
		/// Discards all existing edges, then triangulates the graph's own nodes in point order.
		/// </summary>
		public static Edge TriangulatePolygon(Graph2 graph, ITypedAccessor points, IMutablePropertyStore reverseEdges)
		{
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				graph.RemoveEdge(edgeCursor.Edge);
				edgeCursor.Advance();
			}
			ITypedAccessor nodePoints = points;
			NodeList nodes = new NodeList(graph.GetNodeCursor());
			nodes.SortWith(new PointOrderComparer(nodePoints));
			return Triangulate(graph, nodes, points, reverseEdges);
		}

		/// <summary>
		/// Clears the graph and creates one node per point in sorted order, storing each point in
		/// nodePoints.
		/// </summary>
		public static Edge TriangulateCells(ObjectLinkedList points, Graph2 graph, IMutableStore nodePoints, IMutablePropertyStore reverseEdges)
		{
			graph.Clear();
			points = new ObjectLinkedList(points.GetCursor());
			points.SortNatural();
			for (ICursor cursor = points.GetCursor(); cursor.IsValid; cursor.Advance())
			{
				nodePoints.SetObject(graph.CreateNode(), cursor.Current);
			}
			return Triangulate(graph, new NodeList(graph.GetNodeCursor()), nodePoints, reverseEdges);
		}

		/// <summary>
		/// The edge map is registered with the graph only when it was created here.
		/// </summary>
		public static Edge TriangulateAndOptimize(Graph2 graph, ITypedAccessor points, IMutablePropertyStore reverseEdges)
		{
			bool createdMap = false;
			if (reverseEdges == null)
			{
				reverseEdges = graph.CreateEdgeMap();
				createdMap = true;
			}
			Edge hullEdge = TriangulatePolygon(graph, points, reverseEdges);
			if (hullEdge != null)
			{
				FlipEdges(graph, points, reverseEdges, hullEdge);
			}
			if (createdMap)
			{
				graph.RegisterEdgeMap(reverseEdges);
			}
			return hullEdge;
		}

		/// <summary>
		/// Pops edges from a stack holding every edge and skips hull edges; a flip queues the four
		/// edges around the quadrilateral again because their neighbouring triangles changed.
		/// Returns the number of flips.
		/// </summary>
		private static int FlipEdges(Graph2 graph, ITypedAccessor points, IMutablePropertyStore reverseEdges, Edge hullEdge)
		{
			if (graph.NodeCount <= 3)
			{
				return 0;
			}
			bool[] onHull = new bool[graph.EdgeCount];
			Edge edge = hullEdge;
			do
			{
				onHull[edge.Index] = true;
				edge = PreviousOutEdgeOfTwin(edge, reverseEdges);
			}
			while (hullEdge != edge);
			EdgeList2 pending = new EdgeList2(graph.GetEdgeCursor());
			int flipCount = 0;
			while (!pending.Empty)
			{
				Edge current = pending.RemoveLastEdge();
				Edge twin = (Edge)reverseEdges.GetValue(current);
				if (onHull[current.Index] || onHull[twin.Index])
				{
					continue;
				}
				Edge twinPrevious = PreviousOutEdgeOfTwin(twin, reverseEdges);
				Edge currentPrevious = PreviousOutEdgeOfTwin(current, reverseEdges);
				Point2 first = (Point2)points.GetValue(twinPrevious.Source);
				Point2 second = (Point2)points.GetValue(twinPrevious.Target);
				Point2 third = (Point2)points.GetValue(currentPrevious.Source);
				Point2 fourth = (Point2)points.GetValue(currentPrevious.Target);
				// Flipping only makes sense for a convex quadrilateral, which the two orientation
				// tests check.
				if (!GeometryUtils.IsCounterClockwise(fourth, first, second) || !GeometryUtils.IsCounterClockwise(second, third, fourth))
				{
					continue;
				}
				int inCircle = GeometryUtils.CompareInCircle(first, second, third, fourth);
				// The fourth point lies inside the circle through the other three, so the shared
				// edge and its twin are moved to the other diagonal.
				if (inCircle > 0)
				{
					Edge twinNext = PreviousOutEdgeOfTwin(twinPrevious, reverseEdges);
					Edge currentNext = PreviousOutEdgeOfTwin(currentPrevious, reverseEdges);
					pending.PushFirst(twinPrevious);
					pending.PushFirst(twinNext);
					pending.PushFirst(currentPrevious);
					pending.PushFirst(currentNext);
					graph.ReassignEdge(current, twinNext, currentPrevious, Toggle.After, Toggle.After);
					graph.ReassignEdge(twin, currentNext, twinPrevious, Toggle.After, Toggle.After);
					flipCount++;
				}
			}
			return flipCount;
		}

		private static Edge Triangulate(Graph2 graph, NodeList nodes, ITypedAccessor points, IMutablePropertyStore reverseEdges)
		{
			if (graph.Empty)
			{
				return null;
			}
			bool createdMap = false;
			if (reverseEdges == null)
			{
				reverseEdges = graph.CreateEdgeMap();
				createdMap = true;
			}
			Vertex previousNode = nodes.PopNode();
			Point2 previousPoint = (Point2)points.GetValue(previousNode);
			// Skips nodes at the same point as the first, so the first edge joins distinct points;
			// with one distinct point no edge is made and null is returned.
			while (!nodes.Empty)
			{
				if (!previousPoint.Equals(points.GetValue(nodes.First)))
				{
					break;
				}
				nodes.PopFirst();
			}
			if (!nodes.Empty)
			{
				Vertex secondNode = nodes.PopNode();
				previousPoint = (Point2)points.GetValue(secondNode);
				Edge forward = graph.CreateEdge(previousNode, secondNode);
				Edge backward = graph.CreateEdge(secondNode, previousNode);
				reverseEdges.SetObject(forward, backward);
				reverseEdges.SetObject(backward, forward);
				previousNode = secondNode;
			}
			INodeCursor nodeCursor = nodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Edge hullEdge = previousNode.LastOutEdge;
				Vertex node = nodeCursor.Node;
				Point2 point = (Point2)points.GetValue(node);
				// Sorting makes equal points adjacent, so a repeat of the last point is logged and
				// its node left without edges.
				if (point.Equals(previousPoint))
				{
					Logger.ErrorLine("PRECONDITION VIOLATED! Identical points given to Triangulator!");
				}
				else
				{
					previousPoint = point;
					previousNode = node;
					// Moves along the hull while the new point lies on the positive side, then
					// joins it to the source of each edge reached backward until that test fails,
					// recording each twin both ways.
					do
					{
						hullEdge = TwinOfNextOutEdge(hullEdge, reverseEdges);
					}
					while (IsOnPositiveSide(point, hullEdge, points));
					do
					{
						Edge previousEdge = PreviousOutEdgeOfTwin(hullEdge, reverseEdges);
						Edge newEdge = graph.CreateEdge(previousEdge.Source, previousEdge, previousNode, null, Toggle.After, Toggle.After);
						Edge twin = graph.CreateEdge(previousNode, previousEdge.Source);
						reverseEdges.SetObject(newEdge, twin);
						reverseEdges.SetObject(twin, newEdge);
						hullEdge = previousEdge;
					}
					while (IsOnPositiveSide(point, hullEdge, points));
				}
				nodeCursor.Advance();
			}
			if (createdMap)
			{
				graph.RegisterEdgeMap(reverseEdges);
			}
			if (graph.EdgeCount == 0)
			{
				return null;
			}
			return graph.LastEdge;
		}

		/// <summary>
		/// Next out edge of the same source, wrapping to the first, then its twin.
		/// </summary>
		private static Edge TwinOfNextOutEdge(Edge edge, ITypedAccessor reverseEdges)
		{
			Edge next = edge.NextOutEdge;
			if (next == null)
			{
				next = edge.Source.FirstOutEdge;
			}
			return (Edge)reverseEdges.GetValue(next);
		}

		/// <summary>
		/// Out edge before the twin at the twin's source, wrapping to that node's last out edge.
		/// </summary>
		private static Edge PreviousOutEdgeOfTwin(Edge edge, ITypedAccessor reverseEdges)
		{
			Edge twin = (Edge)reverseEdges.GetValue(edge);
			Edge prevOutEdge = twin.PrevOutEdge;
			if (prevOutEdge != null)
			{
				return prevOutEdge;
			}
			return twin.Source.LastOutEdge;
		}

		private static bool IsOnPositiveSide(Point2 point, Edge edge, ITypedAccessor points)
		{
			return GeometryUtils.Orientation(point, (Point2)points.GetValue(edge.Source), (Point2)points.GetValue(edge.Target)) > 0;
		}
	}
}
