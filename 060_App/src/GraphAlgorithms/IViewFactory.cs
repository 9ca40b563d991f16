/*
 * Reduces a Graph2 and returns an INodeCursor.
 */
namespace GraphAlgorithms
{
	internal interface IViewFactory
	{
		INodeCursor ReduceGraph
			(Graph2 graph);
	}
}
