namespace App.Grid.Layout
{
	using System;
	using Collections;
	using GraphAlgorithms;
	using App.Maps;
	using GraphLayout;
	using global::Geometry;

	/// <summary>
	/// The hierarchic layouter's graph editor: it inserts the dummy nodes and edges the layering
	/// stages work on (bend nodes of long edges, their edge pieces, reversed and same-layer
	/// edges) into the layout graph and its layers, gives each a descriptor in the layouter's
	/// node and edge stores, and takes them out again when the layout is done. Long edges are
	/// hidden from the graph while their chains stand in for them; RestoreEdges puts them back.
	/// </summary>
	internal class LayeredGraphEditor : IGraphEditor
	{
		private readonly LayoutGraph graph;

		private readonly ILayerCollection layers;

		private readonly INodeLookup lookup;

		private readonly IMutableStore nodeStore;

		private readonly IMutablePropertyStore edgeStore;

		private readonly ITypedAccessor edgeLayoutDescriptors;

		/// <summary>
		/// The dummy nodes made here, in the order they were made.
		/// </summary>
		private readonly NodeList dummyNodes = new NodeList();

		/// <summary>
		/// The original edges hidden while a chain of dummy nodes stands in for them.
		/// </summary>
		private readonly EdgeList2 hiddenEdges = new EdgeList2();

		public LayeredGraphEditor(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup, IMutableStore nodeStore, IMutablePropertyStore edgeStore)
		{
			this.graph = graph;
			this.layers = layers;
			this.lookup = lookup;
			this.nodeStore = nodeStore;
			this.edgeStore = edgeStore;
			this.edgeLayoutDescriptors = graph.GetDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey);
		}


		public virtual ILayerList AddLayer(bool flag, int index)
		{
			return this.layers.Insert(Level.Append, index);
		}

		public virtual ILayerList InsertLayer(bool flag, int index)
		{
			return this.layers.Insert(Level.Append, index);
		}

		/// <summary>
		/// With destroyNodes set the layer's nodes leave the graph too; an empty layer just goes.
		/// </summary>
		public virtual void RemoveLayer(ILayerList layer, bool destroyNodes)
		{
			if (destroyNodes)
			{
				foreach (Vertex node in layer.List.ToArray2())
				{
					this.DestroyNode(node);
				}
			}
			layer.Remove();
		}

		/// <summary>
		/// Replaces an edge that spans more than one layer by a chain of bend nodes, one in each
		/// layer between its ends. The edge itself is hidden until RestoreEdges; the pieces, from
		/// source to target, are returned.
		/// </summary>
		public virtual EdgeList2 SplitEdge(Edge edge)
		{
			EdgeList2 pieces = new EdgeList2();
			int sourceLayer = this.lookup.GetNodeInfo(edge.Source).Layer;
			int targetLayer = this.lookup.GetNodeInfo(edge.Target).Layer;
			int step = (targetLayer > sourceLayer) ? 1 : -1;
			Vertex previous = edge.Source;
			for (int layer = sourceLayer + step; layer != targetLayer; layer += step)
			{
				Vertex bend = this.CreateBendNode(this.layers.GetLayer(layer), edge);
				pieces.Add(this.CreateEdge(previous, bend, edge, previous == edge.Source, false));
				previous = bend;
			}
			pieces.Add(this.CreateEdge(previous, edge.Target, edge, previous == edge.Source, true));
			this.graph.RemoveEdge(edge);
			this.hiddenEdges.Add(edge);
			return pieces;
		}

		public virtual void RemoveEdge(Edge edge)
		{
			this.graph.RemoveEdge(edge);
		}

		public virtual void RemoveNode(Vertex node)
		{
			this.graph.RemoveNode(node);
		}

		public virtual void ReinsertNode(Vertex node)
		{
			this.graph.AddNode(node);
		}

		public virtual Vertex CreateProxyNode(Edge edge, bool flag)
		{
			throw new NotSupportedException();
		}

		public virtual Edge ReplaceProxyNode(Vertex node)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Puts a bend node for the edge into the layer, between the given node's edge ends.
		/// </summary>
		public virtual Vertex InsertNode(ILayerList layer, Vertex node, Edge edge)
		{
			Vertex bend = this.CreateDummyNode();
			this.nodeStore.SetObject(bend, this.CreateBendNodeDescriptor(bend, node, edge));
			layer.Add(bend);
			return bend;
		}

