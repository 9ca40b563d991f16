/*
 * Wraps a hierarchic layouter in a multi-stage layout and brings its own settings into that
 * layouter for each run. ApplyLayout first numbers swimlanes, then ApplyLayoutSettings installs
 * port optimizers, tuning values and the layerer and sequencer chosen by LayoutMode. It then swaps
 * the graph's edge and node descriptor providers for versions that fall back to this object's
 * descriptors and runs the inner layouter. A finally block puts the graph's providers back and
 * calls RestoreLayoutSettings, which relies on fields that ApplyLayoutSettings filled, so the two
 * calls must stay paired. The namespace also holds string keys for node border and node distance
 * data.
 */
namespace Hierarchic.Layering
{
    using GraphLayout;
    using GraphAlgorithms;
    using App.Maps;
    using App.Grid.Layout;
    using Algorithms;
    using System;
    using System.Collections;
    using zaldaNia.yFiles.Util;

    /// <summary>
    /// Most settings live either in fields here that are copied into the inner layouter on each
    /// run, or directly on the inner layouter and its distance calculator.
    /// </summary>
    internal class IncrementalLayouter : CanonicalMultiStageLayouter
    {
        /// <summary>
        /// ApplyLayout hides the provider under this key from the graph while the inner layouter
        /// runs, unless LayoutMode is Closed, and re-registers it afterwards.
        /// </summary>
        public static readonly object GroupLayoutKey = HierarchicLayouter.IncrementalHintsDpKey;
        public static readonly object SwimlaneOrderKey = HierarchicLayouter.LayerValueHolderDpKey;
        /// <summary>
        /// AssignSwimlanePositions reads this key, and each node's value must be a SwimlaneLane or
        /// null.
        /// </summary>
        public static readonly object SwimlaneDescriptorKey = "y.layout.hierarchic.incremental.HierarchicLayouter.SWIMLANE_DESCRIPTOR_DPKEY";
        public static readonly object SequenceConstraintsKey = "y.layout.hierarchic.incremental.SequenceConstraintFactory.SEQUENCE_CONSTRAINTS_MEMENTO_DPKEY";
        /// <summary>
        /// Kept as a raw sbyte; GroupAlignmentPolicy casts it to PlacementSize and
        /// ApplyLayoutSettings passes it on as an sbyte node value.
        /// </summary>
        private sbyte groupAlignment = (sbyte) 0x42;
        private bool compactGroups;
        private bool recursiveGroupLayering = true;
        /// <summary>
        /// Copied into the inner layouter's MaximalDuration at the start of every run.
        /// </summary>
        private long maximalDuration = 0x7fffffffL;
        private double minimumLayerDistance = 20.0;
        /// <summary>
        /// Holds the source group-id provider that ApplyLayoutSettings removes from the graph when
        /// it adds edge balancing; RestoreLayoutSettings puts it back and resets this field to
        /// null.
        /// </summary>
        private ITypedAccessor savedSourceGroupIds;
        private ITypedAccessor savedTargetGroupIds;
        /// <summary>
        /// Created lazily by the HierarchicLayouter property, so code inside this class should read
        /// that property rather than this field.
        /// </summary>
        private HierarchicLayouter hierarchicLayouter;
        /// <summary>
        /// The fixed-elements pair is installed when LayoutMode is Closed, and the from-scratch
        /// pair is installed otherwise.
        /// </summary>
        private IRouter fixedElementsLayerer;
        private IRouteFinisher fixedElementsSequencer;
        private IRouter fromScratchLayerer;
        private IRouteFinisher fromScratchSequencer;
        private sbyte layoutMode;
        private OrthogonalRoutingSettings edgeLayoutDescriptor;
        private LayeringSettings nodeLayoutDescriptor;
        private bool integratedEdgeLabeling;
        private bool considerNodeLabels;
        /// <summary>
        /// Captured in the constructor so the label settings can reinstall it after it has been
        /// disabled.
        /// </summary>
        private ICoreLayouterHolder savedLabelLayouter;
        private bool automaticEdgeGrouping;
        private bool backloopRouting;
        /// <summary>
        /// Set to true when the inner layouter had no port constraint optimizer at the start of a
        /// run; RestoreLayoutSettings then resets the optimizer to null instead of unwrapping it.
        /// </summary>
        private bool portOptimizerCreated;

