/*
 * Graph change stages numbered 0 to 13: node and edge creation, node and edge removal split into
 * pre and post, reinsertion, edge reconnection before and after, subgraph moved in or out, and
 * generic pre and post events.
 */
namespace GraphAlgorithms
{
	internal enum Phase : sbyte
	{
		NodeCreation = (sbyte) 0,
		EdgeCreation = (sbyte) 1,
		PreNodeRemoval = (sbyte) 2,
		PostNodeRemoval = (sbyte) 3,
		PreEdgeRemoval = (sbyte) 4,
		PostEdgeRemoval = (sbyte) 5,
		NodeReinsertion = (sbyte) 6,
		EdgeReinsertion = (sbyte) 7,
		BeforeEdgeReconnected = (sbyte) 8,
		AfterEdgeReconnected = (sbyte) 9,
		SubgraphMovedIn = (sbyte) 10,
		SubgraphMovedOut = (sbyte) 11,
		PreEvent = (sbyte) 12,
		PostEvent = (sbyte) 13,
	}
}
