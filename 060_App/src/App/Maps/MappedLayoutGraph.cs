/*
 * Builds a layout graph that mirrors a source graph and its layout host, so a layout can run on
 * the copy and its results be written back. Each copied node and edge remembers its original, one
 * map leads from originals to copies, and labels map back to their owner. Nodes must be copied
 * before edges, because CopyEdge looks up its endpoints among the copied nodes. SyncElements
 * reconciles the copy with a changed source graph, and ApplyLayoutBack writes geometry and label
 * parameters to the original layout.
 */
namespace App.Maps
{
	using GraphLayout;
	using Collections;
	using App.Geometry;
	using GraphAlgorithms;
	using Algorithms;
	using global::Geometry;
	using System;
	using zaldaNia.yFiles.Util;

	internal class MappedLayoutGraph : LayoutGraph
	{
		private IMutableStore nodeLayouts;
		private IMutablePropertyStore edgeLayouts;
		private IMutableStore nodeLabels;
		private IMutablePropertyStore edgeLabels;
		/// <summary>
		/// Reverse lookups from each label object of the copy to its node or edge, read by
		/// GetNodeOfLabel and GetEdgeOfLabel.
		/// </summary>
		private IMap nodeByLabel;
		private IMap edgeByLabel;
		/// <summary>
		/// Copy-to-original stores; their values serve as keys for GetNodeKey, GetEdgeKey, the data
		/// provider wrappers and ApplyLayoutBack.
		/// </summary>
		private IMutableStore originalNodes;
		private IMutablePropertyStore originalEdges;
		/// <summary>
		/// One original-to-copy map for nodes and edges alike, so an original node and an original
		/// edge must be distinct objects.
		/// </summary>
		private IMap copiesByOriginal;
		private GraphAlgorithms.IDataProvider originalGraph;
		private ILabelLayoutHost originalLayout;

		/// <summary>
		/// The given graph serves both as the structure to copy and as the layout host that is read
		/// and later written back.
		/// </summary>
		public MappedLayoutGraph(LayoutGraph graph) : this(graph, graph)
		{
		}

		public MappedLayoutGraph(GraphAlgorithms.IDataProvider graph, ILabelLayoutHost layout)
		{
			nodeByLabel = new HashMap();
			edgeByLabel = new HashMap();
			originalGraph = graph;
			originalLayout = layout;
			nodeLayouts = CreateNodeMap();
			nodeLabels = CreateNodeMap();
			edgeLayouts = CreateEdgeMap();
			edgeLabels = CreateEdgeMap();
			originalNodes = CreateNodeMap();
			originalEdges = CreateEdgeMap();
			copiesByOriginal = new HashMap();

			// Order matters: nodes first so that CopyEdge finds copied endpoints, then edges, then
			// the data providers, after which the two id keys are replaced.
			CopyNodes(graph);
			CopyEdges(graph);
			CopyDataProviders(graph);
			// The id providers are replaced so ids resolve through the original element; where the
			// source has no id provider, the original object itself serves as the id.
			ITypedAccessor nodeIdProvider = graph.GetDataProvider(LayouterKeys.NodeIdKey);
			SetDataProvider(LayouterKeys.NodeIdKey, new NodeDataProvider(this, nodeIdProvider));
			ITypedAccessor edgeIdProvider = graph.GetDataProvider(LayouterKeys.EdgeIdKey);
			SetDataProvider(LayouterKeys.EdgeIdKey, new EdgeDataProvider(this, edgeIdProvider));
		}

		private void CopyDataProviders(GraphAlgorithms.IDataProvider source)
		{
			// Each source provider is wrapped so that lookups made with copied nodes or edges are
			// answered for their originals.
			object[] keys = source.DataProviderKeys;
			for (int i = 0; i < keys.Length; i++)
			{
				ITypedAccessor provider = source.GetDataProvider(keys[i]);
				SetDataProvider(keys[i], new MappedDataProvider(this, provider));
			}
		}

