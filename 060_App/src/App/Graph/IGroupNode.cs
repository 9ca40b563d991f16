/*
 * Internal node type that also exposes the nodes it contains, together with their count.
 */
namespace  App.Graph
{
	internal interface IGroupNode : IGraphItem, INode
	{
		INodeCollection ContainedNodes
		{
			get;
		}
		
		int ContainedNodesCount
		{
			get;
		}
	}
}
