/*
 * Computes a RectangleBase for one node of a LayoutGraph, given a NodeList of nodes.
 */
namespace  Ranking
{
	using App.Maps;
	using GraphAlgorithms;
	using Geometry;
	
	internal interface IRanker
	{
		RectangleBase Rank
			(LayoutGraph            graph,
			 Vertex                 node,
			 NodeList               nodes);
	}
}