		private void CopyEdges(GraphAlgorithms.IDataProvider source)
		{
			IObjectIterator iterator = source.GetEdges();
			while (iterator.HasNext)
			{
				CopyEdge(iterator.Next());
			}
		}

		/// <summary>
		/// Creates the copy between the copies of both endpoints, which must already exist. The
		/// path goes into a new EdgePathLayout and each label into a new EdgeLabelSlot with the
		/// same box, model parameter, label model and preferred placement, so layout changes stay
		/// on the copy until ApplyLayoutBack.
		/// </summary>
		public virtual Edge CopyEdge(object originalEdge)
		{
			Vertex source = (Vertex) copiesByOriginal.Get(originalGraph.GetSource(originalEdge));
			Vertex target = (Vertex) copiesByOriginal.Get(originalGraph.GetTarget(originalEdge));
			Edge edge = CreateEdge(source, target);
			originalEdges.SetObject(edge, originalEdge);
			copiesByOriginal.Put(originalEdge, edge);
			edgeLayouts.SetObject(edge, new EdgePathLayout(originalLayout.GetEdgeLayout(originalEdge)));
			IEdgeLabelHolder[] originalLabels = originalLayout.GetEdgeLabels(originalEdge);
			IEdgeLabelHolder[] array = new IEdgeLabelHolder[originalLabels.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new EdgeLabelSlot
				{
					Box = originalLabels[i].Box,
					ModelParameter = originalLabels[i].ModelParameter,
					EdgeLabelModel = originalLabels[i].LabelModel,
					PreferredPlacement = originalLabels[i].PreferredPlacement
				};
				// Registering each new slot lets GetEdgeOfLabel find this edge.
				edgeByLabel.Put(array[i], edge);
			}
			edgeLabels.SetObject(edge, array);
			return edge;
		}

		/// <summary>
		/// Graph copies made through the default factory create their elements with CopyNode and
		/// CopyEdge, so each element handed over is treated as an original of this graph's source.
		/// </summary>
		protected override GraphCopier.ICopyFactory CreateDefaultCopyFactory()
		{
			return new CopyingFactory(this);
		}

		private void CopyNodes(GraphAlgorithms.IDataProvider source)
		{
			IObjectIterator iterator = source.GetNodes();
			while (iterator.HasNext)
			{
				CopyNode(iterator.Next());
			}
		}

		/// <summary>
		/// Unlike edge labels, node labels are not copied: the new array holds the original label
		/// objects, so their state is shared with the original layout. The node rectangle, however,
		/// is copied into a new NodeRectangle.
		/// </summary>
		public virtual Vertex CopyNode(object originalNode)
		{
			Vertex node = CreateNode();
			copiesByOriginal.Put(originalNode, node);
			originalNodes.SetObject(node, originalNode);
			nodeLayouts.SetObject(node, new NodeRectangle(originalLayout.GetNodeLayout(originalNode)));
			ILabelHolder[] originalLabels = originalLayout.GetNodeLabels(originalNode);
			ILabelHolder[] array = new ILabelHolder[originalLabels.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = originalLabels[i];
				nodeByLabel.Put(array[i], node);
			}
			nodeLabels.SetObject(node, array);
			return node;
		}

		/// <summary>
		/// Nodes are synced before edges so that newly copied edges find copies of their endpoints.
		/// </summary>
		public virtual void SyncElements()
		{
			SyncNodes();
			SyncEdges();
		}

		/// <summary>
		/// Removes copies whose original edge is gone, then copies each original edge whose copy is
		/// missing or no longer belongs to a graph (Graph is null).
		/// </summary>
		private void SyncEdges()
		{
			HashSet keys = new HashSet(EdgeCount);
			IObjectIterator iterator = originalGraph.GetEdges();
			while (iterator.HasNext)
			{
				keys.Add(iterator.Next());
			}
			IEdgeCursor edgeCursor = GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				object key = GetEdgeKey(edge);
				if (!keys.Contains(key))
				{
					RemoveEdge(edge);
				}
				edgeCursor.Advance();
			}
			IObjectIterator keyIterator = keys.GetIterator();
			while (keyIterator.HasNext)
			{
				object originalEdge = keyIterator.Next();
				Edge copy = GetEdgeByKey(originalEdge);
				if (copy == null || copy.Graph == null)
				{
					CopyEdge(originalEdge);
				}
			}
		}

