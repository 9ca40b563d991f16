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
	}
}
