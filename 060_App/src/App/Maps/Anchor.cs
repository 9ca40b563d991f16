/*
 * Layer orientation: HorizontalLayers is 0 and VerticalLayers is 1.
 */
namespace App.Maps
{
	internal enum Anchor : sbyte
	{
		HorizontalLayers,
		VerticalLayers,
	}
}
