/*
 * Three sbyte alignments with None as 0, so a zero-initialised field holds None.
 */
namespace App.Maps
{
	internal enum Alignment : sbyte
	{
		None        = 0,
		First       = 1,
		Last        = 2,
	}
}
