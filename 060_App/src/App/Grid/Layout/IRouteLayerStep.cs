/*
 * Layer work in two methods, both taking the graph, lookup and layers: ComputeLayout is also given
 * an IRouteCostModel, and ApplyLayout is not.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouteLayerStep
	{
		void ApplyLayout
			(LayoutGraph            graph,
			 INodeLookup            lookup,
			 ILayerCollection       layers);
		
		void ComputeLayout
			(LayoutGraph            graph,
			 INodeLookup            lookup,
			 ILayerCollection       layers,
			 IRouteCostModel        costModel);
	}
}