		/// <summary>
		/// Same steps as SyncEdges for nodes: collect the source's nodes, remove copies whose
		/// original is gone, copy each original without a live copy.
		/// </summary>
		private void SyncNodes()
		{
			HashSet keys = new HashSet(NodeCount);
			IObjectIterator iterator = originalGraph.GetNodes();
			while (iterator.HasNext)
			{
				keys.Add(iterator.Next());
			}
			INodeCursor nodeCursor = GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				object key = GetNodeKey(node);
				if (!keys.Contains(key))
				{
					RemoveNode(node);
				}
				nodeCursor.Advance();
			}
			IObjectIterator keyIterator = keys.GetIterator();
			while (keyIterator.HasNext)
			{
				object originalNode = keyIterator.Next();
				Vertex copy = GetNodeByKey(originalNode);
				if (copy == null || copy.Graph == null)
				{
					CopyNode(originalNode);
				}
			}
		}

		/// <summary>
		/// A missing entry is filled with an empty default that is stored, so repeated calls return
		/// the same object and callers may change it; the three label and path getters below follow
		/// the same rule with an empty path or an empty array.
		/// </summary>
		public override IRectangle GetNodeLayout(Vertex node)
		{
			IRectangle layout = (IRectangle) nodeLayouts.GetValue(node);
			if (layout == null)
			{
				layout = new NodeRectangle();
				nodeLayouts.SetObject(node, layout);
			}
			return layout;
		}

		public override IPathLayout GetEdgeLayout(Edge edge)
		{
			IPathLayout layout = (IPathLayout) edgeLayouts.GetValue(edge);
			if (layout == null)
			{
				layout = new EdgePathLayout();
				edgeLayouts.SetObject(edge, layout);
			}
			return layout;
		}

		public override ILabelHolder[] GetNodeLabels(Vertex node)
		{
			ILabelHolder[] labels = (ILabelHolder[]) nodeLabels.GetValue(node);
			if (labels == null)
			{
				labels = new ILabelHolder[0];
				nodeLabels.SetObject(node, labels);
			}
			return labels;
		}

		public override IEdgeLabelHolder[] GetEdgeLabels(Edge edge)
		{
			IEdgeLabelHolder[] labels = (IEdgeLabelHolder[]) edgeLabels.GetValue(edge);
			if (labels == null)
			{
				labels = new IEdgeLabelHolder[0];
				edgeLabels.SetObject(edge, labels);
			}
			return labels;
		}

		public override Vertex GetNodeOfLabel(ILabelHolder label)
		{
			return (Vertex) nodeByLabel.Get(label);
		}

		public override Edge GetEdgeOfLabel(IEdgeLabelHolder label)
		{
			return (Edge) edgeByLabel.Get(label);
		}

		/// <summary>
		/// A new adapter on each call; it answers queries keyed by original elements with the
		/// copy's data, and its bounds are those of the copy.
		/// </summary>
		public virtual ILabelLayoutHost LayoutForOriginalGraph
		{
			get
			{
				return new OriginalLayoutAdapter(this);
			}
		}

		/// <summary>
		/// Writes the copy's layout onto the original layout host: size before location for nodes,
		/// end points and bend points for edges, and each label's model parameter matched by
		/// position over the original's label count.
		/// </summary>
		public virtual void ApplyLayoutBack()
		{
			INodeCursor nodeCursor = GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				object originalNode = originalNodes.GetValue(node);
				IRectangle layout = GetNodeLayout(node);
				if (layout != null)
				{
					IRectangle originalNodeLayout = originalLayout.GetNodeLayout(originalNode);
					originalNodeLayout.SetSize(layout.Width, layout.Height);
					originalNodeLayout.SetLocation(layout.X, layout.Y);
				}
				ILabelHolder[] labels = GetNodeLabels(node);
				if (labels != null)
				{
					ILabelHolder[] originalLabels = originalLayout.GetNodeLabels(originalNode);
					for (int i = 0; i < originalLabels.Length; i++)
					{
						originalLabels[i].ModelParameter = labels[i].ModelParameter;
					}
				}
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				object originalEdge = originalEdges.GetValue(edge);
				IPathLayout path = GetEdgeLayout(edge);
				if (path != null)
				{
					IPathLayout originalPath = originalLayout.GetEdgeLayout(originalEdge);
					originalPath.SourcePoint = path.SourcePoint;
					originalPath.TargetPoint = path.TargetPoint;
					// Example: if the copy has 3 bends and the original 2, the original is cleared
					// and the 3 points are added; with equal counts its points are overwritten in
					// place.
					if (originalPath.GetPointCount() != path.GetPointCount())
					{
						originalPath.ClearPoints();
						for (int j = 0; j < path.GetPointCount(); j++)
						{
							Point2 point = path.GetPoint(j);
							originalPath.AddPoint(point.X, point.Y);
						}
					}
					else
					{
						int k = 0;
						while (k < path.GetPointCount())
						{
							Point2 point2 = path.GetPoint(k);
							originalPath.SetPoint(k, point2.X, point2.Y);
							k++;
						}
					}
				}
				IEdgeLabelHolder[] labels2 = GetEdgeLabels(edge);
				if (labels2 != null)
				{
					IEdgeLabelHolder[] originalLabels2 = originalLayout.GetEdgeLabels(originalEdge);
					for (int l = 0; l < originalLabels2.Length; l++)
					{
						originalLabels2[l].ModelParameter = labels2[l].ModelParameter;
					}
				}
				edgeCursor.Advance();
			}
		}

		/// <summary>
		/// Keys are the original elements; GetNodeByKey and GetEdgeByKey lead from them back to the
		/// copies.
		/// </summary>
		public virtual object GetNodeKey(Vertex node)
		{
			return originalNodes.GetValue(node);
		}

		public virtual object GetEdgeKey(Edge edge)
		{
			return originalEdges.GetValue(edge);
		}

		public virtual Vertex GetNodeByKey(object key)
		{
			return (Vertex) copiesByOriginal.Get(key);
		}

		public virtual Edge GetEdgeByKey(object key)
		{
			return (Edge) copiesByOriginal.Get(key);
		}

		public virtual GraphAlgorithms.IDataProvider OriginalGraph
		{
			get
			{
				return originalGraph;
			}
		}

		public virtual ILabelLayoutHost OriginalLayout
		{
			get
			{
				return originalLayout;
			}
		}

		/// <summary>
		/// Answers id queries for copied nodes: a non-vertex item or a node without an original
		/// gives null; otherwise the inner provider is asked about the original, or the original
		/// itself is returned when there is no inner provider.
		/// </summary>
		private sealed class NodeDataProvider : DataProviderBase2
		{
			private readonly ITypedAccessor inner;
			private readonly MappedLayoutGraph owner;

			public NodeDataProvider(MappedLayoutGraph owner, ITypedAccessor inner)
			{
				this.owner = owner;
				this.inner = inner;
			}

			public override object GetValue(object item)
			{
				if (item is Vertex)
				{
					object original = owner.originalNodes.GetValue(item);
					if (original != null)
					{
						if (inner != null)
						{
							return inner.GetValue(original);
						}
						return original;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Edge counterpart of NodeDataProvider, with the same fallbacks.
		/// </summary>
		private sealed class EdgeDataProvider : DataProviderBase2
		{
			private readonly ITypedAccessor inner;
			private readonly MappedLayoutGraph owner;

			public EdgeDataProvider(MappedLayoutGraph owner, ITypedAccessor inner)
			{
				this.owner = owner;
				this.inner = inner;
			}

			public override object GetValue(object item)
			{
				if (item is Edge)
				{
					object original = owner.originalEdges.GetValue(item);
					if (original != null)
					{
						if (inner != null)
						{
							return inner.GetValue(original);
						}
						return original;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// BeginCopy and CopyMappings do nothing; CreateGraph starts a new mapped graph over a new
		/// GraphBuilder.
		/// </summary>
		private sealed class CopyingFactory : GraphCopier.ICopyFactory
		{
			private readonly MappedLayoutGraph owner;

			public CopyingFactory(MappedLayoutGraph owner)
			{
				this.owner = owner;
			}

			public Vertex CreateNode(Graph2 targetGraph, Vertex node)
			{
				return owner.CopyNode(node);
			}

			public Edge CreateEdge(Graph2 targetGraph, Vertex source, Vertex target, Edge edge)
			{
				return owner.CopyEdge(edge);
			}

			public Graph2 CreateGraph()
			{
				return new MappedLayoutGraph(new GraphBuilder());
			}

			public void BeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
			}

			public void CopyMappings(Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
			{
			}
		}

		/// <summary>
		/// Forwards every typed lookup to the inner accessor after ResolveKey; when the key is null
		/// the results are null, 0, 0.0 and false.
		/// </summary>
		internal class MappedDataProvider : ITypedAccessor
		{
			internal ITypedAccessor inner;
			private readonly MappedLayoutGraph owner;

			internal MappedDataProvider(MappedLayoutGraph owner, ITypedAccessor inner)
			{
				this.owner = owner;
				this.inner = inner;
			}

			public virtual object GetValue(object item)
			{
				object key = ResolveKey(item);
				if (key != null)
				{
					return inner.GetValue(key);
				}
				return null;
			}

			public virtual int GetIntValue(object item)
			{
				object key = ResolveKey(item);
				if (key != null)
				{
					return inner.GetIntValue(key);
				}
				return 0;
			}

			public virtual double GetDoubleValue(object item)
			{
				object key = ResolveKey(item);
				if (key != null)
				{
					return inner.GetDoubleValue(key);
				}
				return 0.0;
			}

			public virtual bool GetBoolValue(object item)
			{
				object key = ResolveKey(item);
				if (key != null)
				{
					return inner.GetBoolValue(key);
				}
				return false;
			}

			/// <summary>
			/// Vertices and edges resolve to their originals, any other item passes through
			/// unchanged, and a copied element without an original yields null.
			/// </summary>
			internal virtual object ResolveKey(object item)
			{
				if (item is Vertex)
				{
					return owner.originalNodes.GetValue((Vertex)item);
				}
				if (item is Edge)
				{
					return owner.originalEdges.GetValue((Edge)item);
				}
				return item;
			}
		}

		/// <summary>
		/// Each lookup maps the original element to its copy through copiesByOriginal and then
		/// delegates to the owner's getter.
		/// </summary>
		private sealed class OriginalLayoutAdapter : ILabelLayoutHost
		{
			private readonly MappedLayoutGraph owner;

			public OriginalLayoutAdapter(MappedLayoutGraph owner)
			{
				this.owner = owner;
			}

			public IRectangle GetNodeLayout(object node)
			{
				return owner.GetNodeLayout((Vertex) owner.copiesByOriginal.Get(node));
			}

			public IPathLayout GetEdgeLayout(object edge)
			{
				return owner.GetEdgeLayout((Edge) owner.copiesByOriginal.Get(edge));
			}

			public ILabelHolder[] GetNodeLabels(object node)
			{
				return owner.GetNodeLabels((Vertex) owner.copiesByOriginal.Get(node));
			}

			public IEdgeLabelHolder[] GetEdgeLabels(object edge)
			{
				return owner.GetEdgeLabels((Edge) owner.copiesByOriginal.Get(edge));
			}

			public GraphBounds GetBounds()
			{
				return owner.GetBounds();
			}
		}
	}
}
