/*
 * Three sbyte values from 0 to 2; a zero-initialised field holds UnfixedNodeLayout.
 */
namespace App.Layout
{
	internal enum Spacing : sbyte
	{
		UnfixedNodeLayout  = 0,
		UnfixedLabelLayout = 1,
		UnfixedPortLayout  = 2,
	}
}