        /// <summary>
        /// Turns off the base class's parallel-edge, self-loop and component stages and takes the
        /// label layouter, sequencer and layerer of the inner layouter as this object's defaults.
        /// </summary>
        public IncrementalLayouter()
        {
            this.ParallelEdgeLayouterEnabled = false;
            this.SelfLoopLayouterEnabled = false;
            this.ComponentLayouterEnabled = false;
            this.HideGroupNodes = false;
            this.layoutMode = 1;
            // Reading the property here creates the inner layouter, so the three saved defaults
            // come from the instance that later runs the layout.
            HierarchicLayouter layouter = this.HierarchicLayouter;
            this.savedLabelLayouter = layouter.LabelLayouter;
            this.fromScratchSequencer = layouter.Sequencer;
            this.fromScratchLayerer = layouter.Layerer;
            // GridLayouter is added through AddTrailingStage, which places it in the base pipeline
            // around the core layout.
            this.AddTrailingStage(new GridLayouter());
        }

        public virtual bool BackloopRouting
        {
            get => 
                this.backloopRouting;
            set
            {
                this.backloopRouting = value;
            }
        }

        public virtual bool AutomaticEdgeGrouping
        {
            get => 
                this.automaticEdgeGrouping;
            set
            {
                this.automaticEdgeGrouping = value;
            }
        }

        /// <summary>
        /// Reads and writes the current EdgeLayoutDescriptor, so assigning a new descriptor changes
        /// the value this property reports.
        /// </summary>
        public virtual bool OrthogonalRouting
        {
            get => 
                this.EdgeLayoutDescriptor.OrthogonallyRouted;
            set
            {
                this.EdgeLayoutDescriptor.OrthogonallyRouted = value;
            }
        }

        /// <summary>
        /// The value is true only when a LabelLayoutTranslator is installed with both
        /// TranslateEdgeLabels and WriteBackEdgeLabels on; it throws when the flag is set but no
        /// translator is installed.
        /// </summary>
        public virtual bool IntegratedEdgeLabeling
        {
            get
            {
                ICoreLayouterHolder labelLayouter = this.LabelLayouter;
                if (labelLayouter is LabelLayoutTranslator)
                {
                    return (((LabelLayoutTranslator) labelLayouter).TranslateEdgeLabels ? ((LabelLayoutTranslator) labelLayouter).WriteBackEdgeLabels : false);
                }
                if (this.integratedEdgeLabeling)
                {
                    throw new InvalidOperationException("No LabelLayoutTranslator registered");
                }
                return false;
            }
            set
            {
                this.integratedEdgeLabeling = value;
                // When both label flags are false, the label stage is only disabled. Otherwise the
                // saved translator is reinstalled and set up; for example, false here with
                // ConsiderNodeLabels true gives edge translation off, node translation on and the
                // stage enabled.
                if (!this.integratedEdgeLabeling && !this.considerNodeLabels)
                {
                    this.LabelLayouterEnabled = false;
                }
                else
                {
                    // Reinstates the label layouter captured in the constructor, which replaces
                    // any label layouter assigned in between.
                    this.LabelLayouter = this.savedLabelLayouter;
                    ICoreLayouterHolder labelLayouter = this.LabelLayouter;
                    if (!(labelLayouter is LabelLayoutTranslator))
                    {
                        throw new InvalidOperationException("No LabelLayoutTranslator registered");
                    }
                    ((LabelLayoutTranslator) labelLayouter).TranslateEdgeLabels = this.integratedEdgeLabeling;
                    ((LabelLayoutTranslator) labelLayouter).WriteBackEdgeLabels = this.integratedEdgeLabeling;
                    ((LabelLayoutTranslator) labelLayouter).TranslateNodeLabels = this.considerNodeLabels;
                    this.LabelLayouterEnabled = true;
                }
            }
        }

        /// <summary>
        /// The getter reports the translator's node flag and throws if the flag is set without a
        /// translator installed.
        /// </summary>
        public virtual bool ConsiderNodeLabels
        {
            get
            {
                ICoreLayouterHolder labelLayouter = this.LabelLayouter;
                if (labelLayouter is LabelLayoutTranslator)
                {
                    return ((LabelLayoutTranslator) labelLayouter).TranslateNodeLabels;
                }
                if (this.considerNodeLabels)
                {
                    throw new InvalidOperationException("No LabelLayoutTranslator registered");
                }
                return false;
            }
            set
            {
                this.considerNodeLabels = value;
                // Reruns the IntegratedEdgeLabeling setter with its current value, so both flags
                // reach the translator through one code path.
                this.IntegratedEdgeLabeling = this.integratedEdgeLabeling;
            }
        }

