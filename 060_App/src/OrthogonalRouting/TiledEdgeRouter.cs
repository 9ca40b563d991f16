/*
 * Routes a large graph in pieces. Apply splits the nodes into spatial partitions, choosing the
 * partition size by trial, and marks each edge whose ends lie in different partitions as long. It
 * registers all other edges, and all nodes without a long edge, with GraphMutators and covers
 * those nodes with rectangle nodes from FindBestTileSize. It then runs the core layouter once for
 * the long edges and, after removing the rectangles and processing the mutators, once per
 * partition with the long edges deselected. During each partition run, nearby long edges are added
 * as temporary context; finally the router's sphere and the selection provider are restored.
 */
using System;
using System.Collections;
using RandomLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;
using Algorithms;
using GraphLayout;
using ICursor = GraphAlgorithms.ICursor;
namespace OrthogonalRouting
{
	internal class TiledEdgeRouter : LayoutStageBase
	{
		private int activationThreshold;
		public TiledEdgeRouter(ILayoutStep coreLayouter)
		{
			this.CoreLayouter = coreLayouter;
			// The default is 1000 nodes plus edges, and this value also sets the smallest trial
			// partition size used in Apply.
			this.activationThreshold = 1000;
		}
		public override bool TryApply(LayoutGraph graph)
		{
			return this.CoreLayouter.TryApply(graph);
		}
		public virtual int ActivationThreshold
		{
			get
			{
				return this.activationThreshold;
			}
			set
			{
				this.activationThreshold = value;
			}
		}
		public override void Apply(LayoutGraph graph)
		{
			OrthogonalEdgeRouter router = this.FindOrthogonalRouter();
			if (router == null)
			{
				throw new InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
			}
			if (!this.IsRoutingNeeded(graph, router))
			{
				this.CoreLayouter.Apply(graph);
				return;
			}
			IMutableStore partitionMap = graph.CreateNodeMap();
			int bestTileCount = int.MaxValue;
			// Trial sizes start at min(ActivationThreshold / 4, 200) and double while they stay
			// within 2000. With the default of 1000 the sizes are 200, 400, 800 and 1600; with 400
			// they run from 100 up to 1600.
			int minProblemSize = Math.Min(this.ActivationThreshold / 4, 200);
			int bestProblemSize = minProblemSize;
			for (int problemSize = minProblemSize; problemSize <= Math.Max(minProblemSize, 2000); problemSize *= 2)
			{
				int partitionCount = this.SplitIntoTiles(graph, partitionMap, problemSize);
				int nodesPerPartition = graph.NodeCount / partitionCount;
				IObjectSet tiles = this.FindBestTileSize(graph, partitionMap);
				// A size replaces the best one only if its tile count is below the best count so
				// far and its average number of nodes per partition is below that count as well.
				// The first trial always wins, because bestTileCount starts at int.MaxValue.
				if (tiles.Count < bestTileCount && nodesPerPartition < bestTileCount)
				{
					bestTileCount = tiles.Count;
					bestProblemSize = problemSize;
				}
			}
			// partitionMap is filled again here, because the trial loop leaves it holding the last
			// trial size rather than the best one.
			int finalPartitionCount = this.SplitIntoTiles(graph, partitionMap, bestProblemSize);
			IObjectSet finalTiles = this.FindBestTileSize(graph, partitionMap);
			IMutableStore longEdgeEnds = graph.CreateNodeMap();
			IMutablePropertyStore longEdges = graph.CreateEdgeMap();
			EdgeList2 longEdgeList = new EdgeList2();
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				// An edge is long when its ends got different partition ids, and longEdges,
				// longEdgeList and longEdgeEnds record it in the three forms used below.
				if (partitionMap.GetIntValue(edge.Source) != partitionMap.GetIntValue(edge.Target))
				{
					longEdges.SetBool(edge, true);
					longEdgeList.Add(edge);
					longEdgeEnds.SetBool(edge.Source, true);
					longEdgeEnds.SetBool(edge.Target, true);
				}
				edges.Advance();
			}
			GraphMutator hiddenEdges = new GraphMutator(graph);
			IEdgeCursor edges2 = graph.GetEdgeCursor();
			while (edges2.IsValid)
			{
				if (!longEdges.GetBoolValue(edges2.Edge))
				{
					hiddenEdges.AddEdge(edges2.Edge);
				}
				edges2.Advance();
			}
			GraphMutator hiddenNodes = new GraphMutator(graph);
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				if (!longEdgeEnds.GetBoolValue(nodes.Node))
				{
					hiddenNodes.AddVertex(nodes.Node);
				}
				nodes.Advance();
			}
			// One node is created per tile, placed and sized like the tile, so that the core run
			// for the long edges sees the tile areas as nodes.
			IObjectList tileNodes = new ObjectList(finalTiles.Count);
			IObjectIterator tileIterator = finalTiles.GetIterator();
			while (tileIterator.HasNext)
			{
				RectangleBase tile = (RectangleBase)tileIterator.Next();
				Vertex tileNode = graph.CreateNode();
				tileNodes.Add(tileNode);
				graph.SetSize(tileNode, tile.Width, tile.Height);
				graph.SetLocation(tileNode, tile.X, tile.Y);
			}
			this.CoreLayouter.Apply(graph);
			IObjectIterator tileNodeIterator = tileNodes.GetIterator();
			while (tileNodeIterator.HasNext)
			{
				graph.RemoveNode((Vertex)tileNodeIterator.Next());
			}
			// The two mutators are processed in the reverse order of their creation: nodes first,
			// then edges.
			hiddenNodes.ProcessPending();
			hiddenEdges.ProcessPending();
			// The router's sphere and the selected-edges provider are changed for the
			// per-partition runs and put back after the loop. The previous provider may be null,
			// and in that case the key is removed again.
			Stroke sphereOfAction = router.SphereOfAction;
			ITypedAccessor previousSelection = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
			router.SphereOfAction = Stroke.Parallel;
			// The negation of longEdges marks every edge inside a partition as selected and every
			// long edge as not selected.
			graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, ProviderFactory.Negated(longEdges));
			PartitionIndex partitions = new PartitionIndex(graph, partitionMap);
			partitions.HideAllNodes();
			NodeList addedNodes = new NodeList();
			EdgeList2 addedEdges = new EdgeList2();
			// Partition ids run from 0 to finalPartitionCount - 1, as assigned by
			// SplitRecursively. Each pass shows one partition, adds nearby long edges and their
			// ends, runs the core layouter, removes those additions and hides the partition again.
			for (int j = 0; j < finalPartitionCount; j++)
			{
				object id = j;
				partitions.RestorePartition(id);
				this.CollectNearbyEdges(addedEdges, addedNodes, longEdgeList, graph);
				this.CoreLayouter.Apply(graph);
				this.FlushPending(addedEdges, addedNodes, graph);
				partitions.HidePartition(id);
			}
			partitions.RestoreAll();
			if (previousSelection != null)
			{
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, previousSelection);
			}
			else
			{
				graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
			}
			router.SphereOfAction = sphereOfAction;
			// These maps were created in this call, and nothing reads them after this point.
			graph.RegisterEdgeMap(longEdges);
			graph.RegisterNodeMap(longEdgeEnds);
			graph.RegisterNodeMap(partitionMap);
		}
		internal virtual OrthogonalEdgeRouter FindOrthogonalRouter()
		{
			for (ILayoutStep layouter = this.CoreLayouter; layouter is ICoreLayouterHolder; layouter = ((ICoreLayouterHolder)layouter).CoreLayouter)
			{
				if (layouter is OrthogonalEdgeRouter)
				{
					return (OrthogonalEdgeRouter)layouter;
				}
			}
			return null;
		}
		/// <summary>
		/// Removes all added edges first and then all added nodes, which leaves both lists empty.
		/// </summary>
		internal virtual void FlushPending(EdgeList2 addedEdges, NodeList addedNodes, LayoutGraph graph)
		{
			while (!addedEdges.Empty)
			{
				graph.RemoveEdgeSilently(addedEdges.RemoveLastEdge());
			}
			while (!addedNodes.Empty)
			{
				graph.RemoveNodeSilently(addedNodes.PopNode());
			}
		}
		internal virtual void CollectNearbyEdges(EdgeList2 addedEdges, NodeList addedNodes, EdgeList2 longEdges, LayoutGraph graph)
		{
			// Works on the nodes currently in the graph, which in Apply is one restored partition;
			// their bounds, grown by 10 on every side, form bbox. A long edge with any path point
			// inside bbox is added together with those of its ends that are not yet in the graph.
			// Separately, an end whose box intersects bbox is added without its edge. Both lists
			// are cleared first and then record exactly what was added, for FlushPending.
			RectangleBase nodeBox = new RectangleBase.FrameRectangle();
			addedEdges.Clear();
			addedNodes.Clear();
			RectangleBase bbox = LayoutUtilities.GetNodesBounds(graph, graph.GetNodeCursor());
			bbox.SetBounds(bbox.X - 10.0, bbox.Y - 10.0, bbox.Width + 20.0, bbox.Height + 20.0);
			IEdgeCursor edges = longEdges.GetCursor2();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				ObjectLinkedList path = graph.GetPathList(edge);
				ICursor points = path.GetCursor();
				while (points.IsValid)
				{
					Point2 point = (Point2)points.Current;
					if (bbox.Contains(point.XCoord, point.YCoord))
					{
						addedEdges.Add(edge);
						// A null Graph means the node is not currently in the graph; only such
						// nodes are added and recorded.
						if (edge.Source.Graph == null)
						{
							graph.AddNodeSilently(edge.Source);
							addedNodes.Add(edge.Source);
						}
						if (edge.Target.Graph == null)
						{
							graph.AddNodeSilently(edge.Target);
							addedNodes.Add(edge.Target);
						}
						graph.AddEdgeSilently(edge);
						// One point inside bbox is enough, and the rest of the path is not
						// checked.
						break;
					}
					points.Advance();
				}
				IRectangle sourceBox = graph.GetNodeLayout(edge.Source);
				nodeBox.SetBounds(sourceBox.X, sourceBox.Y, sourceBox.Width, sourceBox.Height);
				// If the edge was added above, its ends are already in the graph, so this only
				// adds ends of edges that stayed out.
				if (edge.Source.Graph == null && bbox.Intersects(nodeBox))
				{
					graph.AddNodeSilently(edge.Source);
					addedNodes.Add(edge.Source);
				}
				IRectangle targetBox = graph.GetNodeLayout(edge.Target);
				nodeBox.SetBounds(targetBox.X, targetBox.Y, targetBox.Width, targetBox.Height);
				if (edge.Target.Graph == null && bbox.Intersects(nodeBox))
				{
					graph.AddNodeSilently(edge.Target);
					addedNodes.Add(edge.Target);
				}
				edges.Advance();
			}
		}
		internal virtual int SplitIntoTiles(LayoutGraph graph, IMutableStore partitionMap, int problemSize)
		{
			// Returns the number of partitions; ids from 0 to that count minus one are written
			// into partitionMap for every node.
			Vertex[] nodes = graph.GetNodeArray();
			IComparer xComparer = new TiledEdgeRouter.AxisComparer(graph, true);
			IComparer yComparer = new TiledEdgeRouter.AxisComparer(graph, false);
			return this.SplitRecursively(partitionMap, problemSize, nodes, 0, nodes.Length, xComparer, yComparer, true, 0);
		}
		/// <summary>
		/// span is one less than the range length, so a range of at most problemSize nodes becomes
		/// a single partition. Otherwise the range is sorted along the current axis, cut at start +
		/// span / 2, and each half is split along the other axis. Example: 10 nodes with
		/// problemSize 4 give span 9 and a cut at 4, so [0,4) gets id 0. [4,10) has span 5, is
		/// sorted by y and cut at 6, giving ids 1 and 2, and 3 is returned.
		/// </summary>
		internal virtual int SplitRecursively(IMutableStore partitionMap, int problemSize, Vertex[] nodes, int start, int end, IComparer xComparer, IComparer yComparer, bool splitByX, int nextId)
		{
			int span = end - start - 1;
			if (span < problemSize)
			{
				for (int i = start; i < end; i++)
				{
					partitionMap.SetInt(nodes[i], nextId);
				}
				nextId++;
			}
			else
			{
				IComparer comparer = splitByX ? xComparer : yComparer;
				ArraySorter.Sort(nodes, start, end, comparer);
				nextId = this.SplitRecursively(partitionMap, problemSize, nodes, start, start + span / 2, xComparer, yComparer, !splitByX, nextId);
				nextId = this.SplitRecursively(partitionMap, problemSize, nodes, start + span / 2, end, xComparer, yComparer, !splitByX, nextId);
			}
			return nextId;
		}
		/// <summary>
		/// Averages all widths and heights together: nodes sized 30x20, 40x20 and 50x20 give 180 /
		/// 6 = 30, and an empty graph gives 0.
		/// </summary>
		internal virtual double AverageNodeSize(LayoutGraph graph)
		{
			double total = 0.0;
			if (graph.Empty)
			{
				return 0.0;
			}
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				total += graph.GetWidth(nodes.Node);
				total += graph.GetHeight(nodes.Node);
				nodes.Advance();
			}
			return total / (2.0 * graph.NodeCount);
		}
		internal virtual IObjectSet FindBestTileSize(LayoutGraph graph, ITypedAccessor partitionMap)
		{
			double averageSize = this.AverageNodeSize(graph);
			// The long-edge ends are recomputed here from partitionMap, independently of the maps
			// built in Apply.
			IMutableStore longEdgeEnds = MapFactory.NodeMapFromBools(new bool[graph.NodeCount]);
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				if (partitionMap.GetIntValue(edge.Source) != partitionMap.GetIntValue(edge.Target))
				{
					longEdgeEnds.SetBool(edge.Source, true);
					longEdgeEnds.SetBool(edge.Target, true);
				}
				edges.Advance();
			}
			IObjectSet tiles = this.ComputeTiles(graph, longEdgeEnds, averageSize);
			double bestTileSize = averageSize;
			int bestTileCount = tiles.Count;
			// The sizes tried are the average, then halvings while above 10, then doublings while
			// below 1000, and the strict comparison keeps the earliest size on a tie. An average
			// of 30 tries 30, 15, 60, 120, 240, 480 and 960.
			for (double tileSize = averageSize / 2.0; tileSize > 10.0; tileSize /= 2.0)
			{
				tiles = this.ComputeTiles(graph, longEdgeEnds, tileSize);
				if (tiles.Count < bestTileCount)
				{
					bestTileCount = tiles.Count;
					bestTileSize = tileSize;
				}
			}
			for (double tileSize = averageSize * 2.0; tileSize < 1000.0; tileSize *= 2.0)
			{
				tiles = this.ComputeTiles(graph, longEdgeEnds, tileSize);
				if (tiles.Count < bestTileCount)
				{
					bestTileCount = tiles.Count;
					bestTileSize = tileSize;
				}
			}
			// The tiles are built once more at the chosen size, since the loops keep only the
			// count.
			return this.ComputeTiles(graph, longEdgeEnds, bestTileSize);
		}
		/// <summary>
		/// Works on a square grid of side tileSize anchored at multiples of tileSize. First, every
		/// cell overlapped by a long-edge end is collected. Then each other node contributes the
		/// cells it overlaps or, once one of those is a long-edge cell, its own box. Finally, tiles
		/// that share a whole side are merged, first in rows and then in columns.
		/// </summary>
		internal virtual IObjectSet ComputeTiles(LayoutGraph graph, ITypedAccessor longEdgeEnds, double tileSize)
		{
			IObjectSet tiles = new HashSet();
			IObjectSet longEdgeTiles = new HashSet();
			RectangleBase.FrameRectangle cell = new RectangleBase.FrameRectangle();
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				if (longEdgeEnds.GetBoolValue(node))
				{
					double x = graph.GetX(node);
					double y = graph.GetY(node);
					double width = graph.GetWidth(node);
					double height = graph.GetHeight(node);
					// Cells start at the one holding the node's corner and step by tileSize while
					// they begin before the node's far side. At size 10, a node at (12, 3) sized
					// 15 x 5 covers the cells at x 10 and 20, y 0.
					for (double cellX = (int)(x / tileSize) * tileSize; cellX < x + width; cellX += tileSize)
					{
						for (double cellY = (int)(y / tileSize) * tileSize; cellY < y + height; cellY += tileSize)
						{
							cell.SetBounds(cellX, cellY, tileSize, tileSize);
							// The reusable cell is used only for the lookup; what gets stored is
							// its Bounds2D.
							if (!longEdgeTiles.Contains(cell))
							{
								longEdgeTiles.Add(cell.Bounds2D);
							}
						}
					}
				}
				nodes.Advance();
			}
			INodeCursor nodes2 = graph.GetNodeCursor();
			while (nodes2.IsValid)
			{
				Vertex node = nodes2.Node;
				if (!longEdgeEnds.GetBoolValue(node))
				{
					double x = graph.GetX(node);
					double y = graph.GetY(node);
					double width = graph.GetWidth(node);
					double height = graph.GetHeight(node);
					bool overlapsLongEdgeTile = false;
					for (double cellX = (int)(x / tileSize) * tileSize; cellX < x + width && !overlapsLongEdgeTile; cellX += tileSize)
					{
						for (double cellY = (int)(y / tileSize) * tileSize; cellY < y + height; cellY += tileSize)
						{
							cell.SetBounds(cellX, cellY, tileSize, tileSize);
							if (longEdgeTiles.Contains(cell))
							{
								// The search stops at the first long-edge cell, and any cells of
								// this node already added stay in tiles.
								overlapsLongEdgeTile = true;
								break;
							}
							if (!tiles.Contains(cell))
							{
								tiles.Add(cell.Bounds2D);
							}
						}
					}
					if (overlapsLongEdgeTile)
					{
						cell.SetBounds(x, y, width, height);
						tiles.Add(cell.Bounds2D);
					}
				}
				nodes2.Advance();
			}
			if (tiles.Count == 0)
			{
				return tiles;
			}
			RectangleBase.FrameRectangle[] sorted = (RectangleBase.FrameRectangle[])tiles.CopyToTypedArray(new RectangleBase.FrameRectangle[tiles.Count]);
			ArraySorter.Sort(sorted, new TiledEdgeRouter.YThenXComparer());
			// If no tiles were produced, for example when every node is a long-edge end, the empty
			// set is returned above, because sorted[0] does not exist then.
			RectangleBase.FrameRectangle current = sorted[0];
			for (int i = 1; i < sorted.Length; i++)
			{
				RectangleBase.FrameRectangle next = sorted[i];
				// In the row pass, tiles are sorted by y then x, and a tile directly right of
				// current with the same top and bottom is absorbed. For example, (10, 0, 10, 10)
				// and (20, 0, 10, 10) become (10, 0, 20, 10). current is removed before its bounds
				// change, added back afterwards, and keeps growing until a tile does not fit.
				if (current.MaxX == next.MinX && current.MinY == next.MinY && current.MaxY == next.MaxY)
				{
					tiles.Remove(current);
					tiles.Remove(next);
					current.SetBounds(current.x, current.y, current.width + next.width, current.height);
					tiles.Add(current);
				}
				else
				{
					current = next;
				}
			}
			sorted = (RectangleBase.FrameRectangle[])tiles.CopyToTypedArray(new RectangleBase.FrameRectangle[tiles.Count]);
			ArraySorter.Sort(sorted, new TiledEdgeRouter.XThenYComparer());
			// Each merge removes two tiles and adds one, so the set is not empty here and
			// sorted[0] exists.
			current = sorted[0];
			for (int j = 1; j < sorted.Length; j++)
			{
				RectangleBase.FrameRectangle next = sorted[j];
				// The column pass works like the row pass, with the axes swapped.
				if (current.MaxY == next.MinY && current.MinX == next.MinX && current.MaxX == next.MaxX)
				{
					tiles.Remove(current);
					tiles.Remove(next);
					current.SetBounds(current.x, current.y, current.width, current.height + next.height);
					tiles.Add(current);
				}
				else
				{
					current = next;
				}
			}
			return tiles;
		}
		internal virtual bool IsRoutingNeeded(LayoutGraph graph, OrthogonalEdgeRouter router)
		{
			// Requires the sphere's zero value and at least ActivationThreshold nodes plus edges;
			// for example, 600 nodes and 450 edges give 1050, which is at least 1000.
			return router.SphereOfAction == 0 && graph.NodeCount + graph.EdgeCount >= this.ActivationThreshold;
		}
		/// <summary>
		/// Orders rectangles by their y field and then by x, and equal positions compare as 0.
		/// </summary>
		private sealed class YThenXComparer : IComparer
		{
			public YThenXComparer()
			{
			}
			int IComparer.Compare(object x, object y)
			{
				RectangleBase.FrameRectangle first = (RectangleBase.FrameRectangle)x;
				RectangleBase.FrameRectangle second = (RectangleBase.FrameRectangle)y;
				double difference = first.y - second.y;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				difference = first.x - second.x;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return 0;
			}
		}
		private sealed class XThenYComparer : IComparer
		{
			public XThenYComparer()
			{
			}
			int IComparer.Compare(object x, object y)
			{
				RectangleBase.FrameRectangle first = (RectangleBase.FrameRectangle)x;
				RectangleBase.FrameRectangle second = (RectangleBase.FrameRectangle)y;
				double difference = first.x - second.x;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				difference = first.y - second.y;
				if (difference < 0.0)
				{
					return -1;
				}
				if (difference > 0.0)
				{
					return 1;
				}
				return 0;
			}
		}
		/// <summary>
		/// Orders nodes by GetX, or by GetY when sortByX is false, and breaks ties with the other
		/// coordinate, so SplitRecursively can cut a sorted range near its middle along one axis.
		/// </summary>
		internal class AxisComparer : IComparer
		{
			internal LayoutGraph graph;
			internal bool sortByX;
			internal AxisComparer(LayoutGraph graph, bool sortByX)
			{
				this.graph = graph;
				this.sortByX = sortByX;
			}
			int IComparer.Compare(object x, object y)
			{
				double difference = this.sortByX ? (this.graph.GetX((Vertex)x) - this.graph.GetX((Vertex)y)) : (this.graph.GetY((Vertex)x) - this.graph.GetY((Vertex)y));
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				difference = (!this.sortByX ? (this.graph.GetX((Vertex)x) - this.graph.GetX((Vertex)y)) : (this.graph.GetY((Vertex)x) - this.graph.GetY((Vertex)y)));
				if (difference > 0.0)
				{
					return 1;
				}
				if (difference < 0.0)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
