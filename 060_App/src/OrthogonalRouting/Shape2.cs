/*
 * Minimum is 0, Center 1 and Maximum 2, so in value order Center sits between the two ends.
 */
namespace OrthogonalRouting
{
	internal enum Shape2 : sbyte
	{
		Minimum,
		Center,
		Maximum,
	}
}
