/*
 * Values start at 1, so a zero-initialised field holds 0, which names no member; Undirected is 3.
 */
namespace GraphAlgorithms
{
	internal enum Orientation : sbyte
	{
		Incoming = 1,
		Outgoing,
		Undirected,
	}
}
