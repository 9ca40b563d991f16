/*
 * Unused is 0, then User to Tertiary take the values 1 to 4 in order.
 */
namespace LabelPlacement
{
	internal enum Mode : sbyte
	{
		Unused         = 0,
		User,
		Primary,
		Secondary,
		Tertiary,
	}
}
