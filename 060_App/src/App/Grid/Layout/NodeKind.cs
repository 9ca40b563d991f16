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
	}
}
