/*
 * Values are 0, 3 and 4, with gaps at 1 and 2; Position is 0 and so is the default.
 */
namespace Ranking
{
	internal enum Tier : sbyte
	{
		Position       = 0,
		Size           = 3,
		Orientation    = 4,
	}
}
