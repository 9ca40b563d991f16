/*
 * Lays out a graph that is not a tree by running the core layouter on a spanning tree and then
 * re-adding the other edges. Edges flagged under NonTreeEdgesKey are hidden first so they cannot
 * become tree edges. Temporary edges join separate components before a Kruskal spanning tree is
 * taken. Every remaining non-tree edge is hidden while the core layouter runs, then restored. All
 * non-tree edges, flagged or not, are marked in a fresh edge map, which goes to the configured
 * router under the configured selection key.
 */
using GraphAlgorithms;
using App.Maps;

namespace TreeLayout
{
	internal class NonTreeEdgeStage : LayoutStageBase
	{
		/// <summary>
		/// Accepts every graph, since Apply turns any graph into a forest before the core layouter
		/// sees it.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			// The provider under NonTreeEdgesKey flags edges that must end up as non-tree edges;
			// without it, only the spanning tree decides.
			ITypedAccessor selection = graph.GetDataProvider(NonTreeEdgeStage.NonTreeEdgesKey);
			EdgeList2 selectedEdges = new EdgeList2();
			if (selection != null)
			{
				IEdgeCursor cursor = graph.GetEdgeCursor();
				while (cursor.IsValid)
				{
					if (selection.GetBoolValue(cursor.Edge))
					{
						// Flagged edges are hidden before the spanning tree is built so Kruskal
						// cannot pick them, and are kept for restoring later.
						graph.RemoveEdgeSilently(cursor.Edge);
						selectedEdges.Add(cursor.Edge);
					}
					cursor.Advance();
				}
			}
			// The returned edges make the graph connected so one spanning tree covers it; they are
			// tracked so they can be dropped again.
			EdgeList2 connectingEdges = ComponentAlgorithms.ConnectComponents(graph);
			EdgeList2 treeEdges = SpanningTrees.KruskalEdges(graph);
			// Starts from every edge still in the graph and subtracts the tree edges, leaving the
			// edges to hide.
			EdgeList2 nonTreeEdges = new EdgeList2(graph.GetEdgeCursor());
			nonTreeEdges.RemoveAll(treeEdges);
			IEdgeCursor connectingCursor = connectingEdges.GetCursor2();
			while (connectingCursor.IsValid)
			{
				// Connecting edges are removed for good, not silently, and are never re-added, so
				// the core layouter sees one tree per original component.
				graph.RemoveEdge(connectingCursor.Edge);
				connectingCursor.Advance();
			}
			IEdgeCursor hideCursor = nonTreeEdges.GetCursor2();
			while (hideCursor.IsValid)
			{
				graph.RemoveEdgeSilently(hideCursor.Edge);
				hideCursor.Advance();
			}
			this.CoreLayouter.Apply(graph);
			IEdgeCursor restoreCursor = nonTreeEdges.GetCursor2();
			while (restoreCursor.IsValid)
			{
				graph.AddEdgeSilently(restoreCursor.Edge);
				restoreCursor.Advance();
			}
			IEdgeCursor selectedCursor = selectedEdges.GetCursor2();
			while (selectedCursor.IsValid)
			{
				graph.AddEdgeSilently(selectedCursor.Edge);
				selectedCursor.Advance();
			}
			// Flagged edges are reported as non-tree edges too, so the router also handles them.
			nonTreeEdges.AddAll(selectedEdges);
			IMutablePropertyStore nonTreeEdgeMap = graph.CreateEdgeMap();
			IEdgeCursor markCursor = nonTreeEdges.GetCursor2();
			while (markCursor.IsValid)
			{
				nonTreeEdgeMap.SetBool(markCursor.Edge, true);
				markCursor.Advance();
			}
			this.ApplyRouter(graph, nonTreeEdgeMap);
			// The map is registered with the graph only after the router has finished reading it.
			graph.RegisterEdgeMap(nonTreeEdgeMap);
		}

		/// <summary>
		/// Does nothing when no router is set. Otherwise the marking map is installed under the
		/// selection key for the router's run, and any provider that key held before is put back
		/// afterwards.
		/// </summary>
		protected virtual void ApplyRouter(LayoutGraph graph, IMutablePropertyStore nonTreeEdgeMap)
		{
			if (this.nonTreeEdgeRouter != null)
			{
				ITypedAccessor previousSelection = null;
				if (this.nonTreeEdgeSelectionKey != null)
				{
					previousSelection = graph.GetDataProvider(this.nonTreeEdgeSelectionKey);
					graph.SetDataProvider(this.nonTreeEdgeSelectionKey, nonTreeEdgeMap);
				}
				NonTreeEdgeStage.NonTreeEdgeRouter2 defaultRouter = this.nonTreeEdgeRouter as NonTreeEdgeStage.NonTreeEdgeRouter2;
				if (defaultRouter != null)
				{
					// The default router reads the map from this field, so it gets the marking
					// even when no selection key is configured.
					defaultRouter.edgeSelection = nonTreeEdgeMap;
				}
				this.nonTreeEdgeRouter.Apply(graph);
				graph.RemoveDataProvider(this.nonTreeEdgeSelectionKey);
				if (previousSelection != null)
				{
					graph.SetDataProvider(this.nonTreeEdgeSelectionKey, previousSelection);
				}
			}
		}

		public virtual ILayoutStep NonTreeEdgeRouter
		{
			get
			{
				return this.nonTreeEdgeRouter;
			}
			set
			{
				this.nonTreeEdgeRouter = value;
			}
		}

		public virtual object NonTreeEdgeSelectionKey
		{
			get
			{
				return this.nonTreeEdgeSelectionKey;
			}
			set
			{
				this.nonTreeEdgeSelectionKey = value;
			}
		}

		/// <summary>
		/// Builds a default router tied to this stage; it is not installed as NonTreeEdgeRouter by
		/// this call.
		/// </summary>
		public virtual ILayoutStep CreateRouter()
		{
			return new NonTreeEdgeStage.NonTreeEdgeRouter2(this);
		}

		static NonTreeEdgeStage()
		{
			NonTreeEdgeStage.NonTreeEdgesKey = "TreeReductionStage#NON_TREE_EDGES_DPKEY";
		}

		internal class NonTreeEdgeRouter2 : ILayoutStep
		{
			public virtual bool TryApply(LayoutGraph graph)
			{
				return true;
			}

			public virtual void Apply(LayoutGraph graph)
			{
				// With no selection assigned, this router leaves every edge as it is.
				if (this.edgeSelection != null)
				{
					IEdgeCursor cursor = graph.GetEdgeCursor();
					while (cursor.IsValid)
					{
						if (this.edgeSelection.GetBoolValue(cursor.Edge))
						{
							// Each marked edge has its route reset; unmarked edges keep the route
							// the core layouter gave them.
							LayoutUtilities.ResetEdgeRoute(graph, cursor.Edge);
						}
						cursor.Advance();
					}
				}
			}

			internal NonTreeEdgeRouter2(NonTreeEdgeStage owner)
			{
				this.owner = owner;
			}

			internal ITypedAccessor edgeSelection;

			private readonly NonTreeEdgeStage owner;
		}

		public static readonly object NonTreeEdgesKey;

		private ILayoutStep nonTreeEdgeRouter;

		private object nonTreeEdgeSelectionKey;
	}
}
