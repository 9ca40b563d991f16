/*
 * Eight single-bit flags from 1 to 128, with All (255) as their union; they are declared out of
 * value order, with SwimLaneLayouter as 2.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum PortFlags : int
	{
		Sublayouter       = 1,
		SubLayoutOrient   = 4,
		AutoOrientNodes   = 8,
		SwimLaneLayouter  = 2,
		TreeLayouter      = 16,
		SubLayouter       = 32,
		Ports             = 64,
		Labels            = 128,
		All               = 255,
	}
}
