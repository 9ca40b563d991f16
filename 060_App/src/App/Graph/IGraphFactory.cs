/*
 * Creates a node from a name, and a named edge from a given source node to a given target node.
 */
namespace App.Graph
{
	public interface IGraphFactory
	{

		INode CreateNode(string name);

		IEdge CreateEdge(string name, INode sourceNode, INode targetNode);
	}
}
