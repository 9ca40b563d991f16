/*
 * Although marked Flags, the values 3, 5, 6 and 7 are unions of 1, 2 and 4; for example,
 * Orientation (7) is all three. Node (31) spans bits 1 to 16, and All (64) is a separate bit of
 * its own.
 */
namespace App.Maps
{
	using System;
	
	[Flags]
	internal enum EdgeFlags : sbyte
	{
		None                   = 0,
		NodeSize               = 1,
		LayerSizes             = 2,
		Adjecency              = 3,
		Parallelity            = 4,
		Flexibility            = 5,
		Position               = 6,
		Orientation            = 7,
		Node                   = 31,
		Edge                   = 32,
		All                    = 64,
	}
}
