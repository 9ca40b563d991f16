/*
 * Edge, TwoNodes and TwoEdges are 2 plus 16, 32 or 64. The three combined kinds add Node's 1 to
 * these, so EdgeToTwoNodes is 18 + 1 = 19.
 */
namespace App.Grid.Layout
{
	internal enum RouteKind : sbyte
	{
		Basic            = 0,
		Node             = 1,
		Edge             = 18,
		TwoNodes         = 34,
		TwoEdges         = 66,
		EdgeToTwoNodes   = 19,
		TwoNodesToEdge   = 35,
		NodeToTwoEdges   = 67,
	}
}
