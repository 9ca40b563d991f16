/*
 * Edge-router stage whose Expand rebuilds routing inside the planar ordering. It applies the
 * owner's embedding, paints the ordering with one of two painters, and then post-processes the
 * routed edges. Algorithm 1 falls back to algorithm 0 when the result leaves a group disconnected,
 * and that switch persists for later calls. The ordering, its graph and its side table are set
 * together through set_Planarized, and SetOwner must be called before Expand.
 */
namespace GraphLayout
{
	
	internal class SubgraphLayouter : IBoundary
	{
		public const int AlgorithmOne = 0;
		
		public const int AlgorithmTwo = 1;
		
		private GraphAlgorithms.Graph2 graph;
		
		private PartitionTree grouping;
		
		private EdgeRecoverer owner;
		
		private PlanarOrdering ordering;
		
		private GraphAlgorithms.EdgeList2 routedEdges;
		
		private int algorithm;
		
		private bool routeGroups;
		
		private bool straighten = true;
		public SubgraphLayouter(PlanarOrdering ordering)
		{
			set_Planarized(ordering);
		}
		public virtual void Collapse()
		{
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual PlanarOrdering get_Planarized()
		{
			return ordering;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Planarized(PlanarOrdering value)
		{
			ordering = value;
			graph = ordering.OwningGraph();
			grouping = ordering.SideTable();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetOwner(EdgeRecoverer value)
		{
			owner = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int get_Algorithm()
		{
			return algorithm;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Algorithm(int value)
		{
			algorithm = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool get_Straighten()
		{
			return straighten;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Straighten(bool value)
		{
			straighten = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool get_RouteGroups()
		{
			return routeGroups;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_RouteGroups(bool value)
		{
			routeGroups = value;
		}
		/// <summary>
		/// Gathers the edges of biconnected components that have more than one edge, so a component
		/// made of a single edge, such as a bridge, is left out. This list is what
		/// ReduceSeriesEdges later receives.
		/// </summary>
		private GraphAlgorithms.EdgeList2 CollectBlockEdges()
		{
			GraphAlgorithms.EdgeList2 ret_ = new GraphAlgorithms.EdgeList2();
			foreach (GraphAlgorithms.EdgeList2 c in GraphAlgorithms.ComponentAlgorithms.BiconnectedEdgeComponents(graph))
			{
				if (c.Count > 1)
				{
					ret_.AppendList(c);
				}
			}
			return ret_;
		}
		public virtual void Expand()
		{
			ordering.SetCurrentEmbedding(owner);
			GraphAlgorithms.EdgeList2 blockEdges = CollectBlockEdges();
			IPaintable painter = CreatePainter();
			painter.Paint(ordering);
			routedEdges = painter.GetGraphics();
			// Only algorithm 1 results are checked for connectivity.
			if (algorithm == 1)
			{
				RetryIfDisconnected(routedEdges);
			}
			RoutableEdgeCollector.Collect(ordering);
			NodeReducer.Reduce(ordering);
			ordering.SortAllNodes();
			EdgeRouter2 router = new EdgeRouter2(ordering);
			router.Enabled = straighten;
			router.RouteEdges(routedEdges);
			router.Flush();
			if (routeGroups)
			{
				EdgeReducer reducer = new EdgeReducer(ordering);
				reducer.ReduceSeriesEdges(blockEdges);
			}
			ordering.LinkAllNodes();
		}
		private IPaintable CreatePainter()
		{
			switch (algorithm)
			{
				default:
				{
					throw new System.Exception("Bad subgraph algorithm!");
				}
				case 0:
				{
					return new EmbeddingApplier();
				}
				case 1:
				{
					return new ParallelEdgeRemover();
				}
			}
		}
		/// <summary>
		/// If every group is still connected, it links all nodes and keeps the result. Otherwise it
		/// deletes the edges the ordering reports as mirrored and silently re-adds the routed edges
		/// held in the field. It then switches permanently to algorithm 0 and repaints, replacing
		/// routedEdges with the new painter's output.
		/// </summary>
		private void RetryIfDisconnected(GraphAlgorithms.EdgeList2 planarEdges)
		{
			ordering.SortAllNodes();
			if (EdgeConnector.AreAllConnected(graph, grouping))
			{
				ordering.LinkAllNodes();
				return ;
			}
			foreach (GraphAlgorithms.Edge edge_ in graph.GetEdgeArray())
			{
				if (ordering.IsMirrored(edge_))
				{
					graph.RemoveEdge(edge_);
				}
			}
			for (GraphAlgorithms.IEdgeCursor edgeCursor = routedEdges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				graph.AddEdgeSilently(edgeCursor.Edge);
			}
			routedEdges = null;
			set_Algorithm(0);
			IPaintable painter = CreatePainter();
			painter.Paint(ordering);
			routedEdges = painter.GetGraphics();
		}
	}
}
