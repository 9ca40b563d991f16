/*
 * Holds one partition group's edges and, through its partition node, that group's child nodes, so
 * the whole group can be taken out of a graph and put back using the graph's silent add and remove
 * calls.
 */
namespace GraphLayout
{
	
	internal class RepresentativeEdges : RepresentativeView
	{
		protected GraphAlgorithms.EdgeList2 edges;
		public RepresentativeEdges()
		{
			edges = new GraphAlgorithms.EdgeList2();
		}
		public virtual void ClearEdges()
		{
			edges.Clear();
		}
		public virtual void AddEdge(GraphAlgorithms.Edge edge)
		{
			edges.Add(edge);
		}
		public virtual void RemoveEdge(GraphAlgorithms.Edge edge)
		{
			edges.Remove(edge);
		}
		/// <summary>
		/// Removes this bucket's edges first and then the node of each child partition. DetachFrom
		/// works in the reverse order, adding nodes before edges, so edges are only added once the
		/// nodes they may touch are present.
		/// </summary>
		public virtual void AttachTo(GraphAlgorithms.Graph2 graph)
		{
			for (GraphAlgorithms.IEdgeCursor edgeCursor = edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				graph.RemoveEdgeSilently(edgeCursor.Edge);
			}
			for (GraphAlgorithms.ICursor nodeCursor = nodes.GetItem(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				DepthTreeNode node = (DepthTreeNode) nodeCursor.Current;
				graph.RemoveNodeSilently(node.Node);
			}
		}
		public virtual void DetachFrom(GraphAlgorithms.Graph2 graph)
		{
			for (GraphAlgorithms.ICursor nodeCursor = nodes.GetItem(); nodeCursor.IsValid; nodeCursor.Advance())
			{
				DepthTreeNode node = (DepthTreeNode) nodeCursor.Current;
				graph.AddNodeSilently(node.Node);
			}
			for (GraphAlgorithms.IEdgeCursor edgeCursor = edges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				graph.AddEdgeSilently(edgeCursor.Edge);
			}
		}
		public override string ToString()
		{
			return edges.ToString();
		}
	}
}
