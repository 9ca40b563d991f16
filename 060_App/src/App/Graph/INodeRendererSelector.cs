/*
 * Chooses the INodeRenderer to use for a given node.
 */
namespace App.Graph
{
	public interface INodeRendererSelector
	{
		INodeRenderer GetNodeRenderer(INode node);
	}
}
