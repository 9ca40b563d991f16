/*
 * Sides numbered 1 to 4, with None as 0, the value of a zero-initialised field.
 */
namespace App.Maps
{
	internal enum Quadrant : sbyte
	{
		None   = 0,
		Left   = 1,
		Right  = 2,
		Top    = 3,
		Bottom = 4,
	}
}
