/*
 * Computes orthogonal and, where allowed, polygonal routes for the edges between the layers of a
 * layered drawing, and lays out the vertical grid rows those layers belong to. The stepper methods
 * (Advance, Rewind, Pause, Resume, Enter, Exit) temporarily insert proxy nodes or proxy edges for
 * side ports, same-layer edges and ports that face back into their own layer. The same instance
 * records these and removes them again. Initialize walks the layers from first to last through
 * RouteLayers. For each gap between layers it feeds the horizontal segments to an
 * IntervalCompactor, pushes later layers down by an accumulated offset, and collects bend points
 * per edge, which are written into the edge paths at the end. The fields currentRow and
 * previousRow carry the grid-row state from one RouteLayers step to RoutePolygonalEdges and on to
 * the next step.
 */
namespace GraphLayout {
	internal class OrthogonalEdgeRouter : ILayoutStepper {
		/// <summary>
		/// Shared collaborator that routes same-layer edges and adds their bounds to the compactor.
		/// It also receives every new MinimumEdgeDistance value.
		/// </summary>
		private SameLayerEdgeRouter sameLayerRouter;

		private EdgePortAssigner portAssigner;

		private App.Grid.Layout.SwimLaneLayouter swimLaneLayouter;

		/// <summary>
		/// Nothing shown assigns this flag, so IsPolygonal only returns false early if it is set
		/// elsewhere.
		/// </summary>
		private bool routeAllOrthogonal;

		/// <summary>
		/// Fallback for IsPolygonal when an edge has no routing settings of its own. It can be
		/// overridden through ApplyLayoutOptions.
		/// </summary>
		private bool polygonalRoutingEnabled = true;

		private bool polygonalGroupRoutingEnabled;

		private bool enforceExactLayering;

		/// <summary>
		/// Defaults used whenever an edge has no OrthogonalRoutingSettings, or for whole layer
		/// pairs in GetMaxBonusDistance and GetMinimumLayerDistance. ApplyLayoutOptions can
		/// overwrite any of them.
		/// </summary>
		private double defaultMinimumSlope = 0.2;

		private double defaultMaxBonusDistance = 150.0;

		private double defaultMinimumPolylineDistance = 10.0;

		private double defaultMinimumLayerDistance = 20.0;

		private double defaultMinimumFirstSegmentLength = 10.0;

		private double defaultMinimumLastSegmentLength = 15.0;

		private double intervalSpacing;

		/// <summary>
		/// Horizontal margin that AddNodeToProfile adds on each side of a node box and around each
		/// port that lies outside it.
		/// </summary>
		private double minimumNodeToEdgeDistance = 10.0;

		private double minimumEdgeDistance = 10.0;

		/// <summary>
		/// The value int.MaxValue is treated by Initialize as "no deadline"; any other value is a
		/// budget in milliseconds.
		/// </summary>
		private long routingTimeLimit = 2147483647L;

		/// <summary>
		/// Kept so that RouteLayers can read the compactor limit options later, during Initialize.
		/// It stays null until ApplyLayoutOptions has run.
		/// </summary>
		private zaldaNia.yFiles.Util.IMap layoutOptions;

		/// <summary>
		/// Proxies created by Advance for edges with west or east ports. Rewind turns them back
		/// into the original edges.
		/// </summary>
		private Collections.IObjectList proxyNodes;

		/// <summary>
		/// Proxies inserted by Advance for same-layer edges with side ports. Pause reads their
		/// positions into the owner's side lines and then destroys them.
		/// </summary>
		private Collections.IObjectList switchProxyNodes;

		/// <summary>
		/// Label nodes built by Advance from routed same-layer distance edges. Resume destroys
		/// them.
		/// </summary>
		private Collections.IObjectList distanceNodes;

		/// <summary>
		/// Created in Enter and set to null in Exit. Both lists exist only between those two calls.
		/// </summary>
		private Collections.IObjectList connectorProxyEdges;

		private Collections.IObjectList sameLayerProxyNodes;

		/// <summary>
		/// Maps each edge to its list of bend points. It exists only while Initialize runs, so
		/// GetBendList must not be called outside it.
		/// </summary>
		private zaldaNia.yFiles.Util.IMap edgeBends;

		/// <summary>
		/// Row of the layer whose top boundary is being placed in the current RouteLayers step. It
		/// is null when the two layers share a row or have none.
		/// </summary>
		private App.Grid.Layout.LayoutSlot currentRow;

		/// <summary>
		/// Last row whose top position is final. RoutePolygonalEdges and GetMinimumHeightBetween
		/// measure the gap from it to currentRow.
		/// </summary>
		private App.Grid.Layout.LayoutSlot previousRow;

		/// <summary>
		/// Sweep event for RoutePolygonalEdges: one x coordinate of a polygonal edge. Each edge
		/// contributes two keys, one for each end of its horizontal span.
		/// </summary>
		internal sealed class SortKey : System.IComparable {
			internal double Coordinate;

			internal object Edge;

			internal SortKey(double coordinate, object edge) {
				Coordinate = coordinate;
				Edge = edge;
			}

			/// <summary>
			/// Orders keys by ascending coordinate. Equal coordinates compare as 0, so the sort
			/// leaves their relative order to ArraySorter.
			/// </summary>
			public int CompareTo(object o) {
				double difference = Coordinate - ((SortKey)o).Coordinate;
				if (difference > 0.0)
					return 1;
				if (difference < 0.0)
					return -1;
				return 0;
			}
		}

		/// <summary>
		/// Orders edges at one node by the relative y of the port where they touch referenceNode.
		/// Larger y sorts first, e.g. ports at y 12 and y 4 give the order 12, 4.
		/// </summary>
		private class EdgeSideComparer : System.Collections.IComparer {
			/// <summary>
			/// Must be set to the node being sorted before each sort. Advance assigns it once per
			/// visited node.
			/// </summary>
			internal GraphAlgorithms.Vertex referenceNode;

			private readonly App.Maps.LayoutGraph graph;

			public EdgeSideComparer(App.Maps.LayoutGraph graph) {
				this.graph = graph;
			}

			/// <summary>
			/// Picks the source or target end of each edge, whichever belongs to referenceNode. An
			/// edge not incident to that node cannot be ordered and raises
			/// InvalidOperationException.
			/// </summary>
			int System.Collections.IComparer.Compare(object x, object y) {
				GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
				GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
				double firstY;
				if (first.Source == referenceNode)
					firstY = graph.GetSourcePointRel(first).YCoord;
				else {
					if (first.Target != referenceNode)
						throw new System.InvalidOperationException();
					firstY = graph.GetTargetPointRel(first).YCoord;
				}
				double secondY;
				if (second.Source == referenceNode)
					secondY = graph.GetSourcePointRel(second).YCoord;
				else {
					if (second.Target != referenceNode)
						throw new System.InvalidOperationException();
					secondY = graph.GetTargetPointRel(second).YCoord;
				}
				if (firstY > secondY)
					return -1;
				if (firstY < secondY)
					return 1;
				return 0;
			}
		}

		/// <summary>
		/// Only the three lists used by Advance and its counterparts are created here. The
		/// Enter/Exit lists and edgeBends are created later, by the methods that use them.
		/// </summary>
		public OrthogonalEdgeRouter(SameLayerEdgeRouter sameLayerRouter, EdgePortAssigner portAssigner, App.Grid.Layout.SwimLaneLayouter swimLaneLayouter) {
			proxyNodes = new ObjectList();
			switchProxyNodes = new ObjectList();
			distanceNodes = new ObjectList();
			this.sameLayerRouter = sameLayerRouter;
			this.portAssigner = portAssigner;
			this.swimLaneLayouter = swimLaneLayouter;
		}

		public virtual bool PolygonalGroupRoutingEnabled {
			get {
				return polygonalGroupRoutingEnabled;
			}
			set {
				polygonalGroupRoutingEnabled = value;
			}
		}

		public virtual bool EnforceExactLayering {
			get {
				return enforceExactLayering;
			}
			set {
				enforceExactLayering = value;
			}
		}

