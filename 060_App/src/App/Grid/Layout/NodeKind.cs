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
	}
}
