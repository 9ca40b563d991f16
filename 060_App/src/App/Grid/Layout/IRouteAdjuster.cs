/*
 * Applies a policy to the layout graph, given the node lookup and two layer collections.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouteAdjuster
	{
		void ApplyPolicy
			(LayoutGraph            graph,
			 INodeLookup            lookup,
			 ILayerCollection       layers,
			 ILayerCollection       sourceLayers);
	}
}
