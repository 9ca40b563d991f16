/*
 * Replaces each cluster node that has inner edges by a ring of new border nodes, then rebuilds the
 * embedding with an EdgeRecoverer. It writes the final paths through ChainBuilder. ClearSelection
 * does the splitting and recovery set-up, and SelectAll finishes recovery and writes the geometry,
 * so ClearSelection must run first. Two edge maps travel with the split edges through propagator
 * listeners: one holds insets, the other the cluster node a ring edge belongs to.
 */
namespace GraphLayout
{
	/// <summary> 
	/// Replaces cluster nodes by rings of border nodes, recovers the planar
	/// embedding and writes the resulting edge paths back into the layout graph.
	/// </summary> 
	internal class ClusterNodeSplitter : ISelectionModel
	{
		public static readonly string InsetsKey;

		public static readonly string BorderInfoKey;

		private PlanarOrdering ordering;
		private GraphAlgorithms.Graph2 graph;
		private PartitionTree partitions;
		private GraphAlgorithms.EdgeList2 edges;
		private EdgeRecoverer recoverer;
		private GraphAlgorithms.ITypedAccessor insetsProvider;
		private GraphAlgorithms.IMutablePropertyStore insetsMap;
		private GraphAlgorithms.IMutablePropertyStore borderInfoMap;
		private IArrayMutator insetsListener;

		/// <summary>
		/// The insets map and its provider entry exist only when the graph supplies group node
		/// insets. When they don't, insetsMap stays null, which later skips insets on ring edges
		/// and the insets listener. The border info map is always created.
		/// </summary>
		public ClusterNodeSplitter(PlanarOrdering context, GraphAlgorithms.EdgeList2 edgeList)
		{
			ordering = context;
			edges = edgeList;
			graph = context.OwningGraph();
			insetsProvider = graph.GetDataProvider(Ranking.DataKeys.GroupNodeInsetsDpKey);
			if (insetsProvider != null)
            {
				insetsMap = graph.CreateEdgeMap();
				graph.SetDataProvider(InsetsKey, insetsMap);
			}
			borderInfoMap = graph.CreateEdgeMap();
			graph.SetDataProvider(BorderInfoKey, borderInfoMap);
			partitions = context.SideTable();
		}

        /// <summary>
        /// Select and SetSelectedIndex do nothing; the recoverer that SelectAll and GetSelected use
        /// is only created in ClearSelection.
        /// </summary>
        public virtual void Select(EdgeRecoverer selected)
        {
        }

        public virtual void SetSelectedIndex(int index)
        {
        }

		public virtual void ClearSelection()
		{
			// Chains are restored and nodes sorted before the cluster nodes are split, and nodes
			// are linked after, so the recoverer below sees the graph with the border rings in
			// place.
			EdgeRerouter.RestoreEdgeChains(ordering, edges);
			ordering.SortAllNodes();
			NodeVisitor.VisitGraphDepthFirst(new ClusterEdgeSplitter(this), partitions);
			ordering.LinkAllNodes();
			recoverer = new EdgeRecoverer(ordering.OwningGraph());
			// Every edge of the graph is paired with its twin in the recoverer, and mirrored edges
			// are marked.
			GraphAlgorithms.IEdgeCursor edgeCursor = ordering.OwningGraph().GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				GraphAlgorithms.Edge twin = ordering.TwinOf(edge);
				recoverer.LinkTwins(edge, twin);
				if (ordering.IsMirrored(edge))
				{
					recoverer.MarkEdge(edge);
				}
				edgeCursor.Advance();
			}
			GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				GraphAlgorithms.Vertex node = nodeCursor.Node;
				// Border nodes are marked done by the splitter, so they are marked here along with
				// active nodes before faces are found.
				if (ordering.IsNodeDone(node) || ordering.IsNodeActive(node))
				{
					recoverer.MarkOne(node);
				}
				nodeCursor.Advance();
			}
			recoverer.FindFaces();

