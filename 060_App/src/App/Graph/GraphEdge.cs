namespace App.Graph
{
	/// <summary>
	/// The plain edge between two nodes, as GraphNode is the plain node. Written for this build
	/// from its callers (GraphItemFactory, RandomGraphBuilder).
	/// </summary>
	internal class GraphEdge : EdgeBase
	{
		public GraphEdge(GraphNodeBase source, GraphNodeBase target)
			: base(source, target)
		{
		}
	}
}
