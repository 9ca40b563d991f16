/*
 * Lays out a tree so that each parent's children are packed into rows approaching a target
 * width-to-height ratio. After checking that the graph is a tree and finding its root, two
 * recursive passes share nodeInfoMap. CalculateNodeInfo works bottom-up, packing children and
 * recording each subtree's size and the children's offsets. PlaceChildren works top-down, turning
 * offsets into positions and routing edges through RouteEdge. Ratio, root placement and routing
 * can vary per node through data providers under the static keys, falling back to the properties.
 */
using System;
using System.Collections;
using App.Geometry;
using App.Maps;
using Geometry;
using GraphAlgorithms;
using TreeRootFinder = GraphLayout.TreeRootFinder;
using UtilityHelpers = GraphLayout.UtilityHelpers;

namespace TreeLayout
{
	internal class AspectRatioTreeLayouter : CanonicalMultiStageLayouter
	{
		private double horizontalSpace;

		private double verticalSpace;

		/// <summary>
		/// Distance from the source node's left or top edge at which edges leave. The constructor
		/// fixes it at 5 and nothing else sets it.
		/// </summary>
		private double portOffset;

		private double aspectRatio;

		/// <summary>
		/// Gap between a node and the first bend of its edges. Subtree sizing also reserves twice
		/// this around child blocks.
		/// </summary>
		private double bendDistance;

		public static readonly object RatioKey;

		public static readonly object RootPlacementKey;

		public static readonly object PlacementTopValue;

		public static readonly object PlacementCornerValue;

		public static readonly object PlacementCornerSideValue;

		public static readonly object PlacementCornerTopValue;

		public static readonly object RoutingPolicyKey;

		public static readonly object RoutingHorizontalValue;

		public static readonly object RoutingVerticalValue;

		/// <summary>
		/// Holds one NodeInfo per node. CalculateNodeInfo fills it, PlaceChildren and RouteEdge
		/// read it, and ApplyLayout registers it on the graph after placement.
		/// </summary>
		private IMutableStore nodeInfoMap;

		private TreeRootFinder rootFinder;

		protected LayoutGraph graph;

		private object rootPlacement;

		private object routingPolicy;

		/// <summary>
		/// When set, each parent's out-edges are sorted with it before packing, which fixes the
		/// children's order in the rows.
		/// </summary>
		internal IComparer comparator;

		public virtual double HorizontalSpace
		{
			get
			{
				return horizontalSpace;
			}
			set
			{
				horizontalSpace = value;
			}
		}

		public virtual double VerticalSpace
		{
			get
			{
				return verticalSpace;
			}
			set
			{
				verticalSpace = value;
			}
		}

		public virtual double AspectRatio
		{
			get
			{
				return aspectRatio;
			}
			set
			{
				aspectRatio = value;
			}
		}

		public virtual object RootPlacement
		{
			get
			{
				return rootPlacement;
			}
			set
			{
				rootPlacement = value;
			}
		}

		public virtual object RoutingPolicy
		{
			get
			{
				return routingPolicy;
			}
			set
			{
				routingPolicy = value;
			}
		}

		public virtual double BendDistance
		{
			get
			{
				return bendDistance;
			}
			set
			{
				bendDistance = value;
			}
		}

		public virtual IComparer Comparator
		{
			get
			{
				return comparator;
			}
			set
			{
				comparator = value;
			}
		}

		public AspectRatioTreeLayouter()
		{
			horizontalSpace = 10.0;
			verticalSpace = 10.0;
			portOffset = 5.0;
			aspectRatio = 1.41;
			bendDistance = 20.0;
			rootPlacement = PlacementCornerValue;
			routingPolicy = RoutingHorizontalValue;
		}

		static AspectRatioTreeLayouter()
		{
			RatioKey = "y.layout.tree.ARTreeLayouter.RATIO";
			RootPlacementKey = "y.layout.tree.ARTreeLayouter.ROOT_PLACEMENT";
			PlacementTopValue = "y.layout.tree.ARTreeLayouter.PLACEMENT_TOP";
			PlacementCornerValue = "y.layout.tree.ARTreeLayouter.PLACEMENT_CORNER";
			PlacementCornerSideValue = "y.layout.tree.ARTreeLayouter.PLACEMENT_CORNER_SIDE";
			PlacementCornerTopValue = "y.layout.tree.ARTreeLayouter.PLACEMENT_CORNER_TOP";
			RoutingPolicyKey = "y.layout.tree.ARTreeLayouter.ROUTING_POLICY";
			RoutingHorizontalValue = "y.layout.tree.ARTreeLayouter.ROUTING_HORIZONTAL";
			RoutingVerticalValue = "y.layout.tree.ARTreeLayouter.ROUTING_VERTICAL";
		}

