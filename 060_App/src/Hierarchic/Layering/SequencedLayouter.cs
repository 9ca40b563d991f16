/*
 * Lays out graphs with nested groups by running the base hierarchic layout once per group level,
 * innermost first, and joining the results. LayoutGroupContents recurses into child groups. It
 * then replaces edges that cross a group border with edges to zero-size connector nodes, which
 * SequencingDelegate pins to the first and last layers, lays out only that level's nodes, and
 * stores each route as relative offsets on the original edge. MoveGroupContents shifts nested
 * contents to their group's final position, and RouteGroupEdges rebuilds absolute bends from the
 * offsets. With global sequencing, CreateGlobalSequence first runs a sequence-only pass whose
 * ordering is kept in the memento.
 */
namespace Hierarchic.Layering
{
    using System;
    using Algorithms;
    using App.Geometry;
    using App.Maps;
    using Collections;
    using Geometry;
    using GraphAlgorithms;
    using GraphLayout;
    using Ranking;
    using zaldaNia.yFiles.Util;
    using Tuple = zaldaNia.yFiles.Algorithms.Util.Tuple;

    /// <summary>
    /// Replaces the base class's layerer, sequencer and drawer with a single SequencingDelegate
    /// that forwards to the real strategies. The overridden strategy properties keep that wrapping
    /// in place whenever a strategy is swapped.
    /// </summary>
    internal class SequencedLayouter : DummyNodeFactory
    {
        #region Fields

        /// <summary>
        /// Group hierarchy of the graph being laid out. It is built at the start of the grouped
        /// path in LayoutCore and disposed and cleared in its finally block, so it is null between
        /// runs.
        /// </summary>
        private GroupTree grouping;
        /// <summary>
        /// Installed on the base class as layerer, sequencer and drawer at once, and holds the
        /// chosen strategies in its own fields. CreateGlobalSequence swaps in a GroupAwareDelegate
        /// for the duration of the sequence pass.
        /// </summary>
        private SequencingDelegate sequencingDelegate;
        /// <summary>
        /// Collects the nodes outside the group level being laid out, so the core layout sees only
        /// that level. LayoutGroupContents calls ProcessPending before it returns to bring them
        /// back.
        /// </summary>
        private GraphMutator mutator;
        private LayoutGraph layoutGraph;
        /// <summary>
        /// Maps each original edge to its EdgeRoutingData. Replacement edges created in
        /// LayoutGroupContents map to their original Edge instead, so which cast is valid depends
        /// on the kind of edge looked up.
        /// </summary>
        private IMutablePropertyStore edgeDataMap;
        /// <summary>
        /// Maps each node to its NodeLayoutData. It is filled for every node before the first
        /// LayoutGroupContents call and read again by MoveGroupContents and SplitIntoLayers.
        /// </summary>
        private IMutableStore nodeDataMap;
        private IMutableStore auxiliaryNodeMap;
        /// <summary>
        /// Scratch component numbers written by SequencingDelegate.Measure. It is internal because
        /// the nested delegate reaches it through its owner.
        /// </summary>
        internal IMutableStore componentMap;
        /// <summary>
        /// Edge maps wrapped in place of the graph's port constraint providers for one run, so
        /// replacement edges can get constraints of their own. Values for original edges are read
        /// through the accessors below, and values for replacement edges are written into these
        /// maps.
        /// </summary>
        private IMutablePropertyStore sourcePortConstraintMap;
        private IMutablePropertyStore targetPortConstraintMap;
        /// <summary>
        /// Only created when the graph supplies SourceGroupIdKey data, which also requires
        /// TargetGroupIdKey data; otherwise these stay null and no group ids are written.
        /// </summary>
        private IMutablePropertyStore sourceGroupIdMap;
        private IMutablePropertyStore targetGroupIdMap;
        private ITypedAccessor sourcePortConstraints;
        private ITypedAccessor targetPortConstraints;
        private ITypedAccessor sourceGroupIds;
        private ITypedAccessor targetGroupIds;
        /// <summary>
        /// Node type for each node. Every original node starts as NormalNodeType and connector
        /// nodes are marked GroupConnectorNodeType. The map is published under NodeTypeKey only
        /// while LayoutCore runs.
        /// </summary>
        private IMutableStore nodeTypeMap;
        /// <summary>
        /// Receives ids for connector nodes and replacement edges, built from fixed role keys and
        /// the ids of the original elements. These maps are only created when id wrappers are set
        /// up; otherwise they are null and no ids are written.
        /// </summary>
        private IMutableStore nodeIdMap;
        private IMutablePropertyStore edgeIdMap;
        /// <summary>
        /// Ids of the original nodes and edges. When neither is supplied and global sequencing is
        /// on, they are generated as identity maps in which each element is its own id.
        /// </summary>
        private ITypedAccessor nodeIds;
        private ITypedAccessor edgeIds;
        /// <summary>
        /// Created only when the graph already has an edge label provider. It receives the split
        /// label arrays for replacement edges.
        /// </summary>
        private IMutablePropertyStore edgeLabelMap;
        /// <summary>
        /// Strong constraints put on the end of a replacement edge that stands for a group border
        /// point, so the end stays at the stored offset.
        /// </summary>
        private static readonly PortSide inEdgeConstraint;
        private static readonly PortSide outEdgeConstraint;
        /// <summary>
        /// Computes a group node's bounds from its laid-out children. It is a
        /// DefaultGroupBoundsCalculator unless the GroupBoundsCalculator property replaces it.
        /// </summary>
        private IRanker groupBoundsCalculator;
        /// <summary>
        /// Runs the base layout on one group level. It is normally a LayoutWrapper and becomes the
        /// GroupAwareDelegate during CreateGlobalSequence.
        /// </summary>
        private ILayoutStep coreLayoutStep;
        /// <summary>
        /// Role keys used as the first element of generated id tuples, so ids for in-edges,
        /// out-edges and upper and lower connectors of the same elements stay apart.
        /// </summary>
        internal static readonly string InEdgeKey;
        internal static readonly string OutEdgeKey;
        internal static readonly string TargetInEdgeKey;
        internal static readonly string SourceOutEdgeKey;
        internal static readonly string UpperGroupNodeKey;
        internal static readonly string LowerGroupNodeKey;
        internal static readonly string LowerDummyNodeKey;
        internal static readonly string UpperDummyNodeKey;
        /// <summary>
        /// When true, strong port points on a child group node are scaled to the group's new size
        /// once its contents have been laid out.
        /// </summary>
        private bool strongPortsScaling = true;
        /// <summary>
        /// Enables the sequence-only pass whose node ordering goes into the memento before the real
        /// layout.
        /// </summary>
        private bool globalSequencing;

        #endregion

        #region Constructors

        public SequencedLayouter()
        {
            // LayoutWrapper calls back into the base LayoutCore, because calling the override here
            // would recurse.
            this.coreLayoutStep = new LayoutWrapper(this);
            // Group nodes stay visible to the base layout, since this class lays out their
            // contents itself, level by level.
            base.HideGroupNodes = false;
            this.globalSequencing = true;
            this.sequencingDelegate = new SequencingDelegate(this);
            this.groupBoundsCalculator = new DefaultGroupBoundsCalculator();
            // The default strategies are read through base before being replaced, so the delegate
            // forwards to them.
            this.sequencingDelegate.layerer = base.Layerer;
            this.sequencingDelegate.sequencer = base.LayerSequencer;
            this.sequencingDelegate.drawer = base.Drawer;
            // From here on the base class sees only the delegate, while the overridden properties
            // return the wrapped strategies.
            base.Layerer = this.sequencingDelegate;
            base.LayerSequencer = this.sequencingDelegate;
            base.Drawer = this.sequencingDelegate;
        }

        #endregion

        #region Properties

