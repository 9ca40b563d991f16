/*
 * Four sbyte ranks from 0 to 3; a zero-initialised field holds Linear.
 */
namespace App.Grid.Layout
{
	internal enum Rank : sbyte
	{
		Linear   = 0,
		Bend     = 1,
		Spot     = 2,
		Center   = 3,
	}
}