		/// <summary>
		/// Reads optional overrides from the option map. A value is applied only when it has the
		/// right type; otherwise the current setting stays.
		/// </summary>
		internal virtual void ApplyLayoutOptions(zaldaNia.yFiles.Util.IMap options) {
			layoutOptions = options;
			// Each option is checked for IConvertible and then converted to double, so numeric
			// values of any convertible type are accepted.
			object nodeToEdgeDistance = options.Get("DefaultEdgeRouter.minimumNodeToEdgeDistance");
			if (nodeToEdgeDistance is System.IConvertible)
				MinimumNodeToEdgeDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)nodeToEdgeDistance);
			object exactLayering = options.Get("DefaultEdgeRouter.enforceExactLayering");
			// Boolean options are applied only when the stored value is a bool. Other convertible
			// values such as strings are ignored here.
			if (exactLayering is bool)
				EnforceExactLayering = UtilityHelpers.ConvertToBoolean((System.IConvertible)exactLayering);
			object edgeDistance = options.Get("DefaultEdgeRouter.minimumEdgeDistance");
			if (edgeDistance is System.IConvertible)
				MinimumEdgeDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)edgeDistance);
			object groupRouting = options.Get("DefaultEdgeRouter.polygonalGroupRoutingEnabled");
			if (groupRouting is bool)
				PolygonalGroupRoutingEnabled = UtilityHelpers.ConvertToBoolean((System.IConvertible)groupRouting);
			object polygonalRouting = options.Get("DefaultEdgeRouter.polygonalRoutingEnabled");
			if (polygonalRouting is bool)
				polygonalRoutingEnabled = UtilityHelpers.ConvertToBoolean((System.IConvertible)polygonalRouting);
			object maxBonusDistance = options.Get("DefaultEdgeRouter.defaultMaxBonusDist");
			if (maxBonusDistance is System.IConvertible)
				defaultMaxBonusDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)maxBonusDistance);
			object minPolyDistance = options.Get("DefaultEdgeRouter.defaultMinPolyDistance");
			if (minPolyDistance is System.IConvertible)
				defaultMinimumPolylineDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)minPolyDistance);
			object minLayerDistance = options.Get("DefaultEdgeRouter.defaultMinLayerDistance");
			if (minLayerDistance is System.IConvertible)
				defaultMinimumLayerDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)minLayerDistance);
			object minPolyDistanceAgain = options.Get("DefaultEdgeRouter.defaultMinPolyDistance");
			if (minPolyDistanceAgain is System.IConvertible)
				defaultMinimumPolylineDistance = UtilityHelpers.ConvertToDouble((System.IConvertible)minPolyDistanceAgain);
			object minimumSlope = options.Get("DefaultEdgeRouter.defaultMinimumSlope");
			if (minimumSlope is System.IConvertible)
				defaultMinimumSlope = UtilityHelpers.ConvertToDouble((System.IConvertible)minimumSlope);
			object firstSegmentLength = options.Get("DefaultEdgeRouter.defaultMinimumFirstSegmentLength");
			if (firstSegmentLength is System.IConvertible)
				defaultMinimumFirstSegmentLength = UtilityHelpers.ConvertToDouble((System.IConvertible)firstSegmentLength);
			object lastSegmentLength = options.Get("DefaultEdgeRouter.defaultMinimumLastSegmentLength");
			if (lastSegmentLength is System.IConvertible)
				defaultMinimumLastSegmentLength = UtilityHelpers.ConvertToDouble((System.IConvertible)lastSegmentLength);
		}

		/// <summary>
		/// Runs the whole layer-by-layer routing and then copies the bend lists into the edge
		/// paths. Edges without an entry in edgeBends keep whatever points they already had.
		/// </summary>
		public virtual void Initialize(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup) {
			edgeBends = new HashMap();
			// An int.MaxValue limit means no deadline. Otherwise the deadline is now plus the
			// limit, and the Max with now stops a negative limit from producing a deadline in the
			// past.
			long deadline = ((routingTimeLimit == 2147483647L) ? long.MaxValue : System.Math.Max(UtilityHelpers.GetUnixTimeMilliseconds() + routingTimeLimit, UtilityHelpers.GetUnixTimeMilliseconds()));
			RouteLayers(graph, layers, lookup, deadline);
			Collections.IObjectIterator iterator = edgeBends.GetKeys().GetIterator();
			while (iterator.HasNext) {
				Collections.IMapEntry entry = (Collections.IMapEntry)iterator.Next();
				GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)entry.Key;
				GraphAlgorithms.ObjectLinkedList bends = (GraphAlgorithms.ObjectLinkedList)entry.Value;
				App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
				// The old points are cleared first, so the path ends up holding exactly the bends
				// gathered during this run, in the order they were added.
				path.ClearPoints();
				for (GraphAlgorithms.ChainLink cell = bends.FirstCell; cell != null; cell = cell.GetPrevious()) {
					Geometry.PointBase.MutablePoint point = (Geometry.PointBase.MutablePoint)cell.Info;
					path.AddPoint(point.pointX, point.pointY);
				}
			}
			// Dropping the map releases the bend lists and marks the end of the period in which
			// GetBendList may be used.
			edgeBends = null;
		}

		/// <summary>
		/// Inserts proxy nodes beside each node for edges that leave or enter through a west or
		/// east port, whether the edge is same-layer or between layers. Each proxy is recorded so
		/// that Rewind or Pause can undo it. Same-layer distance edges between two neighbouring
		/// nodes are turned into label nodes.
		/// </summary>
		public virtual void Advance(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			// All edge routes are reset before any proxies are inserted, so no old bends survive
			// into the proxy structure.
			App.Maps.LayoutUtilities.ResetEdgeRoutes(graph, false);
			proxyNodes.Clear();
			switchProxyNodes.Clear();
			distanceNodes.Clear();
			Collections.IObjectList westInEdges = new ObjectList(32);
			Collections.IObjectList eastInEdges = new ObjectList(32);
			Collections.IObjectList westOutEdges = new ObjectList(32);
			Collections.IObjectList eastOutEdges = new ObjectList(32);
			Collections.IObjectList westUpperRight = new ObjectList(32);
			Collections.IObjectList eastUpperLeft = new ObjectList(32);
			Collections.IObjectList westUpperLeft = new ObjectList(32);
			Collections.IObjectList eastUpperRight = new ObjectList(32);
			Collections.IObjectList westLowerRight = new ObjectList(32);
			Collections.IObjectList eastLowerLeft = new ObjectList(32);
			Collections.IObjectList westLowerLeft = new ObjectList(32);
			Collections.IObjectList eastLowerRight = new ObjectList(32);
			Collections.IObjectList distanceEdges = new ObjectList(32);
			// Both offset comparers are built from the same layers and lookup. The in-offset one
			// (comparer2) sorts out-edges and the out-offset one (comparer) sorts in-edges,
			// matching their use below.
			System.Collections.IComparer comparer = new EdgeComparers.OutOffsetComparer(graph, layers, lookup);
			System.Collections.IComparer comparer2 = new EdgeComparers.InOffsetComparer(graph, layers, lookup);
			EdgeSideComparer sideComparer = new EdgeSideComparer(graph);
			// Nodes are visited in layer list order. The list is rewired while being walked, so
			// cell is moved forward explicitly after each node.
			for (int i = 0; i < layers.GetLayerCount(); i++) {
				App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
				GraphAlgorithms.ObjectLinkedList nodes = layer.List;
				GraphAlgorithms.Vertex previousNode = null;
				GraphAlgorithms.ChainLink cell = nodes.FirstCell;
				while (cell != null) {
					GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
					App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
					// Only these four node kinds get side proxies. Any other kind is passed over
					// and does not become previousNode.
					if (nodeInfo.Type == App.Grid.Layout.NodeKind.Normal || nodeInfo.Type == App.Grid.Layout.NodeKind.SideProxy || nodeInfo.Type == App.Grid.Layout.NodeKind.SameLayerSideProxy || nodeInfo.Type == App.Grid.Layout.NodeKind.ProxyNode) {
						// Distance edges gathered at the previous qualifying node are routed now
						// that the next node, their right neighbour in this walk, is known. A
						// label node is created only when the same-layer router returns bounds.
						if (distanceEdges.Count != 0) {
							Geometry.RectangleBase.FrameRectangle bounds = sameLayerRouter.LayoutSameLayerEdges(graph, lookup, previousNode, node, distanceEdges);
							if (bounds != null) {
								// The label node takes a copy of the edges, because distanceEdges
								// is cleared right after this.
								distanceNodes.Add(editor.CreateLabelNode(layer, bounds, (GraphAlgorithms.Edge[])distanceEdges.CopyToTypedArray(new GraphAlgorithms.Edge[distanceEdges.Count])));
								GraphAlgorithms.ChainLink lastCell = nodes.LastCell;
								nodes.RemoveCell(lastCell);
								nodes.LinkAfter(lastCell, cell);
							}
						}
						// The comparer has to refer to this node before any of the eight side
						// lists below are sorted.
						sideComparer.referenceNode = node;
						previousNode = node;
						distanceEdges.Clear();
						westUpperRight.Clear();
						westUpperLeft.Clear();
						eastUpperLeft.Clear();
						eastUpperRight.Clear();
						westLowerRight.Clear();
						westLowerLeft.Clear();
						eastLowerLeft.Clear();
						eastLowerRight.Clear();
						// Sorts this node's same-layer edges into eight lists by port side
						// (east/west), by whether the opposite node lies at a higher or lower
						// position, and by UpperSameLayerEdge.
						for (GraphAlgorithms.ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious()) {
							GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeCell.Info;
							GraphAlgorithms.Vertex opposite = edge.GetOpposite(node);
							App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
							App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
							// The sign of this difference says on which side the opposite node
							// sits. E.g. positions 3 and 5 give +2. Zero is treated as "right" on
							// the west branch and as "left" on the east branch.
							int positionOffset = lookup.GetNodeInfo(opposite).Position - nodeInfo.Position;
							App.Maps.PortSide constraint;
							if (edge.Source == node)
								constraint = edgeInfo.SourcePortConstraint;
							else
								constraint = edgeInfo.TargetPortConstraint;
							// A distance edge is collected only from the node with the smaller
							// position (positive offset), so each such edge is routed once.
							if (lookup.GetEdgeInfo(edge).Type == App.Grid.Layout.EdgeKind.SameLayerDistance) {
								if (positionOffset > 0)
									distanceEdges.Add(edge);
							} else {
								// Its points are cleared even when the port constraint puts the
								// edge in no list.
								path.ClearPoints();
								// Edges without a constraint, or with a north, south or any-side
								// constraint, get no side proxy.
								if (constraint != null && !constraint.AtNorth && !constraint.AtSouth && !constraint.AtAnySide) {
									if (constraint.AtEast) {
										if (positionOffset < 0) {
											if (edgeInfo.UpperSameLayerEdge)
												eastUpperLeft.Add(edge);
											else
												eastLowerLeft.Add(edge);
										} else if (edgeInfo.UpperSameLayerEdge)
											eastUpperRight.Add(edge);
										else
											eastLowerRight.Add(edge);
									} else if (positionOffset > 0) {
										if (edgeInfo.UpperSameLayerEdge)
											westUpperRight.Add(edge);
										else
											westLowerRight.Add(edge);
									} else if (edgeInfo.UpperSameLayerEdge)
										westUpperLeft.Add(edge);
									else
										westLowerLeft.Add(edge);
								}
							}
						}
						// In-edges qualify only when their target port is west or east and not
						// north; out-edges, just below, only when their source port is not south.
						westInEdges.Clear();
						eastInEdges.Clear();
						// West-side proxies are linked right after cell. East-side proxies are
						// chained through eastAnchor, which moves to each newly placed cell, so
						// the east group grows outward from the node in insertion order.
						GraphAlgorithms.ChainLink eastAnchor = cell;
						for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
							App.Grid.Layout.IEdgeDescriptor inInfo = lookup.GetEdgeInfo(inEdge);
							if (inInfo.TargetPortConstraint != null && !inInfo.TargetPortConstraint.AtNorth) {
								if (inInfo.TargetPortConstraint.AtWest)
									westInEdges.Add(inEdge);
								else if (inInfo.TargetPortConstraint.AtEast)
									eastInEdges.Add(inEdge);
							}
						}
						westOutEdges.Clear();
						eastOutEdges.Clear();
						for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
							App.Grid.Layout.IEdgeDescriptor outInfo = lookup.GetEdgeInfo(outEdge);
							if (outInfo.SourcePortConstraint != null && !outInfo.SourcePortConstraint.AtSouth) {
								if (outInfo.SourcePortConstraint.AtWest)
									westOutEdges.Add(outEdge);
								else if (outInfo.SourcePortConstraint.AtEast)
									eastOutEdges.Add(outEdge);
							}
						}
						// The order of these blocks, and whether each loop runs forward or
						// backward, fixes the final sequence of proxies on the west side:
						// lower-left, west out-edges, lower-right, upper-left, west in-edges,
						// upper-right.
						if (westLowerLeft.Count > 0) {
							// The list is sorted by port y and then walked from its end. Since
							// each proxy is linked directly after cell, a later insert sits closer
							// to the node than an earlier one.
							CollectionUtils.SortListWith(westLowerLeft, sideComparer);
							for (int j = westLowerLeft.Count - 1; j >= 0; j--) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westLowerLeft.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						// Out-edges leaving through a west port each get a proxy created with the
						// flag true. In-edges, further below, use false.
						if (westOutEdges.Count > 0) {
							CollectionUtils.SortListWith(westOutEdges, comparer2);
							for (int j = 0; j < westOutEdges.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westOutEdges.GetElementAt(j);
								proxyNodes.Add(editor.CreateProxyNode(edge, true));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						if (westLowerRight.Count > 0) {
							CollectionUtils.SortListWith(westLowerRight, sideComparer);
							for (int j = westLowerRight.Count - 1; j >= 0; j--) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westLowerRight.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						if (westUpperLeft.Count > 0) {
							CollectionUtils.SortListWith(westUpperLeft, sideComparer);
							for (int j = 0; j < westUpperLeft.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westUpperLeft.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						if (westInEdges.Count > 0) {
							CollectionUtils.SortListWith(westInEdges, comparer);
							for (int j = 0; j < westInEdges.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westInEdges.GetElementAt(j);
								proxyNodes.Add(editor.CreateProxyNode(edge, false));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						if (westUpperRight.Count > 0) {
							CollectionUtils.SortListWith(westUpperRight, sideComparer);
							for (int j = 0; j < westUpperRight.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)westUpperRight.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkAfter(proxyCell, cell);
							}
						}
						// East-side blocks follow in the order upper-left, east in-edges,
						// upper-right, lower-left, east out-edges, lower-right. Each one is linked
						// before the previous anchor.
						if (eastUpperLeft.Count > 0) {
							CollectionUtils.SortListWith(eastUpperLeft, sideComparer);
							for (int j = eastUpperLeft.Count - 1; j >= 0; j--) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastUpperLeft.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						// East in-edges are sorted with the same comparer as west in-edges, so
						// both sides order their proxies by one rule.
						if (eastInEdges.Count > 0) {
							CollectionUtils.SortListWith(eastInEdges, comparer);
							for (int j = 0; j < eastInEdges.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastInEdges.GetElementAt(j);
								proxyNodes.Add(editor.CreateProxyNode(edge, false));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						if (eastUpperRight.Count > 0) {
							CollectionUtils.SortListWith(eastUpperRight, sideComparer);
							for (int j = eastUpperRight.Count - 1; j >= 0; j--) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastUpperRight.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						if (eastLowerLeft.Count > 0) {
							CollectionUtils.SortListWith(eastLowerLeft, sideComparer);
							for (int j = 0; j < eastLowerLeft.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastLowerLeft.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						if (eastOutEdges.Count > 0) {
							CollectionUtils.SortListWith(eastOutEdges, comparer2);
							for (int j = 0; j < eastOutEdges.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastOutEdges.GetElementAt(j);
								proxyNodes.Add(editor.CreateProxyNode(edge, true));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						if (eastLowerRight.Count > 0) {
							CollectionUtils.SortListWith(eastLowerRight, sideComparer);
							for (int j = 0; j < eastLowerRight.Count; j++) {
								GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)eastLowerRight.GetElementAt(j);
								switchProxyNodes.Add(editor.InsertNode(layer, node, edge));
								GraphAlgorithms.ChainLink proxyCell = nodes.LastCell;
								nodes.RemoveCell(proxyCell);
								nodes.LinkBefore(proxyCell, eastAnchor);
								eastAnchor = proxyCell;
							}
						}
						// The walk resumes from the last east-side cell linked, so the next step
						// starts beyond the cells just inserted on that side.
						cell = eastAnchor;
					}
					cell = cell.GetPrevious();
				}
			}
		}

		/// <summary>
		/// Restores every proxy that Advance created for side-port edges between layers, then
		/// forgets them. Calling it twice does nothing the second time.
		/// </summary>
		public virtual void Rewind(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			for (int i = 0; i < proxyNodes.Count; i++) {
				GraphAlgorithms.Vertex proxy = (GraphAlgorithms.Vertex)proxyNodes.GetElementAt(i);
				editor.ReplaceProxyNode(proxy);
			}
			proxyNodes.Clear();
		}

		/// <summary>
		/// For each same-layer side proxy, the position it reached in the layout is carved into the
		/// owner's top and bottom side lines before the proxy is destroyed. In this way the owner
		/// keeps space for the edge once the proxy is gone.
		/// </summary>
		public virtual void Pause(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			for (int i = 0; i < switchProxyNodes.Count; i++) {
				GraphAlgorithms.Vertex proxy = (GraphAlgorithms.Vertex)switchProxyNodes.GetElementAt(i);
				App.Grid.Layout.INodeDescriptor proxyInfo = lookup.GetNodeInfo(proxy);
				GraphAlgorithms.Vertex owner = proxyInfo.AssociatedNode;
				GraphAlgorithms.Edge edge = proxyInfo.AssociatedEdge;
				App.Grid.Layout.INodeDescriptor ownerInfo = lookup.GetNodeInfo(owner);
				App.Maps.IRectangle ownerLayout = graph.GetNodeLayout(owner);
				// The constraint is read from whichever end of the edge is attached to the owner.
				App.Maps.PortSide side = ((owner == edge.Source) ? lookup.GetEdgeInfo(edge).SourcePortConstraint : lookup.GetEdgeInfo(edge).TargetPortConstraint);
				if ((side != null && side.AtEast) || side.AtWest) {
					if (lookup.GetNodeInfo(owner).Type == App.Grid.Layout.NodeKind.Normal) {
						App.Geometry.Point2 location = graph.GetLocation(proxy);
						App.Geometry.PiecewiseFunction topLine = ownerInfo.CreateSideLine(0, ownerLayout);
						App.Geometry.PiecewiseFunction bottomLine = ownerInfo.CreateSideLine(2, ownerLayout);
						// Proxy to the right of the owner's X: the span runs from the node width
						// to the proxy x. Otherwise it runs from the proxy x up to 0.
						if (location.XCoord > ownerLayout.X) {
							topLine?.ApplyMinRange(ownerLayout.Width, location.XCoord - ownerLayout.X, location.YCoord - ownerLayout.Y);
							bottomLine?.ApplyMaxRange(ownerLayout.Width, location.XCoord - ownerLayout.X, location.YCoord - ownerLayout.Y);
						}
						else {
							topLine?.ApplyMinRange(location.XCoord - ownerLayout.X, 0.0, location.YCoord - ownerLayout.Y);
							bottomLine?.ApplyMaxRange(location.XCoord - ownerLayout.X, 0.0, location.YCoord - ownerLayout.Y);
						}
					}
				}
				// Every recorded proxy is destroyed, even those whose owner is not a Normal node
				// and therefore leaves no mark on the side lines.
				editor.DestroyNode(proxy);
			}
			switchProxyNodes.Clear();
		}

		/// <summary>
		/// Removes the label nodes Advance made for same-layer distance edges. This has to happen
		/// after any step that still needs their bounds.
		/// </summary>
		public virtual void Resume(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			for (int i = 0; i < distanceNodes.Count; i++) {
				GraphAlgorithms.Vertex distanceNode = (GraphAlgorithms.Vertex)distanceNodes.GetElementAt(i);
				editor.DestroyLabelNode(distanceNode);
			}
			distanceNodes.Clear();
		}

		/// <summary>
		/// Prepares same-layer edges and edges whose ports face back into their own layer. It walks
		/// each Normal or ProxyNode node's in-edges and out-edges, and either splits or reroutes
		/// them through the editor. Exit undoes all of this.
		/// </summary>
		public virtual void Enter(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			connectorProxyEdges = new ObjectList(62);
			sameLayerProxyNodes = new ObjectList(62);
			for (int i = 0; i < layers.GetLayerCount(); i++) {
				App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
				for (GraphAlgorithms.ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
					GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
					switch (lookup.GetNodeInfo(node).Type) {
					case App.Grid.Layout.NodeKind.Normal:
					case App.Grid.Layout.NodeKind.ProxyNode: {
						// In-edges are walked from the last, and the neighbour is fetched before
						// the call, because splitting or rerouting can unlink the current edge
						// from the node's list.
						GraphAlgorithms.Edge inEdge = node.LastInEdge;
						while (inEdge != null) {
							GraphAlgorithms.Edge previousInEdge = inEdge.PrevInEdge;
							App.Grid.Layout.IEdgeDescriptor inInfo = lookup.GetEdgeInfo(inEdge);
							App.Grid.Layout.INodeDescriptor sourceInfo = lookup.GetNodeInfo(inEdge.Source);
							// An in-edge from the same layer is a same-layer edge and goes to
							// StepForward. One from another layer goes to StepBackward.
							if (sourceInfo.Layer == i)
								StepForward(graph, layer, inInfo, editor, node, inEdge);
							else
								StepBackward(graph, layer, inInfo, editor, node, inEdge);
							inEdge = previousInEdge;
						}
						GraphAlgorithms.Edge outEdge = node.LastOutEdge;
						while (outEdge != null) {
							GraphAlgorithms.Edge previousOutEdge = outEdge.PrevOutEdge;
							App.Grid.Layout.IEdgeDescriptor outInfo = lookup.GetEdgeInfo(outEdge);
							App.Grid.Layout.INodeDescriptor targetInfo = lookup.GetNodeInfo(outEdge.Target);
							// Same-layer out-edges are skipped here because they are reached from
							// their target as in-edges, so each is handled once.
							if (targetInfo.Layer != i)
								StepBackward(graph, layer, outInfo, editor, node, outEdge);
							outEdge = previousOutEdge;
						}
						break;
					}
					}
				}
			}
		}

		/// <summary>
		/// Splits a same-layer edge when one end has a south port and the other a north port, in
		/// either pairing. The returned node is kept for MergeEdgeAt in Exit. If either constraint
		/// is missing, nothing happens.
		/// </summary>
		public virtual void StepForward(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerList layer, App.Grid.Layout.IEdgeDescriptor edgeInfo, App.Grid.Layout.IGraphEditor editor, GraphAlgorithms.Vertex node, GraphAlgorithms.Edge edge) {
			App.Maps.PortSide sourceSide = edgeInfo.SourcePortConstraint;
			App.Maps.PortSide targetSide = edgeInfo.TargetPortConstraint;
			if (sourceSide != null && targetSide != null) {
				if (sourceSide.AtSouth && targetSide.AtNorth) {
					sameLayerProxyNodes.Add(editor.SplitEdgeAt(layer, edge));
				}
				else if (sourceSide.AtNorth && targetSide.AtSouth) {
					sameLayerProxyNodes.Add(editor.SplitEdgeAt(layer, edge));
				}
			}
		}

		/// <summary>
		/// Reroutes a cross-layer edge through the current layer when its port at this node faces
		/// away from the other layer: a south port on the target, or a north port on the source.
		/// The resulting proxy edge is kept for Exit.
		/// </summary>
		public virtual void StepBackward(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerList layer, App.Grid.Layout.IEdgeDescriptor edgeInfo, App.Grid.Layout.IGraphEditor editor, GraphAlgorithms.Vertex node, GraphAlgorithms.Edge edge) {
			if (node == edge.Target) {
				if (edgeInfo.TargetPortConstraint != null && edgeInfo.TargetPortConstraint.AtSouth) {
					GraphAlgorithms.Edge proxyEdge = editor.RouteThroughLayer(layer, edge, node);
					connectorProxyEdges.Add(proxyEdge);
				}
			}
			else if (edgeInfo.SourcePortConstraint != null && edgeInfo.SourcePortConstraint.AtNorth) {
				GraphAlgorithms.Edge proxyEdge = editor.RouteThroughLayer(layer, edge, node);
				connectorProxyEdges.Add(proxyEdge);
			}
		}

		/// <summary>
		/// Undoes Enter: connector proxies are destroyed first, then the split same-layer edges are
		/// merged. Both lists are then set to null, so each Exit needs a preceding Enter.
		/// </summary>
		public virtual void Exit(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor) {
			for (int i = 0; i < connectorProxyEdges.Count; i++) {
				GraphAlgorithms.Edge proxyEdge = (GraphAlgorithms.Edge)connectorProxyEdges.GetElementAt(i);
				editor.DestroyConnectorProxyForEdge(proxyEdge);
			}
			for (int j = 0; j < sameLayerProxyNodes.Count; j++) {
				GraphAlgorithms.Vertex proxy = (GraphAlgorithms.Vertex)sameLayerProxyNodes.GetElementAt(j);
				editor.MergeEdgeAt(proxy);
			}
			sameLayerProxyNodes.Clear();
			sameLayerProxyNodes = null;
			connectorProxyEdges.Clear();
			connectorProxyEdges = null;
		}

		/// <summary>
		/// Returns true only when both layers have a row and the rows are different objects. A
		/// missing row on either side counts as "same row".
		/// </summary>
		private bool RowsDiffer(App.Grid.Layout.ILayerList firstLayer, App.Grid.Layout.ILayerList secondLayer) {
			App.Grid.Layout.LayoutSlot row = firstLayer.Row;
			App.Grid.Layout.LayoutSlot row2 = secondLayer.Row;
			if (row != null && row2 != null) {
				return row != row2;
			}
			return false;
		}

		/// <summary>
		/// Returns the grid rows lying strictly between two rows, ordered by index. A null bound
		/// means "from the first row" or "to the last row". The result is empty without a partition
		/// grid or when both bounds are null.
		/// </summary>
		private GraphAlgorithms.ObjectLinkedList GetRowsBetween(App.Grid.Layout.LayoutSlot upperRow, App.Grid.Layout.LayoutSlot lowerRow, App.Maps.LayoutGraph graph) {
			App.Grid.Layout.PartitionGrid grid = App.Grid.Layout.PartitionGrid.GetPartitionGrid(graph);
			GraphAlgorithms.ObjectLinkedList rows = new GraphAlgorithms.ObjectLinkedList();
			if (grid != null && (upperRow != null || lowerRow != null))
				if (upperRow == null) {
					// Upper bound missing: rows 0 up to but excluding the lower row. E.g.
					// lowerRow.Index 3 gives rows 0, 1 and 2.
					int size = lowerRow.Index;
					for (int i = 0; i < size; i++)
						rows.AddLast(grid.FindRow(i));
				}
				else if (lowerRow == null) {
					// Lower bound missing: every row after the upper row up to the end of the
					// grid.
					int size = upperRow.Index;
					for (int i = size + 1; i < grid.Rows.Count; i++)
						rows.AddLast(grid.FindRow(i));
				}
				else {
					// Min and Max make the call independent of argument order. E.g. indexes 5 and
					// 2 give rows 3 and 4; adjacent rows give an empty list.
					int first = System.Math.Min(upperRow.Index, lowerRow.Index);
					int last = System.Math.Max(upperRow.Index, lowerRow.Index);
					for (int i = first + 1; i < last; i++)
						rows.AddLast(grid.FindRow(i));
				}
			return rows;
		}

		/// <summary>
		/// Stacks every row above the given one upward from its top edge, each at its minimum
		/// height.
		/// </summary>
		private void PlaceRowsAbove(App.Grid.Layout.LayoutSlot row, App.Maps.LayoutGraph graph) {
			GraphAlgorithms.ObjectLinkedList rows = GetRowsBetween(null, row, graph);
			if (!rows.Empty) {
				// The list is reversed so that the row nearest to the given one is placed first.
				// E.g. the given row at 100 with rows of minimum height 30 and 20 above gives the
				// nearer row 80 and the farther row 50.
				rows.Reverse();
				double position = row.ComputedPosition;
				GraphAlgorithms.ICursor cursor = rows.GetCursor();
				while (cursor.IsValid) {
					App.Grid.Layout.LayoutSlot slot = (App.Grid.Layout.LayoutSlot)cursor.Current;
					position -= slot.MinimumHeight;
					slot.SetComputedPosition(position);
					slot.SetComputedHeight(slot.MinimumHeight);
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Stacks every row below the given one downward from its bottom edge, each at its minimum
		/// height.
		/// </summary>
		private void PlaceRowsBelow(App.Grid.Layout.LayoutSlot row, App.Maps.LayoutGraph graph) {
			GraphAlgorithms.ObjectLinkedList rows = GetRowsBetween(row, null, graph);
			if (!rows.Empty) {
				double position = row.ComputedPosition + row.ComputedHeight;
				GraphAlgorithms.ICursor cursor = rows.GetCursor();
				while (cursor.IsValid) {
					App.Grid.Layout.LayoutSlot slot = (App.Grid.Layout.LayoutSlot)cursor.Current;
					slot.SetComputedPosition(position);
					slot.SetComputedHeight(slot.MinimumHeight);
					position += slot.ComputedHeight;
					cursor.Advance();
				}
			}
		}

		/// <summary>
		/// Places the rows strictly between the two rows one after another, from the upper row's
		/// bottom. It returns the y just past the last one, or the upper row's bottom if none lie
		/// between.
		/// </summary>
		private double PlaceRowsBetween(App.Grid.Layout.LayoutSlot upperRow, App.Grid.Layout.LayoutSlot lowerRow, App.Maps.LayoutGraph graph) {
			double position = upperRow.ComputedPosition + upperRow.ComputedHeight;
			GraphAlgorithms.ObjectLinkedList rows = GetRowsBetween(upperRow, lowerRow, graph);
			GraphAlgorithms.ICursor cursor = rows.GetCursor();
			while (cursor.IsValid) {
				App.Grid.Layout.LayoutSlot slot = (App.Grid.Layout.LayoutSlot)cursor.Current;
				slot.SetComputedPosition(position);
				slot.SetComputedHeight(slot.MinimumHeight);
				position += slot.ComputedHeight;
				cursor.Advance();
			}
			return position;
		}

		/// <summary>
		/// Sums the minimum heights of the rows strictly between the two rows. The result is 0 when
		/// they are adjacent, when there is no grid, or when both are null.
		/// </summary>
		private double GetMinimumHeightBetween(App.Grid.Layout.LayoutSlot upperRow, App.Grid.Layout.LayoutSlot lowerRow, App.Maps.LayoutGraph graph) {
			double height = 0.0;
			GraphAlgorithms.ObjectLinkedList rows = GetRowsBetween(upperRow, lowerRow, graph);
			if (!rows.Empty) {
				GraphAlgorithms.ICursor cursor = rows.GetCursor();
				while (cursor.IsValid) {
					App.Grid.Layout.LayoutSlot slot = (App.Grid.Layout.LayoutSlot)cursor.Current;
					height += slot.MinimumHeight;
					cursor.Advance();
				}
			}
			return height;
		}

		/// <summary>
		/// Processes the layers from top to bottom. Each layer's nodes are moved down by the
		/// accumulated offset, and the compactor places the horizontal segments between that layer
		/// and the next. Whatever extra room RoutePolygonalEdges asks for is added to the offset
		/// for the layers that follow.
		/// </summary>
		private void RouteLayers(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, long deadline) {
			Collections.IObjectList polygonalEdges = new ObjectList(120);
			// Total downward shift applied to all layers not yet processed. Target-layer
			// coordinates are therefore read as stored y plus offset until their own iteration
			// moves them.
			double offset = 0.0;
			IntervalCompactor compactor = new IntervalCompactor();
			// Time left until the deadline, never negative. It is split evenly over the layers for
			// the compactor's iteration limit, e.g. 5000 ms over 10 layers gives 500.
			long remaining = System.Math.Max(0L, deadline - UtilityHelpers.GetUnixTimeMilliseconds());
			compactor.SetIterationLimit((int)System.Math.Min(int.MaxValue, remaining / System.Math.Max(1, layers.GetLayerCount())));
			// With under 10 ms left all three limits are set to 0, above 1,000,000 ms they are
			// unbounded, and in between fixed moderate caps apply. Explicit options below override
			// any of these.
			if (remaining < 10) {
				compactor.SetProfileEdgeLimit(0);
				compactor.SetDenseRowLimit(0);
				compactor.SetConstraintCountLimit(0);
			}
			else if (remaining > 1000000) {
				compactor.SetProfileEdgeLimit(int.MaxValue);
				compactor.SetDenseRowLimit(int.MaxValue);
				compactor.SetConstraintCountLimit(int.MaxValue);
			}
			else {
				compactor.SetProfileEdgeLimit(100);
				compactor.SetDenseRowLimit(20);
				compactor.SetConstraintCountLimit(500);
			}
			// These option values replace the time-based limits, including the iteration limit,
			// whatever time remains.
			if (layoutOptions != null) {
				object simplexDuration = layoutOptions.Get("ChannelRouter.maximalConstraintSimplexDuration");
				if (simplexDuration is System.IConvertible)
					compactor.SetIterationLimit(UtilityHelpers.ConvertToInt32((System.IConvertible)simplexDuration));
				object edgeLimit = layoutOptions.Get("ChannelRouter.segmentMisgraphEdgeLimit");
				if (edgeLimit is System.IConvertible)
					compactor.SetProfileEdgeLimit(UtilityHelpers.ConvertToInt32((System.IConvertible)edgeLimit));
				object constraintsCount = layoutOptions.Get("ChannelRouter.maxConstraintsCount");
				if (constraintsCount is System.IConvertible)
					compactor.SetConstraintCountLimit(UtilityHelpers.ConvertToInt32((System.IConvertible)constraintsCount));
				object graphLimit = layoutOptions.Get("ChannelRouter.segmentMisGraphLimit");
				if (graphLimit is System.IConvertible)
					compactor.SetDenseRowLimit(UtilityHelpers.ConvertToInt32((System.IConvertible)graphLimit));
			}
			compactor.SetSpacing(0.0);
			// Starts at double.MinValue everywhere and is only raised by each node's bottom, so
			// the profile marks the lowest occupied y over all layers processed so far.
			App.Geometry.PiecewiseFunction bottomProfile = new App.Geometry.PiecewiseFunction(double.MinValue, double.MaxValue, double.MinValue);
			for (int i = 0; i < layers.GetLayerCount(); i++) {
				App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
				GraphAlgorithms.NodeList layerNodes = layer.List;
				// Starts at double.MaxValue and is only lowered, so it marks the highest occupied
				// y of this layer's nodes.
				App.Geometry.PiecewiseFunction topProfile = new App.Geometry.PiecewiseFunction(double.MinValue, double.MaxValue, double.MaxValue);
				double layerBottom = double.MinValue;
				for (GraphAlgorithms.ChainLink cell = layerNodes.LastCell; cell != null; cell = cell.GetNext()) {
					GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
					App.Maps.IRectangle nodeLayout = graph.GetNodeLayout(node);
					// This is where each layer receives the shift accumulated from the gaps above
					// it.
					nodeLayout.SetLocation(nodeLayout.X, nodeLayout.Y + offset);
					// The top profile is needed only for the first layer, to place the space above
					// it.
					if (i == 0)
						AddNodeToProfile(graph, lookup, topProfile, node, nodeLayout, 0.0, true);
					AddNodeToProfile(graph, lookup, bottomProfile, node, nodeLayout, 0.0, false);
					layerBottom = System.Math.Max(layerBottom, nodeLayout.Y + nodeLayout.Height);
				}
				compactor.SetUpperBoundary(bottomProfile);
				// The first layer additionally places the edges and grid row above its top. Here
				// this layer's bottom profile is the upper boundary and its own top profile the
				// lower one.
				if (i == 0) {
					compactor.SetLowerBoundary(topProfile);
					sameLayerRouter.ApplyEdgeBounds(graph, compactor, layer, lookup, true, offset);
					swimLaneLayouter.SetGroupDimension(compactor, layer, true, offset);
					// The first row's top is fixed here and the rows above it are stacked upward.
					// This row becomes previousRow for the later gaps.
					currentRow = layer.Row;
					if (currentRow != null)
						compactor.AddIntervalWithBounds(currentRow, 0.0, 0.0, currentRow.TopInset, double.MinValue, false, double.MaxValue, false);
					compactor.Compact();
					sameLayerRouter.ApplyEdgeRoutes(graph, compactor, layer, lookup, true, 0.0);
					swimLaneLayouter.SetPositionsOnGroup(compactor, layer, true, 0.0);
					if (currentRow != null) {
						double rowPosition = compactor.GetPosition(currentRow);
						currentRow.SetComputedPosition(rowPosition);
						PlaceRowsAbove(currentRow, graph);
						previousRow = currentRow;
					}
				}
				// A fresh compaction for the gap below this layer. The bottom-side bounds of the
				// same-layer router and of the swim lanes are registered first.
				compactor.Reset();
				sameLayerRouter.ApplyEdgeBounds(graph, compactor, layer, lookup, false, offset);
				swimLaneLayouter.SetGroupDimension(compactor, layer, false, offset);
				// Highest y of the bottom profile. Dummy nodes in group layers are centred on this
				// line before, or unless, the compactor gives a group position.
				double baseline = bottomProfile.MaxValue;
				compactor.SetBaseOffset(baseline);
				polygonalEdges.Clear();
				// Every layer except the last routes the gap to a following layer. The last layer
				// only closes its grid row, in the else branch.
				if (i < layers.GetLayerCount() - 1) {
					App.Grid.Layout.ILayerList nextLayer = layers.GetLayer(i + 1);
					double extraOffset = 0.0;
					App.Grid.Layout.ILayerList secondNextLayer = ((i < layers.GetLayerCount() - 2) ? layers.GetLayer(i + 2) : null);
					bool hasSourceGroupLayer;
					bool hasTargetGroupLayer;
					// Without polygonal group routing, one or two directly following group-node
					// layers are absorbed into this gap by advancing i. E.g. at i = 3, with source
					// and target group layers at 4 and 5, i becomes 5 and the target is layer 6.
					if (polygonalGroupRoutingEnabled) {
						hasSourceGroupLayer = false;
						hasTargetGroupLayer = false;
					} else {
						switch (nextLayer.Type) {
							case App.Grid.Layout.Level.SourceGroupNodes:
								hasSourceGroupLayer = true;
								hasTargetGroupLayer = secondNextLayer != null && secondNextLayer.Type == App.Grid.Layout.Level.TargetGroupNodes;
								break;
							case App.Grid.Layout.Level.TargetGroupNodes:
								hasSourceGroupLayer = false;
								hasTargetGroupLayer = true;
								break;
							default:
								hasSourceGroupLayer = false;
								hasTargetGroupLayer = false;
								break;
						}
						if (hasSourceGroupLayer && hasTargetGroupLayer)
							i += 2;
						else if (hasSourceGroupLayer || hasTargetGroupLayer)
							i++;
					}
					// First non-group layer below this one. Its nodes have not yet been moved by
					// offset.
					App.Grid.Layout.ILayerList targetLayer = layers.GetLayer(i + 1);
					currentRow = null;
					// Entering a different row adds an interval for the row boundary. It can be
					// placed no higher than halfway into the minimum height of any rows between.
					if (RowsDiffer(layer, targetLayer)) {
						currentRow = targetLayer.Row;
						double gapHeight = GetMinimumHeightBetween(previousRow, currentRow, graph);
						IntervalCompactor.Interval rowInterval = compactor.AddIntervalWithBounds(currentRow, gapHeight, previousRow.BottomInset, currentRow.TopInset, double.MinValue, false, double.MaxValue, true);
						// E.g. previous row at 0 with minimum height 100 and 40 of rows in
						// between: the boundary may not go above 120.
						rowInterval.MinPosition = previousRow.ComputedPosition + previousRow.MinimumHeight + gapHeight * 0.5;
					}
					// targetTop and the target profile include offset, because this layer's nodes
					// are still at their unshifted positions.
					double targetTop = double.MaxValue;
					App.Geometry.PiecewiseFunction targetProfile = new App.Geometry.PiecewiseFunction(double.MinValue, double.MaxValue, double.MaxValue);
					for (GraphAlgorithms.ChainLink cell = targetLayer.List.LastCell; cell != null; cell = cell.GetNext()) {
						GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
						App.Maps.IRectangle nodeLayout = graph.GetNodeLayout(node);
						targetTop = System.Math.Min(targetTop, nodeLayout.Y + offset);
						AddNodeToProfile(graph, lookup, targetProfile, node, nodeLayout, offset, true);
					}
					compactor.SetLowerBoundary(targetProfile);
					// Extra space needed so the closest points of this gap's two profiles are at
					// least MinimumEdgeDistance apart. It later acts as a floor for the shift.
					double minimumExtent = 0.0 - bottomProfile.MinimumDifference(targetProfile) + MinimumEdgeDistance;
					sameLayerRouter.ApplyEdgeBounds(graph, compactor, targetLayer, lookup, true, offset);
					swimLaneLayouter.SetGroupDimension(compactor, targetLayer, true, offset);
					// Plain case: every out-edge of a node in this layer that changes x gets one
					// horizontal segment. Polygonal edges are set aside for the sweep in
					// RoutePolygonalEdges.
					if (!hasSourceGroupLayer && !hasTargetGroupLayer) {
						for (GraphAlgorithms.ChainLink cell = layerNodes.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							// Side proxies are skipped. Their edges are handled through the nodes
							// they stand in for.
							if (node.FirstOutEdge != null) {
								switch (lookup.GetNodeInfo(node).Type) {
								case App.Grid.Layout.NodeKind.SideProxy:
								case App.Grid.Layout.NodeKind.SameLayerSideProxy:
									continue;
								}
								for (GraphAlgorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(edge);
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(edge);
									if (sourcePoint.XCoord != targetPoint.XCoord) {
										if (IsPolygonal(lookup, edge))
											polygonalEdges.Add(edge);
										else {
											double distance = GetMinimumEdgeDistance(graph, lookup, edge);
											// The interval spans the edge's horizontal extent. Its
											// vertical range is bounded only at ends touching a
											// regular node, e.g. source y 100 with first segment
											// 10 gives MinPosition 110.
											IntervalCompactor.Interval interval = compactor.AddInterval(edge, intervalSpacing, distance, sourcePoint.XCoord, true, targetPoint.XCoord, false);
											if (IsRegularNode(lookup.GetNodeInfo(edge.Source)))
												interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, edge, true);
											// The lower bound uses the target's shifted y minus
											// the last segment length, e.g. 200 + 30 - 15 = 215.
											if (IsRegularNode(lookup.GetNodeInfo(edge.Target)))
												interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, edge, false);
										}
									}
									// Edges between regular nodes also contribute their
									// MinimumLength, even vertical ones, which have no interval.
									if (IsRegularNode(lookup.GetNodeInfo(edge.Source)) && IsRegularNode(lookup.GetNodeInfo(edge.Target)))
										minimumExtent = UpdateMinimumLength(graph, lookup, edge, sourcePoint.XCoord, sourcePoint.YCoord, targetPoint.XCoord, targetPoint.YCoord + offset, offset, minimumExtent);
								}
							}
						}
						// Polygonal routing runs after all intervals of this gap are registered,
						// because it queries the compactor for occupied ranges and triggers the
						// placement.
						extraOffset += RoutePolygonalEdges(graph, lookup, layer, layerBottom, targetLayer, targetTop, compactor, polygonalEdges, offset, minimumExtent);
						// Second pass: after placement, each orthogonal edge gets two bends at the
						// segment's y. NaN means the compactor gave no position, and the edge then
						// gets no bends here.
						for (GraphAlgorithms.ChainLink cell = layerNodes.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (node.FirstOutEdge != null) {
								switch (lookup.GetNodeInfo(node).Type) {
								case App.Grid.Layout.NodeKind.SideProxy:
								case App.Grid.Layout.NodeKind.SameLayerSideProxy:
									continue;
								}
								for (GraphAlgorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(edge);
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(edge);
									if (sourcePoint.XCoord != targetPoint.XCoord && !IsPolygonal(lookup, edge)) {
										double segmentY = compactor.GetPosition(edge);
										if (!double.IsNaN(segmentY)) {
											GraphAlgorithms.ObjectLinkedList bends = GetBendList(edge);
											bends.Add(new Geometry.PointBase.MutablePoint(sourcePoint.XCoord, segmentY));
											bends.Add(new Geometry.PointBase.MutablePoint(targetPoint.XCoord, segmentY));
										}
									}
								}
							}
						}
					} else if (hasSourceGroupLayer && hasTargetGroupLayer) {
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							// Both group layers are in play. Degree-2 dummies without a group id
							// form a chain from this layer across both group layers. Its single
							// segment spans from the chain's source x to its final target x.
							if (!swimLaneLayouter.IsLayerBoundary(node)) {
								object groupId = GetGroupId(node, lookup);
								// GetGroupId returns null for every degree-2 node. Those whose
								// successor also has no group id are treated as a plain
								// pass-through chain.
								if (groupId == null) {
									GraphAlgorithms.Vertex target = node.FirstOutEdge.Target;
									object targetGroupId = GetGroupId(target, lookup);
									if (targetGroupId == null) {
										GraphAlgorithms.Edge inEdge = node.FirstInEdge;
										App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
										App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(target.FirstOutEdge);
										if (sourcePoint.XCoord != targetPoint.XCoord) {
											if (IsPolygonal(lookup, inEdge))
												polygonalEdges.Add(inEdge);
											else {
												double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
												IntervalCompactor.Interval interval = compactor.AddInterval(inEdge, intervalSpacing, distance, sourcePoint.XCoord, true, targetPoint.XCoord, false);
												if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
													interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
												if (IsRegularNode(lookup.GetNodeInfo(target.FirstOutEdge.Target)))
													interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, target.FirstOutEdge, false);
											}
										}
										if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)) && IsRegularNode(lookup.GetNodeInfo(target.FirstOutEdge.Target)))
											minimumExtent = UpdateMinimumLength(graph, lookup, inEdge, sourcePoint.XCoord, sourcePoint.YCoord, targetPoint.XCoord, targetPoint.YCoord + offset, offset, minimumExtent);
									}
								}
								else {
									// Grouped node: its in-edges are linked under the group id so
									// they share one position, which later sets the node's y.
									// Vertical in-edges only raise lowestStart, the earliest y
									// allowed for outgoing segments.
									double lowestStart = double.MinValue;
									double centerX = graph.GetCenterX(node);
									for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
										App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
										if (sourcePoint.XCoord != centerX) {
											double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
											IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(inEdge, groupId, intervalSpacing, distance, sourcePoint.XCoord, true, centerX, true);
											if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
												interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
										}
										else
											lowestStart = System.Math.Max(lowestStart, sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true));
									}
									// Outgoing segments of the group get their own fresh key, so
									// they move together but apart from the incoming ones.
									object outgoingKey = new object();
									for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
										GraphAlgorithms.Vertex target = outEdge.Target;
										object targetGroupId = GetGroupId(target, lookup);
										if (targetGroupId == null) {
											GraphAlgorithms.Edge nextEdge = target.FirstOutEdge;
											App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(nextEdge);
											if (targetPoint.XCoord != centerX) {
												double distance = GetMinimumEdgeDistance(graph, lookup, outEdge);
												IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(outEdge, outgoingKey, intervalSpacing, distance, centerX, true, targetPoint.XCoord, false);
												if (IsRegularNode(lookup.GetNodeInfo(nextEdge.Target)))
													interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, nextEdge, false);
												// Outgoing segments may not start above the lowest
												// vertical in-edge end found above. This stays
												// double.MinValue when there is none.
												interval.MinPosition = lowestStart;
											}
										}
										else if (!targetGroupId.Equals(groupId)) {
											// An edge into a different group's node is added as a
											// plain item between the two centres.
											double targetCenterX = graph.GetCenterX(target);
											if (centerX != targetCenterX)
												compactor.AddItem(outEdge, centerX, true, targetCenterX, false);
										}
									}
								}
							}
						}
						// Mirror of the previous block for the target group layer. Out-edges link
						// under the group id, vertical ones cap highestEnd, and in-edges from
						// ungrouped predecessors link under a fresh key no lower than highestEnd.
						for (GraphAlgorithms.ChainLink cell = secondNextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId != null) {
								double highestEnd = double.MaxValue;
								double centerX = graph.GetCenterX(node);
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
									if (centerX != targetPoint.XCoord) {
										double distance = GetMinimumEdgeDistance(graph, lookup, outEdge);
										IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(outEdge, groupId, intervalSpacing, distance, centerX, false, targetPoint.XCoord, false);
										if (IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
											interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false);
									}
									else
										highestEnd = System.Math.Min(highestEnd, targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false));
								}
								object incomingKey = new object();
								for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
									GraphAlgorithms.Vertex source = inEdge.Source;
									object sourceGroupId = GetGroupId(source, lookup);
									if (sourceGroupId == null) {
										GraphAlgorithms.Edge previousEdge = source.FirstInEdge;
										App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(previousEdge);
										if (sourcePoint.XCoord != centerX) {
											double distance = GetMinimumEdgeDistance(graph, lookup, previousEdge);
											IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(previousEdge, incomingKey, intervalSpacing, distance, sourcePoint.XCoord, true, centerX, false);
											if (IsRegularNode(lookup.GetNodeInfo(previousEdge.Source)))
												interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, previousEdge, true);
											interval.MaxPosition = highestEnd;
										}
									}
								}
							}
						}
						// The placement runs once for the whole combined gap, so all three parts
						// share one compaction.
						extraOffset += RoutePolygonalEdges(graph, lookup, layer, layerBottom, targetLayer, targetTop, compactor, polygonalEdges, offset, minimumExtent);
						// Writes the placement back. Chain dummies are centred at baseline with
						// their endpoints pulled onto the segment. Grouped nodes move to their
						// group's position when the compactor linked that key.
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							double centerX = graph.GetCenterX(node);
							object groupId = GetGroupId(node, lookup);
							if (groupId == null) {
								GraphAlgorithms.Vertex target = node.FirstOutEdge.Target;
								object targetGroupId = GetGroupId(target, lookup);
								if (targetGroupId == null) {
									GraphAlgorithms.Edge inEdge = node.FirstInEdge;
									if (!IsPolygonal(lookup, inEdge)) {
										App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
										App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(target.FirstOutEdge);
										// The chain dummies are aligned under their source and
										// over their target, so the chain's middle edge stays
										// vertical.
										graph.SetCenter(node, sourcePoint.XCoord, baseline);
										graph.SetCenter(target, targetPoint.XCoord, baseline);
										if (sourcePoint.XCoord != targetPoint.XCoord) {
											double segmentY = compactor.GetPosition(inEdge);
											if (!double.IsNaN(segmentY)) {
												graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
												graph.SetSourcePointAbs(target.FirstOutEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
											}
										}
										// The middle edge of the chain is made to run from the
										// first edge's end to the last edge's start.
										graph.SetSourcePointAbs(node.FirstOutEdge, graph.GetTargetPointAbs(inEdge));
										graph.SetTargetPointAbs(node.FirstOutEdge, graph.GetSourcePointAbs(target.FirstOutEdge));
									}
								}
								else
									graph.SetCenter(node, centerX, baseline);
							}
							else {
								graph.SetCenter(node, centerX, baseline);
								// IsLinked is false when no non-vertical edge was added under this
								// key. The node then stays on the baseline.
								if (compactor.IsLinked(groupId)) {
									double groupY = compactor.GetPositionByKey(groupId);
									graph.SetCenter(node, centerX, groupY);
									for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
										App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
										if (sourcePoint.XCoord != centerX) {
											double segmentY = compactor.GetPosition(inEdge);
											if (!double.IsNaN(segmentY))
												graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
											else
												graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, groupY));
										}
										else
											graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, groupY));
									}
								}
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									GraphAlgorithms.Vertex target = outEdge.Target;
									object targetGroupId = GetGroupId(target, lookup);
									if (targetGroupId == null) {
										App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(target.FirstOutEdge);
										graph.SetCenter(target, centerX, baseline);
										if (targetPoint.XCoord != centerX) {
											double segmentY = compactor.GetPosition(outEdge);
											if (!double.IsNaN(segmentY)) {
												graph.SetTargetPointAbs(outEdge, new App.Geometry.Point2(centerX, segmentY));
												graph.SetSourcePointAbs(target.FirstOutEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
											}
										}
									}
									else {
										double targetCenterX = graph.GetCenterX(target);
										graph.SetCenter(target, targetCenterX, baseline);
										// Edges within the same group, or that are vertical, get
										// no bends.
										if (!targetGroupId.Equals(groupId) && centerX != targetCenterX) {
											double segmentY = compactor.GetPosition(outEdge);
											if (!double.IsNaN(segmentY)) {
												GraphAlgorithms.ObjectLinkedList bends = GetBendList(outEdge);
												bends.Add(new Geometry.PointBase.MutablePoint(centerX, segmentY));
												bends.Add(new Geometry.PointBase.MutablePoint(targetCenterX, segmentY));
											}
										}
									}
								}
							}
						}
						// Applies the target group layer's results: its node y and the ends of the
						// incoming chains.
						for (GraphAlgorithms.ChainLink cell = secondNextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId == null)
								continue;
							double centerX = graph.GetCenterX(node);
							// A missing group position leaves the node at baseline, as in the pass
							// before.
							if (compactor.IsLinked(groupId)) {
								double groupY = compactor.GetPositionByKey(groupId);
								graph.SetCenter(node, centerX, groupY);
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
									if (targetPoint.XCoord != centerX) {
										double segmentY = compactor.GetPosition(outEdge);
										graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
									}
									else
										graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, groupY));
								}
							}
							else
								graph.SetCenter(node, centerX, baseline);
							for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
								GraphAlgorithms.Vertex source = inEdge.Source;
								object sourceGroupId = GetGroupId(source, lookup);
								if (sourceGroupId == null) {
									GraphAlgorithms.Edge previousEdge = source.FirstInEdge;
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(previousEdge);
									if (sourcePoint.XCoord != centerX) {
										double segmentY = compactor.GetPosition(previousEdge);
										if (!double.IsNaN(segmentY)) {
											graph.SetTargetPointAbs(previousEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
											graph.SetSourcePointAbs(inEdge, new App.Geometry.Point2(centerX, segmentY));
										}
									}
									else
										graph.SetCenter(source, new App.Geometry.Point2(centerX, baseline));
								}
							}
						}
					} else if (hasSourceGroupLayer) {
						// Only a source group layer follows. Degree-2 dummies carry a single
						// segment from their in-edge source to their out-edge target, and grouped
						// nodes link in-edges under the group id and out-edges under a fresh key.
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId == null) {
								GraphAlgorithms.Edge inEdge = node.FirstInEdge;
								App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
								GraphAlgorithms.Edge outEdge = node.FirstOutEdge;
								App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
								if (sourcePoint.XCoord != targetPoint.XCoord) {
									if (IsPolygonal(lookup, inEdge))
										polygonalEdges.Add(inEdge);
									else {
										double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
										IntervalCompactor.Interval interval = compactor.AddInterval(inEdge, intervalSpacing, distance, sourcePoint.XCoord, true, targetPoint.XCoord, false);
										if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
											interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
										if (IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
											interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false);
									}
								}
								if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)) && IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
									minimumExtent = UpdateMinimumLength(graph, lookup, inEdge, sourcePoint.XCoord, sourcePoint.YCoord, targetPoint.XCoord, targetPoint.YCoord + offset, offset, minimumExtent);
							}
							else {
								// Unlike the two-layer case, only vertical in-edges from regular
								// nodes raise lowestStart.
								double lowestStart = double.MinValue;
								double centerX = graph.GetCenterX(node);
								for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
									if (sourcePoint.XCoord != centerX) {
										double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
										IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(inEdge, groupId, intervalSpacing, distance, sourcePoint.XCoord, true, centerX, false);
										if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
											interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
									}
									else if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
										lowestStart = System.Math.Max(lowestStart, sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true));
								}
								object outgoingKey = new object();
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									GraphAlgorithms.Vertex target = outEdge.Target;
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
									if (targetPoint.XCoord != centerX) {
										double distance = GetMinimumEdgeDistance(graph, lookup, outEdge);
										// The outgoing segments end in the target layer, so their
										// lower bound comes directly from the out-edge.
										IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(outEdge, outgoingKey, intervalSpacing, distance, centerX, false, targetPoint.XCoord, false);
										if (IsRegularNode(lookup.GetNodeInfo(target)))
											interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false);
										interval.MinPosition = lowestStart;
									}
								}
							}
						}
						extraOffset += RoutePolygonalEdges(graph, lookup, layer, layerBottom, targetLayer, targetTop, compactor, polygonalEdges, offset, minimumExtent);
						// Writes back the placement. An ungrouped dummy is moved under its source.
						// Its polygonal in-edges keep their sweep bends unless the run is
						// vertical.
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId == null) {
								GraphAlgorithms.Edge inEdge = node.FirstInEdge;
								App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
								App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(node.FirstOutEdge);
								// A polygonal chain that is vertical anyway is still aligned here.
								// Polygonal chains that change x keep the dummy position set by
								// RoutePolygonalEdges.
								if (!IsPolygonal(lookup, inEdge) || sourcePoint.XCoord == targetPoint.XCoord) {
									graph.SetCenter(node, sourcePoint.XCoord, baseline);
									if (sourcePoint.XCoord != targetPoint.XCoord) {
										double segmentY = compactor.GetPosition(inEdge);
										if (!double.IsNaN(segmentY)) {
											graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
											graph.SetSourcePointAbs(node.FirstOutEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
										}
									}
								}
								continue;
							}
							double centerX = graph.GetCenterX(node);
							if (compactor.IsLinked(groupId)) {
								double groupY = compactor.GetPositionByKey(groupId);
								graph.SetCenter(node, centerX, groupY);
								for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
									if (sourcePoint.XCoord != centerX) {
										double segmentY = compactor.GetPosition(inEdge);
										if (!double.IsNaN(segmentY))
											graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
										else
											graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, groupY));
									}
									else
										graph.SetTargetPointAbs(inEdge, new App.Geometry.Point2(sourcePoint.XCoord, groupY));
								}
							}
							else
								graph.SetCenter(node, centerX, baseline);
							for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
								App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
								if (targetPoint.XCoord != centerX) {
									double segmentY = compactor.GetPosition(outEdge);
									if (!double.IsNaN(segmentY)) {
										GraphAlgorithms.ObjectLinkedList bends = GetBendList(outEdge);
										bends.Add(new Geometry.PointBase.MutablePoint(centerX, segmentY));
										bends.Add(new Geometry.PointBase.MutablePoint(targetPoint.XCoord, segmentY));
									}
								}
							}
						}
					} else {
						// Only a target group layer follows: the mirror image of the source-group
						// case, with grouped out-edges linked under the group id and in-edges
						// under a fresh key bounded by highestEnd.
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId == null) {
								GraphAlgorithms.Edge inEdge = node.FirstInEdge;
								App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
								GraphAlgorithms.Edge outEdge = node.FirstOutEdge;
								App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
								if (sourcePoint.XCoord != targetPoint.XCoord) {
									if (IsPolygonal(lookup, inEdge))
										polygonalEdges.Add(inEdge);
									else {
										double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
										IntervalCompactor.Interval interval = compactor.AddInterval(outEdge, intervalSpacing, distance, sourcePoint.XCoord, true, targetPoint.XCoord, false);
										if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
											interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
										if (IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
											interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false);
									}
								}
								if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)) && IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
									minimumExtent = UpdateMinimumLength(graph, lookup, inEdge, sourcePoint.XCoord, sourcePoint.YCoord, targetPoint.XCoord, targetPoint.YCoord + offset, offset, minimumExtent);
							}
							else {
								// highestEnd becomes the lowest y allowed for incoming segments,
								// from vertical out-edges. It stays double.MaxValue when there are
								// none.
								double highestEnd = double.MaxValue;
								double centerX = graph.GetCenterX(node);
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
									if (centerX != targetPoint.XCoord) {
										double distance = GetMinimumEdgeDistance(graph, lookup, outEdge);
										IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(outEdge, groupId, intervalSpacing, distance, centerX, false, targetPoint.XCoord, false);
										if (IsRegularNode(lookup.GetNodeInfo(outEdge.Target)))
											interval.MaxPosition = targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false);
									}
									else
										highestEnd = System.Math.Min(highestEnd, targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, outEdge, false));
								}
								object incomingKey = new object();
								for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
									App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
									if (sourcePoint.XCoord != centerX) {
										double distance = GetMinimumEdgeDistance(graph, lookup, inEdge);
										IntervalCompactor.Interval interval = compactor.AddLinkedItemCore(inEdge, incomingKey, intervalSpacing, distance, sourcePoint.XCoord, true, centerX, false);
										if (IsRegularNode(lookup.GetNodeInfo(inEdge.Source)))
											interval.MinPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, inEdge, true);
										interval.MaxPosition = highestEnd;
									}
								}
							}
						}
						// The returned shift is added to extraOffset, which decides the shift of
						// later layers.
						extraOffset += RoutePolygonalEdges(graph, lookup, layer, layerBottom, targetLayer, targetTop, compactor, polygonalEdges, offset, minimumExtent);
						// Writes results for the target group layer. Ungrouped dummies are aligned
						// under their source, and grouped nodes take their group y when linked.
						for (GraphAlgorithms.ChainLink cell = nextLayer.List.FirstCell; cell != null; cell = cell.GetPrevious()) {
							GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
							if (swimLaneLayouter.IsLayerBoundary(node))
								continue;
							object groupId = GetGroupId(node, lookup);
							if (groupId == null) {
								GraphAlgorithms.Edge outEdge = node.FirstOutEdge;
								App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
								App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(node.FirstInEdge);
								// The ungrouped test here uses the out-edge for the polygonal
								// check and for the compactor position.
								if (!IsPolygonal(lookup, outEdge) || sourcePoint.XCoord == targetPoint.XCoord) {
									graph.SetCenter(node, sourcePoint.XCoord, baseline);
									if (sourcePoint.XCoord != targetPoint.XCoord) {
										double segmentY = compactor.GetPosition(outEdge);
										graph.SetTargetPointAbs(node.FirstInEdge, new App.Geometry.Point2(sourcePoint.XCoord, segmentY));
										graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
									}
								}
								continue;
							}
							double centerX = graph.GetCenterX(node);
							if (compactor.IsLinked(groupId)) {
								double groupY = compactor.GetPositionByKey(groupId);
								graph.SetCenter(node, centerX, groupY);
								for (GraphAlgorithms.Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
									App.Geometry.Point2 targetPoint = graph.GetTargetPointAbs(outEdge);
									if (targetPoint.XCoord != centerX) {
										double segmentY = compactor.GetPosition(outEdge);
										if (!double.IsNaN(segmentY))
											graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, segmentY));
										else
											graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, groupY));
									}
									else
										graph.SetSourcePointAbs(outEdge, new App.Geometry.Point2(targetPoint.XCoord, groupY));
								}
							}
							else
								graph.SetCenter(node, centerX, baseline);
							for (GraphAlgorithms.Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
								App.Geometry.Point2 sourcePoint = graph.GetSourcePointAbs(inEdge);
								if (sourcePoint.XCoord != centerX) {
									double segmentY = compactor.GetPosition(inEdge);
									if (!double.IsNaN(segmentY)) {
										GraphAlgorithms.ObjectLinkedList bends = GetBendList(inEdge);
										bends.Add(new Geometry.PointBase.MutablePoint(sourcePoint.XCoord, segmentY));
										bends.Add(new Geometry.PointBase.MutablePoint(centerX, segmentY));
									}
								}
							}
						}
					}
					// With exact layering the extra room is not passed on, so later layers keep
					// their spacing and only the segments move.
					if (!enforceExactLayering)
						offset += extraOffset;
					// Routes on the top side of the target layer use the same offset that the
					// target's nodes will receive in the next iteration.
					sameLayerRouter.ApplyEdgeRoutes(graph, compactor, targetLayer, lookup, true, offset);
					swimLaneLayouter.SetPositionsOnGroup(compactor, targetLayer, true, offset);
				}
				else {
					// Last layer: only the bottom of its grid row remains to be fixed, from the
					// row's minimum height and bottom inset.
					currentRow = layer.Row;
					if (currentRow != null) {
						IntervalCompactor.Interval rowInterval = compactor.AddIntervalWithBounds(currentRow, 0.0, currentRow.BottomInset, 0.0, double.MinValue, true, double.MaxValue, true);
						rowInterval.MinPosition = currentRow.ComputedPosition + currentRow.MinimumHeight;
					}
					// Compacts the space below the last layer. The row interval's position becomes
					// the row's bottom, and the rows below are stacked from there.
					compactor.Compact();
					if (currentRow != null) {
						double rowBottom = compactor.GetPosition(currentRow);
						currentRow.SetComputedHeight(rowBottom - currentRow.ComputedPosition);
						PlaceRowsBelow(currentRow, graph);
					}
				}
				// Applies the bottom-side routes of this layer. It runs for every layer, after the
				// gap below it has been compacted.
				sameLayerRouter.ApplyEdgeRoutes(graph, compactor, layer, lookup, false, 0.0);
				swimLaneLayouter.SetPositionsOnGroup(compactor, layer, false, 0.0);
			}
		}

		/// <summary>
		/// Returns the larger of current and the extra vertical room this edge needs to reach its
		/// MinimumLength. E.g. MinimumLength 80, |dx| 20 and dy 40 give 20. Edges without settings
		/// leave current unchanged.
		/// </summary>
		private double UpdateMinimumLength(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge, double sourceX, double sourceY, double targetX, double targetY, double offset, double current) {
			App.Grid.Layout.OrthogonalRoutingSettings settings = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
			if (settings != null)
				current = System.Math.Max(current, settings.MinimumLength - System.Math.Abs(sourceX - targetX) - (targetY - sourceY));
			return current;
		}

		/// <summary>
		/// The edge's own MinimumDistance wins over the router-wide minimumEdgeDistance.
		/// </summary>
		protected virtual double GetMinimumEdgeDistance(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge) {
			App.Grid.Layout.OrthogonalRoutingSettings settings = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
			if (settings != null)
				return settings.MinimumDistance;
			return minimumEdgeDistance;
		}

		/// <summary>
		/// Decides whether an edge may be routed with a slanted middle segment. Per-edge settings
		/// (OrthogonallyRouted) usually decide, with polygonalRoutingEnabled as the fallback.
		/// </summary>
		private bool IsPolygonal(App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge) {
			if (routeAllOrthogonal)
				return false;
			App.Grid.Layout.OrthogonalRoutingSettings settings = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
			// Only when the two flags differ does an edge touching a GroupBegin or GroupEnd node
			// follow polygonalGroupRoutingEnabled. In that case its own settings are ignored.
			if (polygonalRoutingEnabled != polygonalGroupRoutingEnabled) {
				switch (lookup.GetNodeInfo(edge.Source).Type) {
				case App.Grid.Layout.NodeKind.GroupBegin:
				case App.Grid.Layout.NodeKind.GroupEnd:
					return polygonalGroupRoutingEnabled;
				}
				switch (lookup.GetNodeInfo(edge.Target).Type) {
				case App.Grid.Layout.NodeKind.GroupBegin:
				case App.Grid.Layout.NodeKind.GroupEnd:
					return polygonalGroupRoutingEnabled;
				}
				if (settings != null)
					return !settings.OrthogonallyRouted;
				return polygonalRoutingEnabled;
			}
			if (settings != null)
				return !settings.OrthogonallyRouted;
			return polygonalRoutingEnabled;
		}

		/// <summary>
		/// Picks the minimum first or last segment length for one end of the edge. Reversed edges
		/// swap the two, so a reversed edge's source end uses the last-segment length, e.g. the
		/// default 15 rather than 10.
		/// </summary>
		private double GetMinimumSegmentLength(App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge, bool atSource) {
			App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
			App.Grid.Layout.OrthogonalRoutingSettings settings = edgeInfo.EdgeLayoutDescriptor;
			if (settings != null) {
				if (atSource) {
					if (!edgeInfo.Reversed)
						return settings.MinimumFirstSegmentLength;
					return settings.MinimumLastSegmentLength;
				}
				if (!edgeInfo.Reversed)
					return settings.MinimumLastSegmentLength;
				return settings.MinimumFirstSegmentLength;
			}
			if (atSource) {
				if (!edgeInfo.Reversed)
					return defaultMinimumFirstSegmentLength;
				return defaultMinimumLastSegmentLength;
			}
			if (!edgeInfo.Reversed)
				return defaultMinimumLastSegmentLength;
			return defaultMinimumFirstSegmentLength;
		}

		/// <summary>
		/// Minimum ratio of height to width for a polygonal segment. RoutePolygonalEdges multiplies
		/// it by the edge's horizontal span.
		/// </summary>
		private double GetMinimumSlope(App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge) {
			App.Grid.Layout.OrthogonalRoutingSettings settings = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
			if (settings != null)
				return settings.MinimumSlope;
			return defaultMinimumSlope;
		}

		/// <summary>
		/// With settings present this returns MinimumLength, the same value that
		/// UpdateMinimumLength uses for orthogonal edges.
		/// </summary>
		private double GetMinimumPolylineLength(App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge) {
			App.Grid.Layout.OrthogonalRoutingSettings settings = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
			if (settings != null)
				return settings.MinimumLength;
			return defaultMinimumPolylineDistance;
		}

		/// <summary>
		/// Same value for every pair of layers. The graph, lookup and layer arguments are not used.
		/// </summary>
		private double GetMaxBonusDistance(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.ILayerList sourceLayer, App.Grid.Layout.ILayerList targetLayer) {
			return defaultMaxBonusDistance;
		}

		private double GetMinimumLayerDistance(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.ILayerList sourceLayer, App.Grid.Layout.ILayerList targetLayer) {
			return defaultMinimumLayerDistance;
		}

		/// <summary>
		/// Places the slanted segments of the polygonal edges in one gap, then computes how far
		/// everything below must move down. The return value is that shift. It also finishes the
		/// compaction and the grid rows for the gap.
		/// </summary>
		private double RoutePolygonalEdges(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.ILayerList sourceLayer, double sourceBottom, App.Grid.Layout.ILayerList targetLayer, double targetTop, IntervalCompactor compactor, Collections.IObjectList polygonalEdges, double offset, double minimumExtent) {
			// Number of group layers absorbed into this gap: 0, 1 or 2. It tells GetChainEnd how
			// many dummies to follow to reach the real target edge.
			int skippedLayers = targetLayer.Index - sourceLayer.Index - 1;
			double lengthDeficit = 0.0;
			double slopeDeficit = 0.0;
			if (polygonalEdges.Count > 0) {
				// Orthogonal intervals are placed first, so the range queries below see the space
				// they already occupy.
				compactor.BuildConstraintGraph();
				compactor.PlaceLowerIntervals();
				compactor.PlaceUpperIntervals();
				// Each edge gives two keys, at its source x and at its final target x. Sorting
				// them gives a sweep in which overlapping horizontal spans form one group.
				SortKey[] keys = new SortKey[polygonalEdges.Count * 2];
				for (int i = 0; i < polygonalEdges.Count; i++) {
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)polygonalEdges.GetElementAt(i);
					double sourceX = graph.GetSourcePointAbs(edge).XCoord;
					double targetX = graph.GetTargetPointAbs(GetChainEnd(edge, skippedLayers)).XCoord;
					keys[i * 2] = new SortKey(sourceX, edge);
					keys[i * 2 + 1] = new SortKey(targetX, edge);
				}
				int keyCount = polygonalEdges.Count * 2;
				int openCount = 0;
				Collections.IObjectList group = new ObjectList(polygonalEdges.Count);
				ArraySorter.Sort(keys, 0, keyCount, null);
				// One bit per edge index records whether the sweep has passed that edge's first
				// key. This is why the BitVector is sized by EdgeCount.
				BitVector open = new BitVector(graph.EdgeCount);
				int groupStart = 0;
				double groupTop = double.MinValue;
				double groupBottom = double.MaxValue;
				// A group closes when its open count returns to zero. E.g. spans A 0-50, B 30-80
				// and C 100-120 give group {A, B} over 0-80 and group {C} over 100-120.
				for (int j = 0; j < keyCount; j++) {
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)keys[j].Edge;
					if (open.Get(edge.Index)) {
						openCount--;
						if (openCount == 0) {
							double left = keys[groupStart].Coordinate;
							double right = keys[j].Coordinate;
							// The slanted segments of the group must fit between the lowest
							// occupied position and the highest one found in the group's x range.
							// If the compactor has nothing in range, the layer bottom or top
							// serves instead.
							double endY = compactor.GetMinPositionInRange(left, right, 0.0);
							if (double.IsNaN(endY))
								endY = sourceBottom;
							endY = System.Math.Min(groupBottom, endY);
							// startY is clamped so that no member starts above its own minimum
							// first segment. endY, just above, is clamped so that no member ends
							// below its minimum last segment.
							double startY = compactor.GetMaxPositionInRange(left, right, 0.0);
							if (double.IsNaN(startY))
								startY = targetTop;
							startY = System.Math.Max(groupTop, startY);
							for (int k = 0; k < group.Count; k++) {
								GraphAlgorithms.Edge member = (GraphAlgorithms.Edge)group.GetElementAt(k);
								App.Geometry.Point2 start = graph.GetSourcePointAbs(member);
								App.Geometry.Point2 end = graph.GetTargetPointAbs(GetChainEnd(member, skippedLayers));
								GraphAlgorithms.ObjectLinkedList bends = GetBendList(member);
								// Each member gets two bends: above its source at startY, or its
								// source y if that is lower, and above its target at endY, or its
								// shifted target y if that is higher.
								double firstY;
								if (startY > start.YCoord)
									bends.Add(new Geometry.PointBase.MutablePoint(start.XCoord, firstY = startY));
								else
									bends.Add(new Geometry.PointBase.MutablePoint(start.XCoord, firstY = start.YCoord));
								double secondY;
								if (endY < end.YCoord + offset)
									bends.Add(new Geometry.PointBase.MutablePoint(end.XCoord, secondY = endY));
								else
									bends.Add(new Geometry.PointBase.MutablePoint(end.XCoord, secondY = end.YCoord + offset));
								// Deficits record how much taller the gap must become. E.g. a
								// width of 100 with slope 0.2 needs height 20, so a height of 12
								// leaves a slope deficit of 8.
								double width = System.Math.Abs(start.XCoord - end.XCoord);
								double height = secondY - firstY;
								lengthDeficit = System.Math.Max(lengthDeficit, GetMinimumPolylineLength(lookup, member) - height);
								slopeDeficit = System.Math.Max(slopeDeficit, width * GetMinimumSlope(lookup, member) - height);
							}
							groupTop = double.MinValue;
							groupBottom = double.MaxValue;
							group.Clear();
							groupStart = j + 1;
						}
						open.Clear(edge.Index);
					}
					else {
						// First key of an edge: open it and tighten the group's allowed band by
						// its own segment limits.
						open.Set(edge.Index);
						openCount++;
						group.Add(edge);
						GraphAlgorithms.Edge chainEnd = GetChainEnd(edge, skippedLayers);
						// Minimum segment lengths apply only at regular nodes. At dummies the band
						// reaches the port itself.
						if (IsRegularNode(lookup.GetNodeInfo(edge.Source)))
							groupTop = System.Math.Max(groupTop, graph.GetSourcePointAbs(edge).YCoord + GetMinimumSegmentLength(lookup, edge, true));
						else
							groupTop = System.Math.Max(groupTop, graph.GetSourcePointAbs(edge).YCoord);
						if (IsRegularNode(lookup.GetNodeInfo(chainEnd.Target)))
							groupBottom = System.Math.Min(groupBottom, graph.GetTargetPointAbs(chainEnd).YCoord + offset - GetMinimumSegmentLength(lookup, edge, false));
						else
							groupBottom = System.Math.Min(groupBottom, graph.GetTargetPointAbs(chainEnd).YCoord + offset);
					}
				}
				// Placement of the remaining intervals happens after the sweep, so polygonal bends
				// and orthogonal segments are fixed before the shift is computed.
				compactor.PlaceAllIntervals();
			}
			else
				compactor.Compact();
			// missingDistance is how far short the current gap falls of the minimum layer
			// distance. It is negative when the layers are already far enough apart.
			double gap = targetTop - sourceBottom;
			double layerDistance = GetMinimumLayerDistance(graph, lookup, sourceLayer, targetLayer);
			double missingDistance = layerDistance - gap;
			double shift = compactor.GetRequiredExtent(layerDistance);
			// The bonus lets the slope requirement count above the length requirement, up to the
			// maximum bonus. E.g. lengthDeficit 5 and slopeDeficit 8 give a bonus of 3 and a
			// candidate of 8.
			double bonus = slopeDeficit - lengthDeficit;
			bonus = System.Math.Min(GetMaxBonusDistance(graph, lookup, sourceLayer, targetLayer), bonus);
			// The shift is the largest of the profile extent, the compactor's required extent, the
			// missing layer distance and the polygonal deficits.
			shift = System.Math.Max(System.Math.Max(System.Math.Max(minimumExtent, shift), missingDistance), System.Math.Max(lengthDeficit, lengthDeficit + bonus));
			// Only the target-side bend of each polygonal edge moves with the shift, since the
			// target layer moves down by the same amount.
			if (skippedLayers == 0) {
				if (shift != 0.0) {
					for (int l = 0; l < polygonalEdges.Count; l++)
						((Geometry.PointBase.MutablePoint)GetBendList((GraphAlgorithms.Edge)polygonalEdges.GetElementAt(l)).Last).pointY += shift;
				}
			}
			else if (skippedLayers == 2) {
				// With two dummies in the chain, the bends become the dummies' centres. The
				// dummies take the first bend and the shifted last bend, with all ports moved to
				// relative origin so that the edges meet at the centres.
				for (int m = 0; m < polygonalEdges.Count; m++) {
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)polygonalEdges.GetElementAt(m);
					GraphAlgorithms.ObjectLinkedList bends = GetBendList(edge);
					Geometry.PointBase.MutablePoint first = (Geometry.PointBase.MutablePoint)bends.First;
					Geometry.PointBase.MutablePoint last = (Geometry.PointBase.MutablePoint)bends.Last;
					bends.Clear();
					GraphAlgorithms.Vertex firstDummy = edge.Target;
					GraphAlgorithms.Edge middleEdge = firstDummy.FirstOutEdge;
					GraphAlgorithms.Vertex secondDummy = middleEdge.Target;
					GraphAlgorithms.Edge lastEdge = secondDummy.FirstOutEdge;
					graph.SetTargetPointRel(edge, App.Geometry.Point2.Origin);
					graph.SetSourcePointRel(middleEdge, App.Geometry.Point2.Origin);
					graph.SetTargetPointRel(middleEdge, App.Geometry.Point2.Origin);
					graph.SetSourcePointRel(lastEdge, App.Geometry.Point2.Origin);
					graph.SetCenter(firstDummy, first.pointX, first.pointY);
					graph.SetCenter(secondDummy, last.pointX, last.pointY + shift);
				}
			}
			else if (skippedLayers == 1) {
				// With one dummy, it is centred on the shifted last bend, and the first bend stays
				// on the edge's bend list.
				for (int n = 0; n < polygonalEdges.Count; n++) {
					GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)polygonalEdges.GetElementAt(n);
					GraphAlgorithms.ObjectLinkedList bends = GetBendList(edge);
					Geometry.PointBase.MutablePoint last = (Geometry.PointBase.MutablePoint)bends.Last;
					last.pointY += shift;
					GraphAlgorithms.Vertex dummy = edge.Target;
					GraphAlgorithms.Edge nextEdge = dummy.FirstOutEdge;
					graph.SetTargetPointRel(edge, App.Geometry.Point2.Origin);
					graph.SetSourcePointRel(nextEdge, App.Geometry.Point2.Origin);
					graph.SetCenter(dummy, last.pointX, last.pointY);
				}
			}
			// Every placed segment moves down by the same shift, so the orthogonal routes stay
			// consistent with the moved target layer.
			if (shift != 0.0)
				compactor.ShiftAll(shift);
			// The swim-lane layouter may enlarge the shift further. The returned value is what the
			// caller adds to the layer offset.
			shift = swimLaneLayouter.EnsureMinimumLength(compactor, layerDistance, shift);
			// When the gap crosses a row boundary, the rows are closed around the compactor's row
			// position. Half of any in-between height goes to each side, e.g. previous row at 0,
			// position 300 and 40 between give heights 280 and a new row top at 320.
			if (currentRow != null) {
				double rowPosition = compactor.GetPosition(currentRow);
				double gapHeight = GetMinimumHeightBetween(previousRow, currentRow, graph);
				if (gapHeight > 0.0) {
					previousRow.SetComputedHeight(rowPosition - gapHeight * 0.5 - previousRow.ComputedPosition);
					PlaceRowsBetween(previousRow, currentRow, graph);
					currentRow.SetComputedPosition(rowPosition + gapHeight * 0.5);
				}
				else {
					previousRow.SetComputedHeight(rowPosition - previousRow.ComputedPosition);
					currentRow.SetComputedPosition(rowPosition);
				}
				previousRow = currentRow;
			}
			return shift;
		}

		/// <summary>
		/// Follows first out-edges through the given number of dummies to the edge that reaches the
		/// real target. Any count other than 1 or 2 returns the edge itself.
		/// </summary>
		private static GraphAlgorithms.Edge GetChainEnd(GraphAlgorithms.Edge edge, int skippedLayers) {
			switch (skippedLayers) {
			case 1:
				return edge.Target.FirstOutEdge;
			case 2:
				return edge.Target.FirstOutEdge.Target.FirstOutEdge;
			default:
				return edge;
			}
		}

		/// <summary>
		/// Normal and Group nodes count as regular, and only they enforce minimum segment lengths
		/// and MinimumLength.
		/// </summary>
		private static bool IsRegularNode(App.Grid.Layout.INodeDescriptor nodeInfo) {
			if (nodeInfo.Type != App.Grid.Layout.NodeKind.Normal)
				return nodeInfo.Type == App.Grid.Layout.NodeKind.Group;
			return true;
		}

		/// <summary>
		/// Every degree-2 node yields null, even one whose descriptor has a group id, so such nodes
		/// are treated as pass-through dummies.
		/// </summary>
		private static object GetGroupId(GraphAlgorithms.Vertex node, App.Grid.Layout.INodeLookup lookup) {
			if (node.Degree != 2)
				return lookup.GetNodeInfo(node).GroupId;
			return null;
		}

		/// <summary>
		/// Creates a bend list on first use. Points are added in the order they should appear on
		/// the path.
		/// </summary>
		private GraphAlgorithms.ObjectLinkedList GetBendList(GraphAlgorithms.Edge edge) {
			GraphAlgorithms.ObjectLinkedList bends = (GraphAlgorithms.ObjectLinkedList)edgeBends.Get(edge);
			if (bends == null) {
				bends = new GraphAlgorithms.ObjectLinkedList();
				edgeBends.Put(edge, bends);
			}
			return bends;
		}

		/// <summary>
		/// Adds one node's top or bottom outline to a profile. topSide uses ApplyMin and the node's
		/// top edge, the bottom side uses ApplyMax and the bottom edge, and both are shifted by
		/// offset.
		/// </summary>
		private void AddNodeToProfile(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, App.Geometry.PiecewiseFunction profile, GraphAlgorithms.Vertex node, App.Maps.IRectangle nodeLayout, double offset, bool topSide) {
			App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
			switch (nodeInfo.Type) {
			case App.Grid.Layout.NodeKind.SourceGroupNode:
			// Group connector nodes cover the horizontal span from their own centre to the
			// associated group node's centre, widened by 1 at the larger x.
			case App.Grid.Layout.NodeKind.TargetGroupNode: {
				GraphAlgorithms.Vertex groupNode = nodeInfo.AssociatedNode;
				App.Geometry.Point2 center = graph.GetCenter(node);
				double groupX = graph.GetCenterX(groupNode);
				if (topSide) {
					if (groupX > center.XCoord)
						profile.ApplyMinRange(center.XCoord, groupX + 1.0, center.YCoord + offset);
					else
						profile.ApplyMinRange(groupX, center.XCoord + 1.0, center.YCoord + offset);
				}
				else if (groupX > center.XCoord)
					profile.ApplyMaxRange(center.XCoord, groupX + 1.0, center.YCoord + offset);
				else
					profile.ApplyMaxRange(groupX, center.XCoord + 1.0, center.YCoord + offset);
				break;
			}
			default: {
				double margin = MinimumNodeToEdgeDistance;
				// The same-layer router updates the profile for this node first, before the node's
				// own box is applied.
				sameLayerRouter.ClearNodeState(graph, lookup, profile, node, nodeLayout, nodeInfo, offset, topSide);
				if (topSide) {
					// The node box is widened by the margin on both sides, so segments keep
					// MinimumNodeToEdgeDistance from it.
					profile.ApplyMinRange(nodeLayout.X - margin, nodeLayout.X + nodeLayout.Width + margin, offset + nodeLayout.Y);
					App.Geometry.PiecewiseFunction topLine = nodeInfo.GetSideLine(0);
					if (topLine != null) {
						// The stored side line is moved into absolute coordinates only for the
						// ApplyMin, then moved back, so it keeps its node-relative form for other
						// callers.
						topLine.OffsetDomain(nodeLayout.X);
						topLine.OffsetValues(nodeLayout.Y + offset);
						profile.ApplyMin(topLine);
						topLine.OffsetValues(-(nodeLayout.Y + offset));
						topLine.OffsetDomain(-nodeLayout.X);
					}
					// Ports lying outside the widened box get their own notch of the same width,
					// so segments also keep clear of them.
					for (GraphAlgorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
						App.Geometry.Point2 point = graph.GetTargetPointAbs(edge);
						if (point.XCoord < nodeLayout.X - margin || point.XCoord > nodeLayout.X + nodeLayout.Width + margin)
							profile.ApplyMinRange(point.XCoord - margin, point.XCoord + margin, offset + nodeLayout.Y);
					}
					break;
				}
				profile.ApplyMaxRange(nodeLayout.X - margin, nodeLayout.X + nodeLayout.Width + margin, offset + nodeLayout.Y + nodeLayout.Height);
				App.Geometry.PiecewiseFunction bottomLine = nodeInfo.GetSideLine(2);
				if (bottomLine != null) {
					bottomLine.OffsetDomain(nodeLayout.X);
					bottomLine.OffsetValues(nodeLayout.Y + offset);
					profile.ApplyMax(bottomLine);
					bottomLine.OffsetValues(-(nodeLayout.Y + offset));
					bottomLine.OffsetDomain(-nodeLayout.X);
				}
				for (GraphAlgorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					App.Geometry.Point2 point = graph.GetSourcePointAbs(edge);
					if (point.XCoord < nodeLayout.X - margin || point.XCoord > nodeLayout.X + nodeLayout.Width + margin)
						profile.ApplyMaxRange(point.XCoord - margin, point.XCoord + margin, offset + nodeLayout.Y + nodeLayout.Height);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Maps the side codes 1, 2, 4 and 8 to indexes 0, 2, 1 and 3. Any other code returns
		/// defaultIndex.
		/// </summary>
		internal static int ToSideIndex(sbyte side, int defaultIndex) {
			switch (side) {
			case 1:
				return 0;
			case 2:
				return 2;
			case 4:
				return 1;
			case 8:
				return 3;
			default:
				return defaultIndex;
			}
		}

		/// <summary>
		/// A null PortSide gives defaultIndex. Otherwise its Side value is narrowed to sbyte and
		/// mapped by ToSideIndex.
		/// </summary>
		internal static int GetSideIndex(App.Maps.PortSide portSide, int defaultIndex) {
			if (portSide != null)
				return ToSideIndex((sbyte)portSide.Side, defaultIndex);
			return defaultIndex;
		}

		public virtual double MinimumNodeToEdgeDistance {
			get {
				return minimumNodeToEdgeDistance;
			}
			set {
				minimumNodeToEdgeDistance = value;
			}
		}

		public virtual double MinimumEdgeDistance {
			get {
				return minimumEdgeDistance;
			}
			set {
				minimumEdgeDistance = value;
				// Keeps the same-layer router's spacing equal to this router's, including when the
				// value comes from ApplyLayoutOptions.
				sameLayerRouter.MinimumEdgeDistance = value;
			}
		}

		/// <summary>
		/// Write-only. Initialize reads the field, so the limit must be set before Initialize runs.
		/// </summary>
		public virtual long RoutingTimeLimit {
			set {
				routingTimeLimit = value;
			}
		}
	}
}