        /// <summary>
        /// Passed on to the inner layouter as a node value on each run, not stored on it directly.
        /// </summary>
        public virtual double MinimumLayerDistance
        {
            get => 
                this.minimumLayerDistance;
            set
            {
                this.minimumLayerDistance = value;
            }
        }

        /// <summary>
        /// The three distance properties read and write DefaultDrawingDistanceCalculator and so
        /// throw if the inner layouter's calculator is of another type.
        /// </summary>
        public virtual double NodeToNodeDistance
        {
            get => 
                this.DefaultDrawingDistanceCalculator.Node2NodeDistance;
            set
            {
                this.DefaultDrawingDistanceCalculator.Node2NodeDistance = value;
            }
        }

        public virtual double NodeToEdgeDistance
        {
            get => 
                this.DefaultDrawingDistanceCalculator.Node2EdgeDistance;
            set
            {
                this.DefaultDrawingDistanceCalculator.Node2EdgeDistance = value;
            }
        }

        public virtual double EdgeToEdgeDistance
        {
            get => 
                this.DefaultDrawingDistanceCalculator.Edge2EdgeDistance;
            set
            {
                this.DefaultDrawingDistanceCalculator.Edge2EdgeDistance = value;
            }
        }

        /// <summary>
        /// Returns the inner layouter's DrawingDistanceCalculator and throws
        /// InvalidOperationException when it isn't a SpacingDistanceCalculator.
        /// </summary>
        protected virtual SpacingDistanceCalculator DefaultDrawingDistanceCalculator
        {
            get
            {
                IRouteCostModel drawingDistanceCalculator = this.HierarchicLayouter.DrawingDistanceCalculator;
                if (!(drawingDistanceCalculator is SpacingDistanceCalculator))
                {
                    throw new InvalidOperationException();
                }
                return (SpacingDistanceCalculator) drawingDistanceCalculator;
            }
        }

        /// <summary>
        /// Factory hook, called once when HierarchicLayouter is first read.
        /// </summary>
        protected virtual HierarchicLayouter CreateHierarchicLayouter() => 
            new HierarchicLayouter();

        public virtual HierarchicLayouter HierarchicLayouter
        {
            get
            {
                if (this.hierarchicLayouter == null)
                {
                    this.hierarchicLayouter = this.CreateHierarchicLayouter();
                }
                return this.hierarchicLayouter;
            }
        }

