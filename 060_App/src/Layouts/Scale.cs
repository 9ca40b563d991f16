namespace Layouts
{
	/// <summary>
	/// Sequential values from 0.
	/// </summary>
	internal enum Scale : sbyte
	{
		Self           = 0,
		Reversed       = 1,
		NonTree        = 2,
		Tree           = 3,
		SpanningTree   = 4,
		NodeNodeEdge   = 5,
		NodeEdgeEdge   = 6,
	}
}
