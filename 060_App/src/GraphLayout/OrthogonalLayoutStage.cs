/*
 * Lays out a graph with grouped edges orthogonally. Apply gives every node a border of 5, lets a
 * GroupingManager reroute grouped edges, then builds one of two pipelines and hands it to an
 * OrthogonalLayouter. With edge routing on, a Planarizer2 and an OrthogonalEdgeLayouter are used.
 * Otherwise a PlanarEmbedder and an OrthogonalRouter3 share an EdgeOrientation and edge mark maps
 * filled by the grouping manager. The setters only store values that Apply reads when it
 * configures these stages, and the temporary maps are handed back to the graph in a finally block.
 */
using System.Runtime.CompilerServices;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace GraphLayout
{
	internal class OrthogonalLayoutStage : ILayoutStep
	{
		/// <summary>
		/// Passed both to the layouter's spacing and to the compaction phase's SetIndex.
		/// </summary>
		private int minimumDistance = 25;

		private bool isEdgeRouting;

		/// <summary>
		/// Becomes the embedder's ReroutingEnabled flag, so it matters only when edge routing is
		/// off.
		/// </summary>
		private bool isBalanced = true;

		/// <summary>
		/// Bound on the embedder's randomization, used only when edge routing is off.
		/// </summary>
		private int maximumIterations = 50;

		/// <summary>
		/// Fetched from the graph under GroupSettings' keys at the start of each Apply.
		/// </summary>
		private ITypedAccessor sourceGroups;

		private ITypedAccessor targetGroups;

		protected short nodeSpacing = 1;

		/// <summary>
		/// edgeSpacing, bendCost and layerSpacing feed the compaction phase's PreferredWedge,
		/// CompactorKind and MinimumGap.
		/// </summary>
		protected short edgeSpacing;

		protected short portSpacing = 1;

		protected short bendCost;

		private short layerSpacing = 2;

		/// <summary>
		/// Cost solver handed to OrthogonalRouter3 as its options; the Layerer setter can replace
		/// it.
		/// </summary>
		protected IPathCost layerer;

		/// <summary>
		/// isPreprocessed sets the compaction phase's PreserveOrder, and isPostprocessed decides
		/// whether grouped edges are restored after layout.
		/// </summary>
		private bool isPreprocessed;

		private bool isPostprocessed = true;

		/// <summary>
		/// Read only in the non-routing pipeline, as the router's SetShouldCompact switch.
		/// </summary>
		private bool isOrthogonal;

		/// <summary>
		/// Passed to the layouter's SetApplyCompaction.
		/// </summary>
		private bool isFixedLayout;

		private bool isCompact;

		public OrthogonalLayoutStage()
		{
			layerer = new global::MinCostFlowSolver();
		}

		[SpecialName]
		public virtual bool IsCompact()
		{
			return isCompact;
		}

		[SpecialName]
		public virtual void IsCompact(bool value)
		{
			isCompact = value;
		}

		[SpecialName]
		public virtual bool IsFixedLayout()
		{
			return isFixedLayout;
		}

		[SpecialName]
		public virtual void IsFixedLayout(bool value)
		{
			isFixedLayout = value;
		}

		[SpecialName]
		public virtual int MinimumDistance()
		{
			return minimumDistance;
		}

		[SpecialName]
		public virtual void MinimumDistance(int value)
		{
			minimumDistance = value;
		}

		[SpecialName]
		public virtual bool IsEdgeRouting()
		{
			return isEdgeRouting;
		}

		[SpecialName]
		public virtual void IsEdgeRouting(bool value)
		{
			isEdgeRouting = value;
		}

		[SpecialName]
		public virtual short NodeSpacing()
		{
			return nodeSpacing;
		}

		[SpecialName]
		public virtual void NodeSpacing(short value)
		{
			nodeSpacing = value;
		}

		[SpecialName]
		public virtual short EdgeSpacing()
		{
			return edgeSpacing;
		}

		[SpecialName]
		public virtual void EdgeSpacing(short value)
		{
			edgeSpacing = value;
		}

		[SpecialName]
		public virtual short PortSpacing()
		{
			return portSpacing;
		}

		[SpecialName]
		public virtual void PortSpacing(short value)
		{
			portSpacing = value;
		}

		[SpecialName]
		public virtual short BendCost()
		{
			return bendCost;
		}

		[SpecialName]
		public virtual void BendCost(short value)
		{
			bendCost = value;
		}

		[SpecialName]
		public virtual short LayerSpacing()
		{
			return layerSpacing;
		}

		[SpecialName]
		public virtual void LayerSpacing(short value)
		{
			layerSpacing = value;
		}

		[SpecialName]
		public virtual bool IsBalanced()
		{
			return isBalanced;
		}

		[SpecialName]
		public virtual void IsBalanced(bool value)
		{
			isBalanced = value;
		}

		[SpecialName]
		public virtual int MaximumIterations()
		{
			return maximumIterations;
		}

		[SpecialName]
		public virtual void MaximumIterations(int value)
		{
			maximumIterations = value;
		}

		[SpecialName]
		public virtual IPathCost Layerer()
		{
			return layerer;
		}

		[SpecialName]
		public virtual void Layerer(IPathCost value)
		{
			layerer = value;
		}

		[SpecialName]
		public virtual void IsPreprocessed(bool value)
		{
			isPreprocessed = value;
		}

		[SpecialName]
		public virtual void IsPostprocessed(bool value)
		{
			isPostprocessed = value;
		}

		[SpecialName]
		public virtual void IsOrthogonal(bool value)
		{
			isOrthogonal = value;
		}

		/// <summary>
		/// Always reports that the stage can run.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			new PausableTimer();
			// The map is published under CompactionPhase.BorderDpKey, so PrescribedSizeNodeModel,
			// which reads that key, sees a border of 5 for every node.
			IMutableStore borderMap = graph.CreateNodeMap();
			graph.SetDataProvider(CompactionPhase.BorderDpKey, borderMap);
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				borderMap.SetInt(nodes.Node, 5);
				nodes.Advance();
			}
			GroupingManager grouping = new GroupingManager();
			grouping.UseGroupRouting = isEdgeRouting;
			sourceGroups = graph.GetDataProvider(GroupSettings.SourceGroupKey);
			targetGroups = graph.GetDataProvider(GroupSettings.TargetGroupKey);
			// RouteGroupedEdges fills groupNodes, and the embedder, the router and the restore
			// step reuse it, so it must outlive the layout call.
			IMutableStore groupNodes = graph.CreateNodeMap();
			grouping.RouteGroupedEdges(graph, groupNodes, sourceGroups, targetGroups, borderMap);
			OrthogonalLayouter layouter = new OrthogonalLayouter();
			layouter.SetSpacing(minimumDistance);
			IMutablePropertyStore edgeMap = graph.CreateEdgeMap();
			IMutablePropertyStore selection = null;
			EdgeOrientation orientation = null;
			IMutablePropertyStore primaryMarks = null;
			IMutablePropertyStore secondaryMarks = null;
			IBoundary edgeRouter;
			IStateReader representationRouter;
			// In edge-routing mode the planarizer marks edges in selection, and the edge layouter
			// skips those same edges.
			if (isEdgeRouting)
			{
				selection = graph.CreateEdgeMap();
				Planarizer2 planarizer = new Planarizer2();
				planarizer.Enabled(true);
				planarizer.EdgeSelection(selection);
				edgeRouter = planarizer;
				OrthogonalEdgeLayouter edgeLayouter = new OrthogonalEdgeLayouter();
				edgeLayouter.SetSkippedEdges(selection);
				edgeLayouter.SetMaxBends(100);
				edgeLayouter.SetPrimaryCost(20);
				representationRouter = edgeLayouter;
			}
			else
			{
				// In the default mode the grouping manager fills the orientation and the primary
				// and secondary marks, and both the embedder and the router read them.
				orientation = new EdgeOrientation(graph);
				primaryMarks = graph.CreateEdgeMap();
				secondaryMarks = graph.CreateEdgeMap();
				grouping.MarkEdgesForRouting(graph, orientation, primaryMarks, groupNodes, secondaryMarks);
				PlanarEmbedder embedder = new PlanarEmbedder();
				embedder.SetLimit(orientation);
				embedder.EdgeSetOne = primaryMarks;
				embedder.AllowRandomization = true;
				embedder.NodeEdges = groupNodes;
				embedder.DummyEdges = edgeMap;
				embedder.EdgeSetThree = secondaryMarks;
				embedder.ReroutingEnabled = isBalanced;
				embedder.EdgeSetFour = grouping.DummyEdges;
				embedder.RandomizationBound = maximumIterations;
				edgeRouter = embedder;
				OrthogonalRouter3 router = new OrthogonalRouter3();
				router.SetShouldCompact(isOrthogonal);
				router.SetEdgeDirections(orientation);
				router.SetPrimaryMarks(primaryMarks);
				router.SetBlockers(edgeMap);
				router.SetNodeOrientations(groupNodes);
				router.SetSecondaryMarks(secondaryMarks);
				router.SetTertiaryMarks(grouping.DummyEdges);
				router.SetOptions(layerer);
				representationRouter = router;
			}
			CompactionPhase compaction = new CompactionPhase();
			compaction.PreserveOrder = isPreprocessed;
			compaction.SetIndex(MinimumDistance());
			compaction.PreferredWedge = edgeSpacing;
			compaction.CompactorKind = bendCost;
			compaction.MinimumGap = layerSpacing;
			compaction.Enabled = true;
			layouter.SetEdgeRouter(edgeRouter);
			layouter.SetRepresentationRouter(representationRouter);
			layouter.SetPortAssigner(compaction);
			layouter.SetLabelPlacer(new ParallelLabelMerger());
			// The final pass runs only if the graph carries an edge label layout provider.
			layouter.SetApplyFinalPass(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey) != null);
			layouter.SetApplyCompaction(isFixedLayout);
			layouter.DisableAllStages();
			// The try starts after every temporary map exists, so the finally block can release
			// them without null checks even when layout throws.
			try
			{
				layouter.Apply(graph);
				// When isPostprocessed is false the grouped edges are not restored, and the graph
				// stays as the layouter left it.
				if (isPostprocessed)
				{
					grouping.RestoreGroupEdges(graph, groupNodes);
				}
			}
			finally
			{
				if (isEdgeRouting)
				{
					graph.RegisterEdgeMap(selection);
				}
				else
				{
					orientation.Reset();
					graph.RegisterEdgeMap(primaryMarks);
					graph.RegisterEdgeMap(secondaryMarks);
				}
				graph.RegisterEdgeMap(edgeMap);
				graph.RegisterNodeMap(groupNodes);
				// Group edge data is cleared last, after all maps have been handed back.
				grouping.ClearEdgeData(graph);
			}
		}

		protected virtual void LogMapCounts(Graph2 graph)
		{
			Logger.ErrorLine("Node Map Count: " + graph.RegisteredNodeMaps.Length);
			Logger.ErrorLine("Edge Map Count: " + graph.RegisteredEdgeMaps.Length);
		}

		/// <summary>
		/// This overload, Cleanup and GetPriority do nothing beyond returning 0, since all the work
		/// happens in Apply(LayoutGraph).
		/// </summary>
		[SpecialName]
		public virtual void Apply(OrthogonalRepresentation representation)
		{
		}

		public virtual void Cleanup()
		{
		}

		[SpecialName]
		public virtual int GetPriority()
		{
			return 0;
		}
	}
}
