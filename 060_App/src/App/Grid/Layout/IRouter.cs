/*
 * Works on the layout graph, with its layers and node lookup, through a single method, Layer2.
 */
namespace App.Grid.Layout
{
	using App.Maps;
	
	internal interface IRouter
	{
		void Layer2
			(LayoutGraph            graph,
			 ILayerCollection       layers,
			 INodeLookup            lookup);
	}
}
