/*
 * Edge visitor: Begin and End take the layout graph and node lookup, and VisitEdge takes those
 * plus one Edge.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	using GraphAlgorithms;
	
	internal interface IRouteVisitor
	{
		void Begin
			(LayoutGraph graph,
			 INodeLookup lookup);
		
		void VisitEdge
			(LayoutGraph            graph,
			 INodeLookup            lookup,
			 Edge                   edge);
		
		void End
			(LayoutGraph            graph,
			 INodeLookup            lookup);
	}
}