        /// <summary>
        /// Works out the strategy from the type of the current layerer. It first unwraps a
        /// ComponentLayerer and then a LegacyLayerer; for example, a ComponentLayerer around a
        /// TopologicalLayerer with High policy gives Item2.
        /// </summary>
        public virtual PlacementItem FromScratchLayeringStrategy
        {
            get
            {
                object fromScratchLayerer = this.FromScratchLayerer;
                if (fromScratchLayerer is ComponentLayerer)
                {
                    fromScratchLayerer = ((ComponentLayerer) fromScratchLayerer).SingleComponentLayerer;
                }
                if (fromScratchLayerer is LegacyLayerer)
                {
                    fromScratchLayerer = ((LegacyLayerer) fromScratchLayerer).OldLayerer;
                }
                if (fromScratchLayerer is TopologicalLayerer)
                {
                    TopologicalLayerer topologicalLayerer = (TopologicalLayerer) fromScratchLayerer;
                    // A TopologicalLayerer with any other policy falls through to the type checks
                    // below, matches none of them and yields Unknown.
                    switch (topologicalLayerer.RankingPolicy)
                    {
                        case PlacementPriority.Low:
                            return PlacementItem.Item0;

                        case PlacementPriority.Normal:
                            return PlacementItem.Item3;

                        case PlacementPriority.High:
                            return PlacementItem.Item2;

                        default:
                            break;
                    }
                }
                if (fromScratchLayerer is AcyclicLayerer)
                {
                    return PlacementItem.Item1;
                }
                if (fromScratchLayerer is NodeBandAssigner)
                {
                    return PlacementItem.Item5;
                }
                if (fromScratchLayerer is GivenLayersLayerer)
                {
                    return PlacementItem.Item6;
                }
                if (fromScratchLayerer is SourceFirstLayerer)
                {
                    return PlacementItem.Item4;
                }
                return PlacementItem.Unknown;
            }
            set
            {
                // Item0 to Item4 build a layerer that is wrapped in a ComponentLayerer at the end,
                // while Item5 and Item6 assign their layerer directly and return.
                IRouter layerer = null;
                TopologicalLayerer topologicalLayerer = null;
                switch (value)
                {
                    case PlacementItem.Item0:
                        topologicalLayerer = new TopologicalLayerer {
                            RankingPolicy = PlacementPriority.Low
                        };
                        layerer = topologicalLayerer;
                        break;

                    case PlacementItem.Item1:
                        layerer = new AcyclicLayerer();
                        break;

                    case PlacementItem.Item2:
                        topologicalLayerer = new TopologicalLayerer {
                            RankingPolicy = PlacementPriority.High
                        };
                        layerer = topologicalLayerer;
                        break;

                    case PlacementItem.Item3:
                        topologicalLayerer = new TopologicalLayerer {
                            RankingPolicy = PlacementPriority.Normal
                        };
                        layerer = topologicalLayerer;
                        break;

                    case PlacementItem.Item4:
                        layerer = new SourceFirstLayerer();
                        // The false written here persists, because ApplyLayoutSettings only writes
                        // true when no bool is already stored under this key.
                        this.hierarchicLayouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges", false);
                        break;

                    case PlacementItem.Item5:
                        // These two strategies also turn off recursive group layering, and that
                        // stays off until it is set again.
                        this.FromScratchLayerer = new NodeBandAssigner();
                        this.RecursiveGroupLayering = false;
                        return;

                    case PlacementItem.Item6:
                        this.FromScratchLayerer = new GivenLayersLayerer();
                        this.RecursiveGroupLayering = false;
                        return;

                    default:
                        // Any other value is rejected, and the message gives its numeric value.
                        throw new ArgumentException("Unknown strategy: " + (sbyte) value);
                }
                this.FromScratchLayerer = new ComponentLayerer(layerer);
            }
        }

        public override bool CanApplyLayout(LayoutGraph graph) => 
            this.HierarchicLayouter.CanApplyLayout(graph);

        /// <summary>
        /// Gives each distinct lane one SwimlaneData shared by all nodes in that lane. When at
        /// least one lane is movable, it orders and numbers the lanes, runs the swimlane optimizer
        /// and writes each lane's final position into its ClientObject.
        /// </summary>
        private void AssignSwimlanePositions(LayoutGraph graph)
        {
            ITypedAccessor swimlaneProvider = graph.GetDataProvider(SwimlaneDescriptorKey);
            if (swimlaneProvider != null)
            {
                // Nodes without a lane get no entry here, and the lane-to-data map makes every
                // node of a lane refer to the same data object.
                IMutableStore nodeMap = graph.CreateNodeMap();
                IMap map = new HashMap();
                ObjectLinkedList lanes = new ObjectLinkedList();
                bool hasMovableLane = false;
                INodeCursor nodeCursor = graph.GetNodeCursor();
                while (nodeCursor.IsValid)
                {
                    Vertex node = nodeCursor.Node;
                    SwimlaneLane lane = (SwimlaneLane) swimlaneProvider.GetValue(node);
                    if (lane != null)
                    {
                        SwimlaneOrderer.SwimlaneData data;
                        if (!map.ContainsKey(lane))
                        {
                            lanes.Add(lane);
                            // Each lane starts at position 0; the second argument is true when the
                            // lane's index is not fixed.
                            data = new SwimlaneOrderer.SwimlaneData(0, !lane.IndexFixed);
                            nodeMap.SetObject(node, data);
                            map.Put(lane, data);
                        }
                        else
                        {
                            data = (SwimlaneOrderer.SwimlaneData) map.Get(lane);
                            nodeMap.SetObject(node, data);
                        }
                        hasMovableLane = hasMovableLane || !lane.IndexFixed;
                    }
                    nodeCursor.Advance();
                }
                // When every lane is fixed or no node has a lane, no positions are computed and
                // each ClientObject stays unchanged.
                if (hasMovableLane)
                {
                    // The comparer puts fixed lanes after movable ones. For movable A and C and
                    // fixed B, the numbering below gives A and C positions 0 and 1 in their
                    // CompareTo order, and B position 2.
                    lanes.SortWith(new SwimlaneComparer());
                    int position = 0;
                    GraphAlgorithms.ICursor enumerator = lanes.GetCursor();
                    while (enumerator.IsValid)
                    {
                        SwimlaneOrderer.SwimlaneData data = (SwimlaneOrderer.SwimlaneData) map.Get(enumerator.Current);
                        data.SwimlanePos = position++;
                        enumerator.Advance();
                    }
                    // The loop below reads SwimlanePos back from the same shared data objects that
                    // were given to the optimizer through nodeMap.
                    SwimlaneOrderer.OptimizeSwimlanes(graph, nodeMap, 5, Alignment.None);
                    INodeCursor laneCursor = graph.GetNodeCursor();
                    while (laneCursor.IsValid)
                    {
                        Vertex key = laneCursor.Node;
                        SwimlaneLane laneOfNode = (SwimlaneLane) swimlaneProvider.GetValue(key);
                        if (laneOfNode != null)
                        {
                            SwimlaneOrderer.SwimlaneData nodeData = (SwimlaneOrderer.SwimlaneData) nodeMap.GetValue(key);
                            // Every node of a lane writes the same shared position, so writing it
                            // again for each node gives the same result.
                            laneOfNode.ClientObject = nodeData.SwimlanePos;
                        }
                        laneCursor.Advance();
                    }
                }
                // The map is registered whenever a swimlane provider exists, including when no
                // positions were assigned.
                graph.RegisterNodeMap(nodeMap);
            }
        }

