/*
 * Routes graph edges around nodes by treating each edge as a chain of points. Springs pull each
 * point toward its neighbours, and every node, modelled as a padded circle, repels it. Apply
 * checks node sizes and runs an optional core layouter. It can then merge nodes that share a
 * center, build a uniform grid of circle obstacles, and route each selected edge with RouteEdge.
 * Each edge is subdivided coarse to fine, relaxed with adaptive step sizes and pruned of collinear
 * bends. Apply then restores merged nodes and lays out self-loops.
 */
using System;
using System.Collections;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Geometry;
using Ranking;
namespace OrthogonalRouting
{
	/// <summary>
	/// This class provides an alternative edge routing approach based on
	/// organic modeling of spring forces and repulsion forces between edges
	/// and nodes of a graph.
	/// <para>
	/// It is deterministic: the small random perturbations use a fixed seed.
	/// </para>
	/// </summary>
	/// <seealso cref="P:OrganicEdgeRouter.UsingBends"/>
	internal class OrganicEdgeRouter : ICoreLayouterHolder
	{
		/// <summary>
		/// Scales the per-level energy threshold in RouteEdge: relaxation stops once average energy
		/// per point falls below EnergyFactor times (level + 2), e.g. 1.2 * 4 = 4.8 at level 2.
		/// </summary>
		private const double EnergyFactor = 1.2;

		private const double SpringStrength = 3.0;

		private static readonly string NodeSizeCheckedKey;

		private ILayoutStep coreLayouter;

		private LayoutGraph currentGraph;

		private RectangleBase.FrameRectangle bounds;

		private double totalEnergy;

		/// <summary>
		/// Uniform spatial grid indexed [row][column] covering the graph bounds; each cell lists
		/// every circle obstacle whose bounding square overlaps it, so one obstacle may sit in
		/// several cells.
		/// </summary>
		private ObjectList[][] grid;

		/// <summary>
		/// Chain of points of the edge being routed: FirstCell is the source end, and GetPrevious
		/// walks toward the target end at LastCell.
		/// </summary>
		private ObjectLinkedList points;

		/// <summary>
		/// Recycled ForcePoint objects reused by CreatePoint, filled by ReleasePoint and
		/// ReleaseAllPoints.
		/// </summary>
		private ObjectLinkedList pointPool;

		private double halfDistanceSquared;

		private double doubleDistanceSquared;

		private double cellWidth;

		private double cellHeight;

		private int columns;

		private int rows;

		/// <summary>
		/// Counter bumped before each grid scan; an obstacle whose VisitStamp equals it was already
		/// handled in this scan, which stops obstacles spanning several cells from being counted
		/// twice.
		/// </summary>
		private int visitStamp;

		/// <summary>
		/// Seeded sampler used for the jitter in ComputeForce.
		/// </summary>
		private RandomSampler random;

		private double initialStepSize;

		private double maxStepSize;

		private double minStepSize;

		private double searchRadius;

		/// <summary>
		/// Indices of the current edge's end nodes; obstacles carrying these indices are skipped so
		/// an edge is never repelled by its own endpoints.
		/// </summary>
		private int sourceIndex;

		private int targetIndex;

		public static readonly object RouteEdgeKey;

		private double minimalDistance;

		private bool usingBends;

		private bool routingAll;

		private ObjectList obstacles;

		/// <summary>
		/// When true, nodes with identical centers are merged before routing, overlapping obstacles
		/// are shrunk, and bends that are too close together are dropped.
		/// </summary>
		private bool edgeNodeOverlapAllowed = true;

		public OrganicEdgeRouter() : this(10.0)
		{
		}

		public OrganicEdgeRouter(double minNodeDistance)
		{
			minimalDistance = minNodeDistance;
		}

		/// <summary>
		/// Validates node sizes only when no earlier stage has registered NodeSizeCheckedKey. A
		/// zero-sized node yields false instead of an exception; otherwise the result comes from
		/// the core layouter, or true when none is set.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
		{
			bool result;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				try
				{
					CheckNodeSizes(graph);
				}
				catch (ArgumentException)
				{
					result = false;
					return result;
				}
			}
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			return true;
		}

		public virtual bool EdgeNodeOverlapAllowed
		{
            get => edgeNodeOverlapAllowed;
            set => edgeNodeOverlapAllowed = value;
        }

