/*
 * Builds a fresh GraphLayout.OrthogonalLayouter on each run and picks its edge router,
 * representation router, port assigner and grid compactor from the integer layout style and the
 * boolean options. Styles 0, 1 and 4 form the orthogonal family, which uses a planarizer or
 * embedder, an orthogonal router and CompactionPhase. Other styles use BendMinimizingLayout with a
 * compactor and a core router chosen per style. Properties only store values that ApplyLayout
 * reads, and the label properties drive one shared translator. After layout, temporary data is
 * removed and collinear bends are stripped.
 */
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using TreeLayout;
using System;

namespace Layouts
{
	/// <summary>
	/// Creates orthogonal layouts in several layout styles.
	/// </summary>
	internal class OrthogonalLayouter : CanonicalMultiStageLayouter
	{
		[Obsolete("use")]
		private const int NormalNodeModel = 0;

		[Obsolete("use")]
		private const int UniformNodeModel = 1;

		/// <summary>
		/// Kept in the range 0 to 6 by LayoutStyle. ApplyLayout tests it both by number and through
		/// Scale names.
		/// </summary>
		private int layoutStyle;

		private bool useSketchDrawing;

		private bool useFaceMaximization;

		/// <summary>
		/// Default 25 and never below 1. Also used, with floors, for the style 4 tree spacings.
		/// </summary>
		private int grid = 25;

		/// <summary>
		/// Only stored. Setting 0 or 1 through NodeModel also changes the layout style.
		/// </summary>
		private int nodeModel;

		private bool useRectangleDecomposition;

		private bool optimizePerceivedBends;

		private bool integratedEdgeLabeling;

		private bool considerNodeLabels;

		private bool useLengthReduction = true;

		private bool useCrossingPostprocessing = true;

		private bool useRandomization = true;

		/// <summary>
		/// Installed as the base label layouter whenever either label option is on.
		/// </summary>
		private ICoreLayouterHolder labelLayouter;

		public OrthogonalLayouter()
		{
			labelLayouter = new LabelLayoutTranslator();
			base.ParallelEdgeLayouterEnabled = false;
			base.SelfLoopLayouterEnabled = false;
		}

		/// <summary>
		/// The model of the nodes. The default is 0. 
		/// </summary>
		public virtual int NodeModel
		{
			get
			{
				return nodeModel;
			}
			set
			{
				// Values 0 to 6 are accepted. 0 and 1 also set LayoutStyle to Normal or Uniform,
				// while other values only store the model. Anything else throws before the field
				// changes.
				if (value >= 0 && value <= 6)
				{
					if (value == NormalNodeModel)
					{
						LayoutStyle = Scale.Normal;
					}
					else if (value == UniformNodeModel)
					{
						LayoutStyle = Scale.Uniform;
					}
					nodeModel = value;
					return;
				}
				throw new ArgumentException("Illegal value for node model: " + value);
			}
		}

