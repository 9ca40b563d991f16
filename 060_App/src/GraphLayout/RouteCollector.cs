/*
 * Divides each node's cyclic edge order into bend paths wherever the edge shape changes, and
 * stores each node's list of paths in a store the caller supplies. RoutingData and SideMap must be
 * called before CollectRoutes, because it reads the representation, its graph and the orientation.
 * CollectShapeChanges finds the run boundaries, and CountTurns gives each path its direction.
 */
using Algorithms;
using GraphAlgorithms;
using GraphLayout;
using System;

namespace GraphLayout
{
	internal class RouteCollector
	{
		protected const int UnassignedLevel = -1;

		protected const int LevelZero = 0;

		protected const int LevelOne = 1;

		protected const int LevelTwo = 2;

		protected const int LevelThree = 3;

		protected Graph2 graph;

		protected OrthogonalRepresentation routingData;

		protected EdgeOrientation sideMap;

		public RouteCollector()
		{
		}

		public virtual void RoutingData(OrthogonalRepresentation representation)
		{
			routingData = representation;
			graph = representation.Graph();
		}

		public virtual void SideMap(EdgeOrientation orientation)
		{
			sideMap = orientation;
		}

		public virtual void CollectRoutes(IMutableStore routes)
		{
			// Shapes of edges that are not yet inserted are split before any node's edges are
			// read.
			foreach (Edge current in graph.GetEdgeArray())
			{
				if (!routingData.IsInserted(current) && routingData.GetShape(current) != null)
				{
					routingData.SplitShape(current);
				}
			}
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				Edge firstOutgoing = sideMap.GetFirstOutgoing(node);
				Edge firstIncoming = sideMap.GetFirstIncoming(node);
				// The start edge is the first outgoing edge, else the first incoming edge, else
				// for a reflex node the first in-edge that has a shape; if none is found, the node
				// gets an empty list.
				Edge startEdge = null;
				if (firstOutgoing != null)
				{
					startEdge = firstOutgoing;
				}
				else if (firstIncoming != null)
				{
					startEdge = firstIncoming;
				}
				else if (routingData.IsReflex(node))
				{
					IEdgeCursor shapeCursor = node.EnumerateInEdgeList();
					while (shapeCursor.IsValid)
					{
						Edge edge = shapeCursor.Edge;
						if (routingData.GetShape(edge) != null)
						{
							if (startEdge == null)
							{
								startEdge = shapeCursor.Edge;
							}
						}
						shapeCursor.Advance();
					}
				}
				ObjectLinkedList paths = new ObjectLinkedList();
				if (startEdge != null)
				{
					IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
					this.MoveCursorTo(edgeCursor, startEdge);
					// The change list begins and ends with startEdge, so its consecutive pairs go
					// once around the cycle.
					EdgeList2 changes = this.CollectShapeChanges(edgeCursor);
					IEdgeCursor changeCursor = changes.GetCursor2();
					Edge currentChange = changeCursor.Edge;
					changeCursor.Advance();
					this.MoveCursorTo(edgeCursor, startEdge);
					while (changeCursor.IsValid)
					{
						Edge previousChange = currentChange;
						currentChange = changeCursor.Edge;
						BendPath path = new BendPath();
						// Each path starts on the last edge of the previous path, so neighbouring
						// paths share a boundary edge.
						path.AddEdge(edgeCursor.Edge);
						do
						{
							edgeCursor.MoveForwardWrap();
							path.AddEdge(edgeCursor.Edge);
						}
						while (edgeCursor.Edge != currentChange);
						int turns = this.CountTurns(previousChange, currentChange, startEdge);
						path.SetDirection(turns);
						if (routingData.IsReflex(node))
						{
							if (turns == 0)
							{
								path.SetMaxBends(500);
							}
							else
							{
								path.SetMaxBends(0);
							}
						}
						else
						{
							path.SetMaxBends(5000);
						}
						paths.Add(path);
						changeCursor.Advance();
					}
				}
				routes.SetObject(node, paths);
				nodeCursor.Advance();
			}
		}

		/// <summary>
		/// Records in one cyclic pass where runs of equal shape begin and end, ignoring edges
		/// without a shape. Example with shapes A A B B A from e0: e2 differs, so e1 and e2 are
		/// added; e4 differs, so e3 and e4 are added; e0 closes the list, giving e0 e1 e2 e3 e4 e0.
		/// </summary>
		private EdgeList2 CollectShapeChanges(IEdgeCursor cursor)
		{
			EdgeList2 changes = new EdgeList2();
			Edge first = cursor.Edge;
			changes.Add(first);
			cursor.MoveForwardWrap();
			Edge lastWithShape = first;
			Edge lastChange = first;
			while (cursor.Edge != first)
			{
				Edge current = cursor.Edge;
				string shape = routingData.GetShape(current);
				if (shape != null)
				{
					if (!routingData.GetShape(lastChange).Equals(shape))
					{
						if (lastWithShape != lastChange)
						{
							changes.Add(lastWithShape);
						}
						changes.Add(current);
						lastChange = current;
					}
					lastWithShape = current;
				}
				cursor.MoveForwardWrap();
			}
			if (lastWithShape != lastChange)
			{
				changes.Add(lastWithShape);
			}
			changes.Add(first);
			return changes;
		}

		/// <summary>
		/// Advances cyclically to the edge and throws ArgumentException after one full turn without
		/// finding it.
		/// </summary>
		private void MoveCursorTo(IEdgeCursor cursor, Edge edge)
		{
			Edge start = cursor.Edge;
			while (cursor.Edge != edge)
			{
				cursor.MoveForwardWrap();
				if (cursor.Edge == start)
				{
					break;
				}
			}
			if (cursor.Edge != edge)
			{
				throw new ArgumentException("edge is not in EdgeCursor");
			}
		}

		/// <summary>
		/// Counts the counter-clockwise steps that turn toEdge's direction into fromEdge's, less
		/// one, so equal directions give -1 and one step gives 0. A -1 becomes 3 when toEdge is the
		/// start edge, which is the path that closes the cycle.
		/// </summary>
		private int CountTurns(Edge fromEdge, Edge toEdge, Edge startEdge)
		{
			Direction fromDirection = routingData.GetDirectionOf(fromEdge);
			Direction toDirection = routingData.GetDirectionOf(toEdge);
			int turns = -1;
			while (fromDirection != toDirection)
			{
				toDirection = toDirection.CounterClockwise();
				turns++;
			}
			if (turns == -1 && toEdge == startEdge)
			{
				turns = 3;
			}
			return turns;
		}
	}
}
