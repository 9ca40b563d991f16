/*
 * Sequences the layout graph, given its layers, its node lookup and an IGraphEditor.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouteFinisher
	{
		void Sequence
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup,
			 IGraphEditor           editor);
	}
}
