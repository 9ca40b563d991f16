/*
 * Runs orthogonal layout as a multi-stage layouter whose phases are injected. The edgeRouter
 * embeds the graph into a network, an optional gridCompactor swaps in its own network, the
 * representationRouter shapes an OrthogonalRepresentation, and the portAssigner works on the
 * result. ApplyLayout carries one network and one representation through these stages in a fixed
 * order, with abort checkpoints between phases and timings gathered into LayoutStatistics.
 * Self-loops and flagged dummy-node edges are taken out before embedding and put back once the
 * representation exists.
 */
namespace GraphLayout {
	using GraphAlgorithms;
	using App.Maps;
	using TreeLayout;
	using Algorithms;

	/// <summary>
	/// Applies an orthogonal layouting algorithm to the given graph.
	/// </summary>
	internal class OrthogonalLayouter : CanonicalMultiStageLayouter {

		protected EdgeRecoverer networkModel;
		/// <summary>
		/// When true, ApplyLayout uses networkModel as it is, skips embedding and both helpers, and
		/// removes bends instead of collapsing the edge router.
		/// </summary>
		protected bool reuseNetwork = false;
		protected bool adjustBends;
		protected bool resolveSelfLoops = true;
		protected bool applyFinalPass;
		protected bool applyCompaction;
		/// <summary>
		/// Serves as the bend spacing, the grid-compactor index, the port-assigner index and the
		/// routing-builder spacing, and SetSpacing also copies it to the packer's GridSpacing.
		/// </summary>
		protected int spacing;
		protected IBoundary edgeRouter;
		protected IStateReader representationRouter;
		protected IStateMachine portAssigner;
		protected ISelectionModel gridCompactor;
		protected EdgeLabelPlacer2 labelPlacer;
		protected App.Maps.ComponentLayouter componentPacker;
		private PlanarOrdering layoutContext;

