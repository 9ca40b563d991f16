/*
 * Two fill directions: Up is 0 and Down is 1.
 */
namespace OrthogonalRouting
{
	internal enum Fill2 : sbyte
	{
		Up,
		Down,
	}
}
