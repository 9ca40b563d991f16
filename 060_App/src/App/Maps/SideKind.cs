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
	}
}
