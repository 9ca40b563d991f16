/*
 * Looks up the INodeDescriptor for a Vertex and the IEdgeDescriptor for an Edge.
 */
namespace App.Grid.Layout
{
	using GraphAlgorithms;
	
	internal interface INodeLookup
	{
		INodeDescriptor GetNodeInfo
			(Vertex node);
		
		IEdgeDescriptor GetEdgeInfo
			(Edge edge);
	}
}
