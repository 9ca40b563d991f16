/*
 * Editing operations on the layered layout graph. Layers can be added, inserted and removed. Nodes
 * and edges of several kinds (proxy, edge, label, group, group-border, dummy) can be created,
 * split, merged, reversed, routed through layers, removed, reinserted or destroyed. It also
 * creates the node and edge descriptors that INodeLookup returns. IRouteStep, IRouteFinisher and
 * IRouteValidator each receive an editor along with the graph, layers and lookup.
 */
namespace App.Grid.Layout
{
	using GraphAlgorithms;
	using App.Maps;
	using global::Geometry;
	
	internal interface IGraphEditor
	{
		/// <summary>
		/// AddLayer and InsertLayer share the (bool, int) parameter list and both return an
		/// ILayerList.
		/// </summary>
		ILayerList AddLayer
			(bool flag,
			 int index);
		
		ILayerList InsertLayer
			(bool flag,
			 int index);
		
		void RemoveLayer
			(ILayerList layer,
			 bool       destroyNodes);
		
		/// <summary>
		/// SplitEdge returns an EdgeList2, whereas SplitEdgeAt below takes a layer and returns a
		/// Vertex.
		/// </summary>
		EdgeList2 SplitEdge(Edge edge);
		
		void RemoveEdge(Edge edge);
		void RemoveNode(Vertex node);
		void ReinsertNode(Vertex node);

		Vertex CreateProxyNode
			(Edge edge,
			 bool flag);
		
		Edge ReplaceProxyNode(Vertex node);
		
		Vertex InsertNode
			(ILayerList layer,
			 Vertex node,
			 Edge edge);
		
		void DestroyNode(Vertex node);
		
		Vertex CreateNode
			(ILayerList layer,
			 object data);
		
		Vertex CreateEdgeNode
			(ILayerList layer,
			 Edge edge);
		
		Vertex CreateLabelNode
			(ILayerList layer,
			 RectangleBase.FrameRectangle bounds,
			 Edge[] edges);
		
		void DestroyLabelNode(Vertex node);
		
		Edge CreateEdge
			(Vertex source,
			 Vertex target,
			 Edge original,
			 bool atSource,
			 bool         atTarget);
		
		Edge CreateSameLayerEdge
			(Vertex source,
			 Vertex target,
			 Edge original,
			 bool atSource,
			 bool         atTarget);
		
		Edge CreateRedirectedEdge
			(Vertex source,
			 Vertex target,
			 Edge original);
		
		Edge RouteThroughLayer
			(ILayerList   layer,
			 Edge         edge,
			 Vertex       node);

		/// <summary>
		/// Undoes RouteThroughLayer, given the piece it made.
		/// </summary>
		void DestroyConnectorProxyForEdge(Edge proxyEdge);
		
		Edge ReverseEdge(Edge edge);

		Vertex SplitEdgeAt
			(ILayerList layer,
			 Edge edge);
		
		Edge MergeEdgeAt
			(Vertex node);
		
		/// <summary>
		/// There are four node-descriptor creators: normal, bend (with an associated node and
		/// edge), edge, and group (with a group id and a flag).
		/// </summary>
		INodeDescriptor CreateNormalNodeDescriptor
			(Vertex node);
		
		INodeDescriptor CreateBendNodeDescriptor
			(Vertex node,
			 Vertex associatedNode,
			 Edge edge);
		
		INodeDescriptor CreateEdgeNodeDescriptor
			(Vertex node,
			 Edge edge);

		INodeDescriptor CreateGroupNodeDescriptor
			(Vertex node,
			 object   groupId,
			 bool     flag);

		Vertex CreateGroupBorderNode
			(Vertex node,
			 ILayerList layer,
			 sbyte        kind);
		
		Vertex CreateDummyNode();
		
		/// <summary>
		/// Edge-descriptor creators cover normal, dummy, same-layer, port (one end and a PortSide)
		/// and group (source and target group objects) descriptors; RemoveEdgeDescriptor takes only
		/// the edge.
		/// </summary>
		IEdgeDescriptor CreateNormalEdgeDescriptor(Edge edge);

		IEdgeDescriptor CreateDummyEdgeDescriptor
			(Edge edge);
		
		IEdgeDescriptor CreateSameLayerEdgeDescriptor
			(Edge edge);
		
		void RemoveEdgeDescriptor(Edge edge);
		
		IEdgeDescriptor CreatePortEdgeDescriptor
			(Edge edge,
			 bool     atSource,
			 PortSide portSide);
		
		IEdgeDescriptor CreateGroupEdgeDescriptor
			(Edge edge,
			 object     sourceGroup,
			 object     targetGroup);

		Edge ConnectNodes
			(Vertex source,
			 Vertex target);

		Vertex CreateGroupNode
			(Vertex node,
			 object     groupId,
			 ILayerList layer,
			 Edge edge);
	}
}
