/*
 * Writes final geometry back into the layout graph. Run first sizes and places the cluster nodes
 * from the paths of their extra edges, which ClusterNodeSplitter stores as border rings. It then
 * gives each edge of the passed list a source point, a target point and a bend list. The points
 * come from the chain of edges the ordering keeps for that edge.
 */
using System;

namespace GraphLayout
{
	/// <summary>
	/// Writes the point paths of the routed edges into the layout graph and
	/// sizes the cluster nodes to the bounds of their border edges.
	/// </summary>
	internal class ChainBuilder
	{
		private PlanarOrdering ordering;
		private App.Maps.LayoutGraph layoutGraph;
		private PartitionTree partitions;
		private GraphAlgorithms.EdgeList2 edges;

		/// <summary>
		/// The ordering's owning graph must be an App.Maps.LayoutGraph, or the cast fails.
		/// </summary>
		public ChainBuilder(PlanarOrdering context, GraphAlgorithms.EdgeList2 edgeList)
		{
			ordering = context;
			layoutGraph = (App.Maps.LayoutGraph)ordering.OwningGraph();
			partitions = ordering.SideTable();
			edges = edgeList;
		}

		public static void Build(PlanarOrdering context, GraphAlgorithms.EdgeList2 edgeList)
		{
			ChainBuilder builder = new ChainBuilder(context, edgeList);
			builder.Run();
		}

		public virtual void Run()
		{
			// Border bounds are read from the paths already in the layout graph, before
			// AssignEdgePaths rewrites the paths of the listed edges.
			UpdateBorderBounds();
			AssignEdgePaths();
		}

		private void AssignEdgePaths()
		{
			GraphAlgorithms.IEdgeCursor cursor = edges.GetCursor2();
			while (cursor.IsValid)
			{
				GraphAlgorithms.EdgeList2 primaryList;
				GraphAlgorithms.ObjectLinkedList points = null;
				GraphAlgorithms.Edge edge = cursor.Edge;
				// A missing edge is added back silently so the point setters below have an edge to
				// write to.
				if (!layoutGraph.Contains(edge))
				{
					layoutGraph.AddEdgeSilently(edge);
				}
				// With a primary list, the path is the first list edge's points followed by the
				// last list edge's points. For example, two halves of three points each give six
				// points: the first and last become the ends and the middle four become bends.
				primaryList = ordering.GetPrimaryList(edge);
				if (primaryList != null)
				{
					points = CollectPathPoints(primaryList.FirstEdge());
					points.AddAll(CollectPathPoints(primaryList.LastEdge()));
				}
				else
				{
					points = CollectPathPoints(edge);
				}
				// The first and last collected points become the absolute end points and are then
				// removed, so only the rest is stored as bends. A plain two-point path therefore
				// leaves no bends.
				layoutGraph.SetSourcePointAbs(edge, (App.Geometry.Point2)points.First);
				layoutGraph.SetTargetPointAbs(edge, (App.Geometry.Point2)points.Last);
				points.RemoveCell(points.FirstCell);
				points.RemoveCell(points.LastCell);
				layoutGraph.SetPoints(edge, points);
				cursor.Advance();
			}
		}

		/// <summary>
		/// Follows the twin's owner list with its visited edges removed when a twin exists, else
		/// the edge's own owner list, else the edge alone. The list holds the start edge's source
		/// point, each chain edge's bends in order, then a target point.
		/// </summary>
		private GraphAlgorithms.ObjectLinkedList CollectPathPoints(GraphAlgorithms.Edge edge)
		{
			GraphAlgorithms.ObjectLinkedList points = new GraphAlgorithms.ObjectLinkedList();
			GraphAlgorithms.EdgeList2 chain = null;
			GraphAlgorithms.Edge twin = ordering.GetTwinNode(edge);
			if (twin != null)
			{
				chain = ordering.GetOwnerList(twin);
				GraphAlgorithms.IEdgeCursor chainCursor = chain.GetCursor2();
				while (chainCursor.IsValid)
				{
					GraphAlgorithms.Edge chainEdge = chainCursor.Edge;
					if (ordering.IsVisited(chainEdge))
					{
						chain.Remove(chainEdge);
					}
					chainCursor.Advance();
				}
			}
			else
			{
				chain = ordering.GetOwnerList(edge);
			}
			if (chain == null)
			{
				chain = new GraphAlgorithms.EdgeList2(edge);
			}
			GraphAlgorithms.IEdgeCursor cursor = chain.GetCursor2();
			cursor.Initialize();
			points.Add(layoutGraph.GetSourcePointAbs(cursor.Edge));
			for (; cursor.IsValid; cursor.Advance())
			{
				points.AddAll(layoutGraph.GetPointList(cursor.Edge));
			}
			cursor.Reset();
			points.AddLast(layoutGraph.GetTargetPointAbs(cursor.Edge));
			return points;
		}

		private void UpdateBorderBounds()
		{
			NodeVisitor.VisitGraphDepthFirst(new BorderBoundsUpdater(this), partitions);
		}

		/// <summary>
		/// Sets each cluster node to the bounding box of its border edges.
		/// </summary>
		private class BorderBoundsUpdater : IVisitable
		{
			private readonly ChainBuilder builder;

			public virtual void Accept(IListCursor cursor)
			{
				if (cursor.IsFirst())
				{
					return;
				}
				if (cursor.IsLast())
				{
					return;
				}
				DepthTreeNode partition = (DepthTreeNode)cursor;
				GraphAlgorithms.Vertex node = partition.Node;
				builder.layoutGraph.AddNodeSilently(node);
				double x;
				double y;
				double minX = double.MaxValue;
				double maxX = double.MinValue;
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				// The box spans every point on the paths of the node's extra edges. The node is
				// re-added, gets the box's width and height, and is placed at its minimum corner.
				GraphAlgorithms.IEdgeCursor edgeCursor = builder.ordering.GetExtraEdges(node).GetCursor2();
				GraphAlgorithms.Edge edge;
				App.Geometry.IPointHolder points;
				while (edgeCursor.IsValid)
				{
					edge = edgeCursor.Edge;
					points = builder.layoutGraph.GetPath(edge).GetPointIterator();
					while (points.IsValid)
					{
						x = points.Point.X;
						y = points.Point.Y;
						if (x < minX)
						{
							minX = x;
						}
						if (x > maxX)
						{
							maxX = x;
						}
						if (y < minY)
						{
							minY = y;
						}
						if (y > maxY)
						{
							maxY = y;
						}
						points.Advance();
					}
					edgeCursor.Advance();
				}
				builder.layoutGraph.SetSize(node, maxX - minX, maxY - minY);
				builder.layoutGraph.SetLocation(node, minX, minY);
			}

			internal BorderBoundsUpdater(ChainBuilder builder)
			{
				this.builder = builder;
			}
		}
	}
}
