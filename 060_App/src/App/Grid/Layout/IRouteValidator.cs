/*
 * Routes the layout graph's edges, given its layers, node lookup and graph editor.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouteValidator
	{
		void RouteEdges
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup,
			 IGraphEditor           editor);
	}
}