		public override void ApplyLayout(LayoutGraph layoutGraph)
		{
			if (!TreeAlgorithms.IsTreeByTraversal(layoutGraph))
			{
				throw new zaldaNia.yFiles.Algorithms.InvalidGraphStructureException("Graph is not a tree");
			}
			LayoutUtilities.ResetAllEdgeRoutes(layoutGraph);
			graph = layoutGraph;
			EdgeList2 reversedEdges;
			// Edges listed here are reversed back, together with their paths, once placement and
			// routing are done.
			reversedEdges = (EdgeList2)TreeAlgorithms.GetTreeEdges(layoutGraph);
			rootFinder = new TreeRootFinder(layoutGraph);
			Vertex root;
			root = rootFinder.GetRoot();
			nodeInfoMap = (IMutableStore)layoutGraph.CreateNodeMap();
			// Must run before PlaceChildren, which reads the offsets, childrenExtent, rowCount and
			// placedBeside stored by this pass. The root is not moved; its current position
			// anchors the whole tree.
			CalculateNodeInfo(root);
			PlaceChildren(root);
			layoutGraph.RegisterNodeMap(nodeInfoMap);
			while (!reversedEdges.Empty)
			{
				Edge edge;
				edge = (Edge)reversedEdges.PopFirst();
				LayoutUtilities.ReverseEdgePath(layoutGraph.GetEdgeLayout(edge));
				layoutGraph.ReverseEdge(edge);
			}
			LayoutUtilities.CleanAllEdgeBends(layoutGraph);
		}

		public override bool CanApplyLayout(LayoutGraph layoutGraph)
		{
			return TreeAlgorithms.IsTreeByTraversal(layoutGraph);
		}

		/// <summary>
		/// Uses the node's value from the RatioKey provider when that value is IConvertible. A
		/// missing provider, a null value or any other type falls back to AspectRatio.
		/// </summary>
		protected virtual double GetAspectRatio(Vertex node)
		{
			ITypedAccessor ratioProvider;
			ratioProvider = (ITypedAccessor)graph.GetDataProvider(RatioKey);
			if (ratioProvider == null)
			{
				return AspectRatio;
			}
			object ratio;
			ratio = ratioProvider.GetValue(node);
			if (ratio is IConvertible)
			{
				return UtilityHelpers.ConvertToDouble((IConvertible)ratio);
			}
			return AspectRatio;
		}