		/// <summary>
		/// Gets or sets whether node labels should be considered to contribute to node bounding boxes.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					return translator.TranslateNodeLabels;
				}
				if (considerNodeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				considerNodeLabels = value;
				// Re-runs the edge-label setter so the translator flags and the enabled state
				// reflect both fields.
				IntegratedEdgeLabeling = integratedEdgeLabeling;
			}
		}

		/// <summary>
		/// Gets or sets whether edge labels should be considered during the layout algorithm.
		/// </summary>
		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					// Counts as on only when edge labels are both translated and written back.
					return translator.TranslateEdgeLabels && translator.WriteBackEdgeLabels;
				}
				if (integratedEdgeLabeling)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				integratedEdgeLabeling = value;
				if (!integratedEdgeLabeling && !considerNodeLabels)
				{
					base.LabelLayouterEnabled = false;
					return;
				}
				// Reinstalls the held translator, replacing any other label layouter on the base.
				base.LabelLayouter = labelLayouter;
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					translator.TranslateEdgeLabels = integratedEdgeLabeling;
					translator.WriteBackEdgeLabels = integratedEdgeLabeling;
					translator.TranslateNodeLabels = considerNodeLabels;
				}
				base.LabelLayouterEnabled = true;
			}
		}

		/// <summary>
		/// Gets or set whether to use the randomization algorithm for finding good bend shapes.
		/// </summary>
		public virtual bool UseRandomization
		{
			get
			{
				return useRandomization;
			}
			set
			{
				useRandomization = value;
			}
		}

		/// <summary>
		/// Gets or set whether to use the face maximization algorithm for finding good bend shapes.
		/// </summary>
		public virtual bool UseFaceMaximization
		{
			get
			{
				return useFaceMaximization;
			}
			set
			{
				useFaceMaximization = value;
			}
		}

		/// <summary>
		/// Gets or set whether to use the postprocessing algorithm which reduces crossings after the 
		/// layout calculation.
		/// </summary>
		public virtual bool UseCrossingPostprocessing
		{
			get
			{
				return useCrossingPostprocessing;
			}
			set
			{
				useCrossingPostprocessing = value;
			}
		}

		/// <summary>
		/// Gets or sets whether use the bend computation algorithm that optimizes the perceived bend 
		/// count instead of the edge length.
		/// </summary>
		public virtual bool OptimizePerceivedBends
		{
			get
			{
				return optimizePerceivedBends;
			}
			set
			{
				optimizePerceivedBends = value;
			}
		}

		/// <summary>
		/// Gets or sets the grid size.
		/// </summary>
		public virtual int Grid
		{
			get
			{
				return grid;
			}
			set
			{
				// Example: Grid = 0 throws and keeps the previous grid.
				if (value < 1)
				{
					throw new ArgumentException("Illegal value for grid size: " + value);
				}
				grid = value;
			}
		}

		/// <summary>
		/// Gets or sets the layout style.
		/// </summary>
		public virtual Scale LayoutStyle
		{
			get
			{
				return (Scale)layoutStyle;
			}
			set
			{
				// Range check on the enum's integer value; accepted values are narrowed to sbyte
				// for storage.
				if ((int)value >= 0 && (int)value <= 6)
				{
					layoutStyle = (sbyte)value;
					return;
				}
				throw new ArgumentException("Illegal value for layout style: " + (int)value);
			}
		}

		/// <summary>
		/// Retained for backwards compatibility only; has no function. 
		/// </summary>
		public virtual bool UseSpacePostprocessing
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets whether to use the length reduction post processing step to further 
		/// reduce the length of edges without introducing additional bends. The default is <see langword="true" />.
		/// </summary>
		public virtual bool UseLengthReduction
		{
			get
			{
				return useLengthReduction;
			}
			set
			{
				useLengthReduction = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the diagram should be drawn similar to a manual drawing.
		/// </summary>
		public virtual bool UseSketchDrawing
		{
			get
			{
				return useSketchDrawing;
			}
			set
			{
				useSketchDrawing = value;
			}
		}

		/// <summary>
		/// Returns true.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// Performs the actual layout calculation.
		/// </summary>
		public override void ApplyLayout(LayoutGraph graph)
		{
			GraphLayout.OrthogonalLayouter layouter = new GraphLayout.OrthogonalLayouter();
			layouter.SetSpacing(grid);
			IMutablePropertyStore selection = null;
			IBoundary crossingCalculator = null;
			IStateReader bendConverter = null;
			IStateMachine cirExtractor = null;
			ISelectionModel coreRouter = null;
			// Every later branch tests this flag or the style directly.
			bool isOrthogonalStyle = layoutStyle == 0 || layoutStyle == 4 || layoutStyle == 1;
			if (isOrthogonalStyle)
			{
				layouter.SetLabelPlacer(new ParallelLabelMerger());
			}
			if (layoutStyle == 4)
			{
				// Spacings have floors. Grid 25 gives 25, 25 and 25, while grid 5 gives 10, 10 and
				// 20.
				RecenteringPlacer treeLayouter = new RecenteringPlacer(this);
				treeLayouter.RootPlacement = AspectRatioTreeLayouter.PlacementCornerTopValue;
				treeLayouter.VerticalSpace = Math.Max(grid, 10);
				treeLayouter.HorizontalSpace = Math.Max(grid, 10);
				treeLayouter.BendDistance = Math.Max(grid, 20);
				treeLayouter.DisableAllStages();
				TreeComponentLayouter treeComponentLayouter = new TreeComponentLayouter(treeLayouter);
				// Orientation optimization is off when sketch drawing is on.
				treeComponentLayouter.OrientationOptimizationActive = !UseSketchDrawing;
				layouter.AddTrailingStage(treeComponentLayouter);
				layouter.SetAdjustBends(true);
			}
			else
			{
				layouter.SetAdjustBends(false);
			}
			if (useSketchDrawing)
			{
				// The same edge map becomes the planarizer's selection and, in orthogonal styles,
				// the edge layouter's skipped edges. It is given back through RegisterEdgeMap
				// after the layout.
				selection = graph.CreateEdgeMap();
				Planarizer2 planarizer = new Planarizer2();
				planarizer.EdgeSelection(selection);
				crossingCalculator = planarizer;
				if (isOrthogonalStyle)
				{
					planarizer.Enabled(true);
				}
				else
				{
					planarizer.Enabled(false);
				}
			}
			else
			{
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				// The biconnected option is the inverse of face maximization, which also turns on
				// multiple-edge handling.
				embedder.SetRerouteIterations(-1);
				embedder.SetUseBiconnected(!useFaceMaximization);
				embedder.SetAllowRandomization(useRandomization);
				embedder.SetRerouteEdges(useCrossingPostprocessing);
				embedder.SetHandleMultipleEdges(useFaceMaximization);
				crossingCalculator = embedder;
			}
			if (isOrthogonalStyle)
			{
				if (useSketchDrawing)
				{
					OrthogonalEdgeLayouter edgeLayouter = new OrthogonalEdgeLayouter();
					edgeLayouter.SetSkippedEdges(selection);
					bendConverter = edgeLayouter;
				}
				else
				{
					OrthogonalFlowRouter flowRouter = new OrthogonalFlowRouter();
					// Both this flag and EnableLabels below follow optimizePerceivedBends.
					flowRouter.CompactSizes = optimizePerceivedBends;
					bendConverter = flowRouter;
				}
			}
			else
			{
				BendMinimizingLayout bendLayout = new BendMinimizingLayout();
				bendLayout.EnableLabels(optimizePerceivedBends);
				bendConverter = bendLayout;
			}
			if (isOrthogonalStyle)
			{
				CompactionPhase compactionPhase = new CompactionPhase();
				compactionPhase.PreserveOrder = false;
				// A constant value of 5 is put under BorderDpKey and removed after Apply, so it
				// does not outlive this call.
				graph.SetDataProvider(CompactionPhase.BorderDpKey, ProviderFactory.Constant(5));
				switch (layoutStyle)
				{
				// Style 1 uses wedge 1, and styles 0 and 4 use wedge 0. Rectangle decomposition
				// overrides this to wedge 3 and keeps order.
				case 1:
					compactionPhase.PreferredWedge = 1;
					break;
				case 0:
				case 4:
					compactionPhase.PreferredWedge = 0;
					break;
				}
				if (useRectangleDecomposition)
				{
					compactionPhase.PreferredWedge = 3;
					compactionPhase.Strategy = new RectangleDecomposer();
					compactionPhase.PreserveOrder = true;
				}
				compactionPhase.CompactorKind = 0;
				// Length reduction gives 2, otherwise 3. The other two compactors make the same
				// 2/3 choice for passes and iterations.
				if (useLengthReduction)
				{
					compactionPhase.MinimumGap = 2;
				}
				else
				{
					compactionPhase.MinimumGap = 3;
				}
				cirExtractor = compactionPhase;
			}
			else if (LayoutStyle == Scale.Box || LayoutStyle == Scale.Mixed)
			{
				CompactionLayout compactionLayout = new CompactionLayout();
				compactionLayout.Compactor(0);
				if (useLengthReduction)
				{
					compactionLayout.Passes(2);
				}
				else
				{
					compactionLayout.Passes(3);
				}
				compactionLayout.Mode(0);
				cirExtractor = compactionLayout;
			}
			else if (LayoutStyle == Scale.FixedBox || LayoutStyle == Scale.FixedMixed)
			{
				OrthogonalCompactor compactor = new OrthogonalCompactor();
				compactor.SetCompactorKind(0);
				if (useLengthReduction)
				{
					compactor.SetIterations(2);
				}
				else
				{
					compactor.SetIterations(3);
				}
				cirExtractor = compactor;
			}
			if (LayoutStyle == Scale.Box || LayoutStyle == Scale.Mixed)
			{
				PlanarLayoutBuilder layoutBuilder = new PlanarLayoutBuilder();
				if (LayoutStyle == Scale.Mixed)
				{
					layoutBuilder.LayoutMode(1);
				}
				else
				{
					layoutBuilder.LayoutMode(0);
				}
				coreRouter = layoutBuilder;
			}
			else if (layoutStyle == 6 || layoutStyle == 5)
			{
				RingLayouter ringLayouter = new RingLayouter();
				if (LayoutStyle == Scale.FixedMixed)
				{
					ringLayouter.Mode = 2;
				}
				else
				{
					ringLayouter.Mode = 3;
				}
				coreRouter = ringLayouter;
			}
			layouter.SetEdgeRouter(crossingCalculator);
			layouter.SetRepresentationRouter(bendConverter);
			layouter.SetPortAssigner(cirExtractor);
			layouter.SetGridCompactor(coreRouter);
			// Style 4 is orthogonal, so the AdjustBends(true) set above survives. These calls only
			// touch other styles.
			if (!isOrthogonalStyle)
			{
				layouter.SetAdjustBends(false);
			}
			if (!isOrthogonalStyle)
			{
				layouter.SetResolveSelfLoops(false);
			}
			if (isOrthogonalStyle)
			{
				// The final pass runs only in orthogonal styles with edge label data present.
				// Compaction runs only with node label data and style 0 or 4.
				layouter.SetApplyFinalPass(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey) != null);
			}
			else
			{
				layouter.SetApplyFinalPass(false);
			}
			layouter.SetApplyCompaction(graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey) != null && (layoutStyle == 0 || layoutStyle == 4));
			// Components get the grid spacing but zero component spacing.
			if (ComponentLayouter is ComponentLayouter)
			{
				ComponentLayouter componentLayouter = (ComponentLayouter)ComponentLayouter;
				componentLayouter.GridSpacing = Grid;
				componentLayouter.ComponentSpacing = 0.0;
			}
			layouter.DisableAllStages();
			layouter.Apply(graph);
			if (useSketchDrawing)
			{
				graph.RegisterEdgeMap(selection);
			}
			if (isOrthogonalStyle)
			{
				graph.RemoveDataProvider(CompactionPhase.BorderDpKey);
			}
			// Runs last, after the temporary providers and maps are released.
			new CollinearBendRemover().Apply(graph);
		}

		/// <summary>
		/// Tree layouter for style 4 that moves the finished tree so the root's X and Y become 0.
		/// </summary>
		internal class RecenteringPlacer : AspectRatioTreeLayouter
		{
			private readonly OrthogonalLayouter owner;

			internal RecenteringPlacer(OrthogonalLayouter owner)
			{
				this.owner = owner;
			}

			public override void ApplyLayout(LayoutGraph graph)
			{
				// The root is found before the base layout, and afterwards everything shifts by
				// minus the root's coordinates. Example: a root at (40, 15) moves nodes and inner
				// edges by (-40, -15).
				Vertex root = TreeAlgorithms.FindRootNode(graph);
				base.ApplyLayout(graph);
				double dx = -graph.GetX(root);
				double dy = -graph.GetY(root);
				LayoutUtilities.TranslateNodesAndInnerEdges(graph, graph.GetNodeCursor(), dx, dy);
			}
		}
	}
}
