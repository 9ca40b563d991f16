/*
 * RightLeft is 0, so a zero-initialised Pass field holds RightLeft; LeftRight is 1.
 */
namespace App.Grid.Layout
{
	internal enum Pass : int
	{
		RightLeft,
		LeftRight,
	}
}