        protected virtual GroupTree Grouping
        {
            get
            {
                return this.grouping;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Accepts every graph; flat graphs are passed straight to the base layout inside
        /// LayoutCore.
        /// </summary>
        public override bool CanLayoutCore(LayoutGraph graph)
        {
            return true;
        }

        /// <summary>
        /// Sets up scratch maps and provider wrappers, runs the level-by-level layout, and undoes
        /// the setup in the finally block, which detaches wrappers, hands maps back and clears
        /// every per-run field.
        /// </summary>
        public override void LayoutCore(LayoutGraph graph)
        {
            // A graph without groups, outside incremental mode, needs no connector handling. The
            // real strategies are put back on base for one plain base layout, and the finally
            // block reinstalls the delegate even if that layout throws.
            if (!this.UsesIncrementalMode() && GroupTree.IsFlat(graph))
            {
                try
                {
                    base.LayerSequencer = this.sequencingDelegate.sequencer;
                    base.Layerer = this.sequencingDelegate.layerer;
                    base.Drawer = this.sequencingDelegate.drawer;
                    base.LayoutCore(graph);
                    return;
                }
                finally
                {
                    base.Layerer = this.sequencingDelegate;
                    base.Drawer = this.sequencingDelegate;
                    base.LayerSequencer = this.sequencingDelegate;
                }
            }
            // Every map created from here on is handed back through RegisterNodeMap or
            // RegisterEdgeMap in the finally block below.
            this.grouping = new GroupTree(graph);
            this.edgeDataMap = graph.CreateEdgeMap();
            this.nodeDataMap = graph.CreateNodeMap();
            this.auxiliaryNodeMap = graph.CreateNodeMap();
            this.componentMap = graph.CreateNodeMap();
            this.nodeTypeMap = graph.CreateNodeMap();
            this.layoutGraph = graph;
            this.mutator = new GraphMutator(graph);
            // Every original node is first typed as normal; connector nodes created later get
            // GroupConnectorNodeType in the same map.
            for (INodeCursor cursor = this.layoutGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                this.nodeTypeMap.SetObject(cursor.Node, DummyNodeFactory.NormalNodeType);
            }
            graph.SetDataProvider(DummyNodeFactory.NodeTypeKey, this.nodeTypeMap);
            ProviderWrapper labelWrapper = null;
            // A label wrapper is set up only when the graph already supplies edge labels. Without
            // one, SplitEdgeLabels leaves every placement array empty, so nothing is ever written
            // to the null edgeLabelMap.
            if (graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey) != null)
            {
                this.edgeLabelMap = graph.CreateEdgeMap();
                labelWrapper = new ProviderWrapper(this.edgeLabelMap, this.layoutGraph, LabelLayoutKeys.EdgeLabelLayoutKey);
            }
            // The port constraint maps are always created, even when the graph has no constraints,
            // because replacement edges always receive constraints of their own.
            this.sourcePortConstraintMap = graph.CreateEdgeMap();
            ProviderWrapper sourcePortWrapper = new ProviderWrapper(this.sourcePortConstraintMap, this.layoutGraph, PortConstraintKeys.SourcePortConstraintKey);
            this.sourcePortConstraints = sourcePortWrapper.WrappedProvider;
            this.targetPortConstraintMap = graph.CreateEdgeMap();
            ProviderWrapper targetPortWrapper = new ProviderWrapper(this.targetPortConstraintMap, this.layoutGraph, PortConstraintKeys.TargetPortConstraintKey);
            this.targetPortConstraints = targetPortWrapper.WrappedProvider;
            ProviderWrapper sourceGroupWrapper = null;
            ProviderWrapper targetGroupWrapper = null;
            bool createdIds = false;
            ProviderWrapper nodeIdWrapper = null;
            ProviderWrapper edgeIdWrapper = null;
            try
            {
            // Source and target group ids must come as a pair; having one without the other throws
            // before any layout work is done.
            if ((this.sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey)) != null)
            {
                this.sourceGroupIdMap = graph.CreateEdgeMap();
                sourceGroupWrapper = new ProviderWrapper(this.sourceGroupIdMap, this.layoutGraph, PortConstraintKeys.SourceGroupIdKey);
                if ((this.targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey)) == null)
                {
                    throw new InvalidOperationException("No DataProvider " + PortConstraintKeys.TargetGroupIdKey + " bound to graph!");
                }
                this.targetGroupIdMap = graph.CreateEdgeMap();
                targetGroupWrapper = new ProviderWrapper(this.targetGroupIdMap, this.layoutGraph, PortConstraintKeys.TargetGroupIdKey);
            }
            else
            {
                if (graph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey) != null)
                {
                    throw new InvalidOperationException("No DataProvider " + PortConstraintKeys.SourceGroupIdKey + " bound to graph!");
                }
                targetGroupWrapper = null;
                sourceGroupWrapper = null;
            }
            this.nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdKey);
            this.edgeIds = graph.GetDataProvider(LayouterKeys.EdgeIdKey);
            // Global sequencing needs ids. When the graph supplies none, each node and edge
            // becomes its own id, and createdIds makes the finally block remove these providers
            // again.
            if (this.nodeIds == null && this.edgeIds == null && this.GlobalSequencingActive)
            {
                IMutableStore generatedNodeIds = graph.CreateNodeMap();
                this.nodeIds = generatedNodeIds;
                for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    generatedNodeIds.SetObject(cursor.Node, cursor.Node);
                }
                IMutablePropertyStore generatedEdgeIds = graph.CreateEdgeMap();
                this.edgeIds = generatedEdgeIds;
                for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
                {
                    generatedEdgeIds.SetObject(cursor.Edge, cursor.Edge);
                }
                graph.SetDataProvider(LayouterKeys.NodeIdKey, this.nodeIds);
                graph.SetDataProvider(LayouterKeys.EdgeIdKey, this.edgeIds);
                createdIds = true;
            }
            else
            {
                createdIds = false;
            }
            // Id wrappers let connector nodes and replacement edges receive ids. They are set up
            // when ids were generated, in incremental mode, or with global sequencing; otherwise
            // the ids are only read.
            if (this.nodeIds == null)
            {
                nodeIdWrapper = null;
            }
            else if (createdIds || this.UsesIncrementalMode() || this.GlobalSequencingActive)
            {
                nodeIdWrapper = new ProviderWrapper(this.nodeIdMap = graph.CreateNodeMap(), this.layoutGraph, LayouterKeys.NodeIdKey);
            }
            else
            {
                nodeIdWrapper = null;
            }
            // Node and edge ids must be wrapped together. A node wrapper without edge ids throws,
            // and so do edge ids that need wrapping when there is no node wrapper.
            if (this.edgeIds == null)
            {
                edgeIdWrapper = null;
                if (nodeIdWrapper != null)
                {
                    throw new InvalidOperationException("No DataProvider " + LayouterKeys.EdgeIdKey + " bound to graph!");
                }
            }
            else if (createdIds || this.UsesIncrementalMode() || this.GlobalSequencingActive)
            {
                if (nodeIdWrapper == null)
                {
                    throw new InvalidOperationException("No DataProvider " + LayouterKeys.NodeIdKey + " bound to graph!");
                }
                edgeIdWrapper = new ProviderWrapper(this.edgeIdMap = graph.CreateEdgeMap(), this.layoutGraph, LayouterKeys.EdgeIdKey);
            }
            else
            {
                edgeIdWrapper = null;
            }
            // Creates node data for every node and routing data for every original edge. Labels of
            // border-crossing edges are split by preferred placement, so each part can go to the
            // matching replacement edge.
            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                Vertex node = cursor.Node;
                NodeLayoutData nodeData = new NodeLayoutData();
                this.nodeDataMap.SetObject(node, nodeData);
                for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    EdgeRoutingData routing = new EdgeRoutingData();
                    this.SplitEdgeLabels(edge, routing);
                    this.edgeDataMap.SetObject(edge, routing);
                }
            }
                // The memento holder, previous memento and both flags are read only with global
                // sequencing. They are saved before any change so they can be restored right after
                // the layout.
                IMementoHolder mementoHolder = null;
                bool finishLayout;
                object previousMemento;
                bool primaryFlag;
                bool secondaryFlag;
                bool createMemento;
                if (this.globalSequencing)
                {
                    // FinishLayout runs at the end only with global sequencing and only outside
                    // incremental mode.
                    finishLayout = !this.UsesIncrementalMode();
                    mementoHolder = this.MementoSupport;
                    previousMemento = mementoHolder.Memento;
                    primaryFlag = mementoHolder.GetFlag(PlacementRole.Primary);
                    secondaryFlag = mementoHolder.GetFlag(PlacementRole.Secondary);
                    // A new memento is built only when the Secondary flag is clear.
                    createMemento = !secondaryFlag;
                }
                else
                {
                    finishLayout = false;
                    createMemento = false;
                    previousMemento = null;
                    secondaryFlag = false;
                    primaryFlag = false;
                }
                // Builds a fresh memento, fills it with the ordering from a sequence-only pass,
                // and raises both flags while the real layout runs. The previous memento and flags
                // are restored right after LayoutGroupContents.
                if (createMemento)
                {
                    object memento = mementoHolder.CreateMemento();
                    // The fresh memento is made current, with both flags cleared, before
                    // CreateGlobalSequence runs, so the pass works against it rather than the
                    // previous one.
                    mementoHolder.Memento = memento;
                    mementoHolder.SetFlag(PlacementRole.Primary, false);
                    mementoHolder.SetFlag(PlacementRole.Secondary, false);
                    IMap ordering = this.CreateGlobalSequence();
                    SequenceLayout.SequencerMemento sequencerMemento = new SequenceLayout.SequencerMemento();
                    sequencerMemento.Values = ordering;
                    ((IMap)memento).Put("y.layout.hierarchic.MementoSequencer.SequencerMemento", sequencerMemento);
                    // An existing memento is merged into rather than replaced. PutAll overwrites
                    // entries with the same keys and keeps the rest, and the layer count becomes
                    // the larger of the two; for example, 4 and 6 give 6.
                    if (previousMemento != null)
                    {
                        if (!secondaryFlag)
                        {
                            IMap previousMap = (IMap)previousMemento;
                            SequenceLayout.SequencerMemento previousSequencer = (SequenceLayout.SequencerMemento)previousMap.Get("y.layout.hierarchic.MementoSequencer.SequencerMemento");
                            if (previousSequencer != null)
                            {
                                previousSequencer.Values.PutAll(sequencerMemento.Values);
                            }
                            else
                            {
                                ((IMap)previousMemento).Put("y.layout.hierarchic.MementoSequencer.SequencerMemento", sequencerMemento);
                            }
                        }
                        if (!primaryFlag)
                        {
                            IMap previousMap = (IMap)previousMemento;
                            MementoLayerer.LayerMemento previousLayers = (MementoLayerer.LayerMemento)previousMap.Get("y.layout.hierarchic.MementoLayerer.LayerMemento");
                            MementoLayerer.LayerMemento createdLayers = (MementoLayerer.LayerMemento)((IMap)memento).Get("y.layout.hierarchic.MementoLayerer.LayerMemento");
                            if (previousLayers != null)
                            {
                                previousLayers.layerCount = Math.Max(previousLayers.layerCount, createdLayers.layerCount);
                                previousLayers.layerData.PutAll(createdLayers.layerData);
                            }
                            else
                            {
                                ((IMap)previousMemento).Put("y.layout.hierarchic.MementoLayerer.LayerMemento", createdLayers);
                            }
                        }
                    }
                    mementoHolder.SetFlag(PlacementRole.Primary, true);
                    mementoHolder.SetFlag(PlacementRole.Secondary, true);
                }
                // Lays out the whole hierarchy from the root group; nested groups are handled
                // inside by recursion.
                this.LayoutGroupContents(this.grouping.Root, this.grouping.GetChildren(this.grouping.Root), false);
                if (createMemento)
                {
                    mementoHolder.SetFlag(PlacementRole.Primary, primaryFlag);
                    mementoHolder.SetFlag(PlacementRole.Secondary, secondaryFlag);
                    mementoHolder.Memento = previousMemento;
                }
                if (finishLayout)
                {
                    this.FinishLayout();
                }
                // Runs after every level has been laid out, so each group's contents can follow
                // the final position of its group node; the root contents get no extra shift.
                this.MoveGroupContents(this.grouping.Root, 0.0, 0.0);
                // Must follow MoveGroupContents, because it reads final node positions to turn the
                // stored relative offsets into absolute bends.
                this.RouteGroupEdges();
            }
            finally
            {
                // Runs whether or not the layout threw. Each id, label, port and group-id wrapper
                // is detached before its map is handed back to the graph.
                if (nodeIdWrapper != null)
                {
                    nodeIdWrapper.Detach();
                    graph.RegisterNodeMap(this.nodeIdMap);
                    this.nodeIdMap = null;
                }
                if (edgeIdWrapper != null)
                {
                    edgeIdWrapper.Detach();
                    graph.RegisterEdgeMap(this.edgeIdMap);
                    this.edgeIdMap = null;
                }
                graph.RegisterEdgeMap(this.edgeDataMap);
                graph.RegisterNodeMap(this.nodeDataMap);
                graph.RegisterNodeMap(this.auxiliaryNodeMap);
                graph.RegisterNodeMap(this.componentMap);
                // Generated ids were published on the graph only for this run, so their providers
                // are removed and their maps handed back.
                if (createdIds)
                {
                    graph.RemoveDataProvider(LayouterKeys.NodeIdKey);
                    graph.RemoveDataProvider(LayouterKeys.EdgeIdKey);
                    graph.RegisterNodeMap((IMutableStore)this.nodeIds);
                    graph.RegisterEdgeMap((IMutablePropertyStore)this.edgeIds);
                }
                graph.RemoveDataProvider(DummyNodeFactory.NodeTypeKey);
                graph.RegisterNodeMap(this.nodeTypeMap);
                this.nodeTypeMap = null;
                if (labelWrapper != null)
                {
                    labelWrapper.Detach();
                    graph.RegisterEdgeMap(this.edgeLabelMap);
                    this.edgeLabelMap = null;
                }
                sourcePortWrapper.Detach();
                this.layoutGraph.RegisterEdgeMap(this.sourcePortConstraintMap);
                this.sourcePortConstraintMap = null;
                targetPortWrapper.Detach();
                this.layoutGraph.RegisterEdgeMap(this.targetPortConstraintMap);
                this.targetPortConstraintMap = null;
                if (sourceGroupWrapper != null)
                {
                    sourceGroupWrapper.Detach();
                    this.layoutGraph.RegisterEdgeMap(this.sourceGroupIdMap);
                    this.sourceGroupIdMap = null;
                }
                if (targetGroupWrapper != null)
                {
                    targetGroupWrapper.Detach();
                    this.layoutGraph.RegisterEdgeMap(this.targetGroupIdMap);
                    this.targetGroupIdMap = null;
                }
                this.sourceGroupIds = null;
                this.targetGroupIds = null;
                this.sourcePortConstraints = null;
                this.targetPortConstraints = null;
                this.auxiliaryNodeMap = null;
                this.componentMap = null;
                this.mutator = null;
                this.layoutGraph = null;
                this.edgeDataMap = null;
                this.nodeDataMap = null;
                if (this.grouping != null)
                {
                    this.grouping.Dispose();
                }
                this.grouping = null;
            }
        }

        /// <summary>
        /// Sorts an edge's labels into three routing arrays: AT_SOURCE labels go to leftPlacements,
        /// AT_TARGET labels to sidePlacements, and the rest to bottomPlacements. A label carrying
        /// both flags counts as a source label, because that test comes first. Arrays that get no
        /// entries stay the shared empty array. Edges accepted by IsNormalEdge get no split labels.
        /// </summary>
        private void SplitEdgeLabels(Edge edge, EdgeRoutingData routing)
        {
            if (this.grouping.IsNormalEdge(edge))
            {
                return;
            }
            ITypedAccessor labelProvider = this.layoutGraph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
            if (labelProvider != null)
            {
                LabelCandidate2[] labels = (LabelCandidate2[])labelProvider.GetValue(edge);
                if (labels == null)
                {
                    return;
                }
                IObjectList sourceLabels = new ObjectList(4);
                IObjectList targetLabels = new ObjectList(4);
                IObjectList otherLabels = new ObjectList(4);
                for (int i = 0; i < labels.Length; i++)
                {
                    LabelCandidate2 label = labels[i];
                    if ((label.PreferredPlacement & LabelPlacement2.AT_SOURCE) != 0)
                    {
                        sourceLabels.Add(label);
                    }
                    else if ((label.PreferredPlacement & LabelPlacement2.AT_TARGET) != 0)
                    {
                        targetLabels.Add(label);
                    }
                    else
                    {
                        otherLabels.Add(label);
                    }
                }
                if (sourceLabels.Count > 0)
                {
                    routing.leftPlacements = (LabelCandidate2[])sourceLabels.CopyToTypedArray(new LabelCandidate2[sourceLabels.Count]);
                }
                if (targetLabels.Count > 0)
                {
                    routing.sidePlacements = (LabelCandidate2[])targetLabels.CopyToTypedArray(new LabelCandidate2[targetLabels.Count]);
                }
                if (otherLabels.Count > 0)
                {
                    routing.bottomPlacements = (LabelCandidate2[])otherLabels.CopyToTypedArray(new LabelCandidate2[otherLabels.Count]);
                }
            }
        }

        /// <summary>
        /// Joins two label arrays, returning one input unchanged when the other is null or empty.
        /// If both are null or empty, the second is returned, which may be null. Example: lengths 2
        /// and 3 give a new array of 5, with the first array's labels first.
        /// </summary>
        private LabelCandidate2[] Concat(LabelCandidate2[] first, LabelCandidate2[] second)
        {
            if (first != null && first.Length != 0)
            {
                if (second != null && second.Length != 0)
                {
                    LabelCandidate2[] array = new LabelCandidate2[first.Length + second.Length];
                    Array.Copy(first, 0, array, 0, first.Length);
                    Array.Copy(second, 0, array, first.Length, second.Length);
                    return array;
                }
                return first;
            }
            return second;
        }

        /// <summary>
        /// Shifts every child of a group by (dx, dy), together with the bends of edges from a child
        /// to another node of the same group and the labels gathered for the group. Each child
        /// group's own contents are then shifted recursively.
        /// </summary>
        private void MoveGroupContents(Vertex group, double dx, double dy)
        {
            for (ChainLink cell = this.grouping.GetChildren(group).FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex child = (Vertex)cell.Info;
                this.layoutGraph.MoveBy(child, dx, dy);
                NodeLayoutData childData = (NodeLayoutData)this.nodeDataMap.GetValue(child);
                if (this.grouping.IsGroupNode(child))
                {
                    IRectangle childLayout = this.layoutGraph.GetNodeLayout(child);
                    // A child group's contents were laid out in their own frame, described by
                    // groupBounds. The gap between the node's position after this move and those
                    // bounds moves them into place. Example: bounds X 50 and node now at X 200
                    // shift the contents by 150.
                    if (childData.groupBounds != null)
                    {
                        double offsetX = childLayout.X - childData.groupBounds.X;
                        double offsetY = childLayout.Y - childData.groupBounds.Y;
                        this.MoveGroupContents(child, offsetX, offsetY);
                    }
                    else
                    {
                        // Without stored bounds, the child's contents just follow the same shift.
                        this.MoveGroupContents(child, dx, dy);
                    }
                }
                // Only edges whose target has this group as parent are shifted here. Edges into
                // other groups keep relative bend data, which RouteGroupEdges turns into absolute
                // points later.
                for (Edge edge = child.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    Vertex target = edge.Target;
                    if (this.grouping.GetParent(target) == group)
                    {
                        IPathLayout path = this.layoutGraph.GetEdgeLayout(edge);
                        for (int i = path.GetPointCount() - 1; i >= 0; i--)
                        {
                            Point2 point = path.GetPoint(i);
                            path.SetPoint(i, point.XCoord + dx, point.YCoord + dy);
                        }
                    }
                }
            }
            // Group labels were gathered when this group's contents were laid out, so they move
            // with those contents.
            if (group != null)
            {
                NodeLayoutData groupData = (NodeLayoutData)this.nodeDataMap.GetValue(group);
                IObjectList labels = groupData.labels;
                if (labels != null)
                {
                    for (int j = labels.Count - 1; j >= 0; j--)
                    {
                        LabelCandidate2 label = (LabelCandidate2)labels.GetElementAt(j);
                        label.SetPosition(label.X + dx, label.Y + dy);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the path of every edge that has stored bend data, using the relative offsets
        /// recorded level by level in LayoutGroupContents and the final node positions. Each chain
        /// starts with a port offset relative to the node centre followed by deltas, so summing
        /// them gives absolute points.
        /// </summary>
        private void RouteGroupEdges()
        {
            ObjectLinkedList points = new ObjectLinkedList();
            for (INodeCursor cursor = this.layoutGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
            {
                Vertex node = cursor.Node;
                IRectangle sourceLayout = this.layoutGraph.GetNodeLayout(node);
                for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(edge);
                    IObjectList sourceBends = routing.sourceBends;
                    IObjectList targetBends = routing.targetBends;
                    // Edges laid out directly at a single level have no stored bends and keep the
                    // path the core layout gave them.
                    if ((sourceBends != null && sourceBends.Count >= 1) || (targetBends != null && targetBends.Count >= 1))
                    {
                        Vertex target = edge.Target;
                        IRectangle targetLayout = this.layoutGraph.GetNodeLayout(target);
                        IPathLayout path = this.layoutGraph.GetEdgeLayout(edge);
                        path.ClearPoints();
                        points.Clear();
                        if (sourceBends != null && sourceBends.Count > 0)
                        {
                            // The first source entry is the port offset from the source centre.
                            // Adding the centre makes it the running absolute point, and each
                            // later entry is a delta from it. Example: centre (100,50) and entries
                            // (0,10), (0,20), (30,0) give source port (0,10) and bends (100,80)
                            // and (130,80).
                            PointBase.MutablePoint anchor = (PointBase.MutablePoint)sourceBends.GetElementAt(0);
                            path.SourcePoint = new Point2(anchor.pointX, anchor.pointY);
                            anchor.pointX += sourceLayout.X + sourceLayout.Width * 0.5;
                            anchor.pointY += sourceLayout.Y + sourceLayout.Height * 0.5;
                            for (int i = 1; i < sourceBends.Count; i++)
                            {
                                PointBase.MutablePoint bend = (PointBase.MutablePoint)sourceBends.GetElementAt(i);
                                bend.pointX = (anchor.pointX += bend.pointX);
                                bend.pointY = (anchor.pointY += bend.pointY);
                                points.Add(bend);
                            }
                        }
                        // Target entries were recorded walking back from the target, so each one
                        // is inserted at the cell where the source chain ended rather than
                        // appended after it.
                        ChainLink lastSourceCell = points.LastCell;
                        if (targetBends != null && targetBends.Count > 0)
                        {
                            PointBase.MutablePoint anchor = (PointBase.MutablePoint)targetBends.GetElementAt(0);
                            path.TargetPoint = new Point2(anchor.pointX, anchor.pointY);
                            anchor.pointX += targetLayout.X + targetLayout.Width * 0.5;
                            anchor.pointY += targetLayout.Y + targetLayout.Height * 0.5;
                            for (int j = 1; j < targetBends.Count; j++)
                            {
                                PointBase.MutablePoint bend = (PointBase.MutablePoint)targetBends.GetElementAt(j);
                                bend.pointX = (anchor.pointX += bend.pointX);
                                bend.pointY = (anchor.pointY += bend.pointY);
                                points.InsertBefore(bend, lastSourceCell);
                            }
                        }
                        // Cleans up the joined points. A point within 1e-3 of the previous kept
                        // point is dropped, and so is the middle one of three points on the same x
                        // or the same y. Example: with the source port at (100,60), bends (100,80)
                        // and (100,120) lie on one vertical line, so (100,80) goes.
                        Point2 sourcePoint = this.layoutGraph.GetSourcePointAbs(edge);
                        double lastX = sourcePoint.XCoord;
                        double lastY = sourcePoint.YCoord;
                        bool sameY = false;
                        bool sameX = false;
                        double epsilon = 1.0E-3;
                        Point2 targetPoint = this.layoutGraph.GetTargetPointAbs(edge);
                        // The absolute target point is appended only so the last segment takes
                        // part in the test; it is removed again before the bends are written.
                        points.Add(new PointBase.MutablePoint(targetPoint.XCoord, targetPoint.YCoord));
                        for (ChainLink cell = points.FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            PointBase.MutablePoint point = (PointBase.MutablePoint)cell.Info;
                            if (Math.Abs(point.pointX - lastX) < epsilon && Math.Abs(point.pointY - lastY) < epsilon)
                            {
                                if (cell.GetNext() != null)
                                {
                                    points.RemoveCell(cell.GetNext());
                                }
                                else
                                {
                                    points.RemoveCell(cell);
                                }
                            }
                            else
                            {
                                if (sameY && Math.Abs(lastY - point.pointY) < epsilon)
                                {
                                    points.RemoveCell(cell.GetNext());
                                }
                                else if (sameX && Math.Abs(lastX - point.pointX) < epsilon)
                                {
                                    points.RemoveCell(cell.GetNext());
                                }
                                sameY = (Math.Abs(lastY - point.pointY) < epsilon);
                                sameX = (Math.Abs(lastX - point.pointX) < epsilon);
                                lastX = point.pointX;
                                lastY = point.pointY;
                            }
                        }
                        points.RemoveCell(points.LastCell);
                        for (ChainLink cell = points.FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            PointBase.MutablePoint point = (PointBase.MutablePoint)cell.Info;
                            path.AddPoint(point.pointX, point.pointY);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays out one group level. Child groups are done first, then this group's children alone,
        /// with connector nodes standing in for everything outside, and the method returns the
        /// group's bounds. With sequenceOnly, child groups are not entered, temporary edges and
        /// nodes are removed after the core step, and null is returned. An empty child list returns
        /// null before any change.
        /// </summary>
        protected virtual RectangleBase LayoutGroupContents(Vertex group, NodeList children, bool sequenceOnly)
        {
            if (children.Empty)
            {
                return null;
            }
            // The group id goes into the tuple keys so that group ids of different groups stay
            // distinct. It is null for a null group or when no node ids exist.
            object groupId = (group == null) ? null : ((this.nodeIds == null) ? null : this.nodeIds.GetValue(group));
            object sourceOutKey = Tuple.Create(SequencedLayouter.SourceOutEdgeKey, groupId);
            object targetInKey = Tuple.Create(SequencedLayouter.TargetInEdgeKey, groupId);
            IObjectSet contents = new HashSet();
            for (ChainLink cell = children.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex child = (Vertex)cell.Info;
                contents.Add(child);
                // Child groups are laid out before anything at this level is hidden, so their own
                // hiding and ProcessPending start from the full graph.
                if (this.grouping.IsGroupNode(child) && !sequenceOnly)
                {
                    RectangleBase childBounds = this.LayoutGroupContents(child, this.grouping.GetChildren(child), false);
                    if (childBounds != null)
                    {
                        // Strong port points on a child group node are relative to its old size,
                        // so they are scaled by new bounds over old size. Example: a node of 30x30
                        // with bounds of 120x60 gives factors 4 and 2, which move (10,-15) to
                        // (40,-30).
                        if (this.strongPortsScaling)
                        {
                            IRectangle childLayout = this.layoutGraph.GetNodeLayout(child);
                            double scaleX = childBounds.Width / childLayout.Width;
                            double scaleY = childBounds.Height / childLayout.Height;
                            if (this.targetPortConstraints != null)
                            {
                                for (Edge edge = child.FirstInEdge; edge != null; edge = edge.NextInEdge)
                                {
                                    PortSide constraint = (PortSide)this.targetPortConstraints.GetValue(edge);
                                    if (constraint != null && constraint.Strong)
                                    {
                                        Point2 point = this.layoutGraph.GetTargetPointRel(edge);
                                        this.layoutGraph.SetTargetPointRel(edge, new Point2(point.XCoord * scaleX, point.YCoord * scaleY));
                                    }
                                }
                            }
                            if (this.sourcePortConstraints != null)
                            {
                                for (Edge edge = child.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                                {
                                    PortSide constraint = (PortSide)this.sourcePortConstraints.GetValue(edge);
                                    if (constraint != null && constraint.Strong)
                                    {
                                        Point2 point = this.layoutGraph.GetSourcePointRel(edge);
                                        this.layoutGraph.SetSourcePointRel(edge, new Point2(point.XCoord * scaleX, point.YCoord * scaleY));
                                    }
                                }
                            }
                        }
                        Extent size = this.layoutGraph.GetSize(child);
                        if (size.widthValue <= 1.0 || size.heightValue <= 1.0)
                        {
                            this.layoutGraph.SetSize(child, 1.01, 1.01);
                        }
                    }
                }
            }
            // Replaces each border-crossing edge of a child group with an edge between this
            // level's children, the far end being replaced by its representative here.
            // handledEdges keeps an edge that leaves one child group and enters another from being
            // replaced twice.
            IObjectSet handledEdges = new HashSet();
            EdgeList2 createdEdges = new EdgeList2();
            for (ChainLink cell = children.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex child = (Vertex)cell.Info;
                if (this.grouping.IsGroupNode(child))
                {
                    for (ChainLink edgeCell = this.grouping.GetEdgesGoingIn(child).FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
                    {
                        Edge original = (Edge)edgeCell.Info;
                        if (!handledEdges.Contains(original))
                        {
                            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(original);
                            Vertex source = original.Source;
                            // Edges whose representative is missing, or is not a direct child of
                            // this group, are not replaced in this pass.
                            Vertex representative = this.grouping.GetRepresentative(source, group);
                            if (representative != null && this.grouping.GetParent(representative) == group)
                            {
                                Edge replacement = this.layoutGraph.CreateEdge(representative, child);
                                if (this.edgeIdMap != null)
                                {
                                    // Each replacement gets an id derived from the role key and
                                    // the ids of the original edge and of both end nodes.
                                    this.edgeIdMap.SetObject(replacement, Tuple.Create(SequencedLayouter.InEdgeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(representative), this.nodeIds.GetValue(child)));
                                }
                                IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                                // targetPoint holds the offset from the child group's centre that
                                // the inner level stored through SetTargetOffset; the strong
                                // inEdgeConstraint keeps the edge end there.
                                path.TargetPoint = new Point2(routing.targetPoint.pointX, routing.targetPoint.pointY);
                                this.targetPortConstraintMap.SetObject(replacement, SequencedLayouter.inEdgeConstraint);
                                SequencedLayouter.SetTupleValue(this.targetGroupIdMap, replacement, targetInKey, this.targetGroupIds, original);
                                // When the source lies deeper inside another child group, the
                                // source end is pinned in the same way and only the unplaced
                                // labels travel along. When the source is a direct child, its own
                                // port, group id and source-side labels are kept.
                                if (representative != source)
                                {
                                    SequencedLayouter.SetTupleValue(this.sourceGroupIdMap, replacement, sourceOutKey, this.sourceGroupIds, original);
                                    this.sourcePortConstraintMap.SetObject(replacement, SequencedLayouter.outEdgeConstraint);
                                    path.SourcePoint = new Point2(routing.sourcePoint.pointX, routing.sourcePoint.pointY);
                                    if (routing.bottomPlacements != null && routing.bottomPlacements.Length > 0)
                                    {
                                        this.edgeLabelMap.SetObject(replacement, routing.bottomPlacements);
                                    }
                                }
                                else
                                {
                                    SequencedLayouter.CopyValue(this.sourceGroupIdMap, replacement, this.sourceGroupIds, original);
                                    LabelCandidate2[] labels = null;
                                    if (routing.leftPlacements != null && routing.leftPlacements.Length > 0 || (routing.bottomPlacements != null && routing.bottomPlacements.Length > 0))
                                    {
                                        if (routing.leftPlacements != null)
                                        {
                                            if (routing.bottomPlacements != null)
                                            {
                                                labels = this.Concat(routing.leftPlacements, routing.bottomPlacements);
                                            }
                                            else
                                            {
                                                labels = routing.leftPlacements;
                                            }
                                        }
                                        else
                                        {
                                            labels = routing.bottomPlacements;
                                        }
                                        this.edgeLabelMap.SetObject(replacement, labels);
                                    }
                                    object constraint = null;
                                    if (this.sourcePortConstraints != null)
                                    {
                                        this.layoutGraph.SetSourcePointRel(replacement, this.layoutGraph.GetSourcePointRel(original));
                                        constraint = this.sourcePortConstraints.GetValue(original);
                                    }
                                    // The representative equals the source here, so this case is
                                    // an edge that starts at the child group node itself. Without
                                    // a constraint of its own, it gets a weak TARGET-side
                                    // constraint.
                                    if (representative == child && constraint == null)
                                    {
                                        constraint = PortSide.ForSideStrength(SideKind.TARGET, false);
                                    }
                                    this.sourcePortConstraintMap.SetObject(replacement, constraint);
                                }
                                createdEdges.Add(replacement);
                                handledEdges.Add(original);
                                // From now on, edgeDataMap maps the replacement to its original
                                // edge, which is how the bend recording below finds where to store
                                // results.
                                this.edgeDataMap.SetObject(replacement, original);
                            }
                        }
                    }
                    // The same handling applies to edges leaving the child group, with source and
                    // target swapped. For a direct target, the label order is bottom labels, then
                    // target labels.
                    for (ChainLink edgeCell = this.grouping.GetEdgesGoingOut(child).FirstCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
                    {
                        Edge original = (Edge)edgeCell.Info;
                        if (!handledEdges.Contains(original))
                        {
                            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(original);
                            Vertex target = original.Target;
                            Vertex representative = this.grouping.GetRepresentative(target, group);
                            if (representative != null && this.grouping.GetParent(representative) == group)
                            {
                                Edge replacement = this.layoutGraph.CreateEdge(child, representative);
                                if (this.edgeIdMap != null)
                                {
                                    this.edgeIdMap.SetObject(replacement, Tuple.Create(SequencedLayouter.OutEdgeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(child), this.nodeIds.GetValue(representative)));
                                }
                                IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                                path.SourcePoint = new Point2(routing.sourcePoint.pointX, routing.sourcePoint.pointY);
                                this.sourcePortConstraintMap.SetObject(replacement, SequencedLayouter.outEdgeConstraint);
                                SequencedLayouter.SetTupleValue(this.sourceGroupIdMap, replacement, sourceOutKey, this.sourceGroupIds, original);
                                if (representative != target)
                                {
                                    SequencedLayouter.SetTupleValue(this.targetGroupIdMap, replacement, targetInKey, this.targetGroupIds, original);
                                    this.targetPortConstraintMap.SetObject(replacement, SequencedLayouter.inEdgeConstraint);
                                    path.TargetPoint = new Point2(routing.targetPoint.pointX, routing.targetPoint.pointY);
                                    if (routing.bottomPlacements != null && routing.bottomPlacements.Length > 0)
                                    {
                                        this.edgeLabelMap.SetObject(replacement, routing.bottomPlacements);
                                    }
                                }
                                else
                                {
                                    SequencedLayouter.CopyValue(this.targetGroupIdMap, replacement, this.targetGroupIds, original);
                                    LabelCandidate2[] labels = null;
                                    if (routing.sidePlacements != null && routing.sidePlacements.Length > 0 || (routing.bottomPlacements != null && routing.bottomPlacements.Length > 0))
                                    {
                                        if (routing.sidePlacements != null)
                                        {
                                            if (routing.bottomPlacements != null)
                                            {
                                                labels = this.Concat(routing.bottomPlacements, routing.sidePlacements);
                                            }
                                            else
                                            {
                                                labels = routing.sidePlacements;
                                            }
                                        }
                                        else
                                        {
                                            labels = routing.bottomPlacements;
                                        }
                                        this.edgeLabelMap.SetObject(replacement, labels);
                                    }
                                    object constraint = null;
                                    if (this.targetPortConstraints != null)
                                    {
                                        this.layoutGraph.SetTargetPointRel(replacement, this.layoutGraph.GetTargetPointRel(original));
                                        constraint = this.targetPortConstraints.GetValue(original);
                                    }
                                    if (representative == child && constraint == null)
                                    {
                                        constraint = PortSide.ForSideStrength(SideKind.SOURCE, false);
                                    }
                                    this.targetPortConstraintMap.SetObject(replacement, constraint);
                                }
                                createdEdges.Add(replacement);
                                handledEdges.Add(original);
                                this.edgeDataMap.SetObject(replacement, original);
                            }
                        }
                    }
                }
            }
            // Every node that is not a child of this group goes to the mutator, so the core layout
            // sees only this level. Connector nodes are created after this loop and so stay in the
            // graph.
            INodeCursor nodeCursor = this.layoutGraph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                if (!contents.Contains(node))
                {
                    this.mutator.AddVertex(node);
                }
                nodeCursor.Advance();
            }
            // Edges entering this group from outside start at zero-size connector nodes that
            // SequencingDelegate puts in the first layer. Edges with the same target group id
            // share one connector through groupConnectors; edges without one each get their own.
            IMap groupConnectors = new HashMap();
            NodeList upperNodes = new NodeList();
            for (ChainLink cell = this.grouping.GetEdgesGoingIn(group).FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Edge original = (Edge)cell.Info;
                EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(original);
                Vertex target = original.Target;
                Vertex representative = this.grouping.GetRepresentative(target, group);
                Vertex connector = null;
                object connectorKey = (this.targetGroupIds == null) ? null : this.targetGroupIds.GetValue(original);
                if (connectorKey != null)
                {
                    connector = (Vertex)groupConnectors.Get(connectorKey);
                }
                if (connector == null)
                {
                    connector = this.layoutGraph.CreateNode();
                    this.nodeTypeMap.SetObject(connector, DummyNodeFactory.GroupConnectorNodeType);
                    this.layoutGraph.SetSize(connector, 0.0, 0.0);
                    upperNodes.Add(connector);
                    if (connectorKey != null)
                    {
                        groupConnectors.Put(connectorKey, connector);
                        if (this.nodeIdMap != null)
                        {
                            this.nodeIdMap.SetObject(connector, Tuple.Create(SequencedLayouter.UpperGroupNodeKey, connectorKey, this.nodeIds.GetValue(group)));
                        }
                    }
                    else if (this.nodeIdMap != null)
                    {
                        this.nodeIdMap.SetObject(connector, Tuple.Create(SequencedLayouter.UpperDummyNodeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(group)));
                    }
                }
                Edge replacement = this.layoutGraph.CreateEdge(connector, representative);
                if (this.edgeIdMap != null)
                {
                    this.edgeIdMap.SetObject(replacement, Tuple.Create(SequencedLayouter.InEdgeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(group), this.nodeIds.GetValue(representative)));
                }
                // The connector's group id becomes the source group id of the replacement, so
                // edges sharing a connector are grouped at that end too. The target side keeps the
                // plain id only when the edge ends at a direct child.
                if (this.sourceGroupIdMap != null)
                {
                    object targetGroupId = this.targetGroupIds.GetValue(original);
                    if (targetGroupId != null)
                    {
                        this.sourceGroupIdMap.SetObject(replacement, targetGroupId);
                        if (representative == target)
                        {
                            this.targetGroupIdMap.SetObject(replacement, targetGroupId);
                        }
                        else
                        {
                            SequencedLayouter.SetTupleValue(this.targetGroupIdMap, replacement, targetInKey, this.targetGroupIds, original);
                        }
                    }
                }
                // A target deeper inside a child group is pinned to the offset that child's layout
                // stored. A direct-child target keeps the original port data and target-side
                // labels.
                if (representative != target)
                {
                    IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                    path.TargetPoint = new Point2(routing.targetPoint.pointX, routing.targetPoint.pointY);
                    this.targetPortConstraintMap.SetObject(replacement, SequencedLayouter.inEdgeConstraint);
                }
                else
                {
                    if (this.targetPortConstraints != null)
                    {
                        this.targetPortConstraintMap.SetObject(replacement, this.targetPortConstraints.GetValue(original));
                        this.layoutGraph.SetTargetPointRel(replacement, this.layoutGraph.GetTargetPointRel(original));
                    }
                    if (routing.sidePlacements != null && routing.sidePlacements.Length > 0)
                    {
                        this.edgeLabelMap.SetObject(replacement, routing.sidePlacements);
                    }
                }
                this.edgeDataMap.SetObject(replacement, original);
            }
            // The connector lists go to the delegate before the core step, because Measure reads
            // them to fix the outer layers.
            this.sequencingDelegate.SetFirstNodes(upperNodes);
            // Cleared so that an outgoing edge never reuses an incoming connector with the same
            // group id.
            groupConnectors.Clear();
            NodeList lowerNodes = new NodeList();
            // Mirrors the incoming handling for edges leaving this group, whose connectors go to
            // the last layer.
            for (ChainLink cell = this.grouping.GetEdgesGoingOut(group).FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Edge original = (Edge)cell.Info;
                EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(original);
                Vertex source = original.Source;
                Vertex representative = this.grouping.GetRepresentative(source, group);
                Vertex connector = null;
                object connectorKey = (this.sourceGroupIds == null) ? null : this.sourceGroupIds.GetValue(original);
                if (connectorKey != null)
                {
                    connector = (Vertex)groupConnectors.Get(connectorKey);
                }
                if (connector == null)
                {
                    connector = this.layoutGraph.CreateNode();
                    this.nodeTypeMap.SetObject(connector, DummyNodeFactory.GroupConnectorNodeType);
                    this.layoutGraph.SetSize(connector, 0.0, 0.0);
                    lowerNodes.Add(connector);
                    if (connectorKey != null)
                    {
                        groupConnectors.Put(connectorKey, connector);
                        if (this.nodeIdMap != null)
                        {
                            this.nodeIdMap.SetObject(connector, Tuple.Create(SequencedLayouter.LowerGroupNodeKey, connectorKey, this.nodeIds.GetValue(group)));
                        }
                    }
                    else if (this.nodeIdMap != null)
                    {
                        this.nodeIdMap.SetObject(connector, Tuple.Create(SequencedLayouter.LowerDummyNodeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(group)));
                    }
                }
                Edge replacement = this.layoutGraph.CreateEdge(representative, connector);
                if (this.edgeIdMap != null)
                {
                    this.edgeIdMap.SetObject(replacement, Tuple.Create(SequencedLayouter.OutEdgeKey, this.edgeIds.GetValue(original), this.nodeIds.GetValue(representative), this.nodeIds.GetValue(group)));
                }
                if (this.sourceGroupIdMap != null)
                {
                    object sourceGroupId = this.sourceGroupIds.GetValue(original);
                    if (sourceGroupId != null)
                    {
                        if (representative == source)
                        {
                            this.sourceGroupIdMap.SetObject(replacement, sourceGroupId);
                        }
                        else
                        {
                            SequencedLayouter.SetTupleValue(this.sourceGroupIdMap, replacement, sourceOutKey, this.sourceGroupIds, original);
                        }
                        this.targetGroupIdMap.SetObject(replacement, sourceGroupId);
                    }
                }
                if (representative != source)
                {
                    IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                    path.SourcePoint = new Point2(routing.sourcePoint.pointX, routing.sourcePoint.pointY);
                    this.sourcePortConstraintMap.SetObject(replacement, SequencedLayouter.outEdgeConstraint);
                }
                else
                {
                    if (this.sourcePortConstraints != null)
                    {
                        this.sourcePortConstraintMap.SetObject(replacement, this.sourcePortConstraints.GetValue(original));
                        this.layoutGraph.SetSourcePointRel(replacement, this.layoutGraph.GetSourcePointRel(original));
                    }
                    if (routing.leftPlacements != null && routing.leftPlacements.Length > 0)
                    {
                        this.edgeLabelMap.SetObject(replacement, routing.leftPlacements);
                    }
                }
                this.edgeDataMap.SetObject(replacement, original);
            }
            this.sequencingDelegate.SetLastNodes(lowerNodes);
            try
            {
                // While the core layout runs, memento support is given the value nodeIdMap holds
                // for this group as the active group; the finally block clears it even on failure.
                if (this.nodeIdMap != null && group != null)
                {
                    ((MementoSupportCore)this.MementoSupport).SetActiveGroup(this.nodeIdMap.GetValue(group));
                }
                // Runs the base layout, or the sequence-only step during CreateGlobalSequence, on
                // the reduced graph with the delegate's connector layers.
                this.coreLayoutStep.Apply(this.layoutGraph);
            }
            finally
            {
                if (this.nodeIdMap != null && group != null)
                {
                    ((MementoSupportCore)this.MementoSupport).SetActiveGroup(null);
                }
            }
            RectangleBase bounds;
            // The sequence pass only needs what the core step recorded, so the temporary edges and
            // connectors are simply removed.
            if (sequenceOnly)
            {
                bounds = null;
                for (ChainLink cell = createdEdges.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    this.layoutGraph.RemoveEdge((Edge)cell.Info);
                }
                for (ChainLink cell = lowerNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    this.layoutGraph.RemoveNode((Vertex)cell.Info);
                }
                for (ChainLink cell = upperNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    this.layoutGraph.RemoveNode((Vertex)cell.Info);
                }
            }
            else
            {
                ITypedAccessor labelProvider = this.layoutGraph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
                if (group != null)
                {
                    // The bounds are stored so that SplitIntoLayers can size the group node at the
                    // parent level and MoveGroupContents can shift the contents later.
                    bounds = this.groupBoundsCalculator.Rank(this.layoutGraph, group, children);
                    NodeLayoutData groupData = (NodeLayoutData)this.nodeDataMap.GetValue(group);
                    groupData.groupBounds = bounds;
                    // Labels of every edge still visible at this level are gathered for the group,
                    // so MoveGroupContents can move them along with the contents.
                    if (labelProvider != null)
                    {
                        IObjectList groupLabels = new ObjectList(10);
                        for (INodeCursor cursor = this.layoutGraph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                        {
                            for (Edge edge = cursor.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                            {
                                LabelCandidate2[] labels = (LabelCandidate2[])labelProvider.GetValue(edge);
                                if (labels != null)
                                {
                                    for (int i = labels.Length - 1; i >= 0; i--)
                                    {
                                        groupLabels.Add(labels[i]);
                                    }
                                }
                            }
                        }
                        groupData.labels = groupLabels;
                    }
                }
                else
                {
                    // The root level gets a fresh frame rectangle, and the connector offsets below
                    // are measured from its centre.
                    bounds = new RectangleBase.FrameRectangle();
                }
                double centerX = bounds.CenterX;
                double centerY = bounds.CenterY;
                // Turns each replacement between children into relative data on its original edge.
                // Recording starts with a port offset when the replacement starts at the original
                // source, then one delta per bend from the absolute source point, and a final
                // delta to the target when that end is only a representative. Example: source
                // (100,60), bends (100,80), (130,80) and target (130,100) add (0,20), (30,0),
                // (0,20).
                for (ChainLink cell = createdEdges.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge replacement = (Edge)cell.Info;
                    Edge original = (Edge)this.edgeDataMap.GetValue(replacement);
                    IObjectList sourceBends = this.GetSourceBends(original);
                    IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                    Point2 sourcePort = path.SourcePoint;
                    if (replacement.Source == original.Source)
                    {
                        sourceBends.Add(new PointBase.MutablePoint(sourcePort.XCoord, sourcePort.YCoord));
                    }
                    Point2 previous = this.layoutGraph.GetSourcePointAbs(replacement);
                    int j = 0;
                    while (j < path.GetPointCount())
                    {
                        Point2 point = path.GetPoint(j);
                        sourceBends.Add(new PointBase.MutablePoint(point.XCoord - previous.XCoord, point.YCoord - previous.YCoord));
                        j++;
                        previous = point;
                    }
                    if (replacement.Target == original.Target)
                    {
                        IObjectList targetBends = this.GetTargetBends(original);
                        Point2 targetPort = path.TargetPoint;
                        targetBends.Add(new PointBase.MutablePoint(targetPort.XCoord, targetPort.YCoord));
                    }
                    else
                    {
                        Point2 targetPoint = this.layoutGraph.GetTargetPointAbs(replacement);
                        sourceBends.Add(new PointBase.MutablePoint(targetPoint.XCoord - previous.XCoord, targetPoint.YCoord - previous.YCoord));
                    }
                    this.layoutGraph.RemoveEdge(replacement);
                }
                // For incoming connectors, the target chain runs from the target back to the
                // connector. The connector's offset from the bounds centre is stored with
                // SetTargetOffset, and the parent level uses it as the target port of its
                // replacement edge into this group node.
                for (ChainLink cell = upperNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Vertex connector = (Vertex)cell.Info;
                    Edge replacement = connector.FirstOutEdge;
                    while (replacement != null)
                    {
                        Edge original = (Edge)this.edgeDataMap.GetValue(replacement);
                        IObjectList targetBends = this.GetTargetBends(original);
                        IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                        if (replacement.Target == original.Target)
                        {
                            Point2 targetPort = path.TargetPoint;
                            targetBends.Add(new PointBase.MutablePoint(targetPort.XCoord, targetPort.YCoord));
                        }
                        Point2 previous = this.layoutGraph.GetTargetPointAbs(replacement);
                        for (int k = path.GetPointCount() - 1; k >= 0; k--)
                        {
                            Point2 point = path.GetPoint(k);
                            targetBends.Add(new PointBase.MutablePoint(point.XCoord - previous.XCoord, point.YCoord - previous.YCoord));
                            previous = point;
                        }
                        Point2 sourcePoint = this.layoutGraph.GetSourcePointAbs(replacement);
                        targetBends.Add(new PointBase.MutablePoint(sourcePoint.XCoord - previous.XCoord, sourcePoint.YCoord - previous.YCoord));
                        this.SetTargetOffset(original, sourcePoint.XCoord - centerX, sourcePoint.YCoord - centerY);
                        replacement = replacement.NextOutEdge;
                    }
                    this.layoutGraph.RemoveNode(connector);
                }
                // Outgoing connectors mirror this with source bends and SetSourceOffset.
                for (ChainLink cell = lowerNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Vertex connector = (Vertex)cell.Info;
                    Edge replacement = connector.FirstInEdge;
                    while (replacement != null)
                    {
                        Edge original = (Edge)this.edgeDataMap.GetValue(replacement);
                        IObjectList sourceBends = this.GetSourceBends(original);
                        IPathLayout path = this.layoutGraph.GetEdgeLayout(replacement);
                        if (replacement.Source == original.Source)
                        {
                            Point2 sourcePort = path.SourcePoint;
                            sourceBends.Add(new PointBase.MutablePoint(sourcePort.XCoord, sourcePort.YCoord));
                        }
                        Point2 previous = this.layoutGraph.GetSourcePointAbs(replacement);
                        for (int j = 0; j < path.GetPointCount(); j++)
                        {
                            Point2 point = path.GetPoint(j);
                            sourceBends.Add(new PointBase.MutablePoint(point.XCoord - previous.XCoord, point.YCoord - previous.YCoord));
                            previous = point;
                        }
                        Point2 targetPoint = this.layoutGraph.GetTargetPointAbs(replacement);
                        sourceBends.Add(new PointBase.MutablePoint(targetPoint.XCoord - previous.XCoord, targetPoint.YCoord - previous.YCoord));
                        this.SetSourceOffset(original, targetPoint.XCoord - centerX, targetPoint.YCoord - centerY);
                        replacement = replacement.NextInEdge;
                    }
                    this.layoutGraph.RemoveNode(connector);
                }
            }
            // Brings back the nodes hidden for this level before returning to the parent level.
            this.mutator.ProcessPending();
            return bounds;
        }

        /// <summary>
        /// Runs a sequence-only pass over every group with children and then the root, with
        /// GroupAwareDelegate acting as sequencer, drawer and core step, so one CrossingMinimizer
        /// gathers a node ordering across all levels. The previous step, delegate and drawer are
        /// restored in finally.
        /// </summary>
        private IMap CreateGlobalSequence()
        {
            CrossingMinimizer sequencer = new CrossingMinimizer(this.LayerSequencer);
            ILayoutStep savedStep = this.coreLayoutStep;
            SequencingDelegate savedDelegate = this.sequencingDelegate;
            ILayoutSettings savedDrawer = this.Drawer;
            IMap ordering;
            try
            {
                GroupAwareDelegate groupDelegate = new GroupAwareDelegate(this, sequencer);
                groupDelegate.drawer = savedDelegate.drawer;
                groupDelegate.sequencer = savedDelegate.sequencer;
                groupDelegate.layerer = savedDelegate.layerer;
                this.sequencingDelegate = groupDelegate;
                base.Drawer = this.sequencingDelegate;
                base.LayerSequencer = this.sequencingDelegate;
                base.Layerer = this.sequencingDelegate;
                this.coreLayoutStep = groupDelegate;
                NodeList descendants = this.grouping.GetDescendants(this.grouping.Root);
                // Walks the descendants starting at LastCell. Because sequenceOnly keeps
                // LayoutGroupContents from entering child groups, each group is visited only once
                // here.
                for (ChainLink cell = descendants.LastCell; cell != null; cell = cell.GetNext())
                {
                    Vertex node = (Vertex)cell.Info;
                    if (this.grouping.IsGroupNode(node))
                    {
                        NodeList children = this.grouping.GetChildren(node);
                        if (children.Count > 0)
                        {
                            // currentGroup tells GetSegments which group the states it builds
                            // belong to; null marks the root.
                            groupDelegate.currentGroup = this.nodeIds.GetValue(node);
                            this.LayoutGroupContents(node, children, true);
                        }
                    }
                }
                groupDelegate.currentGroup = null;
                this.LayoutGroupContents(this.grouping.Root, this.grouping.GetChildren(this.grouping.Root), true);
                sequencer.UpdateNeighbors(null);
                ordering = sequencer.GetOrdering();
            }
            finally
            {
                this.coreLayoutStep = savedStep;
                this.sequencingDelegate = savedDelegate;
                base.Drawer = this.sequencingDelegate;
                base.LayerSequencer = this.sequencingDelegate;
                base.Layerer = this.sequencingDelegate;
                // Assigning through the overridden Drawer setter also reinstalls the delegate on
                // base.
                this.Drawer = savedDrawer;
            }
            return ordering;
        }

        /// <summary>
        /// Writes (key, value) for the replacement edge only when the map and the provider exist
        /// and the original edge has a value. Without group ids both are null, so nothing is
        /// written.
        /// </summary>
        private static void SetTupleValue(IMutablePropertyStore map, object edge, object key, ITypedAccessor provider, object original)
        {
            if (map != null && provider != null)
            {
                object value = provider.GetValue(original);
                if (value != null)
                {
                    map.SetObject(edge, Tuple.Create(key, value));
                }
            }
        }

        /// <summary>
        /// Like SetTupleValue, but copies the value unwrapped; it is used for ends that stay at the
        /// original node.
        /// </summary>
        private static void CopyValue(IMutablePropertyStore map, object edge, ITypedAccessor provider, object original)
        {
            if (map != null && provider != null)
            {
                object value = provider.GetValue(original);
                if (value != null)
                {
                    map.SetObject(edge, value);
                }
            }
        }

        public override void ApplyLayout(LayoutGraph graph)
        {
            base.ApplyLayout(graph);
        }

        /// <summary>
        /// Stores a connector position relative to the group centre on the original edge; the
        /// parent level reads it as the fixed source point of its replacement edge.
        /// </summary>
        private void SetSourceOffset(Edge edge, double x, double y)
        {
            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(edge);
            routing.sourcePoint.pointX = x;
            routing.sourcePoint.pointY = y;
        }

        /// <summary>
        /// Target-side counterpart of SetSourceOffset, read at the parent level as the fixed target
        /// point.
        /// </summary>
        private void SetTargetOffset(Edge edge, double x, double y)
        {
            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(edge);
            routing.targetPoint.pointX = x;
            routing.targetPoint.pointY = y;
        }

        /// <summary>
        /// Creates the list on first use. Inner levels run first, so the entries from the innermost
        /// level come first.
        /// </summary>
        private IObjectList GetSourceBends(Edge edge)
        {
            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(edge);
            if (routing.sourceBends == null)
            {
                routing.sourceBends = new ObjectList();
            }
            return routing.sourceBends;
        }

        private IObjectList GetTargetBends(Edge edge)
        {
            EdgeRoutingData routing = (EdgeRoutingData)this.edgeDataMap.GetValue(edge);
            if (routing.targetBends == null)
            {
                routing.targetBends = new ObjectList();
            }
            return routing.targetBends;
        }

        /// <summary>
        /// The getter returns the wrapped strategy; the setter stores the new one inside the
        /// delegate and keeps the delegate installed on base.
        /// </summary>
        public override ISegmentProvider LayerSequencer
        {
            get
            {
                return this.sequencingDelegate.sequencer;
            }
            set
            {
                this.sequencingDelegate.sequencer = value;
                base.LayerSequencer = this.sequencingDelegate;
            }
        }

        public override IDistanceCalculator Layerer
        {
            get
            {
                return this.sequencingDelegate.layerer;
            }
            set
            {
                this.sequencingDelegate.layerer = value;
                base.Layerer = this.sequencingDelegate;
            }
        }

        public virtual IRanker GroupBoundsCalculator
        {
            get
            {
                return this.groupBoundsCalculator;
            }
            set
            {
                this.groupBoundsCalculator = value;
            }
        }

        public override ILayoutSettings Drawer
        {
            get
            {
                return this.sequencingDelegate.drawer;
            }
            set
            {
                this.sequencingDelegate.drawer = value;
                base.Drawer = this.sequencingDelegate;
            }
        }

        /// <summary>
        /// Whatever drawer base holds after its setter runs is taken in and wrapped again.
        /// sequencingDelegate is only assigned in the constructor body, so a call before then skips
        /// the re-wrap.
        /// </summary>
        public override PlacementStage LayoutStyle
        {
            set
            {
                base.LayoutStyle = value;
                if (this.sequencingDelegate != null)
                {
                    this.Drawer = base.Drawer;
                }
            }
        }

        /// <summary>
        /// Same re-wrapping as LayoutStyle, applied to the layerer.
        /// </summary>
        public override PlacementItem LayeringStrategy
        {
            set
            {
                base.LayeringStrategy = value;
                if (this.sequencingDelegate != null)
                {
                    this.Layerer = base.Layerer;
                }
            }
        }

        /// <summary>
        /// Lets nested classes reach the base implementations, bypassing the overrides in this
        /// class.
        /// </summary>
        internal virtual bool CanLayoutBase(LayoutGraph graph)
        {
            return base.CanLayoutCore(graph);
        }

        internal virtual void ApplyLayoutBase(LayoutGraph graph)
        {
            base.LayoutCore(graph);
        }

        public virtual bool StrongPortsScalingActive
        {
            get
            {
                return this.strongPortsScaling;
            }
            set
            {
                this.strongPortsScaling = value;
            }
        }

        /// <summary>
        /// Resizes group nodes to the bounds their contents took before the base splits nodes into
        /// layers. nodeDataMap is only set during a grouped run.
        /// </summary>
        protected override NodeList[] SplitIntoLayers(LayoutGraph graph, IMutableStore layerMap, int layerCount)
        {
            if (this.nodeDataMap != null)
            {
                for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    Vertex node = cursor.Node;
                    NodeLayoutData nodeData = (NodeLayoutData)this.nodeDataMap.GetValue(node);
                    if (nodeData != null)
                    {
                        RectangleBase bounds = nodeData.groupBounds;
                        if (bounds != null)
                        {
                            this.layoutGraph.SetSize(node, bounds.Width, bounds.Height);
                        }
                    }
                }
            }
            return base.SplitIntoLayers(graph, layerMap, layerCount);
        }

        public virtual bool GlobalSequencingActive
        {
            get
            {
                return this.globalSequencing;
            }
            set
            {
                this.globalSequencing = value;
            }
        }

        static SequencedLayouter()
        {
            inEdgeConstraint = PortSide.ForSideStrength(SideKind.SOURCE, true);
            outEdgeConstraint = PortSide.ForSideStrength(SideKind.TARGET, true);
            InEdgeKey = "InEdge";
            OutEdgeKey = "OutEdge";
            TargetInEdgeKey = "TargetInEdge";
            SourceOutEdgeKey = "SourceOutEdge";
            UpperGroupNodeKey = "UpperGroupNode";
            LowerGroupNodeKey = "LowerGroupNode";
            LowerDummyNodeKey = "LowerDummyNode";
            UpperDummyNodeKey = "UpperDUmmyNode";
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// Per original edge, holds the source and target bend chains (a port offset from the node
        /// centre followed by deltas), the connector offsets from the group centre, and the labels
        /// split by preferred placement.
        /// </summary>
        internal sealed class EdgeRoutingData
        {
            #region Static Fields

            private static readonly LabelCandidate2[] NoLabels = new LabelCandidate2[0];

            #endregion

            #region Fields

            public IObjectList sourceBends, targetBends;
            /// <summary>
            /// sourcePoint and targetPoint are written by SetSourceOffset and SetTargetOffset and
            /// read at the parent level as fixed port points of replacement edges.
            /// </summary>
            public PointBase.MutablePoint sourcePoint, targetPoint;
            public int layerIndex, positionIndex;
            public double offsetX, offsetY;
            public LabelCandidate2[] leftPlacements;
            public LabelCandidate2[] sidePlacements;
            public LabelCandidate2[] bottomPlacements;

            #endregion

            #region Constructors

            internal EdgeRoutingData()
            {
                this.offsetX = 0.0;
                this.offsetY = 0.0;
                this.sourcePoint = new PointBase.MutablePoint();
                this.targetPoint = new PointBase.MutablePoint();
                // All three label fields share one empty array, so unfilled placements read as
                // length zero rather than null.
                this.leftPlacements = this.sidePlacements = (this.bottomPlacements = SequencedLayouter.EdgeRoutingData.NoLabels);
            }
            #endregion
        }

        /// <summary>
        /// groupBounds is set once a group's contents have been laid out; labels holds the edge
        /// labels gathered at that level.
        /// </summary>
        internal sealed class NodeLayoutData
        {
            #region Fields

            public RectangleBase groupBounds;
            public IObjectList labels;

            #endregion
        }

        /// <summary>
        /// Stands in for the layerer, sequencer and drawer on the base class. Measure adds
        /// connector layers around the real layering, and the other members forward to the wrapped
        /// strategies.
        /// </summary>
        internal class SequencingDelegate : ILayoutSettings, IDistanceCalculator, ISegmentProvider
        {
            #region Fields

            internal IDistanceCalculator layerer;
            internal ISegmentProvider sequencer;
            internal ILayoutSettings drawer;
            internal NodeList firstNodes;
            internal NodeList lastNodes;
            private readonly SequencedLayouter owner;

            #endregion

            internal virtual void SetFirstNodes(NodeList nodes)
            {
                this.firstNodes = nodes;
            }

            internal virtual void SetLastNodes(NodeList nodes)
            {
                this.lastNodes = nodes;
            }

            /// <summary>
            /// Hides the connectors, layers the rest with the wrapped layerer, shifts everything
            /// down one layer if there are first nodes, then puts first nodes in layer 0 and last
            /// nodes in a new final layer. Example: 3 inner layers with both kinds of connectors
            /// give 5 layers, with the inner nodes in layers 1 to 3.
            /// </summary>
            public virtual int Measure(LayoutGraph graph, IMutableStore layerMap, EdgeList2 reversedEdges)
            {
                GraphMutator hider = new GraphMutator(graph);
                bool hasFirst = false;
                bool hasLast = false;
                int extraLayers = 0;
                if (this.firstNodes != null && this.firstNodes.Count > 0)
                {
                    for (ChainLink cell = this.firstNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex node = (Vertex)cell.Info;
                        // Only listed nodes that the graph at hand contains are placed and hidden.
                        if (graph.Contains(node))
                        {
                            layerMap.SetInt(node, 0);
                            hider.AddVertex(node);
                            hasFirst = true;
                        }
                    }
                }
                if (this.lastNodes != null && this.lastNodes.Count > 0)
                {
                    for (ChainLink cell = this.lastNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex node = (Vertex)cell.Info;
                        if (graph.Contains(node))
                        {
                            hider.AddVertex(node);
                            hasLast = true;
                        }
                    }
                }
                extraLayers = ((hasFirst ? 1 : 0) + (hasLast ? 1 : 0));
                int componentCount;
                // A NodeBandAssigner gets the graph as a single component; any other layerer sees
                // each component separately.
                if (this.layerer is NodeBandAssigner)
                {
                    componentCount = 1;
                }
                else
                {
                    componentCount = ComponentAlgorithms.AssignComponents(graph, this.owner.componentMap);
                }
                int layerCount;
                // Each component is layered alone with the others hidden, all into the same
                // layerMap, so components share layer indices and the count is the largest one.
                if (componentCount > 1)
                {
                    layerCount = 0;
                    GraphMutator componentHider = new GraphMutator(graph);
                    for (int component = componentCount - 1; component >= 0; component--)
                    {
                        for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                        {
                            Vertex node = cursor.Node;
                            if (this.owner.componentMap.GetIntValue(node) != component)
                            {
                                componentHider.AddVertex(node);
                            }
                        }
                        layerCount = Math.Max(layerCount, this.layerer.Measure(graph, layerMap, reversedEdges));
                        componentHider.ProcessPending();
                    }
                }
                else
                {
                    layerCount = this.layerer.Measure(graph, layerMap, reversedEdges);
                }
                // The shift happens while the connectors are still hidden, so only the layered
                // nodes move.
                if (hasFirst)
                {
                    for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                    {
                        Vertex node = cursor.Node;
                        layerMap.SetInt(node, layerMap.GetIntValue(node) + 1);
                    }
                }
                hider.ProcessPending();
                if (hasFirst)
                {
                    for (ChainLink cell = this.firstNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex node = (Vertex)cell.Info;
                        if (graph.Contains(node))
                        {
                            layerMap.SetInt(node, 0);
                        }
                    }
                }
                if (hasLast)
                {
                    for (ChainLink cell = this.lastNodes.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex node = (Vertex)cell.Info;
                        if (graph.Contains(node))
                        {
                            layerMap.SetInt(node, layerCount + extraLayers - 1);
                        }
                    }
                }
                return layerCount + extraLayers;
            }

            public virtual NodeList[] GetSegments(LayoutGraph graph, IMutableStore layerMap, int layerCount)
            {
                return this.sequencer.GetSegments(graph, layerMap, layerCount);
            }

            public virtual void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor provider)
            {
                ITypedAccessor dataProvider = provider;
                this.drawer.ApplySettings(graph, layers, dataProvider);
            }

            public virtual IMutableStore DummyMap
            {
                set
                {
                    this.drawer.DummyMap = value;
                }
            }

            public virtual double MinimalEdgeDistance
            {
                set
                {
                    this.drawer.MinimalEdgeDistance = value;
                }
            }

            public virtual double MinimalLayerDistance
            {
                set
                {
                    this.drawer.MinimalLayerDistance = value;
                }
            }

            public virtual double MinimalMultiEdgeDistance
            {
                set
                {
                    this.drawer.MinimalMultiEdgeDistance = value;
                }
            }

            public virtual double MinimalNodeDistance
            {
                set
                {
                    this.drawer.MinimalNodeDistance = value;
                }
            }

            internal SequencingDelegate(SequencedLayouter owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Used only during CreateGlobalSequence. GetSegments feeds each level's layering to the
        /// CrossingMinimizer, ApplySettings assigns no coordinates, and Apply runs the base layout
        /// as the core step.
        /// </summary>
        internal sealed class GroupAwareDelegate : SequencingDelegate, ILayoutStep
        {
            internal CrossingMinimizer groupSequencer;
            internal object currentGroup;
            private readonly SequencedLayouter layouter;

            public GroupAwareDelegate(SequencedLayouter layouter, CrossingMinimizer groupSequencer)
                : base(layouter)
            {
                this.layouter = layouter;
                this.groupSequencer = groupSequencer;
            }

            public override NodeList[] GetSegments(LayoutGraph graph, IMutableStore layerMap, int layerCount)
            {
                // Passes the current group, the connector lists, and the id, port and group-id
                // providers as they are installed on the graph at this moment.
                this.groupSequencer.BuildStates(this.currentGroup, graph, layerMap, layerCount, this.firstNodes, this.lastNodes, this.layouter.layoutGraph.GetDataProvider(LayouterKeys.NodeIdKey), this.layouter.layoutGraph.GetDataProvider(LayouterKeys.EdgeIdKey), this.layouter.layoutGraph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey), this.layouter.layoutGraph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey), this.layouter.layoutGraph.GetDataProvider(PortConstraintKeys.SourceGroupIdKey), this.layouter.layoutGraph.GetDataProvider(PortConstraintKeys.TargetGroupIdKey));
                // Returns layers built straight from layerMap, in node cursor order, without
                // sorting them.
                NodeList[] layers = new NodeList[layerCount];
                for (int i = 0; i < layers.Length; i++)
                {
                    layers[i] = new NodeList();
                }
                for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    layers[layerMap.GetIntValue(cursor.Node)].Add(cursor.Node);
                }
                return layers;
            }

            public override void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor provider)
            {
            }

            public bool TryApply(LayoutGraph graph)
            {
                return true;
            }

            public void Apply(LayoutGraph graph)
            {
                this.layouter.ApplyLayoutBase(graph);
            }
        }

        /// <summary>
        /// The default core step; it checks and runs the owner's base layout, so each level goes
        /// through the full base pipeline with the delegate in place.
        /// </summary>
        internal class LayoutWrapper : ILayoutStep
        {
            private readonly SequencedLayouter owner;

            public virtual bool TryApply(LayoutGraph graph)
            {
                return this.owner.CanLayoutBase(graph);
            }

            public virtual void Apply(LayoutGraph graph)
            {
                this.owner.ApplyLayoutBase(graph);
            }

            internal LayoutWrapper(SequencedLayouter owner)
            {
                this.owner = owner;
            }
        }

        #endregion
    }
}