		/// <summary>
		/// The base layouters for parallel edges, self-loops and labels stay off, because
		/// self-loops and edge labels are processed inside ApplyLayout. The component layouter
		/// stays on and is the same object kept in componentPacker, so SetSpacing reaches it.
		/// </summary>
		public OrthogonalLayouter() : base()
		{
			networkModel = null;
			componentPacker = null;
			statistics = null;
			this.ParallelEdgeLayouterEnabled = false;
			this.SelfLoopLayouterEnabled = false;
			componentPacker = new App.Maps.ComponentLayouter();
			this.ComponentLayouter = componentPacker;
			this.ComponentLayouterEnabled = true;
			labelPlacer = new EdgeLabelPlacer2();
			this.LabelLayouterEnabled = false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetNetworkModel(EdgeRecoverer value)
		{
			networkModel = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetLayoutContext(PlanarOrdering value)
		{
			layoutContext = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetSpacing()
		{
			return spacing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetSpacing(int value)
		{
			componentPacker.GridSpacing = value;
			spacing = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool GetAdjustBends()
		{
			return adjustBends;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetAdjustBends(bool value)
		{
			adjustBends = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool GetResolveSelfLoops()
		{
			return resolveSelfLoops;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetResolveSelfLoops(bool value)
		{
			resolveSelfLoops = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool GetApplyFinalPass()
		{
			return applyFinalPass;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetApplyFinalPass(bool value)
		{
			applyFinalPass = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool GetApplyCompaction()
		{
			return applyCompaction;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetApplyCompaction(bool value)
		{
			applyCompaction = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetReuseNetwork(bool value)
		{
			reuseNetwork = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IBoundary GetEdgeRouter()
		{
			return edgeRouter;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetEdgeRouter(IBoundary value)
		{
			edgeRouter = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IStateReader GetRepresentationRouter()
		{
			return representationRouter;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetRepresentationRouter(IStateReader value)
		{
			representationRouter = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual IStateMachine GetPortAssigner()
		{
			return portAssigner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetPortAssigner(IStateMachine value)
		{
			portAssigner = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual ISelectionModel GetGridCompactor()
		{
			return gridCompactor;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetGridCompactor(ISelectionModel value)
		{
			gridCompactor = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual EdgeLabelPlacer2 GetLabelPlacer()
		{
			return labelPlacer;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetLabelPlacer(EdgeLabelPlacer2 value)
		{
			labelPlacer = value;
			return;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual LayoutStatistics GetStatistics()
		{
			return statistics;
		}

		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// Returns true only when the port assigner is a CompactionPhase whose PreferredWedge is 0;
		/// any other port assigner yields false.
		/// </summary>
		private bool UsesDefaultWedge()
		{
			bool result = false;

			if (GetPortAssigner() is CompactionPhase)
			{
				CompactionPhase phase = (CompactionPhase)GetPortAssigner();
				if (phase.PreferredWedge == 0)
					result = true;
			}
			return result;
		}

		/// <summary>
		/// These empty overrides leave node and group node sizes as given.
		/// </summary>
		protected override void EnsureNodeSize(ILabelLayoutHost host, object node)
		{
		}

		protected override void EnsureGroupNodeSize(ILabelLayoutHost host, object node)
		{
		}

		private LayoutStatistics statistics;

		/// <summary>
		/// Shared across phases and calls and reset before each timed phase, while the total time
		/// comes from a local timer.
		/// </summary>
		private PausableTimer timer = new PausableTimer();

		public override void ApplyLayout(LayoutGraph graph)
		{
			Algorithms.Logger.TraceLineAtLevel(this, 1, "---->> Starting Layout algorithm:");
			statistics = new LayoutStatistics();
			PausableTimer totalTimer = new PausableTimer();
			this.LogMapCounts(graph);
			// A graph without edges only has its first node centered at the origin, and the return
			// skips the total time and the closing trace lines.
			if (graph.EdgeCount == 0)
			{
				graph.SetCenter(graph.GetNodeCursor().Node, 0, 0);
				return;
			}
			else
			{
				// Snapshot of the edges taken before any self-loop is removed, later passed to
				// label rerouting.
				EdgeList2 originalEdges = new EdgeList2(graph.GetEdgeCursor());
				OrthogonalRepresentation representation = null;
				EdgeRecoverer network = (reuseNetwork) ? networkModel : new EdgeRecoverer(graph);
				RoutingBuilder routingBuilder = new RoutingBuilder();
				// The routing builder is built only when compaction is on and UsesDefaultWedge
				// holds, yet PlaceLabels receives it in either case.
				if (GetApplyCompaction() && UsesDefaultWedge())
				{
					routingBuilder.Build(graph, spacing);
				}
				if (GetApplyFinalPass())
				{
					ITypedAccessor labelAccessor = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
					if (labelAccessor != null)
						labelPlacer.Initialize(network, labelAccessor);
				}
				zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted("before phase 1");
				EdgeDirectionAssigner selfLoopAssigner = new EdgeDirectionAssigner();
				BendSpacingAdjuster bendAdjuster = new BendSpacingAdjuster();
				bendAdjuster.SetBendSpacing(this.spacing);
				// Self-loop removal and dummy-node collection run before Expand, so the self-loops
				// are already out of the graph that the embedder works on.
				if (!reuseNetwork)
				{
					if (resolveSelfLoops)
						selfLoopAssigner.RemoveSelfLoops(graph);

					if (adjustBends)
						bendAdjuster.CollectSelectedNodes(graph);

					timer.Reset();
					edgeRouter.SetOwner(network);
					if (graph.EdgeCount > 0)
						edgeRouter.Expand();
					statistics.EmbedderTime = (int)timer.Elapsed();
					statistics.Crossings = network.CountOneMarkedNodes();

					LogMapCounts(graph);
				}
				zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted("before phase 2");

				// The compactor selects on the embedded network, and the network it returns
				// replaces that one for the rest of the run, including the label rerouting and the
				// representation.
				if (gridCompactor != null)
				{
					gridCompactor.SetSelectedIndex(spacing);
					gridCompactor.Select(network);
					gridCompactor.ClearSelection();
					network = gridCompactor.GetSelected();

					if (labelPlacer is LabelRerouter)
					{
						ITypedAccessor rerouteAccessor = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
						if (rerouteAccessor != null)
							((LabelRerouter)labelPlacer).RerouteLabels(this.layoutContext, network, rerouteAccessor, originalEdges);
					}
					representation = new OrthogonalRepresentation(network);
				}
				else
					{
					representation = new OrthogonalRepresentation(network);
				}

				timer.Reset();
				representationRouter.SetState(representation);
				// The router runs only when the representation's graph has edges, and its elapsed
				// time becomes LayoutTime.
				if (representation.Graph().EdgeCount > 0)
					representationRouter.Exit();
				statistics.LayoutTime = (int)timer.Elapsed();

				// Both helpers need the finished representation, so they run after the router and
				// before the shapes are split in phase 3.
				if (!reuseNetwork)
				{
					if (adjustBends)
					{
						bendAdjuster.SetRepresentation(representation);
						bendAdjuster.AdjustEdgeBends();
					}
					if (resolveSelfLoops)
					{
						selfLoopAssigner.SetRepresentation(representation);
						selfLoopAssigner.ProcessNodes();
					}
				}
				// Bends records the router's GetIndex value after the helpers have run.
				statistics.Bends = representationRouter.GetIndex();

				LogMapCounts(graph);
				zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted("before phase 3");
				// Every edge that IsInserted does not report has its shape split.
				foreach (Edge edge in representation.Graph().GetEdgeArray())
				{
					if (!representation.IsInserted(edge))
					{
						representation.SplitShape(edge);
					}
				}
				if (GetApplyFinalPass())
				{
					labelPlacer.SetRepresentation(representation);
					labelPlacer.ExpandLabelEdges();
				}
				timer.Reset();
				// Existing routes are cleared first, and the port assigner then receives the
				// spacing, the representation and the statistics before Enter, timed as
				// CompactionTime.
				LayoutUtilities.ResetAllEdgeRoutes(graph);
				portAssigner.SetIndex(spacing);
				portAssigner.SetState(representation);
				portAssigner.SetOwner(statistics);
				portAssigner.Enter();
				statistics.CompactionTime = (int)timer.Elapsed();
				if (GetApplyFinalPass())
				{
					// Labels are placed only after port assignment, followed by removal of
					// reversed bends.
					labelPlacer.PlaceLabels(routingBuilder);
					representation.RemoveReversedBends();
				}

				if (gridCompactor != null)
					gridCompactor.SelectAll();
				if (applyFinalPass)
					labelPlacer.Cleanup();
				// A reused network has its bends removed from the representation; otherwise the
				// edge router collapses its expansion before ApplyChanges.
				if (reuseNetwork)
					representation.RemoveBends();
				else
					edgeRouter.Collapse();
				representation.ApplyChanges();
				LogMapCounts(graph);
				if (GetApplyCompaction())
					routingBuilder.Release();
				// Only a PlanarEmbedder2 router supplies the embedding, reinsertion and rerouting
				// times.
				if (edgeRouter is PlanarEmbedder2)
				{
					PlanarEmbedder2 embedder = (PlanarEmbedder2)edgeRouter;
					statistics.SubgraphTime = embedder.EmbeddingTime();
					statistics.RoutingTime = embedder.ReinsertionTime();
					statistics.ReroutingTime = embedder.ReroutingTime();
				}
			}
			statistics.TotalTime = (int)totalTimer.Elapsed();
			Algorithms.Logger.TraceLineAtLevel(this, 1, "---> Total running time of the algorithm: " + totalTimer);
			Algorithms.Logger.TraceLineAtLevel(this, 1, "<<---- Leaving algorithm");
		}

		/// <summary>
		/// Traces how many node maps and edge maps are registered, and is called around the phases
		/// to follow those counts.
		/// </summary>
		private void LogMapCounts(Graph2 graph)
		{
			Algorithms.Logger.TraceLine(this, "Node Map Count: " + graph.RegisteredNodeMaps.Length);
			Algorithms.Logger.TraceLine(this, "Edge Map Count: " + graph.RegisteredEdgeMaps.Length);
		}
}
}