		/// <summary>
		/// Takes a dummy node out of its layer and out of the graph, with its edges.
		/// </summary>
		public virtual void DestroyNode(Vertex node)
		{
			INodeDescriptor info = this.lookup.GetNodeInfo(node);
			if (info != null && node.Graph == this.graph)
			{
				this.layers.GetLayer(info.Layer).Remove(node);
			}
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				this.RemoveEdgeDescriptor(edge);
			}
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				this.RemoveEdgeDescriptor(edge);
			}
			if (node.Graph == this.graph)
			{
				this.graph.RemoveNode(node);
			}
			this.dummyNodes.Remove(node);
			this.nodeStore.SetObject(node, null);
		}

		public virtual Vertex CreateNode(ILayerList layer, object data)
		{
			Vertex node = this.CreateDummyNode();
			this.nodeStore.SetObject(node, this.CreateNormalNodeDescriptor(node));
			layer.Add(node);
			return node;
		}

		public virtual Vertex CreateEdgeNode(ILayerList layer, Edge edge)
		{
			return this.CreateBendNode(layer, edge);
		}

		public virtual Vertex CreateLabelNode(ILayerList layer, RectangleBase.FrameRectangle bounds, Edge[] edges)
		{
			throw new NotSupportedException();
		}

		public virtual void DestroyLabelNode(Vertex node)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// An edge piece standing in for the original edge; the piece's descriptor carries the
		/// original edge's routing settings.
		/// </summary>
		public virtual Edge CreateEdge(Vertex source, Vertex target, Edge original, bool atSource, bool atTarget)
		{
			Edge edge = this.graph.CreateEdge(source, target);
			this.edgeStore.SetObject(edge, new EdgeData(EdgeKind.Intern, original, this.GetEdgeLayoutDescriptor(original)));
			return edge;
		}

		/// <summary>
		/// A piece standing in for the original edge but running against it (the callers name it
		/// CreateReverseDummyEdge: the proxy of a same-layer edge hangs one such piece towards an
		/// end); its descriptor is marked reversed.
		/// </summary>
		public virtual Edge CreateSameLayerEdge(Vertex source, Vertex target, Edge original, bool atSource, bool atTarget)
		{
			Edge edge = this.graph.CreateEdge(source, target);
			EdgeData data = new EdgeData(EdgeKind.Intern, original, this.GetEdgeLayoutDescriptor(original));
			data.reversed = true;
			this.edgeStore.SetObject(edge, data);
			return edge;
		}

		public virtual Edge CreateRedirectedEdge(Vertex source, Vertex target, Edge original)
		{
			return this.CreateEdge(source, target, original, true, true);
		}

		/// <summary>
		/// Sends the edge through a bend node in the layer: the edge ends at the node and a new
		/// piece goes on from it to the old target.
		/// </summary>
		public virtual Edge RouteThroughLayer(ILayerList layer, Edge edge, Vertex node)
		{
			Vertex target = edge.Target;
			this.graph.SetEdgeEnds(edge, edge.Source, node);
			return this.CreateEdge(node, target, this.GetOriginalEdge(edge), false, true);
		}

		/// <summary>
		/// Undoes RouteThroughLayer: the edge ending at the piece's source node for the same
		/// original edge gets the piece's target back, and the piece goes.
		/// </summary>
		public virtual void DestroyConnectorProxyForEdge(Edge proxyEdge)
		{
			Vertex node = proxyEdge.Source;
			Edge original = this.GetOriginalEdge(proxyEdge);
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				if (edge != proxyEdge && this.GetOriginalEdge(edge) == original)
				{
					this.graph.SetEdgeEnds(edge, edge.Source, proxyEdge.Target);
					break;
				}
			}
			this.RemoveEdgeDescriptor(proxyEdge);
			this.graph.RemoveEdge(proxyEdge);
		}

		/// <summary>
		/// Turns the edge round in the graph and marks its descriptor reversed.
		/// </summary>
		public virtual Edge ReverseEdge(Edge edge)
		{
			this.graph.ReverseEdge(edge);
			EdgeData data = this.edgeStore.GetValue(edge) as EdgeData;
			if (data != null)
			{
				data.reversed = !data.reversed;
			}
			return edge;
		}

		public virtual Vertex SplitEdgeAt(ILayerList layer, Edge edge)
		{
			Vertex bend = this.CreateBendNode(layer, this.GetOriginalEdge(edge));
			this.RouteThroughLayer(layer, edge, bend);
			return bend;
		}

		/// <summary>
		/// Joins the one edge into and the one edge out of a bend node back into a single edge
		/// and takes the node away.
		/// </summary>
		public virtual Edge MergeEdgeAt(Vertex node)
		{
			Edge inEdge = node.FirstInEdge;
			Edge outEdge = node.FirstOutEdge;
			Edge merged = this.CreateEdge(inEdge.Source, outEdge.Target, this.GetOriginalEdge(inEdge), true, true);
			this.DestroyNode(node);
			return merged;
		}

		public virtual INodeDescriptor CreateNormalNodeDescriptor(Vertex node)
		{
			return new FeedbackEdgeReverser.LayoutNodeInfo(null, null, null);
		}

		public virtual INodeDescriptor CreateBendNodeDescriptor(Vertex node, Vertex associatedNode, Edge edge)
		{
			return new BendNodeData(edge, associatedNode);
		}

		public virtual INodeDescriptor CreateEdgeNodeDescriptor(Vertex node, Edge edge)
		{
			return new BendNodeData(edge, null);
		}

		public virtual INodeDescriptor CreateGroupNodeDescriptor(Vertex node, object groupId, bool flag)
		{
			throw new NotSupportedException();
		}

		public virtual Vertex CreateGroupBorderNode(Vertex node, ILayerList layer, sbyte kind)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A node of one unit square; it is taken out of the graph again when the layout ends.
		/// </summary>
		public virtual Vertex CreateDummyNode()
		{
			Vertex node = this.graph.CreateNode();
			this.graph.SetSize(node, 1.0, 1.0);
			this.dummyNodes.Add(node);
			return node;
		}

		public virtual IEdgeDescriptor CreateNormalEdgeDescriptor(Edge edge)
		{
			EdgeData data = new EdgeData(EdgeKind.Intern, null, this.GetEdgeLayoutDescriptor(edge));
			this.edgeStore.SetObject(edge, data);
			return data;
		}

		public virtual IEdgeDescriptor CreateDummyEdgeDescriptor(Edge edge)
		{
			EdgeData data = new EdgeData(EdgeKind.Intern, edge, this.GetEdgeLayoutDescriptor(edge));
			this.edgeStore.SetObject(edge, data);
			return data;
		}

		public virtual IEdgeDescriptor CreateSameLayerEdgeDescriptor(Edge edge)
		{
			EdgeData data = new EdgeData(EdgeKind.TwoEdges, null, this.GetEdgeLayoutDescriptor(edge));
			this.edgeStore.SetObject(edge, data);
			return data;
		}

		public virtual void RemoveEdgeDescriptor(Edge edge)
		{
			this.edgeStore.SetObject(edge, null);
		}

		public virtual IEdgeDescriptor CreatePortEdgeDescriptor(Edge edge, bool atSource, PortSide portSide)
		{
			EdgeData data = new EdgeData(EdgeKind.Intern, null, this.GetEdgeLayoutDescriptor(edge));
			if (atSource)
			{
				data.sourcePortConstraint = portSide;
			}
			else
			{
				data.targetPortConstraint = portSide;
			}
			this.edgeStore.SetObject(edge, data);
			return data;
		}

		public virtual IEdgeDescriptor CreateGroupEdgeDescriptor(Edge edge, object sourceGroup, object targetGroup)
		{
			EdgeData data = new EdgeData(EdgeKind.Intern, null, this.GetEdgeLayoutDescriptor(edge));
			data.sourceGroup = sourceGroup;
			data.targetGroup = targetGroup;
			this.edgeStore.SetObject(edge, data);
			return data;
		}

		public virtual Edge ConnectNodes(Vertex source, Vertex target)
		{
			Edge edge = this.graph.CreateEdge(source, target);
			this.CreateNormalEdgeDescriptor(edge);
			return edge;
		}

		public virtual Vertex CreateGroupNode(Vertex node, object groupId, ILayerList layer, Edge edge)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Takes every dummy node out of the graph (their edge pieces go with them) and puts the
		/// hidden original edges back, in the order they were hidden.
		/// </summary>
		public virtual void RestoreEdges()
		{
			foreach (Vertex node in this.dummyNodes.ToArray2())
			{
				if (node.Graph == this.graph)
				{
					this.graph.RemoveNode(node);
				}
			}
			this.dummyNodes.Clear();
			for (ChainLink cell = this.hiddenEdges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				Edge edge = (Edge)cell.Info;
				if (edge.Graph != this.graph)
				{
					this.graph.AddEdge(edge);
				}
			}
			this.hiddenEdges.Clear();
		}

		private Vertex CreateBendNode(ILayerList layer, Edge edge)
		{
			Vertex bend = this.CreateDummyNode();
			this.nodeStore.SetObject(bend, this.CreateEdgeNodeDescriptor(bend, edge));
			layer.Add(bend);
			return bend;
		}

		/// <summary>
		/// The edge of the input graph a piece stands in for; an original edge stands for itself.
		/// </summary>
		private Edge GetOriginalEdge(Edge edge)
		{
			EdgeData data = this.edgeStore.GetValue(edge) as EdgeData;
			if (data != null && data.associatedEdge != null)
			{
				return data.associatedEdge;
			}
			return edge;
		}

		private OrthogonalRoutingSettings GetEdgeLayoutDescriptor(Edge edge)
		{
			if (this.edgeLayoutDescriptors == null || edge == null)
			{
				return null;
			}
			return this.edgeLayoutDescriptors.GetValue(edge) as OrthogonalRoutingSettings;
		}

		/// <summary>
		/// The descriptor of a bend node: a node of a long edge's chain.
		/// </summary>
		internal sealed class BendNodeData : FeedbackEdgeReverser.LayoutNodeInfoBase
		{
			private Edge edge;

			private Vertex node;

			internal BendNodeData(Edge edge, Vertex node) : base(null, null)
			{
				this.edge = edge;
				this.node = node;
			}

			public override NodeKind Type
			{
				get
				{
					return NodeKind.Bend;
				}
			}

			public override Edge AssociatedEdge
			{
				get
				{
					return this.edge;
				}
			}

			public override void SetAssociatedEdge(Edge edge)
			{
				this.edge = edge;
			}

			public override Vertex AssociatedNode
			{
				get
				{
					return this.node;
				}
			}

			public override void SetAssociatedNode(Vertex node)
			{
				this.node = node;
			}
		}

		/// <summary>
		/// The descriptor of an edge or of a piece standing in for one (AssociatedEdge).
		/// </summary>
		internal sealed class EdgeData : IEdgeDescriptor
		{
			internal readonly EdgeKind type;

			internal readonly Edge associatedEdge;

			internal readonly OrthogonalRoutingSettings layoutDescriptor;

			internal bool reversed;

			internal bool upperSameLayerEdge;

			internal bool fallbackUpperSameLayerEdge;

			internal PortSide sourcePortConstraint;

			internal PortSide targetPortConstraint;

			internal object sourceGroup;

			internal object targetGroup;

			internal EdgeData(EdgeKind type, Edge associatedEdge, OrthogonalRoutingSettings layoutDescriptor)
			{
				this.type = type;
				this.associatedEdge = associatedEdge;
				this.layoutDescriptor = layoutDescriptor;
			}

			public EdgeKind Type
			{
				get
				{
					return this.type;
				}
			}

			public Vertex AssociatedNode
			{
				get
				{
					return null;
				}
			}

			public Edge AssociatedEdge
			{
				get
				{
					return this.associatedEdge;
				}
			}

			public PortSide SourcePortConstraint
			{
				get
				{
					return this.sourcePortConstraint;
				}
			}

			public IObjectCollection SourceCandidates
			{
				get
				{
					return null;
				}
			}

			public PortSide TargetPortConstraint
			{
				get
				{
					return this.targetPortConstraint;
				}
			}

			public IObjectCollection TargetCandidates
			{
				get
				{
					return null;
				}
			}

			public object SourceGroup
			{
				get
				{
					return this.sourceGroup;
				}
			}

			public object TargetGroup
			{
				get
				{
					return this.targetGroup;
				}
			}

			public object Group
			{
				get
				{
					return null;
				}
			}

			public bool Reversed
			{
				get
				{
					return this.reversed;
				}
			}

			public bool UpperSameLayerEdge
			{
				get
				{
					return this.upperSameLayerEdge;
				}
			}

			public OrthogonalRoutingSettings EdgeLayoutDescriptor
			{
				get
				{
					return this.layoutDescriptor;
				}
			}

			public bool FallbackUpperSameLayerEdge
			{
				get
				{
					return this.fallbackUpperSameLayerEdge;
				}
				set
				{
					this.fallbackUpperSameLayerEdge = value;
				}
			}
		}
	}
}