		/// <summary>
		/// Recurses into all children first, because ArrangeChildren needs every child's width and
		/// height. A leaf's size is simply its own node size.
		/// </summary>
		private NodeInfo CalculateNodeInfo(Vertex node)
		{
			NodeInfo info;
			info = new NodeInfo();
			nodeInfoMap.SetObject(node, info);
			if (!rootFinder.IsLeaf(node))
			{
				object placement;
				placement = GetRootPlacement(node);
				object routing;
				routing = GetRoutingPolicy(node);
				INodeCursor cursor;
				for (cursor = node.EnumerateOutTargetNodes(); cursor.IsValid; cursor.Advance())
				{
					Vertex child;
					child = cursor.Node;
					CalculateNodeInfo(child);
				}
				Extent childrenExtent;
				childrenExtent = null;
				childrenExtent = ArrangeChildren(node, GetAspectRatio(node));
				// Top placement puts the node above its centered child block, separated by 2 *
				// bendDistance.
				if (PlacementTopValue.Equals(placement))
				{
					info.height = graph.GetHeight(node) + 2.0 * bendDistance + childrenExtent.Height;
					info.width = Math.Max(graph.GetWidth(node), childrenExtent.Width);
				}
				else
				{
					object horizontalRouting;
					horizontalRouting = RoutingHorizontalValue;
					double nodeWidth;
					nodeWidth = graph.GetWidth(node);
					double nodeHeight;
					nodeHeight = graph.GetHeight(node);
					double belowArea;
					// These two areas compare bounding boxes for children placed below the node
					// versus beside it; corner placement uses them to choose.
					belowArea = Math.Max(nodeWidth, childrenExtent.Width + 2.0 * bendDistance) * (nodeHeight + childrenExtent.Height + 2.0 * bendDistance);
					double besideArea;
					besideArea = (nodeWidth + 2.0 * bendDistance + childrenExtent.Width) * Math.Max(nodeHeight, childrenExtent.Height + 2.0 * bendDistance);
					double height;
					// rowCount was just set by ArrangeChildren on this same info. With a single
					// row and non-horizontal routing, verticalSpace alone separates node and
					// children; otherwise 2 * bendDistance leaves room for bends.
					if (info.rowCount <= 1 && !horizontalRouting.Equals(routing))
					{
						height = verticalSpace + childrenExtent.Height;
					}
					else
					{
						height = 2.0 * bendDistance + childrenExtent.Height;
					}
					double width;
					// If the node is wider than bendDistance, children start 2 * bendDistance in
					// from its left edge; otherwise they start bendDistance past its right edge.
					// PlaceChildren uses the same offsets.
					if (bendDistance < nodeWidth)
					{
						width = Math.Max(nodeWidth, childrenExtent.Width + 2.0 * bendDistance);
					}
					else
					{
						width = Math.Max(nodeWidth, childrenExtent.Width + bendDistance + nodeWidth);
					}
					// Corner placement takes the smaller area. Example: a node 30 by 20, children
					// 100 by 40 and bendDistance 20 give below = 140 * 100 = 14000 and beside =
					// 170 * 80 = 13600, so the children go beside.
					if (PlacementCornerValue.Equals(placement))
					{
						if (belowArea < besideArea)
						{
							height += nodeHeight;
							if (bendDistance < nodeWidth)
							{
								width = Math.Max(nodeWidth, childrenExtent.Width + 2.0 * bendDistance);
							}
							else
							{
								width = Math.Max(nodeWidth, childrenExtent.Width + bendDistance + nodeWidth);
							}
						}
						else
						{
							info.placedBeside = true;
							height = Math.Max(height, nodeHeight);
							width = nodeWidth + childrenExtent.Width + 2.0 * bendDistance;
						}
					}
					else if (PlacementCornerSideValue.Equals(placement))
					{
						info.placedBeside = true;
						height = Math.Max(height, nodeHeight);
						width = nodeWidth + childrenExtent.Width + 2.0 * bendDistance;
					}
					else
					{
						height += nodeHeight;
						if (bendDistance < nodeWidth)
						{
							width = Math.Max(nodeWidth, childrenExtent.Width + 2.0 * bendDistance);
						}
						else
						{
							width = Math.Max(nodeWidth, childrenExtent.Width + bendDistance + nodeWidth);
						}
					}
					info.width = width;
					info.height = height;
				}
				info.childrenExtent = childrenExtent;
			}
			else
			{
				info.width = graph.GetWidth(node);
				info.height = graph.GetHeight(node);
			}
			return info;
		}

		/// <summary>
		/// Builds one rectangle per child, padded by the gaps, and lets PackRows place them. Each
		/// packed position is copied into the matching child's offsets, in the same child order.
		/// Horizontal routing packs as given, with bendDistance added to the vertical gap.
		/// Otherwise the rectangles are transposed and the ratio inverted, so rows become columns,
		/// and the coordinates are swapped back afterward. The returned extent drops one trailing
		/// gap.
		/// </summary>
		private Extent ArrangeChildren(Vertex node, double ratio)
		{
			double horizontalGap;
			horizontalGap = horizontalSpace;
			double verticalGap;
			verticalGap = verticalSpace;
			object routing;
			routing = GetRoutingPolicy(node);
			RectangleBase.FrameRectangle[] array;
			array = new RectangleBase.FrameRectangle[node.OutDegree];
			RectangleBase.FrameRectangle bounds;
			bounds = new RectangleBase.FrameRectangle();
			INodeCursor children;
			// The same cursor is rewound with Initialize for the second loop, so array index i
			// still belongs to the i-th child.
			children = new NodeList(GetSortedChildren(node)).GetNodeCursor();
			if (RoutingHorizontalValue.Equals(routing))
			{
				verticalGap += bendDistance;
				INodeCursor cursor;
				cursor = children;
				int num;
				num = 0;
				while (cursor.IsValid)
				{
					Vertex child;
					child = cursor.Node;
					NodeInfo childInfo;
					childInfo = (NodeInfo)nodeInfoMap.GetValue(child);
					array[num++] = new RectangleBase.FrameRectangle(0.0, 0.0, childInfo.width + horizontalGap, childInfo.height + verticalGap);
					cursor.Advance();
				}
				int rowCount;
				rowCount = LayoutUtilities.PackRows(array, bounds, ratio, Corner.Left);
				num = 0;
				children.Initialize();
				for (; children.IsValid; children.Advance())
				{
					Vertex child;
					child = children.Node;
					NodeInfo childInfo;
					childInfo = (NodeInfo)nodeInfoMap.GetValue(child);
					RectangleBase.FrameRectangle rect;
					rect = array[num++];
					childInfo.offsetX = rect.x;
					childInfo.offsetY = rect.y;
				}
				NodeInfo info;
				info = (NodeInfo)nodeInfoMap.GetValue(node);
				info.rowCount = rowCount;
				return new Extent(bounds.Width - bounds.X - horizontalGap, bounds.Height - bounds.Y - verticalGap);
			}
			horizontalGap += bendDistance;
			INodeCursor childCursor;
			childCursor = children;
			int index;
			index = 0;
			while (childCursor.IsValid)
			{
				Vertex child;
				child = childCursor.Node;
				NodeInfo childInfo;
				childInfo = (NodeInfo)nodeInfoMap.GetValue(child);
				array[index++] = new RectangleBase.FrameRectangle(0.0, 0.0, childInfo.height + verticalGap, childInfo.width + horizontalGap);
				childCursor.Advance();
			}
			int packedRows;
			packedRows = LayoutUtilities.PackRows(array, bounds, 1.0 / ratio, Corner.Left);
			// Transposes the packed bounds back to real orientation, matching the swapped offsets
			// below.
			bounds.SetBounds(bounds.Y, bounds.X, bounds.Height, bounds.Width);
			index = 0;
			children.Initialize();
			for (; children.IsValid; children.Advance())
			{
				Vertex child;
				child = children.Node;
				NodeInfo childInfo;
				childInfo = (NodeInfo)nodeInfoMap.GetValue(child);
				RectangleBase.FrameRectangle rect;
				rect = array[index++];
				childInfo.offsetX = rect.y;
				childInfo.offsetY = rect.x;
			}
			NodeInfo nodeInfo;
			nodeInfo = (NodeInfo)nodeInfoMap.GetValue(node);
			nodeInfo.rowCount = packedRows;
			return new Extent(bounds.Width - bounds.X - horizontalGap, bounds.Height - bounds.Y - verticalGap);
		}

