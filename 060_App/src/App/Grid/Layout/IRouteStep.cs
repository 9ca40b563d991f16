/*
 * A routing step with Execute and Finish, both given the graph, layers, node lookup and graph
 * editor.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouteStep
	{
		void Execute
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup,
			 IGraphEditor           editor);
		
		void Finish
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup,
			 IGraphEditor           editor);
	}
}
