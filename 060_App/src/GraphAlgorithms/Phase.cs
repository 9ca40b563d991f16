namespace GraphAlgorithms
{
	/// <summary>
	/// Explicit sbyte values, so keep them unchanged wherever they are stored or compared as
	/// numbers.
	/// </summary>
	internal enum Phase : sbyte
	{
		Basic                    = (sbyte) 0,
		Node                     = (sbyte) 1,
		Edge                     = (sbyte) 2,
		Edgemap                  = (sbyte) 3,
		Nodemap                  = (sbyte) 4,
		Bool1                    = (sbyte) 5,
		Int2                     = (sbyte) 6,
		Int3                     = (sbyte) 7,
		Double1                  = (sbyte) 8,
		Double2                  = (sbyte) 9,
		NodeConstraints          = (sbyte) 10,
		NodeLayoutDescriptor     = (sbyte) 11,
		SwimLaneDescriptor       = (sbyte) 12,
		EdgeLayoutDescriptor     = (sbyte) 13,
	}
}