		/// <summary>
		/// Sorting changes the out-edge order on the graph itself, not just the returned sequence.
		/// </summary>
		protected virtual INodeCursor GetSortedChildren(Vertex node)
		{
			if (comparator != null)
			{
				node.SortOutEdges(comparator);
			}
			return node.EnumerateOutTargetNodes();
		}

		/// <summary>
		/// Expects the node itself to be positioned already. Each child is placed, its subtree is
		/// placed recursively, and then the edge is routed from the now-final endpoints.
		/// </summary>
		private void PlaceChildren(Vertex node)
		{
			NodeInfo info;
			info = (NodeInfo)nodeInfoMap.GetValue(node);
			object placement;
			placement = GetRootPlacement(node);
			object routing;
			routing = GetRoutingPolicy(node);
			double originX;
			double originY;
			if (PlacementTopValue.Equals(placement))
			{
				originY = graph.GetY(node) + graph.GetHeight(node) + 2.0 * bendDistance;
				// Centers the child block horizontally under the node.
				originX = graph.GetCenterX(node) - info.childrenExtent.Width / 2.0;
			}
			else
			{
				double nodeWidth;
				nodeWidth = graph.GetWidth(node);
				if (info.placedBeside)
				{
					object horizontalRouting;
					horizontalRouting = RoutingHorizontalValue;
					if (info.rowCount <= 1 && !horizontalRouting.Equals(routing))
					{
						originY = graph.GetY(node) + verticalSpace;
					}
					else
					{
						originY = graph.GetY(node) + 2.0 * bendDistance;
					}
					// Beside placement starts children 2 * bendDistance right of the node's right
					// edge, level with its top plus the gap.
					originX = graph.GetX(node) + nodeWidth + 2.0 * bendDistance;
				}
				else
				{
					object horizontalRouting;
					horizontalRouting = RoutingHorizontalValue;
					if (info.rowCount <= 1 && !horizontalRouting.Equals(routing))
					{
						originY = graph.GetY(node) + graph.GetHeight(node) + verticalSpace;
					}
					else
					{
						originY = graph.GetY(node) + graph.GetHeight(node) + 2.0 * bendDistance;
					}
					if (bendDistance < nodeWidth)
					{
						originX = graph.GetX(node) + 2.0 * bendDistance;
					}
					else
					{
						originX = graph.GetX(node) + bendDistance + nodeWidth;
					}
				}
			}
			IEdgeCursor edges;
			for (edges = node.EnumerateInEdgeList(); edges.IsValid; edges.Advance())
			{
				Edge edge;
				edge = edges.Edge;
				Vertex child;
				child = edge.Target;
				NodeInfo childInfo;
				childInfo = (NodeInfo)nodeInfoMap.GetValue(child);
				graph.SetLocation(child, originX + childInfo.offsetX, originY + childInfo.offsetY);
				if (!rootFinder.IsLeaf(child))
				{
					PlaceChildren(child);
				}
				IPathLayout path;
				path = graph.GetEdgeLayout(edge);
				path.ClearPoints();
				RouteEdge(path, node, child, placement, routing);
			}
		}