		/// <summary>
		/// Order matters here. The size check runs before the core layouter. Merging happens before
		/// the obstacle grid is built, so merged nodes become single obstacles. Restoration must
		/// follow routing, so the routed paths can be copied back onto the original edges.
		/// </summary>
		public virtual void Apply(LayoutGraph graph)
		{
			bool sizeCheckAdded = false;
			if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
			{
				CheckNodeSizes(graph);
				// Registering the flag lets nested stages skip a repeated size check; it is
				// removed at the end only if this call added it.
				graph.SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
				sizeCheckAdded = true;
			}
			if (coreLayouter != null)
			{
				coreLayouter.Apply(graph);
			}
			GraphMutator mutator = new GraphMutator(graph);
			IMutablePropertyStore edgeMap = graph.CreateEdgeMap();
			NodeList mergedNodes = null;
			if (edgeNodeOverlapAllowed)
			{
				mergedNodes = MergeCoincidentNodes(graph, edgeMap, mutator);
			}
			obstacles = new ObjectList(graph.NodeCount);
			ITypedAccessor routeEdge = null;
			if (Initialize(graph))
			{
				routeEdge = graph.GetDataProvider(RouteEdgeKey);
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					// Without a RouteEdgeKey provider every edge is routed; otherwise only edges
					// whose value is true.
					if (routeEdge == null || routeEdge.GetBoolValue(edge))
					{
						if (!usingBends)
						{
							LayoutUtilities.ResetEdgeRoute(graph, edge);
						}
						RouteEdge(edge);
						// A route whose bends turn back on themselves is discarded in favour of
						// the straight edge.
						if (HasSharpTurn(graph.GetPath(edge)))
						{
							LayoutUtilities.ResetEdgeRoute(graph, edge);
						}
					}
					edgeCursor.Advance();
				}
				Cleanup();
			}
			if (edgeNodeOverlapAllowed)
			{
				RestoreMergedNodes(mergedNodes, graph, edgeMap, mutator);
			}
			graph.RegisterEdgeMap(edgeMap);
			// Self-loops have coinciding end nodes, so they are laid out separately. When a
			// RouteEdgeKey provider exists, the negated provider tells the self-loop layouter to
			// keep the layout of loops that were not selected for routing.
			SelfLoopLayouter selfLoopLayouter = new SelfLoopLayouter();
			selfLoopLayouter.LayoutStyle = Visibility.DifferentNodeSize;
			if (routeEdge != null)
			{
				graph.SetDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutKey, ProviderFactory.Negated(routeEdge));
			}
			selfLoopLayouter.Apply(graph);
			if (routeEdge != null)
			{
				graph.RemoveDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutKey);
			}
			if (sizeCheckAdded)
			{
				graph.RemoveDataProvider(NodeSizeCheckedKey);
			}
		}

		/// <summary>
		/// Walks every triple of consecutive points and converts the angle between the incoming and
		/// outgoing vectors to degrees. The path counts as sharply turning if any angle lies
		/// strictly between 90 and 270. Paths with fewer than three points never qualify.
		/// </summary>
		private bool HasSharpTurn(PointPath path)
		{
			bool result = false;
			Point2[] pathPoints = path.ToArray();
			if (pathPoints.Length > 2)
			{
				for (int i = 0; i < pathPoints.Length - 2; i++)
				{
					Point2 first = pathPoints[i];
					Point2 middle = pathPoints[i + 1];
					Point2 last = pathPoints[i + 2];
					Vector incoming = new Vector(first, middle);
					Vector outgoing = new Vector(middle, last);
					double angle = Vector.AngleBetween(incoming, outgoing);
					double degrees = angle * 180.0 / 3.1415926535897931;
					if (degrees > 90.0 && degrees < 270.0)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		private void CheckNodeSizes(LayoutGraph graph)
		{
			CheckSizes(graph, graph);
		}

		/// <summary>
		/// Nodes flagged by the DataKeys.GroupDpKey provider go to CheckGroupNodeSize, all others
		/// to CheckNodeSize; with no such provider every node is treated as a normal node.
		/// </summary>
		private void CheckSizes(IDataProvider dataProvider, ILabelLayoutHost layoutHost)
		{
			ITypedAccessor groupNodes = dataProvider.GetDataProvider(DataKeys.GroupDpKey);
			if (groupNodes == null)
			{
				groupNodes = ProviderFactory.Constant(false);
			}
			IObjectIterator nodes = dataProvider.GetNodes();
			while (nodes.HasNext)
			{
				object node = nodes.Next();
				if (!groupNodes.GetBoolValue(node))
				{
					CheckNodeSize(layoutHost, node);
				}
				else
				{
					CheckGroupNodeSize(layoutHost, node);
				}
			}
		}

		/// <summary>
		/// Throws ArgumentException for zero width or height, because such a node would give a
		/// degenerate obstacle; TryApply turns this into a false result.
		/// </summary>
		protected virtual void CheckNodeSize(ILabelLayoutHost layoutHost, object node)
		{
			IRectangle nodeLayout = layoutHost.GetNodeLayout(node);
			if (nodeLayout.Width == 0.0 || nodeLayout.Height == 0.0)
			{
				throw new ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		protected virtual void CheckGroupNodeSize(ILabelLayoutHost layoutHost, object node)
		{
			IRectangle nodeLayout = layoutHost.GetNodeLayout(node);
			if (nodeLayout.Width == 0.0 || nodeLayout.Height == 0.0)
			{
				throw new ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		/// <summary>
		/// Undoes MergeCoincidentNodes. Each edge of a temporary node carries a routed path and
		/// maps through edgeMap to its original edge. That path is copied onto the original edge
		/// before the temporary node is removed. The mutator's pending work is processed first.
		/// </summary>
		private void RestoreMergedNodes(NodeList mergedNodes, LayoutGraph graph, IMutablePropertyStore edgeMap, GraphMutator mutator)
		{
			if (mergedNodes == null)
			{
				return;
			}
			mutator.ProcessPending();
			INodeCursor nodeCursor = mergedNodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex mergedNode = nodeCursor.Node;
				IEdgeCursor edgeCursor = mergedNode.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					PointPath path = graph.GetPath(edge);
					Edge originalEdge = (Edge)edgeMap.GetValue(edge);
					graph.SetPath(originalEdge, path);
					edgeCursor.Advance();
				}
				graph.RemoveNode(mergedNode);
				nodeCursor.Advance();
			}
		}

		private Vertex MergeNodes(NodeList nodes, LayoutGraph graph, IMutablePropertyStore edgeMap, GraphMutator mutator)
		{
			if (nodes.Count < 2)
			{
				return null;
			}
			Vertex mergedNode = graph.CreateNode();
			double maxWidth = 0.0;
			double maxHeight = 0.0;
			INodeCursor nodeCursor = nodes.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				maxWidth = Math.Max(maxWidth, graph.GetWidth(node));
				maxHeight = Math.Max(maxHeight, graph.GetHeight(node));
				nodeCursor.Advance();
			}
			graph.SetSize(mergedNode, maxWidth, maxHeight);
			graph.SetCenter(mergedNode, graph.GetCenter(nodes.GetFirstNode()));
			INodeCursor mergeCursor = nodes.GetNodeCursor();
			while (mergeCursor.IsValid)
			{
				Vertex node = mergeCursor.Node;
				IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					PointPath path = graph.GetPath(edge);
					Edge newEdge;
					if (edge.Source == node)
					{
						newEdge = graph.CreateEdge(mergedNode, edge.Target);
					}
					else
					{
						newEdge = graph.CreateEdge(edge.Source, mergedNode);
					}
					graph.SetPath(newEdge, path);
					edgeMap.SetObject(newEdge, edge);
					mutator.AddEdge(edge);
					edgeCursor.Advance();
				}
				mutator.AddVertex(node);
				mergeCursor.Advance();
			}
			return mergedNode;
		}

		/// <summary>
		/// Sorting by center x, then y, places nodes with equal centers next to each other. One
		/// pass then collects each run of exactly equal centers and merges every run of two or
		/// more. The final run is handled after the loop.
		/// </summary>
		private NodeList MergeCoincidentNodes(LayoutGraph graph, IMutablePropertyStore edgeMap, GraphMutator mutator)
		{
			NodeList mergedNodes = new NodeList();
			if (graph.NodeCount < 2)
			{
				return mergedNodes;
			}
			Vertex[] nodes = graph.GetNodeArray();
			ArraySorter.Sort(nodes, new OrganicEdgeRouter.NodeOrderComparer(this, graph));
			Point2 groupCenter = graph.GetCenter(nodes[0]);
			NodeList group = new NodeList(nodes[0]);
			for (int i = 1; i < nodes.Length; i++)
			{
				Vertex node = nodes[i];
				Point2 center = graph.GetCenter(node);
				if (groupCenter.Equals(center))
				{
					group.Add(node);
				}
				else
				{
					if (group.Count > 1)
					{
						Vertex mergedNode = MergeNodes(group, graph, edgeMap, mutator);
						mergedNodes.Add(mergedNode);
					}
					groupCenter = center;
					group.Clear();
					group.Add(node);
				}
			}
			if (group.Count > 1)
			{
				Vertex mergedNode = MergeNodes(group, graph, edgeMap, mutator);
				mergedNodes.Add(mergedNode);
			}
			return mergedNodes;
		}

		/// <summary>
		/// Prepares shared state for routing. It seeds the random sampler with 42 for repeatable
		/// results. It sizes a grid of about NodeCount + 1 cells shaped to the bounds' aspect
		/// ratio. Then it adds a circle obstacle per node, padded by minimalDistance.
		/// </summary>
		private bool Initialize(LayoutGraph graph)
		{
			currentGraph = graph;
			points = new ObjectLinkedList();
			pointPool = new ObjectLinkedList();
			bounds = new RectangleBase.FrameRectangle();
			GraphBounds graphBounds = graph.GetBounds();
			bounds.SetBounds(graphBounds.X, graphBounds.Y, graphBounds.Width, graphBounds.Height);
			random = new RandomSampler(42L);
			int cellCount = 1 + currentGraph.NodeCount;
			// Example: 15 nodes give 16 cells; for bounds 200x100, columns = ceil(4 * 2) = 8 and
			// rows = ceil(16 / 8) = 2, so each cell is 25 by 50.
			columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((double)cellCount) * bounds.width / bounds.height));
			rows = Math.Max(1, (int)Math.Ceiling((double)cellCount / (double)columns));
			cellWidth = bounds.width / (double)columns;
			cellHeight = bounds.height / (double)rows;
			grid = (ObjectList[][])UtilityHelpers.CreateJaggedArray(typeof(ObjectList), rows, columns);
			// Initial list capacity per cell, at least 5; with 15 nodes and 16 cells it stays 5.
			int capacity = 5 + currentGraph.NodeCount / (4 * rows * columns);
			for (int i = rows - 1; i >= 0; i--)
			{
				ObjectList[] gridRow = grid[i];
				for (int j = columns - 1; j >= 0; j--)
				{
					gridRow[j] = new ObjectList(capacity);
				}
			}
			INodeCursor nodeCursor = currentGraph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				IRectangle nodeLayout = currentGraph.GetNodeLayout(node);
				AddObstacle(node.Index, nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height, minimalDistance);
				nodeCursor.Advance();
			}
			if (edgeNodeOverlapAllowed)
			{
				ShrinkOverlappingObstacles();
			}
			SetDistanceParameters(minimalDistance);
			visitStamp = 0;
			return currentGraph != null;
		}

		/// <summary>
		/// Compares every pair of obstacles. A pair closer than the sum of their base radii plus 3
		/// is shrunk by the ratio of the actual to the required distance. Each radius keeps the
		/// smallest value from any pair, so shrinking never grows a radius back.
		/// </summary>
		private void ShrinkOverlappingObstacles()
		{
			for (int i = 0; i < obstacles.Count; i++)
			{
				OrganicEdgeRouter.CircleObstacle first = (OrganicEdgeRouter.CircleObstacle)obstacles.GetElementAt(i);
				for (int j = i + 1; j < obstacles.Count; j++)
				{
					OrganicEdgeRouter.CircleObstacle second = (OrganicEdgeRouter.CircleObstacle)obstacles.GetElementAt(j);
					double distance = Point2.Distance(first.X, first.Y, second.X, second.Y);
					double requiredDistance = first.BaseRadius + second.BaseRadius + 3.0;
					if (distance < requiredDistance)
					{
						// Example: base radii 35 and 25 at distance 40 need 63, ratio about 0.635,
						// giving radii of about 22.2 and 15.9.
						double ratio = distance / requiredDistance;
						double firstRadius = first.BaseRadius * ratio;
						double secondRadius = second.BaseRadius * ratio;
						first.Radius = Math.Min(first.Radius, firstRadius);
						second.Radius = Math.Min(second.Radius, secondRadius);
					}
				}
			}
		}

		/// <summary>
		/// Encloses the rectangle in the circle through its corners, plus padding. A 30x40 node
		/// with padding 10 gets radius 25 + 10 = 35, centered on the rectangle, with weight 2.
		/// </summary>
		private void AddObstacle(int index, double x, double y, double width, double height, double padding)
		{
			double radius = Math.Sqrt(width * width + height * height) * 0.5 + padding;
			OrganicEdgeRouter.CircleObstacle obstacle = new OrganicEdgeRouter.CircleObstacle(index, x + width / 2.0, y + height / 2.0, radius, 2.0);
			obstacles.Add(obstacle);
			InsertIntoGrid(obstacle);
		}

		/// <summary>
		/// Registers the obstacle in every cell touched by its bounding square, clamped to the grid
		/// so circles reaching past the bounds still land in edge cells.
		/// </summary>
		private void InsertIntoGrid(OrganicEdgeRouter.CircleObstacle obstacle)
		{
			int minColumn = (int)((obstacle.X - obstacle.Radius - bounds.x) / cellWidth);
			int minRow = (int)((obstacle.Y - obstacle.Radius - bounds.y) / cellHeight);
			int maxColumn = (int)((obstacle.X + obstacle.Radius - bounds.x) / cellWidth);
			int maxRow = (int)((obstacle.Y + obstacle.Radius - bounds.y) / cellHeight);
			int firstColumn = Math.Max(0, minColumn);
			int firstRow = Math.Max(0, minRow);
			int lastColumn = Math.Min(columns - 1, maxColumn);
			int lastRow = Math.Min(rows - 1, maxRow);
			for (int i = firstRow; i <= lastRow; i++)
			{
				ObjectList[] gridRow = grid[i];
				for (int j = firstColumn; j <= lastColumn; j++)
				{
					gridRow[j].Add(obstacle);
				}
			}
		}

		/// <summary>
		/// Tests the segment from (x1,y1) to (x2,y2) against obstacles in grid cells within
		/// searchRadius of its bounding box. Obstacles of the two ignored node indices are skipped.
		/// A hit is an endpoint inside the circle, or a perpendicular foot on the segment closer
		/// than the radius.
		/// </summary>
		private bool IntersectsObstacle(double x1, double y1, double x2, double y2, int ignoredIndex1, int ignoredIndex2)
		{
			double dx = x2 - x1;
			double dy = y2 - y1;
			double length = Math.Sqrt(dx * dx + dy * dy);
			int minColumn = (int)Math.Floor((Math.Min(x1, x2) - bounds.x - searchRadius) / cellWidth);
			int minRow = (int)Math.Floor((Math.Min(y1, y2) - bounds.y - searchRadius) / cellHeight);
			int maxColumn = (int)Math.Floor((Math.Max(x1, x2) - bounds.x + searchRadius) / cellWidth) + 1;
			int maxRow = (int)Math.Floor((Math.Max(y1, y2) - bounds.y + searchRadius) / cellHeight) + 1;
			minColumn = Math.Max(0, minColumn);
			minRow = Math.Max(0, minRow);
			maxColumn = Math.Min(maxColumn, grid[0].Length);
			maxRow = Math.Min(maxRow, grid.Length);
			visitStamp++;
			for (int i = minRow; i < maxRow; i++)
			{
				ObjectList[] gridRow = grid[i];
				for (int j = minColumn; j < maxColumn; j++)
				{
					ObjectList cell = gridRow[j];
					for (int k = cell.Count - 1; k >= 0; k--)
					{
						OrganicEdgeRouter.CircleObstacle obstacle = (OrganicEdgeRouter.CircleObstacle)cell.GetElementAt(k);
						if (obstacle.VisitStamp != visitStamp)
						{
							obstacle.VisitStamp = visitStamp;
							if (obstacle.SourceIndex != ignoredIndex1 && obstacle.SourceIndex != ignoredIndex2)
							{
								double offsetX = obstacle.X - x1;
								double offsetY = obstacle.Y - y1;
								// Projection is the signed distance along the segment to the foot
								// of the perpendicular from the obstacle center; subtracting that
								// component leaves the perpendicular offset.
								double projection = (offsetX * dx + offsetY * dy) / length;
								double factor = -projection / length;
								double perpendicularX = offsetX + factor * dx;
								double perpendicularY = offsetY + factor * dy;
								double distance = Math.Sqrt(perpendicularX * perpendicularX + perpendicularY * perpendicularY);
								if (!(distance > obstacle.Radius))
								{
									double startDistance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
									if (startDistance < obstacle.Radius)
									{
										return true;
									}
									double endOffsetX = obstacle.X - x2;
									double endOffsetY = obstacle.Y - y2;
									double endDistance = Math.Sqrt(endOffsetX * endOffsetX + endOffsetY * endOffsetY);
									if (endDistance < obstacle.Radius)
									{
										return true;
									}
									if (projection >= 0.0 && projection < length && distance < obstacle.Radius)
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Derives all distance-dependent tuning from one length. For distance 10 it sets initial
		/// step 2.0, step limits 6 and 0.1, squared thresholds 400 and 25, and searchRadius 120.
		/// </summary>
		private void SetDistanceParameters(double distance)
		{
			initialStepSize = 1.5 + distance * 0.05;
			minimalDistance = distance;
			maxStepSize = distance * 0.6;
			minStepSize = 0.1;
			doubleDistanceSquared = 2.0 * distance;
			doubleDistanceSquared *= doubleDistanceSquared;
			halfDistanceSquared = 0.5 * distance;
			halfDistanceSquared *= halfDistanceSquared;
			searchRadius = 2.0 * distance + 100.0;
		}

		/// <summary>
		/// Drops per-run references so grid and point lists can be collected once all edges are
		/// routed.
		/// </summary>
		private void Cleanup()
		{
			currentGraph = null;
			points = null;
			grid = null;
			pointPool = null;
		}

		/// <summary>
		/// Builds the edge's point chain as source center, kept bends, then target center, with
		/// port offsets added. If any segment hits an obstacle, or RoutingAll is set, the chain is
		/// relaxed level by level. Each level halves the segment length limit from 64 times the
		/// minimal distance downward. The interior points, minus collinear ones, become the new
		/// bends.
		/// </summary>
		private void RouteEdge(Edge edge)
		{
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			sourceIndex = source.Index;
			targetIndex = target.Index;
			IPathLayout pathLayout = currentGraph.GetEdgeLayout(edge);
			points.Clear();
			Point2 offset = pathLayout.TargetPoint;
			IRectangle nodeLayout = currentGraph.GetNodeLayout(target);
			Point2 targetCenter = new Point2(nodeLayout.X + nodeLayout.Width * 0.5 + offset.XCoord, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.YCoord);
			offset = pathLayout.SourcePoint;
			nodeLayout = currentGraph.GetNodeLayout(source);
			Point2 sourceCenter = new Point2(nodeLayout.X + nodeLayout.Width * 0.5 + offset.XCoord, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.YCoord);
			int level = 6;
			double originalDistance = minimalDistance;
			// Level 6 matches 2^6 = 64, so the first subdivision length is 64 times the minimal
			// distance.
			minimalDistance = originalDistance * 64f;
			SetDistanceParameters(minimalDistance);
			totalEnergy = 0.0;
			OrganicEdgeRouter.ForcePoint point = CreatePoint(targetCenter.XCoord, targetCenter.YCoord);
			point.Cell = points.AddLast(point);
			if (pathLayout.GetPointCount() > 0)
			{
				Point2 lastAdded = new Point2(targetCenter.XCoord, targetCenter.YCoord);
				// Bends are read from last to first and pushed to the front, so they end up in
				// source-to-target order after the source is added below.
				for (int i = pathLayout.GetPointCount() - 1; i >= 0; i--)
				{
					Point2 bend = pathLayout.GetPoint(i);
					// With overlap allowed, a bend closer than minimal distance + 20 to the last
					// kept point is dropped.
					if (!edgeNodeOverlapAllowed || Point2.Distance(lastAdded, bend) >= originalDistance + 20.0)
					{
						point = CreatePoint(bend.XCoord, bend.YCoord);
						point.Cell = points.AddFirst(point);
						lastAdded = bend;
					}
				}
			}
			point = CreatePoint(sourceCenter.XCoord, sourceCenter.YCoord);
			point.Cell = points.AddFirst(point);
			bool intersects = false;
			if (routingAll)
			{
				intersects = true;
			}
			else
			{
				ChainLink lastCell = points.LastCell;
				for (ChainLink cell = points.FirstCell; cell != lastCell; cell = cell.GetPrevious())
				{
					OrganicEdgeRouter.ForcePoint start = (OrganicEdgeRouter.ForcePoint)cell.Info;
					OrganicEdgeRouter.ForcePoint end = (OrganicEdgeRouter.ForcePoint)cell.GetPrevious().Info;
					if (intersects = IntersectsObstacle(start.X, start.Y, end.X, end.Y, sourceIndex, targetIndex))
					{
						break;
					}
				}
			}
			// Even without an intersection the chain is written back below, so dropped bends and
			// collinear points are still removed.
			if (intersects)
			{
				// Refines until the chain has at least 8 points or level 0 is reached; with
				// distance 10, segments are split at 320, then 160, and so on.
				while (points.Count < 8)
				{
					if (level <= 0)
					{
						break;
					}
					level--;
					minimalDistance = originalDistance * (1 << level);
					SetDistanceParameters(minimalDistance);
					Subdivide(minimalDistance);
				}
				OrganicEdgeRouter.ForceVector force = new OrganicEdgeRouter.ForceVector();
				ResetPoints(initialStepSize);
				int currentLevel = Math.Max(level, 1);
				bool firstLevel = true;
				double minDistance = Math.Max(10.0, originalDistance * 0.2);
				// Example with distance 10 and currentLevel 3: the first pass reuses the current
				// chain with 110 iterations. Later passes split at 40 and then 20, with 130 and
				// 150 iterations. The loop stops once 10 * 2^0 = 10 reaches the floor of max(10,
				// 2) = 10.
				while (!(originalDistance * (1 << currentLevel) <= minDistance))
				{
					if (currentLevel < 0)
					{
						break;
					}
					if (!firstLevel)
					{
						minimalDistance = originalDistance * (1 << currentLevel);
						SetDistanceParameters(minimalDistance);
						Subdivide(minimalDistance);
						ResetPoints(initialStepSize);
					}
					firstLevel = false;
					currentLevel--;
					// Finer levels get more iterations: 150 minus 20 per remaining level.
					int maxIterations = 150 - currentLevel * 20;
					int warmUpIterations = 30;
					while (true)
					{
						// The first 30 iterations always run. After that the level ends when its
						// iteration budget is spent or average energy per point drops below the
						// threshold.
						if (warmUpIterations-- <= 0)
						{
							if (maxIterations-- <= 0 || !(totalEnergy / points.Count >= EnergyFactor * (double)(currentLevel + 2)))
							{
								break;
							}
						}
						if (points.Count > 2)
						{
							ChainLink lastCell = points.LastCell;
							// The source point is fixed, so its force is cleared here; later
							// segments only add to it.
							OrganicEdgeRouter.ForcePoint first = (OrganicEdgeRouter.ForcePoint)points.FirstCell.Info;
							first.Potential = 0.0;
							first.ForceY = 0.0;
							first.ForceX = 0.0;
							// Repulsion runs over every segment, including the last, so the point
							// before the target also gets the last segment's share.
							for (ChainLink cell = points.FirstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
							{
								OrganicEdgeRouter.ForcePoint repelled = (OrganicEdgeRouter.ForcePoint)cell.Info;
								ComputeRepulsion(repelled);
							}
							// Forces and step sizes are all computed before any point moves, so
							// every point in one iteration sees the same positions. The first and
							// last points stay fixed.
							for (ChainLink cell = points.FirstCell.GetPrevious(); cell != lastCell; cell = cell.GetPrevious())
							{
								OrganicEdgeRouter.ForcePoint moved = (OrganicEdgeRouter.ForcePoint)cell.Info;
								double magnitude = ComputeForce(moved, force);
								UpdateStepSize(moved, force, magnitude);
							}
							for (ChainLink cell = points.FirstCell.GetPrevious(); cell != lastCell; cell = cell.GetPrevious())
							{
								OrganicEdgeRouter.ForcePoint moved = (OrganicEdgeRouter.ForcePoint)cell.Info;
								MovePoint(moved);
							}
						}
						if (points.Count < 3)
						{
							maxIterations = 0;
						}
					}
				}
			}
			// Only interior points become bends; the source and target centers are implied by the
			// nodes.
			pathLayout.ClearPoints();
			if (points.Count > 2)
			{
				RemoveCollinearPoints();
				ChainLink lastCell = points.LastCell;
				for (ChainLink cell = points.FirstCell.GetPrevious(); cell != lastCell; cell = cell.GetPrevious())
				{
					OrganicEdgeRouter.ForcePoint bendPoint = (OrganicEdgeRouter.ForcePoint)cell.Info;
					pathLayout.AddPoint(bendPoint.X, bendPoint.Y);
				}
			}
			// Returns all chain points to the pool and restores the user's minimal distance that
			// the level loop changed.
			ReleaseAllPoints();
			minimalDistance = originalDistance;
		}

		/// <summary>
		/// Slides a window of anchor, middle and current point along the chain. The middle point is
		/// removed when the current point lies within 0.5 of the line through anchor and middle,
		/// since its squared offset is under 0.25. After a removal the anchor stays, so long
		/// straight runs collapse to their two ends.
		/// </summary>
		private void RemoveCollinearPoints()
		{
			double tolerance = 0.25;
			if (points.Count < 3)
			{
				return;
			}
			ChainLink cell = points.FirstCell;
			OrganicEdgeRouter.ForcePoint point = (OrganicEdgeRouter.ForcePoint)cell.Info;
			double anchorX = point.X;
			double anchorY = point.Y;
			cell = cell.GetPrevious();
			point = (OrganicEdgeRouter.ForcePoint)cell.Info;
			double middleX = point.X;
			double middleY = point.Y;
			cell = cell.GetPrevious();
			while (cell != null)
			{
				point = (OrganicEdgeRouter.ForcePoint)cell.Info;
				double directionX = middleX - anchorX;
				double directionY = middleY - anchorY;
				double currentX = point.X;
				double currentY = point.Y;
				double offsetX = currentX - anchorX;
				double offsetY = currentY - anchorY;
				double factor = -(offsetX * directionX + offsetY * directionY) / (directionX * directionX + directionY * directionY);
				double perpendicularX = offsetX + factor * directionX;
				double perpendicularY = offsetY + factor * directionY;
				if (perpendicularX * perpendicularX + perpendicularY * perpendicularY < tolerance)
				{
					ReleasePoint((OrganicEdgeRouter.ForcePoint)points.RemoveCell(cell.GetNext()));
					middleX = currentX;
					middleY = currentY;
				}
				else
				{
					anchorX = middleX;
					anchorY = middleY;
					middleX = currentX;
					middleY = currentY;
				}
				cell = cell.GetPrevious();
			}
		}

		/// <summary>
		/// Reuses a pooled point when one exists, resetting its motion state; otherwise allocates a
		/// new one.
		/// </summary>
		private OrganicEdgeRouter.ForcePoint CreatePoint(double x, double y)
		{
			if (pointPool.Count > 0)
			{
				OrganicEdgeRouter.ForcePoint point = (OrganicEdgeRouter.ForcePoint)pointPool.PopFirst();
				point.Reset();
				point.X = x;
				point.Y = y;
				return point;
			}
			return new OrganicEdgeRouter.ForcePoint(x, y);
		}

		private void ReleasePoint(OrganicEdgeRouter.ForcePoint point)
		{
			pointPool.PushFirst(point);
		}

		private void ReleaseAllPoints()
		{
			pointPool.AppendList(points);
		}

		/// <summary>
		/// Resets the motion state of every interior point to the given step size. Total energy
		/// restarts at 2.4 plus the squared step of each interior point; with 6 points and step 2
		/// that is 2.4 + 4 * 4 = 18.4.
		/// </summary>
		private void ResetPoints(double stepSize)
		{
			ChainLink lastCell = points.LastCell;
			for (ChainLink cell = points.FirstCell.GetPrevious(); cell != lastCell; cell = cell.GetPrevious())
			{
				OrganicEdgeRouter.ForcePoint point = (OrganicEdgeRouter.ForcePoint)cell.Info;
				point.Reset();
				point.StepSize = stepSize;
			}
			totalEnergy = 2.4 + (double)(points.Count - 2) * (stepSize * stepSize);
		}

		/// <summary>
		/// Visits each segment from its later point and splits it with SubdivideSegment. Inserted
		/// points lie behind the cursor, so they are not split again in the same pass.
		/// </summary>
		private void Subdivide(double maxLength)
		{
			for (ChainLink cell = points.FirstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
			{
				SubdivideSegment((OrganicEdgeRouter.ForcePoint)cell.GetNext().Info, (OrganicEdgeRouter.ForcePoint)cell.Info, maxLength);
			}
		}

		/// <summary>
		/// Adds ceil(length / maxLength) - 1 evenly spaced points, at most 10, between start and
		/// end in order. Example: length 100 with maxLength 30 adds 3 points 25 apart.
		/// </summary>
		private void SubdivideSegment(OrganicEdgeRouter.ForcePoint start, OrganicEdgeRouter.ForcePoint end, double maxLength)
		{
			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			double length = Math.Sqrt(dx * dx + dy * dy);
			if (length > maxLength)
			{
				int count = Math.Min(10, (int)Math.Ceiling(length / maxLength) - 1);
				double stepX = dx / (double)(count + 1);
				double stepY = dy / (double)(count + 1);
				double x = start.X + stepX;
				double y = start.Y + stepY;
				for (int i = 0; i < count; i++)
				{
					OrganicEdgeRouter.ForcePoint point = CreatePoint(x, y);
					point.Cell = points.InsertAfter(point, end.Cell);
					x += stepX;
					y += stepY;
				}
			}
		}

		/// <summary>
		/// Computes the obstacle force on the segment from the previous point to this point. It
		/// uses the closed-form integral of an inverse-square field along the segment, split into a
		/// part along the segment and a part normal to it. The sum is assigned to this point and
		/// added to the previous point. Because points are visited in chain order, this point's
		/// total is complete once the next segment adds its share.
		/// </summary>
		private void ComputeRepulsion(OrganicEdgeRouter.ForcePoint point)
		{
			visitStamp++;
			OrganicEdgeRouter.ForcePoint neighbor = (OrganicEdgeRouter.ForcePoint)point.Cell.GetNext().Info;
			double forceX = 0.0;
			double forceY = 0.0;
			double dx = point.X - neighbor.X;
			double dy = point.Y - neighbor.Y;
			double length = Math.Sqrt(dx * dx + dy * dy);
			if (length > 1E-06)
			{
				double inverseLength = 1.0 / length;
				double unitX = dx * inverseLength;
				double unitY = dy * inverseLength;
				int minColumn = (int)Math.Floor((Math.Min(point.X, neighbor.X) - bounds.x - searchRadius) / cellWidth);
				int minRow = (int)Math.Floor((Math.Min(point.Y, neighbor.Y) - bounds.y - searchRadius) / cellHeight);
				int maxColumn = (int)Math.Floor((Math.Max(point.X, neighbor.X) - bounds.x + searchRadius) / cellWidth) + 1;
				int maxRow = (int)Math.Floor((Math.Max(point.Y, neighbor.Y) - bounds.y + searchRadius) / cellHeight) + 1;
				minColumn = Math.Max(0, minColumn);
				minRow = Math.Max(0, minRow);
				maxColumn = Math.Min(maxColumn, grid[0].Length);
				maxRow = Math.Min(maxRow, grid.Length);
				for (int i = minRow; i < maxRow; i++)
				{
					ObjectList[] gridRow = grid[i];
					for (int j = minColumn; j < maxColumn; j++)
					{
						ObjectList cell = gridRow[j];
						for (int k = cell.Count - 1; k >= 0; k--)
						{
							OrganicEdgeRouter.CircleObstacle obstacle = (OrganicEdgeRouter.CircleObstacle)cell.GetElementAt(k);
							if (obstacle.VisitStamp != visitStamp)
							{
								obstacle.VisitStamp = visitStamp;
								if (obstacle.SourceIndex != sourceIndex && obstacle.SourceIndex != targetIndex)
								{
									double fromNeighborX = obstacle.X - neighbor.X;
									double fromNeighborY = obstacle.Y - neighbor.Y;
									double neighborDistance = Math.Sqrt(fromNeighborX * fromNeighborX + fromNeighborY * fromNeighborY);
									double fromPointX = obstacle.X - point.X;
									double fromPointY = obstacle.Y - point.Y;
									double pointDistance = Math.Sqrt(fromPointX * fromPointX + fromPointY * fromPointY);
									// Obstacles are counted when the segment is at least
									// searchRadius long or either end lies within searchRadius
									// plus the radius.
									if (length >= searchRadius || neighborDistance <= searchRadius + obstacle.Radius || pointDistance <= searchRadius + obstacle.Radius)
									{
										double projection = (fromNeighborX * dx + fromNeighborY * dy) / length;
										double factor = -projection / length;
										double perpendicularX = fromNeighborX + factor * dx;
										double perpendicularY = fromNeighborY + factor * dy;
										double distance = Math.Sqrt(perpendicularX * perpendicularX + perpendicularY * perpendicularY);
										double normalX;
										double normalY;
										// An obstacle center exactly on the segment line has no
										// perpendicular, so the segment normal and a tiny distance
										// are used instead.
										if (distance == 0.0)
										{
											normalX = unitY;
											normalY = -unitX;
											distance = 1E-05;
										}
										else
										{
											double scale = -1.0 / distance;
											normalX = perpendicularX * scale;
											normalY = perpendicularY * scale;
										}
										double ratio = 0.999999;
										double along;
										// The effective distance is reduced by the radius so the
										// force rises near the circle's edge. When the circle
										// already covers the point, the distance is scaled by
										// 0.000001, giving a large but finite force.
										if (distance > 0.0)
										{
											if (projection < 0.0)
											{
												if (obstacle.Radius < neighborDistance)
												{
													along = -projection + projection * obstacle.Radius / neighborDistance;
													distance *= 1.0 - obstacle.Radius / neighborDistance;
												}
												else
												{
													along = -projection + projection * ratio;
													distance *= 1.0 - ratio;
												}
											}
											else if (projection > length)
											{
												if (obstacle.Radius < pointDistance)
												{
													along = -projection + (projection - length) * obstacle.Radius / pointDistance;
													distance *= 1.0 - obstacle.Radius / pointDistance;
												}
												else
												{
													along = -projection + (projection - length) * ratio;
													distance *= 1.0 - ratio;
												}
											}
											else
											{
												along = -projection;
												if (obstacle.Radius < distance)
												{
													distance -= obstacle.Radius;
												}
												else
												{
													distance *= 1.0 - ratio;
												}
											}
										}
										else
										{
											distance = 1E-07 * (distance + obstacle.Radius);
											along = -projection;
										}
										// Along and alongEnd are the segment ends' signed
										// positions relative to the perpendicular foot; they are
										// the limits of the integral.
										double alongEnd = along + length;
										double distanceSquared = distance * distance;
										double alongSquared = along * along;
										double alongEndSquared = alongEnd * alongEnd;
										double startRange = Math.Sqrt(alongSquared + distanceSquared);
										double endRange = Math.Sqrt(alongEndSquared + distanceSquared);
										double parallelForce = obstacle.Weight * (1.0 / startRange - 1.0 / endRange);
										double normalForce = obstacle.Weight * (distance * (alongEnd / (distanceSquared * endRange) - along / (distanceSquared * startRange)));
										forceX += unitX * parallelForce + normalX * normalForce;
										forceY += unitY * parallelForce + normalY * normalForce;
									}
								}
							}
						}
					}
				}
				neighbor.ForceX += forceX;
				neighbor.ForceY += forceY;
			}
			point.ForceX = forceX;
			point.ForceY = forceY;
		}

		/// <summary>
		/// Sums spring pulls of strength 3 toward both neighbours, the stored repulsion and a
		/// jitter in [-0.5, 0.5] per axis. The result goes into force, and its length is returned
		/// for UpdateStepSize.
		/// </summary>
		private double ComputeForce(OrganicEdgeRouter.ForcePoint point, OrganicEdgeRouter.ForceVector force)
		{
			OrganicEdgeRouter.ForcePoint firstNeighbor = (OrganicEdgeRouter.ForcePoint)point.Cell.GetNext().Info;
			double toFirstX = firstNeighbor.X - point.X;
			double toFirstY = firstNeighbor.Y - point.Y;
			double firstStrength = 3.0;
			double forceX = toFirstX * firstStrength;
			double forceY = toFirstY * firstStrength;
			OrganicEdgeRouter.ForcePoint secondNeighbor = (OrganicEdgeRouter.ForcePoint)point.Cell.GetPrevious().Info;
			double toSecondX = secondNeighbor.X - point.X;
			double toSecondY = secondNeighbor.Y - point.Y;
			double secondStrength = 3.0;
			forceX += toSecondX * secondStrength;
			forceY += toSecondY * secondStrength;
			forceX += point.ForceX;
			forceY += point.ForceY;
			forceX += random.NextDoubleInRange(-0.5, 0.5);
			forceY += random.NextDoubleInRange(-0.5, 0.5);
			force.DeltaX = forceX;
			force.DeltaY = forceY;
			return Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Adjusts the point's step by the cosine between the new and previous force directions.
		/// The step grows by 0.45 times the cosine when it agrees in sign with the stored momentum,
		/// otherwise by 0.15 times it, then is clamped to [minStepSize, maxStepSize]. Example: step
		/// 2, cosine 1, momentum 0.1 gives 2.45. totalEnergy stays the sum of squared steps.
		/// Near-zero forces leave everything unchanged.
		/// </summary>
		private void UpdateStepSize(OrganicEdgeRouter.ForcePoint point, OrganicEdgeRouter.ForceVector force, double magnitude)
		{
			if (magnitude > 1E-05)
			{
				point.PreviousSpeed = point.Speed;
				// The previous velocity components are kept in MaxStepSize and MinStepSize before
				// the new force overwrites VelocityX and VelocityY.
				point.MaxStepSize = point.VelocityX;
				point.MinStepSize = point.VelocityY;
				point.VelocityX = force.DeltaX;
				point.VelocityY = force.DeltaY;
				point.Speed = magnitude;
				double dot = point.VelocityX * point.MaxStepSize + point.VelocityY * point.MinStepSize;
				double cosine = dot / (point.Speed * point.PreviousSpeed);
				totalEnergy -= point.StepSize * point.StepSize;
				if (point.Momentum * cosine > 0.0)
				{
					point.StepSize += cosine * 0.45;
				}
				else
				{
					point.StepSize += cosine * 0.15;
				}
				if (point.StepSize > maxStepSize)
				{
					point.StepSize = maxStepSize;
				}
				else if (point.StepSize < minStepSize)
				{
					point.StepSize = minStepSize;
				}
				totalEnergy += point.StepSize * point.StepSize;
				point.Momentum = cosine;
			}
		}

		/// <summary>
		/// Moves the point by StepSize along the direction of its latest force, dividing by Speed
		/// to normalise the velocity.
		/// </summary>
		private void MovePoint(OrganicEdgeRouter.ForcePoint point)
		{
			if (point.Speed > 0.0)
			{
				double factor = point.StepSize / point.Speed;
				if (factor > 0.0)
				{
					point.X += factor * point.VelocityX;
					point.Y += factor * point.VelocityY;
				}
			}
		}

		public virtual ILayoutStep CoreLayouter
		{
            get => coreLayouter;
            set => coreLayouter = value;
        }

		public virtual double MinimalDistance
		{
            get => minimalDistance;
            set => minimalDistance = value;
        }

		public virtual bool UsingBends
		{
            get => usingBends;
            set => usingBends = value;
        }

		public virtual bool RoutingAll
		{
            get => routingAll;
            set => routingAll = value;
        }

		/// <summary>
		/// Wraps a core layouter so it lays nodes out as if they were larger; see
		/// PaddedNodeLayouter.
		/// </summary>
		public virtual ICoreLayouterHolder CreatePaddedLayouter()
		{
			return new OrganicEdgeRouter.PaddedNodeLayouter(this);
		}

		static OrganicEdgeRouter()
		{
			NodeSizeCheckedKey = "y.layout.router.ORGANIC_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";
			RouteEdgeKey = "y.layout.router.OrganicEdgeRouter.ROUTE_EDGE_DPKEY";
		}

		/// <summary>
		/// Orders nodes by center x, then center y, both ascending, so nodes with equal centers
		/// sort next to each other.
		/// </summary>
		internal class NodeOrderComparer : IComparer
		{
			private LayoutGraph graph;

			private readonly OrganicEdgeRouter owner;

			public NodeOrderComparer(OrganicEdgeRouter owner, LayoutGraph graph)
			{
				this.owner = owner;
				this.graph = graph;
			}

			int IComparer.Compare(object x, object y)
			{
				Vertex first = (Vertex)x;
				Vertex second = (Vertex)y;
				Point2 firstCenter = graph.GetCenter(first);
				Point2 secondCenter = graph.GetCenter(second);
				if (firstCenter.X < secondCenter.X)
				{
					return -1;
				}
				if (firstCenter.X > secondCenter.X)
				{
					return 1;
				}
				if (firstCenter.Y < secondCenter.Y)
				{
					return -1;
				}
				if (firstCenter.Y > secondCenter.Y)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders obstacles by descending radius.
		/// </summary>
		internal class ObstacleComparer : IComparer
		{
			private readonly OrganicEdgeRouter owner;

			int IComparer.Compare(object x, object y)
			{
				OrganicEdgeRouter.CircleObstacle first = (OrganicEdgeRouter.CircleObstacle)x;
				OrganicEdgeRouter.CircleObstacle second = (OrganicEdgeRouter.CircleObstacle)y;
				if (first.Radius < second.Radius)
				{
					return 1;
				}
				if (first.Radius > second.Radius)
				{
					return -1;
				}
				return 0;
			}

			internal ObstacleComparer(OrganicEdgeRouter owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Circle around a node used for intersection and repulsion. Radius may shrink below
		/// BaseRadius when obstacles overlap; SourceIndex links the circle back to its node.
		/// VisitStamp starts at -1, which never equals the scan counter because that counter only
		/// increases from 0.
		/// </summary>
		internal class CircleObstacle
		{
			public double X;

			public double Y;

			public double PreviousRadius;

			public double Slack;

			public int VisitStamp;

			public double Radius;

			public double BaseRadius;

			public double Weight;

			public int SourceIndex;

			public CircleObstacle(int sourceIndex, double x, double y, double radius, double weight)
			{
				X = x;
				Y = y;
				SourceIndex = sourceIndex;
				Radius = radius;
				BaseRadius = radius;
				Weight = weight;
				VisitStamp = -1;
			}
		}

		/// <summary>
		/// Movable chain point. Cell is its link in the points list, needed to reach its neighbours
		/// and to insert next to it.
		/// </summary>
		internal class ForcePoint
		{
			public double StepSize;

			public double X;

			public double Y;

			public double VelocityX;

			public double VelocityY;

			public double Speed;

			public double PreviousSpeed;

			public double Momentum;

			public ChainLink Cell;

			public double MaxStepSize;

			public double MinStepSize;

			public double ForceX;

			public double ForceY;

			public double Potential;

			public ForcePoint(double x, double y)
			{
				Reset();
				X = x;
				Y = y;
			}

			/// <summary>
			/// Speed, PreviousSpeed and VelocityY start at 1E-06 rather than zero, so the first
			/// cosine in UpdateStepSize has a nonzero denominator.
			/// </summary>
			public virtual void Reset()
			{
				PreviousSpeed = 1E-06;
				Momentum = 0.1;
				Speed = 1E-06;
				ForceX = 0.0;
				ForceY = 0.0;
				Potential = 0.0;
				VelocityX = 0.0;
				VelocityY = 1E-06;
				StepSize = 0.0;
				MaxStepSize = 0.0;
				MinStepSize = 1E-06;
			}
		}

		internal class ForceVector
		{
			public double DeltaX;

			public double DeltaY;
		}

		/// <summary>
		/// Enlarges every node to a square before running the core layouter, then restores the
		/// original sizes around each node's new center. The side is the node's diagonal plus 2.5
		/// times the owner's minimal distance; a 30x40 node with distance 10 becomes 75x75. This
		/// leaves room for routes between nodes.
		/// </summary>
		private sealed class PaddedNodeLayouter : ICoreLayouterHolder
		{
			private ILayoutStep coreLayouter;

			private readonly OrganicEdgeRouter owner;

			public bool TryApply(LayoutGraph graph)
			{
				if (coreLayouter != null)
				{
					return coreLayouter.TryApply(graph);
				}
				return true;
			}

			public void Apply(LayoutGraph graph)
			{
				ILayoutStep layouter = CoreLayouter;
				if (layouter != null)
				{
					// Width and height of node i are stored at 2i and 2i + 1 so they can be
					// restored after the core layouter moves the nodes.
					double[] sizes = new double[graph.NodeCount * 2];
					INodeCursor nodeCursor = graph.GetNodeCursor();
					while (nodeCursor.IsValid)
					{
						Vertex node = nodeCursor.Node;
						int index = node.Index << 1;
						IRectangle nodeLayout = graph.GetNodeLayout(node);
						sizes[index++] = nodeLayout.Width;
						sizes[index] = nodeLayout.Height;
						double size = Math.Sqrt(nodeLayout.Width * nodeLayout.Width + nodeLayout.Height * nodeLayout.Height) + owner.minimalDistance * 2.5;
						double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
						double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
						nodeLayout.SetSize(size, size);
						nodeLayout.SetLocation(centerX - size * 0.5, centerY - size * 0.5);
						nodeCursor.Advance();
					}
					layouter.Apply(graph);
					INodeCursor restoreCursor = graph.GetNodeCursor();
					while (restoreCursor.IsValid)
					{
						Vertex node = restoreCursor.Node;
						int index = node.Index << 1;
						IRectangle nodeLayout = graph.GetNodeLayout(node);
						double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
						double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
						nodeLayout.SetSize(sizes[index], sizes[index + 1]);
						nodeLayout.SetLocation(centerX - sizes[index] * 0.5, centerY - sizes[index + 1] * 0.5);
						restoreCursor.Advance();
					}
				}
			}

			public ILayoutStep CoreLayouter
			{
                get => coreLayouter;
                set => coreLayouter = value;
            }

			internal PaddedNodeLayouter(OrganicEdgeRouter owner)
			{
				this.owner = owner;
			}
		}
	}
}
