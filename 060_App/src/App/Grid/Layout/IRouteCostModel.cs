/*
 * Distance model for a layout pass. Initialize and Dispose take the same graph, layers and lookup.
 * GetMinimumDistance returns a double for two nodes in one layer. IRouteLayerStep.ComputeLayout
 * receives one of these as a parameter.
 */
namespace App.Grid.Layout
{
	using GraphAlgorithms;
	using App.Maps;
	
	internal interface IRouteCostModel
	{
		void Initialize
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup);
		
		double GetMinimumDistance
			(LayoutGraph            graph,
			 ILayerList             layer,
			 INodeLookup            lookup,
			 Vertex                 first,
			 Vertex                 second);
		
		void Dispose
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup);
	}
}