			// Listeners are attached after FindFaces; the insets listener is attached only when an
			// insets map exists.
			if (insetsMap != null)
			{
				insetsListener = new InsetsPropagator(this, insetsMap);
				recoverer.AddListener(insetsListener);
			}
			recoverer.AddListener(new BorderInfoPropagator(this, borderInfoMap));
			// The outer face is the face of the first outer edge of the root partition's node.
			DepthTreeNode root = (DepthTreeNode)partitions.GetCursor().GetItem().Current;
			GraphAlgorithms.Edge rootEdge = ordering.GetOuterEdges(root.Node).GetCursor2().Edge;
			recoverer.SetOuterFace(recoverer.GetFace(rootEdge));
		}

		/// <returns> the recovered embedding. </returns>
        public virtual EdgeRecoverer GetSelected()
		{
			return recoverer;
        }

		/// <summary>
		/// The maps are registered and the insets listener is removed before FinishRecovery, while
		/// the border info listener stays attached through it. ChainBuilder then writes the edge
		/// paths and the cluster bounds.
		/// </summary>
		public virtual void SelectAll()
		{
			if (insetsMap != null)
			{
				graph.RegisterEdgeMap(insetsMap);
			}
			if (insetsListener != null)
			{
				recoverer.RemoveListener(insetsListener);
			}
			graph.RegisterEdgeMap(borderInfoMap);
			recoverer.FinishRecovery();
			ChainBuilder.Build(ordering, edges);
		}

		/// <summary>
		/// A static constructor runs before the class is first used, so both keys are set before
		/// the instance constructor registers providers under them.
		/// </summary>
		static ClusterNodeSplitter()
		{
			InsetsKey = "y.layout.orthogonal.cluster.NodeSplitter.INSETS_KEY";
			BorderInfoKey = "y.layout.orthogonal.cluster.NodeSplitter.BORDER_INFO_KEY";
		}

		/// <summary>
		/// Replaces each cluster node that has inner edges by a ring of border nodes.
		/// </summary>
		private class ClusterEdgeSplitter : IVisitable
		{
			private readonly ClusterNodeSplitter splitter;

			public virtual void Accept(IListCursor cursor)
			{
				// The first and last positions of the depth-first visit are skipped; only the
				// positions between them are cast to DepthTreeNode.
				if (cursor.IsFirst())
				{
					return;
				}
				if (cursor.IsLast())
				{
					return;
				}
				DepthTreeNode partition = (DepthTreeNode)cursor;
				GraphAlgorithms.Vertex node = partition.Node;
				GraphAlgorithms.EdgeList2 innerEdges = splitter.ordering.GetInnerEdges(node);
				// Nodes without inner edges are left unsplit and keep no ring.
				if (innerEdges.Count == 0)
				{
					return;
				}
				GraphAlgorithms.Edge twin;
				GraphAlgorithms.Edge edge;
				GraphAlgorithms.Edge partner;
				GraphAlgorithms.Edge partnerTwin;
				GraphAlgorithms.NodeList borderNodes = new GraphAlgorithms.NodeList();
				GraphAlgorithms.IEdgeCursor edgeCursor = innerEdges.GetCursor2();
				edgeCursor.Reset();
				GraphAlgorithms.Vertex borderNode;
				GraphAlgorithms.EdgeList2 outerEdges;
				while (edgeCursor.IsValid)
				{
					// Each inner edge and its secondary edge share one new border node. The
					// partner is oriented to leave the cluster node: if the secondary edge ends
					// there, its twin becomes the partner and the edge itself partnerTwin.
					edge = edgeCursor.Edge;
					twin = splitter.ordering.TwinOf(edge);
					partner = splitter.ordering.GetSecondaryEdge(edge);
					if (partner.Target == node)
					{
						partnerTwin = partner;
						partner = splitter.ordering.TwinOf(partner);
					}
					else
					{
						partnerTwin = splitter.ordering.TwinOf(partner);
					}
					// The border node is marked done. Edge and partner now start at it and both
					// twins now end at it, so the cluster node loses these four edge ends. Its
					// outer list starts as edge, then partner.
					borderNode = splitter.graph.CreateNode();
					splitter.ordering.MarkNodeDone(borderNode);
					splitter.graph.SetEdgeEnds(edge, borderNode, edge.Target);
					splitter.graph.SetEdgeEnds(partner, borderNode, partner.Target);
					splitter.graph.SetEdgeEnds(twin, twin.Source, borderNode);
					splitter.graph.SetEdgeEnds(partnerTwin, partnerTwin.Source, borderNode);
					outerEdges = splitter.ordering.GetOuterEdges(borderNode);
					outerEdges.AddLast(edge);
					outerEdges.AddLast(partner);
					borderNodes.AddLast(borderNode);
					// The loop has no Advance, so Remove2 has to move the cursor on while taking
					// the edge out of the inner list.
					edgeCursor.Remove2();
				}
				Geometry.Insets insets = null;
				if (splitter.insetsProvider != null)
				{
					insets = UtilityHelpers.AsSyncToken(splitter.insetsProvider.GetValue(node));
				}
				GraphAlgorithms.EdgeList2 ringEdges = new GraphAlgorithms.EdgeList2();
				// Starting from the last border node closes the ring. With border nodes A, B and
				// C, the ring edges are C to A, A to B and B to C: one edge per border node.
				GraphAlgorithms.Vertex previous = borderNodes.GetLastNode();
				GraphAlgorithms.INodeCursor nodeCursor = borderNodes.GetNodeCursor();
				GraphAlgorithms.Vertex current;
				GraphAlgorithms.Edge ringEdge;
				GraphAlgorithms.Edge ringTwin;
				GraphAlgorithms.EdgeList2 adjacent;
				while (nodeCursor.IsValid)
				{
					current = nodeCursor.Node;
					// Both the ring edge and its ordering twin are marked selected and mapped to
					// the cluster node in the border info map. Only the twin is marked in the
					// current embedding.
					ringEdge = splitter.graph.CreateEdge(previous, current);
					if (splitter.insetsProvider != null)
					{
						splitter.insetsMap.SetObject(ringEdge, insets);
					}
					splitter.ordering.MarkSelected(ringEdge);
					splitter.borderInfoMap.SetObject(ringEdge, node);
					ringTwin = splitter.ordering.CreateEdge(ringEdge);
					splitter.ordering.MarkSelected(ringTwin);
					splitter.borderInfoMap.SetObject(ringTwin, node);
					splitter.ordering.CurrentEmbedding().MarkEdge(ringTwin);
					ringEdges.AddLast(ringEdge);
					// The ring edge replaces the last outer edge of its source, and its twin
					// replaces the first outer edge of its target.
					adjacent = splitter.ordering.GetOuterEdges(previous);
					splitter.ordering.ReplaceOuterEdge(previous, adjacent.LastEdge(), ringEdge);
					adjacent = splitter.ordering.GetOuterEdges(current);
					splitter.ordering.ReplaceOuterEdge(current, adjacent.FirstEdge(), ringTwin);
					previous = current;
					nodeCursor.Advance();
				}
				// ChainBuilder later reads the ring as the cluster node's extra edges and adds the
				// node back before sizing it.
				splitter.ordering.SetExtraEdges(node, ringEdges);
				splitter.graph.RemoveNodeSilently(node);
			}

			internal ClusterEdgeSplitter(ClusterNodeSplitter splitter)
			{
				this.splitter = splitter;
			}
		}

		/// <summary>
		/// Copies the insets of split edges to their new parts.
		/// </summary>
		internal class InsetsPropagator : IArrayMutator
		{
			internal GraphAlgorithms.IMutablePropertyStore map;
			private readonly ClusterNodeSplitter splitter;

			internal InsetsPropagator(ClusterNodeSplitter splitter, GraphAlgorithms.IMutablePropertyStore map)
			{
				this.splitter = splitter;
				this.map = map;
			}

			/// <summary>
			/// Each new part gets the value stored for the edge that was split.
			/// </summary>
			public virtual void InsertAfter(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
			{
				for (int i = 0; i < parts.Length; i++)
				{
					map.SetObject(parts[i], map.GetValue(edge));
				}
			}

			/// <summary>
			/// The edge takes the value of the first of the given parts.
			/// </summary>
			public virtual void InsertBefore(GraphAlgorithms.Edge[] parts, GraphAlgorithms.Edge edge)
			{
				map.SetObject(edge, map.GetValue(parts[0]));
			}

			/// <summary>
			/// ReplaceRange and SwapRange leave the insets map unchanged.
			/// </summary>
			public virtual void ReplaceRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
			{
			}

			public virtual void SwapRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
			{
			}
		}

		/// <summary>
		/// Copies the border information of split edges to their new parts.
		/// </summary>
		internal class BorderInfoPropagator : IArrayMutator
		{
			internal GraphAlgorithms.IMutablePropertyStore map;
			private readonly ClusterNodeSplitter splitter;

			internal BorderInfoPropagator(ClusterNodeSplitter splitter, GraphAlgorithms.IMutablePropertyStore map)
			{
				this.splitter = splitter;
				this.map = map;
			}

			/// <summary>
			/// This is the same copying as InsetsPropagator, applied to the border info map, so
			/// parts of a ring edge keep their cluster node.
			/// </summary>
			public virtual void InsertAfter(GraphAlgorithms.Edge edge, GraphAlgorithms.Edge[] parts)
			{
				for (int i = 0; i < parts.Length; i++)
				{
					map.SetObject(parts[i], map.GetValue(edge));
				}
			}

			public virtual void InsertBefore(GraphAlgorithms.Edge[] parts, GraphAlgorithms.Edge edge)
			{
				map.SetObject(edge, map.GetValue(parts[0]));
			}

			public virtual void ReplaceRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
			{
			}

			public virtual void SwapRange(GraphAlgorithms.Edge edge, Face[] oldFaces, Face[] newFaces)
			{
			}
		}
	}
}