        public override void ApplyLayout(LayoutGraph graph)
        {
            ITypedAccessor provider;
            // A null graph returns without doing anything.
            if (graph != null)
            {
                // Lane positions are written into ClientObject before the inner layouter runs.
                this.AssignSwimlanePositions(graph);
                HierarchicLayouter layouter = this.HierarchicLayouter;
                // Must run before the inner layouter; the finally block below reverses it with
                // RestoreLayoutSettings.
                this.ApplyLayoutSettings(graph, layouter);
                ITypedAccessor edgeDescriptors = graph.GetDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey);
                // Without a per-edge provider, every edge gets this.EdgeLayoutDescriptor. With
                // one, the original is removed and wrapped so that edges returning null still get
                // the default.
                if (edgeDescriptors == null)
                {
                    provider = ProviderFactory.Constant(this.EdgeLayoutDescriptor);
                }
                else
                {
                    graph.RemoveDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey);
                    provider = new DefaultValueMapper(edgeDescriptors, this.EdgeLayoutDescriptor);
                }
                graph.SetDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey, provider);
                // Same pattern for node descriptors, using NodeLayoutDescriptor as the fallback.
                ITypedAccessor nodeDescriptors = graph.GetDataProvider(HierarchicLayouter.NodeLayoutDescriptorDpKey);
                if (nodeDescriptors == null)
                {
                    provider = ProviderFactory.Constant(this.NodeLayoutDescriptor);
                }
                else
                {
                    graph.RemoveDataProvider(HierarchicLayouter.NodeLayoutDescriptorDpKey);
                    provider = new DefaultValueMapper(nodeDescriptors, this.NodeLayoutDescriptor);
                }
                graph.SetDataProvider(HierarchicLayouter.NodeLayoutDescriptorDpKey, provider);
                ITypedAccessor incrementalHints = null;
                // In non-Closed modes the incremental hints are taken off the graph for the run,
                // and the reference is kept so they can be restored.
                if (this.LayoutMode != PlacementSwitch.Closed)
                {
                    incrementalHints = graph.GetDataProvider(GroupLayoutKey);
                    graph.RemoveDataProvider(GroupLayoutKey);
                }
                // The finally block puts the original providers back even if the inner layouter
                // throws, so the caller's graph data survives a failed run.
                try
                {
                    layouter.ApplyLayout(graph);
                }
                finally
                {
                    graph.RemoveDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey);
                    if (edgeDescriptors != null)
                    {
                        graph.SetDataProvider(HierarchicLayouter.EdgeLayoutDescriptorDpKey, edgeDescriptors);
                    }
                    graph.RemoveDataProvider(HierarchicLayouter.NodeLayoutDescriptorDpKey);
                    if (nodeDescriptors != null)
                    {
                        graph.SetDataProvider(HierarchicLayouter.NodeLayoutDescriptorDpKey, nodeDescriptors);
                    }
                    // Hints are re-registered only if some existed; a missing provider stays
                    // missing.
                    if ((this.LayoutMode != PlacementSwitch.Closed) && (incrementalHints != null))
                    {
                        graph.SetDataProvider(GroupLayoutKey, incrementalHints);
                    }
                    this.RestoreLayoutSettings(graph, layouter);
                }
            }
        }

        /// <summary>
        /// Wraps or creates port constraint optimizers, writes tuning values and chooses the
        /// layerer and sequencer. The changes to the optimizer are undone by RestoreLayoutSettings.
        /// </summary>
        protected virtual void ApplyLayoutSettings(LayoutGraph graph, HierarchicLayouter layouter)
        {
            PortAssigner portConstraintOptimizer;
            // The flag is true whenever no optimizer was present, even if no PortAssigner gets
            // created because the graph has no port candidate data.
            this.portOptimizerCreated = layouter.PortConstraintOptimizer == null;
            if (this.portOptimizerCreated)
            {
                // A PortAssigner is installed only when the graph has a port candidate set or a
                // source or target port candidate provider.
                if (((graph.GetDataProvider(PortCandidateSet.DpKey) != null) || (graph.GetDataProvider(PortCandidate.SourceKey) != null)) || (graph.GetDataProvider(PortCandidate.TargetKey) != null))
                {
                    portConstraintOptimizer = new PortAssigner {
                        LayoutOrientation = (sbyte) this.LayoutOrientation
                    };
                    layouter.PortConstraintOptimizer = portConstraintOptimizer;
                }
            }
            // Adds the side-assignment wrapper when backloop routing is on and the current
            // optimizer is not already that wrapper, so repeated runs don't stack it.
            if (!(!this.backloopRouting || (layouter.PortConstraintOptimizer is EdgeSideAssignmentStage)))
            {
                layouter.PortConstraintOptimizer = new EdgeSideAssignmentStage(layouter.PortConstraintOptimizer);
            }
            // Edge balancing wraps whatever is present, possibly the side-assignment wrapper, so
            // it ends up outermost. The group-id providers are taken off the graph while the
            // balancing stage is in place.
            if (!(!this.automaticEdgeGrouping || (layouter.PortConstraintOptimizer is EdgeBalancingStage)))
            {
                this.savedSourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey);
                graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdKey);
                this.savedTargetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey);
                graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdKey);
                layouter.PortConstraintOptimizer = new EdgeBalancingStage(layouter.PortConstraintOptimizer);
            }
            layouter.MaximalDuration = this.MaximalDuration;
            // These keys are rewritten on every run, so property changes take effect on the next
            // run.
            layouter.SetNodeValue("DefaultEdgeRouter.defaultMinLayerDistance", this.minimumLayerDistance);
            layouter.SetNodeValue("DefaultEdgeRouter.minimumEdgeDistance", this.EdgeLayoutDescriptor.MinimumDistance);
            layouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.enabled", this.RecursiveGroupLayering);
            // Written only when no bool is stored yet, so an explicit value survives; otherwise it
            // defaults to the RecursiveGroupLayering value.
            if (!(layouter.GetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled") is bool))
            {
                layouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled", this.RecursiveGroupLayering);
            }
            if (!(layouter.GetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges") is bool))
            {
                layouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges", true);
            }
            layouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.alignment", (sbyte) this.GroupAlignmentPolicy);
            layouter.SetNodeValue("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.compactionEnabled", this.CompactGroups);
            // The flag is true when the graph has more than one swimlane or a layer-constraint
            // memento, and it then decides whether the from-scratch layerer needs a constraint
            // wrapper.
            bool flag = PartitionGrid.HasMultipleSwimlanes(graph) || (graph.GetDataProvider(LayerConstraintKeys.MementoKey) != null);
            switch (this.LayoutMode)
            {
                case PlacementSwitch.Closed:
                    // Reading these properties creates the NodeBandAssigner and NodeArranger
                    // defaults if none were assigned.
                    layouter.Layerer = this.FixedElementsLayerer;
                    layouter.Sequencer = this.FixedElementsSequencer;
                    break;

                case PlacementSwitch.Open:
                default:
                    if (!flag || (this.FromScratchLayerer is App.Grid.Layout.ConstraintLayerer))
                    {
                        layouter.Layerer = this.FromScratchLayerer;
                    }
                    else
                    {
                        // A new wrapper is built for each run, and FromScratchLayerer itself keeps
                        // the unwrapped layerer.
                        layouter.Layerer = new App.Grid.Layout.ConstraintLayerer(this.FromScratchLayerer);
                    }
                    layouter.Sequencer = this.FromScratchSequencer;
                    break;
            }
        }

        /// <summary>
        /// Undoes ApplyLayoutSettings. If the optimizer was null at the start, it is reset to null,
        /// which drops any PortAssigner and wrappers. Otherwise the wrappers are removed in reverse
        /// order: Balancing(Side(P)) becomes Side(P) and then P.
        /// </summary>
        protected virtual void RestoreLayoutSettings(LayoutGraph graph, HierarchicLayouter layouter)
        {
            if (this.portOptimizerCreated)
            {
                layouter.PortConstraintOptimizer = null;
            }
            else
            {
                if (this.automaticEdgeGrouping && (layouter.PortConstraintOptimizer is EdgeBalancingStage))
                {
                    EdgeBalancingStage portConstraintOptimizer = (EdgeBalancingStage) layouter.PortConstraintOptimizer;
                    layouter.PortConstraintOptimizer = portConstraintOptimizer.Inner();
                }
                if (this.backloopRouting && (layouter.PortConstraintOptimizer is EdgeSideAssignmentStage))
                {
                    EdgeSideAssignmentStage sideAssignmentStage = (EdgeSideAssignmentStage) layouter.PortConstraintOptimizer;
                    layouter.PortConstraintOptimizer = sideAssignmentStage.Inner();
                }
            }
            // The saved group-id providers are reinstated and then cleared, so the next run saves
            // fresh ones.
            if (this.savedSourceGroupIds != null)
            {
                graph.SetDataProvider(PortConstraintKeys.SourceGroupIdKey, this.savedSourceGroupIds);
                this.savedSourceGroupIds = null;
            }
            if (this.savedTargetGroupIds != null)
            {
                graph.SetDataProvider(PortConstraintKeys.TargetGroupIdKey, this.savedTargetGroupIds);
                this.savedTargetGroupIds = null;
            }
        }

        /// <summary>
        /// These three methods only forward to the inner layouter and return what it returns.
        /// </summary>
        public virtual IRouteScorer CreateLayoutDataProvider() => 
            this.HierarchicLayouter.GetLayerHintProvider();

        public virtual IRouteMemento CreateEdgeDataProvider(LayoutGraph graph) => 
            this.HierarchicLayouter.CreateNodeCoordinator(graph);

        public virtual IPriorityMemento CreateNodeDataProvider(Graph2 graph) => 
            this.HierarchicLayouter.CreateEdgeCoordinator(graph);

        /// <summary>
        /// Null is rejected, which keeps ApplyLayoutSettings from installing a null layerer.
        /// </summary>
        public virtual IRouter FromScratchLayerer
        {
            get => 
                this.fromScratchLayerer;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.fromScratchLayerer = value;
            }
        }

        public virtual IRouteFinisher FromScratchSequencer
        {
            get => 
                this.fromScratchSequencer;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.fromScratchSequencer = value;
            }
        }

        /// <summary>
        /// Stored on the inner layouter itself, not in a field here.
        /// </summary>
        public virtual IRouteLayerStep NodePlacer
        {
            get => 
                this.HierarchicLayouter.NodePlacer;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.HierarchicLayouter.NodePlacer = value;
            }
        }

        /// <summary>
        /// Lazily defaults to a NodeBandAssigner the first time it is read.
        /// </summary>
        public virtual IRouter FixedElementsLayerer
        {
            get
            {
                if (this.fixedElementsLayerer == null)
                {
                    this.fixedElementsLayerer = new NodeBandAssigner();
                }
                return this.fixedElementsLayerer;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.fixedElementsLayerer = value;
            }
        }

        /// <summary>
        /// Lazily defaults to a NodeArranger the first time it is read.
        /// </summary>
        public virtual IRouteFinisher FixedElementsSequencer
        {
            get
            {
                if (this.fixedElementsSequencer == null)
                {
                    this.fixedElementsSequencer = new NodeArranger();
                }
                return this.fixedElementsSequencer;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.fixedElementsSequencer = value;
            }
        }

        /// <summary>
        /// Only Closed and Open are accepted; any other value throws ArgumentException and leaves
        /// the stored mode unchanged.
        /// </summary>
        public virtual PlacementSwitch LayoutMode
        {
            get => 
                ((PlacementSwitch) this.layoutMode);
            set
            {
                switch (value)
                {
                    case PlacementSwitch.Closed:
                    case PlacementSwitch.Open:
                        this.layoutMode = (sbyte) value;
                        break;

                    default:
                        throw new ArgumentException();
                }
            }
        }

        protected virtual OrthogonalRoutingSettings CreateEdgeLayoutDescriptor() => 
            new OrthogonalRoutingSettings();

        /// <summary>
        /// Lazily created through CreateEdgeLayoutDescriptor, and also serves as the fallback
        /// descriptor that ApplyLayout gives to edges.
        /// </summary>
        public virtual OrthogonalRoutingSettings EdgeLayoutDescriptor
        {
            get
            {
                if (this.edgeLayoutDescriptor == null)
                {
                    this.edgeLayoutDescriptor = this.CreateEdgeLayoutDescriptor();
                }
                return this.edgeLayoutDescriptor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.edgeLayoutDescriptor = value;
            }
        }

        protected virtual LayeringSettings CreateNodeLayoutDescriptor() => 
            new LayeringSettings();

        /// <summary>
        /// Lazily created through CreateNodeLayoutDescriptor, and also serves as the fallback
        /// descriptor that ApplyLayout gives to nodes.
        /// </summary>
        public virtual LayeringSettings NodeLayoutDescriptor
        {
            get
            {
                if (this.nodeLayoutDescriptor == null)
                {
                    this.nodeLayoutDescriptor = this.CreateNodeLayoutDescriptor();
                }
                return this.nodeLayoutDescriptor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.nodeLayoutDescriptor = value;
            }
        }

        public virtual PlacementSize GroupAlignmentPolicy
        {
            get => 
                ((PlacementSize) this.groupAlignment);
            set
            {
                this.groupAlignment = (sbyte) value;
            }
        }

        public virtual bool CompactGroups
        {
            get => 
                this.compactGroups;
            set
            {
                this.compactGroups = value;
            }
        }

        public virtual long MaximalDuration
        {
            get => 
                this.maximalDuration;
            set
            {
                this.maximalDuration = value;
            }
        }

        public virtual bool RecursiveGroupLayering
        {
            get => 
                this.recursiveGroupLayering;
            set
            {
                this.recursiveGroupLayering = value;
            }
        }

        /// <summary>
        /// Wraps a provider so that a null result is replaced by a fixed default; for example, an
        /// edge without its own descriptor gets the layouter-wide one.
        /// </summary>
        private sealed class DefaultValueMapper : DataProviderBase2
        {
            private readonly ITypedAccessor inner;
            private readonly object defaultValue;

            public DefaultValueMapper(ITypedAccessor inner, object defaultValue)
            {
                this.inner = inner;
                this.defaultValue = defaultValue;
            }

            public override object GetValue(object key)
            {
                object value = this.inner.GetValue(key);
                if (value != null)
                {
                    return value;
                }
                return this.defaultValue;
            }
        }

        /// <summary>
        /// Orders movable lanes before fixed ones, treats any two fixed lanes as equal and orders
        /// two movable lanes by the lane's own CompareTo.
        /// </summary>
        private sealed class SwimlaneComparer : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                SwimlaneLane first = (SwimlaneLane) x;
                SwimlaneLane second = (SwimlaneLane) y;
                if (first.IndexFixed)
                {
                    if (!second.IndexFixed)
                    {
                        return 1;
                    }
                    return 0;
                }
                if (second.IndexFixed)
                {
                    return -1;
                }
                return first.CompareTo(y);
            }
        }
    }

    /// <summary>
    /// Constant data-provider keys for node border sizes and node distance.
    /// </summary>
    internal static class NodeBorderKeys
    {
        public static readonly object NodeBorderLeftKey = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRightKey = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTopKey = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottomKey = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistanceKey = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
