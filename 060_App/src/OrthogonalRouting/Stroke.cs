/*
 * Values are 0, 2 and 4; Cross is 0, so a zero-initialised field holds Cross.
 */
namespace OrthogonalRouting
{
	internal enum Stroke : sbyte
	{
		Cross,
		Parallel = 2,
		Completed = 4,
	}
}
