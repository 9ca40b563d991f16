/*
 * Two sbyte node-size cases: UniformNodeSize is 0 and DifferentNodeSize is 1.
 */
namespace App.Maps
{
	internal enum Visibility : sbyte
	{
		UniformNodeSize,
		DifferentNodeSize,
	}
}
