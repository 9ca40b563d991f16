namespace App.Maps
{
	/// <summary>
	/// Bit values, though the enum is not marked as flags.
	/// </summary>
	internal enum SideKind : sbyte
	{
		None         = 0,
		FitLayout    = 1,
		Increment    = 2,
		Orientation  = 4,
		Hints        = 8,
		// The port sides, as PortSide reads them (AtNorth is 1, AtSouth 2, AtEast 4, AtWest 8).
		Any          = 0,
		North        = 1,
		South        = 2,
		East         = 4,
		West         = 8,
	}
}