		/// <summary>
		/// With top placement, the edge leaves at the node's bottom center. It bends bendDistance
		/// below the node, then either drops to bendDistance above the target and runs to its
		/// center (horizontal routing), or moves to a column beside the target and runs to its
		/// vertical center. Otherwise the source port is moved portOffset in from the left edge
		/// (children below) or the top edge (children beside), and the same two routing styles
		/// follow.
		/// </summary>
		protected virtual void RouteEdge(IPathLayout path, Vertex source, Vertex target, object placement, object routing)
		{
			NodeInfo info;
			info = (NodeInfo)nodeInfoMap.GetValue(source);
			double nodeWidth;
			nodeWidth = graph.GetWidth(source);
			double nodeHeight;
			nodeHeight = graph.GetHeight(source);
			object topPlacement;
			topPlacement = PlacementTopValue;
			if (topPlacement.Equals(placement))
			{
				double bendX;
				bendX = graph.GetCenterX(source);
				double bendY;
				bendY = graph.GetY(source) + nodeHeight + bendDistance;
				path.AddPoint(bendX, bendY);
				if (RoutingHorizontalValue.Equals(routing))
				{
					double topRowY;
					topRowY = graph.GetY(target) - bendDistance;
					path.AddPoint(bendX, topRowY);
					path.AddPoint(graph.GetCenterX(target), topRowY);
					return;
				}
				double sideX;
				// Targets left of the bend column get the column on their right side; others get
				// it on their left.
				sideX = ((!(graph.GetCenterX(target) < bendX)) ? (graph.GetX(target) - bendDistance) : (graph.GetX(target) + graph.GetWidth(target) + bendDistance));
				path.AddPoint(sideX, bendY);
				path.AddPoint(sideX, graph.GetCenterY(target));
				return;
			}
			double startX;
			double startY;
			if (info.placedBeside)
			{
				path.SourcePoint = new Point2(0.0, 0.0 - nodeHeight / 2.0 + portOffset);
				startX = graph.GetX(source) + nodeWidth + bendDistance;
				startY = graph.GetY(source) + portOffset;
			}
			else
			{
				path.SourcePoint = new Point2(0.0 - nodeWidth / 2.0 + portOffset, 0.0);
				startX = graph.GetX(source) + portOffset;
				startY = graph.GetY(source) + nodeHeight + bendDistance;
			}
			path.AddPoint(startX, startY);
			if (RoutingHorizontalValue.Equals(routing))
			{
				double rowY;
				rowY = graph.GetY(target) - bendDistance;
				path.AddPoint(startX, rowY);
				path.AddPoint(graph.GetCenterX(target), rowY);
				return;
			}
			double leftX;
			leftX = graph.GetX(target) - bendDistance;
			path.AddPoint(leftX, startY);
			path.AddPoint(leftX, graph.GetCenterY(target));
		}

		/// <summary>
		/// A null provider value falls back to the RoutingPolicy property, as does a missing
		/// provider.
		/// </summary>
		protected virtual object GetRoutingPolicy(object node)
		{
			ITypedAccessor policyProvider = graph.GetDataProvider(RoutingPolicyKey);
			if (policyProvider == null)
			{
				return RoutingPolicy;
			}
			return policyProvider.GetValue(node) ?? RoutingPolicy;
		}

		/// <summary>
		/// Works like GetRoutingPolicy, falling back to the RootPlacement property.
		/// </summary>
		protected virtual object GetRootPlacement(object node)
		{
			ITypedAccessor placementProvider = graph.GetDataProvider(RootPlacementKey);
			if (placementProvider == null)
			{
				return RootPlacement;
			}
			return placementProvider.GetValue(node) ?? RootPlacement;
		}

		/// <summary>
		/// Per-node layout record. It holds the subtree size (width, height), the offset from the
		/// parent's child-block origin, the packed block size, the number of packed rows, and
		/// whether the children sit beside the node.
		/// </summary>
		internal sealed class NodeInfo
		{
			internal double width;

			internal double height;

			internal double offsetX;

			internal double offsetY;

			internal Extent childrenExtent;

			internal int rowCount;

			internal bool placedBeside;
		}
	}
}
