namespace App.Grid.Layout
{
	/// <summary>
	/// Free placements run 1 to 11, fixed placements 12 to 15, and DontCare is 0.
	/// </summary>
	internal enum NodeKind : sbyte
	{
		DontCare        = 0,
		Free            = 1,
		Integer         = 2,
		FreeTopLeft     = 3,
		FreeTopRight    = 4,
		FreeBottomLeft  = 5,
		FreeBottomRight = 6,
		FreeAnywhere    = 7,
		FreeLeft        = 8,
		FreeRight       = 9,
		FreeTop         = 10,
		FreeBottom      = 11,
		FixedCenter     = 12,
		FixedLeft       = 13,
		FixedRight      = 14,
		Fixed           = 15,
		// NodeArranger's names. 6 and 7 are the hubs of an edge group: SwimLaneLayouter.AttachLaneEdges
		// puts a 6 node into the group of its in-edge's source and a 7 node into that of its out-edge's
		// target, so 6 fans out the edges of one source and 7 gathers those of one target (SpacingPolicy
		// spaces both as edge parts with no associated edge). 10 is the same-layer bend that holds two
		// same-layer edges: SpacingPolicy spaces 8, 9 and 10 (and 1) as edge parts with an associated
		// edge, as NodeArranger reads all three same-layer bends, and EdgeWeightAssigner.AreChainNodes
		// counts 8 and 9 but not 10 as nodes on an edge's chain. 12 and 13 are a group's left and right
		// borders (SpacingPolicy: the left one takes the group's left inset, the right one its right).
		OutEdgeHub         = 6,
		InEdgeHub          = 7,
		SameLayerSpanBend  = 10,
		SameLayerSourceBend = 8, // lead's choice: every reader treats 8 and 9 alike; source before target, as the hubs 6/7 and the borders 12/13 are
		SameLayerTargetBend = 9, // lead's choice: every reader treats 8 and 9 alike; source before target, as the hubs 6/7 and the borders 12/13 are
		GroupLeftBorder    = 12,
		GroupRightBorder   = 13,
		// The layering's names for the node types: 0 is a normal node, 1 a bend (a dummy node of a
		// long edge: SwimLaneLayerPlacer.IsZeroWidthBend), 12 and 13 the border nodes that begin and
		// end a group's interval in a layer (SwimLaneLayouter.ApplyGroupBounds, IsGroupBorderNode).
		Normal          = 0,
		Bend            = 1,
		GroupBegin      = 12,
		GroupEnd        = 13,
		// 2 and 3 are proxies beside the node that owns them (AssociatedNode), 3 the one of a
		// same-layer edge (SwimLaneLayerPlacer reads its edge's UpperSameLayerEdge), 15 a proxy
		// with no owner; the orthogonal router skips the first two and routes 15 as a node.
		SideProxy          = 2,
		SameLayerSideProxy = 3,
		ProxyNode          = 15,
		// 15 is also the proxy a group node gets in one of its own layers (HierarchyLayout's
		// GroupNodeProxy): SwimLaneLayouter.RouteEdgesAcrossLanes makes it in the group
		// (CreateGroupNode) for an edge at the group node, and UpdateEdgeBends and CompactLanes
		// test 15 and hand its edges back to its GroupNode, the group it stands for, as
		// HierarchyLayout reads a GroupNodeProxy's GroupNode.
		GroupNodeProxy     = 15,
		// 6 and 7 bundle an edge group at its source and at its target (HierarchyLayout's
		// SourceGroupPort/TargetGroupPort, GraphLayout's SourceGroupNode/TargetGroupNode, whose
		// AssociatedNode is the node the edges are bundled at): SwimLaneLayouter.AttachLaneEdges
		// puts a 6 in the group of its in-edge's source and a 7 in that of its out-edge's target,
		// that node; SpacingPolicy counts both as edge parts.
		SourceGroupPort    = 6,
		TargetGroupPort    = 7,
		SourceGroupNode    = 6,
		TargetGroupNode    = 7,
		// 12, the begin node, stands for its group in a layer: HierarchyLayout.IndexNodeLanes adds
		// the group once per layer, at its GroupBorder node (both 12 and 13 would add it twice),
		// and the begin node is the one SetPositionsOnGroup and ApplyGroupBounds' insets read.
		GroupBorder        = 12,
		// 5 is a group node: GraphLayout's OrthogonalEdgeRouter.IsRegularNode (Normal or Group
		// reserve minimum segment lengths) is SameLayerEdgeRouter.HasMinimumSegmentLength (0 or 5).
		Group              = 5,
		EdgeProxy          = 11, // lead's choice: of the kinds nothing else names, 8-10 are the same-layer bends; 11 has its own SpacingPolicy class, 14 is spaced as a normal node
	}
}
