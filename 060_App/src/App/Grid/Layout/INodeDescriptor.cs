/*
 * Read-only view of a node in the layered layout: its NodeKind, layer and position, associated
 * node and edge, and group node, parent group node and group id. It also gives the group's own
 * layers, its same-layer edges (a first chain cell and a count), and its layering, swimlane and
 * incremental-hint settings.
 */
namespace App.Grid.Layout
{
	using App.Geometry;
	using App.Maps;
	using GraphAlgorithms;
	
	internal interface INodeDescriptor
	{
		Vertex GroupNode
		{
			get;
		}
		
		/// <summary>
		/// GetSideLine reads the PiecewiseFunction for a side given as an int, while CreateSideLine
		/// also takes bounds as an IRectangle.
		/// </summary>
		PiecewiseFunction GetSideLine
			(int side);
		
		PiecewiseFunction CreateSideLine
			(int side,
			 IRectangle bounds);
		
		ChainLink FirstSameLayerEdgeCell
		{
			get;
		}
		
		int CountSameLayerEdges();
		NodeKind Type
		{
			get;
		}
		
		object GroupId
		{
			get;
		}
		
		Vertex AssociatedNode
		{
			get;
		}
		
		Edge AssociatedEdge
		{
			get;
		}
		
		int Layer
		{
			get;
		}
		
		int Position
		{
			get;
		}
		
		Vertex ParentGroupNode
		{
			get;
		}
		
		ILayerCollection GroupLayers
		{
			get;
		}
		
		HierarchicLayouter.IncrementalHint IncrementalHint
		{
			get;
		}
		
		LayeringSettings NodeLayoutDescriptor
		{
			get;
		}
		
		SwimlaneLane SwimLaneDescriptor
		{
			get;
		}
	}
}
