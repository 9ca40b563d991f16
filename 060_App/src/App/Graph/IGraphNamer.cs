/*
 * Gives nodes and edges string ids, with one method for each kind.
 */
namespace App.Graph
{
	public interface IGraphNamer
	{
		string GetNodeId(INode node);
		string GetEdgeId(IEdge edge);
	}
}
