/*
 * Lays out a graph by force-directed placement while respecting group nodes, nodes that must stay
 * put, node labels and an optional output restriction. Apply configures the component stage and
 * builds edge and node flag maps (which edges are affected, which nodes are free to move) for the
 * parallel-edge and self-loop stages, then runs the stages of the base class. ApplyLayout runs the
 * layout itself in a fixed order: choose a group mode, enlarge nodes by their labels, start the
 * timer, build a start layout, refine it with either an iterative or an organic layouter, remove
 * overlaps, and finally restore the data providers and node sizes. Several fields carry state from
 * one step to a later one: groupMode, originalNodeBounds, startTime and savedComponentSpacing.
 */
using System;
using Algorithms;
using App.Geometry;
using App.Maps;
using Collections;
using Geometry;
using GraphAlgorithms;
using GraphLayout;
using Ranking;

using CompositeLayouter = GroupLayouting.CompositeLayouter;

namespace App.Layout {
    /// <summary> An organic layouter that takes group nodes, fixed nodes, node labels and output
    /// restrictions into account.
    /// <para> A layout run combines a multilevel start layout, a time-limited force-directed
    /// refinement phase and a final overlap removal step. The ratio between layouting time and
    /// the maximum duration decides how much effort goes into the refinement phase. </para>
    /// </summary>
    internal class GroupAwareOrganicLayouter : CanonicalMultiStageLayouter {

        /// <summary>
        /// qualityTimeRatio must be above this value for the refinement phase to run at all, and
        /// ConfigureMultilevelLayouter switches to another set of formulas at or below it.
        /// ConfigureOrganicLayouter also reuses the same number as a gravity factor and as a group
        /// node compactness.
        /// </summary>
        private const double QualityThreshold = 0.1;
        /// <summary>
        /// Holds milliseconds since the Unix epoch. StartTimer sets it only after the group mode
        /// has been chosen and the nodes have been enlarged by their labels, so those two steps are
        /// not counted against maximumDuration.
        /// </summary>
        private long startTime = 0L;   // stores the start time of the layout
        /// <summary>
        /// The values 1, 2 and 3 match the literals that groupMode is set to and compared against
        /// throughout the class: 1 means normal, 2 means group contents stay fixed, and 3 means
        /// group bounds stay fixed.
        /// </summary>
        private const short ModeNormal = 1;
        private const short ModeFixContents = 2;
        private const short ModeFixBounds = 3;
        // group node modes while layouting

        private bool nodeSizeAware = false;
        /// <summary>
        /// When true, RandomSampler is seeded with 42 for overlap removal, the flag is passed on to
        /// the multilevel and organic layouters, and it becomes UseEnergyModel on the iterative
        /// layouter.
        /// </summary>
        private bool deterministic = false;
        /// <summary>
        /// Added before rounding up, so a half extent that is already a whole number still grows by
        /// one: a half extent of 10 becomes ceil(10.00001) = 11, which gives a full size of 22.
        /// </summary>
        private const double LabelMargin = 1e-05;

        /// <summary>Specifies whether or not to take node labels into account.
        /// </summary>
        /// <remarks>
        /// If this mode is activated, each node is enlarged by its labels during the layout and
        /// gets its original size back afterwards.
        /// </remarks>
        public virtual bool ConsiderNodeLabels {
            // Read by EnlargeNodesByLabels, RestoreNodeSizes and ConfigureOrganicLayouter. If it
            // changed in the middle of ApplyLayout, the enlarge and restore steps would no longer
            // match.
            get => considerNodeLabels;
            set => considerNodeLabels = value;
        }

        /// <summary>
        /// Must lie in [0,1]. It scales the time budgets, the termination thresholds and the round
        /// counts. With the defaults, the refinement budget is 30000 * 0.6 * 0.8 = 14400 ms.
        /// </summary>
        private double qualityTimeRatio = 0.6;
        // the ratio of layouting time to overall time
        private long maximumDuration = 30000;
        // the maximum overall time, i.e. time + postprocessing time
        private double compactness = 0.5;
        // the compactness factor  
        private double preferredEdgeLength = 40.0;
        /// <summary>
        /// A value of 0 makes ApplyLayout drop the provider stored under FixedNodeKey for the run,
        /// allows the multilevel start layout and picks OverlapRemovalLayout for flat graphs. Any
        /// other value keeps that provider in effect and uses ShuffleLayouter instead.
        /// </summary>
        private sbyte scope = 0;
        // the layout scope
        private double preferredMinimalNodeDistance;

        /// <summary>
        /// Used as the spacing for the final overlap removal and as a lower bound on the spacing
        /// between components.
        /// </summary>
        private double minimalNodeDistance = 0.0; // minimal node distance
        /// <summary>
        /// When false, ApplyLayout ends with an overlap removal step. ConfigureComponentLayouter
        /// also sets style bit 64 and tightens component spacing when it is false.
        /// </summary>
        private bool nodeOverlapsAllowed = false;
        // should node overlaps be left as they are

        private IRanker groupBoundsCalculator = new DefaultGroupBoundsCalculator();
        /// <summary>
        /// The constructor sets this to OutputRestriction.None. Any other value makes
        /// RequiresIterativeLayouter choose the iterative path, and the restriction is then
        /// applied, activated and deactivated around that layouter.
        /// </summary>
        private OutputRestriction outputRestriction;
        /// <summary>
        /// When true and the group mode is 1, the iterative layouter is used. It also gets a
        /// tenfold force range and an extra node repulsion preprocessor.
        /// </summary>
        private bool nodeEdgeOverlapAvoided = false;
        /// <summary>
        /// Read only by ConfigureComponentLayouter and RestoreComponentLayouter.
        /// </summary>
        private bool smartComponentLayout = false;
        /// <summary>
        /// Captured at the very start of ConfigureComponentLayouter, before any change is made, so
        /// that RestoreComponentLayouter can put back the caller's spacing.
        /// </summary>
        private double savedComponentSpacing;

        /// <summary>
        /// Node labels are ignored by default, so EnlargeNodesByLabels and RestoreNodeSizes do
        /// nothing unless this is set.
        /// </summary>
        private bool considerNodeLabels = false;

        /// <summary>
        /// A node map of Extent values, one per node, created by EnlargeNodesByLabels and handed
        /// back to the graph by RestoreNodeSizes. It is only assigned when considerNodeLabels is
        /// true.
        /// </summary>
        private IMutableStore originalNodeBounds;

        /// <summary>
        /// DetermineGroupMode resets this to 1 and may raise it to 2 or 3; CleanUpGroupModeData
        /// sets it back to 1 at the end of ApplyLayout. IsFixContentsNode and IsFixBoundsNode, and
        /// so every MovableNodeFilter, answer differently while a run is in progress.
        /// </summary>
        private short groupMode = 1;

        /// Creates a new instance of the layouter. 
        public GroupAwareOrganicLayouter() {
            // Starts equal to the preferred edge length, 40, and is only read as the NodeSpacing
            // of the repulsion built in CreateNodeRepulsion.
            preferredMinimalNodeDistance = preferredEdgeLength;

            outputRestriction = OutputRestriction.None;
            // ApplyLayout handles group nodes itself, through GroupTree and the group bounds
            // calculators, so the base class option to hide them is switched off.
            HideGroupNodes = false;

            ((SelfLoopLayouter) SelfLoopLayouter)
                .LayoutStyle = Visibility.DifferentNodeSize;
        }

        /// <summary> A strategy to determine the geometric bounding box of group nodes. </summary>
        public virtual IRanker GroupBoundsCalculator {
            // The default is a DefaultGroupBoundsCalculator.
            get => groupBoundsCalculator;
            set {
                // Null is rejected because this value is wrapped directly in
                // ComponentBoundsCalculator, whose Rank method calls it without a null check.
                if (value == null)
                    throw new ArgumentNullException();
                groupBoundsCalculator = value;
            }
        }

        /// <summary>
        /// Only takes effect when the component stage of the base class is a ComponentLayouter.
        /// </summary>
        public virtual bool SmartComponentLayout {
            get => smartComponentLayout;
            set => smartComponentLayout = value;
        }

        /// <summary>
        /// Affects only the refinement phase; see RequiresIterativeLayouter and
        /// CreateIterativeLayouter.
        /// </summary>
        public virtual bool NodeEdgeOverlapAvoided {
            get => nodeEdgeOverlapAvoided;
            set => nodeEdgeOverlapAvoided = value;
        }

        /// <summary>
        /// Saves the current spacing first. With smart component layout and a nonzero scope, it
        /// overwrites the style, may set the spacing to MinimalNodeDistance, and labels components
        /// by the FixedNodeKey provider. With smart component layout and scope 0, it only clears
        /// style bit 32. In every case the spacing ends up at least minimalNodeDistance.
        /// </summary>
        protected virtual void ConfigureComponentLayouter(LayoutGraph graph, ComponentLayouter componentLayouter) {
            savedComponentSpacing = componentLayouter.ComponentSpacing;
            if (smartComponentLayout) {
                if (scope != 0) {
                    // Replaces the whole style, not just some bits. It becomes 32 + 64 = 96 when
                    // overlaps are not allowed, and 32 when they are.
                    componentLayouter.Style = (EdgeFlags) ((sbyte) 32 +
                                                 (nodeOverlapsAllowed ? 0 : 64));
                    // Because the spacing equals MinimalNodeDistance here, the Math.Max step at
                    // the end of the method leaves it unchanged.
                    if (!nodeOverlapsAllowed)
                        componentLayouter.ComponentSpacing = MinimalNodeDistance;
                    ITypedAccessor fixedNodes =
                        graph.GetDataProvider(FixedNodeKey);
                    if (fixedNodes != null) {
                        // Each node flagged true by the provider gets a null id, and every other
                        // node gets the same string. RestoreComponentLayouter removes this key
                        // again.
                        graph.SetDataProvider(App.Maps.ComponentLayouter.GivenComponentIdKey,
                            new NodeStyleProvider(fixedNodes));
                    }
                } else {
                    // Clears only bit 32 and keeps every other bit; for example, a style of 96
                    // becomes 64.
                    componentLayouter.Style =
                        (EdgeFlags) ((sbyte) componentLayouter.Style &
                                  ~(sbyte) 32);
                }
            }
            // For example, a saved spacing of 30 with a minimal node distance of 45 gives 45,
            // while a saved spacing of 60 stays 60.
            componentLayouter.ComponentSpacing = Math.Max(componentLayouter.ComponentSpacing, minimalNodeDistance);
        }

        /// <summary> Prepares the component, parallel edge and self-loop stages for the current
        /// scope, runs the stages of the base class and cleans up afterwards. </summary>
        /// <param name="graph">the given graph. </param>
        public override void Apply(LayoutGraph graph) {
            ComponentLayouter componentlayouter = null;
            // Only an actual ComponentLayouter is configured, and later restored. Any other
            // component stage runs unchanged.
            if (ComponentLayouter is ComponentLayouter) {
                componentlayouter =
                    (ComponentLayouter) ComponentLayouter;
                ConfigureComponentLayouter(graph, componentlayouter);
            }

            // After MarkAffectedElements runs, an edge flag of true means the edge is affected by
            // the layout and a node flag of true means the node's code is 0. Both maps are handed
            // back to the graph in the finally block.
            IMutablePropertyStore edgeMap =
                graph.CreateEdgeMap();
            IMutableStore nodeMap =
                graph.CreateNodeMap();

            // The Scope enum value is narrowed to sbyte and then widened to int, so the value
            // matches the raw scope field.
            MarkAffectedElements(graph, edgeMap, nodeMap,
                (sbyte) Scope);

            ITypedAccessor addedParallelEdgeData = null;
            // The edge flags are installed under the parallel-edge scope key only if the caller
            // has not supplied a provider there. addedParallelEdgeData records that this method
            // installed it, so the finally block removes only what was added here.
            if (ParallelEdgeLayouterEnabled &&
                ParallelEdgeLayouter is ParallelEdgeLayouter) {
                if (graph.GetDataProvider(App.Maps.ParallelEdgeLayouter.ScopeDpKey) == null) {
                    addedParallelEdgeData = edgeMap;
                    graph.SetDataProvider(App.Maps.ParallelEdgeLayouter.ScopeDpKey, edgeMap);
                }
            }
            DataProviderBase2 selfLoopFilter = null;
            // As with the parallel edges, a caller's own provider under this key takes precedence
            // and is left in place.
            if (SelfLoopLayouterEnabled &&
                SelfLoopLayouter is SelfLoopLayouter) {
                if (graph.GetDataProvider(App.Maps.SelfLoopLayouter.KeepSelfLoopLayoutKey) == null) {
                    // The filter returns true for any edge whose source node has a false node
                    // flag, that is, a nonzero code. Under KeepSelfLoopLayoutKey, this asks the
                    // self-loop stage to keep the existing layout of the self-loops at those
                    // nodes.
                    selfLoopFilter = new SelfLoopEdgeFilter(nodeMap);
                    graph.SetDataProvider(App.Maps.SelfLoopLayouter.KeepSelfLoopLayoutKey, selfLoopFilter);
                }
            }

            // The finally block restores the component layouter and removes the added providers
            // even if a stage throws. The two maps are released last, after no installed provider
            // still refers to them.
            try {
                base.Apply(graph);
            }
            finally {
                if (componentlayouter != null) {
                    RestoreComponentLayouter(graph, componentlayouter);
                }
                if (addedParallelEdgeData != null) {
                    graph.RemoveDataProvider(App.Maps.ParallelEdgeLayouter.ScopeDpKey);
                }
                if (selfLoopFilter != null) {
                    graph.RemoveDataProvider(App.Maps.SelfLoopLayouter.KeepSelfLoopLayoutKey);
                }
                // Hands the temporary maps back to the graph, in the same way RestoreNodeSizes
                // releases originalNodeBounds.
                graph.RegisterEdgeMap(edgeMap);
                graph.RegisterNodeMap(nodeMap);
            }
        }

        /// <summary>
        /// Removes the component id key whenever smart component layout is on, whether or not
        /// ConfigureComponentLayouter installed it, and then restores the spacing saved in
        /// savedComponentSpacing.
        /// </summary>
        protected virtual void RestoreComponentLayouter(LayoutGraph graph,
            ComponentLayouter componentLayouter) {
            if (smartComponentLayout) {
                graph.RemoveDataProvider(App.Maps.ComponentLayouter.GivenComponentIdKey);
            }
            componentLayouter.ComponentSpacing = savedComponentSpacing;
        }

        /// <summary>
        /// Accepts any graph that is not null, including an empty one.
        /// </summary>
        public override bool CanApplyLayout(LayoutGraph graph) {
            return graph != null;
        }

        // <summary> Enlarges each node so that its labels lie within the node bounds. </summary> 
        private void EnlargeNodesByLabels(LayoutGraph graph) {
            // Example: a node centered at (50,50) with size 20x10 spans x 40..60 and y 45..55. A
            // label box spanning x 55..90 and y 55..65 extends the union to x 40..90 and y 45..65.
            // The half width is ceil(max(10, 40) + 1e-5) = 41 and the half height is ceil(max(5,
            // 15) + 1e-5) = 16, so the node becomes 82x32 and stays centered at (50,50).
            if (considerNodeLabels) {
                // keep the original node sizes for restoring them later
                originalNodeBounds = graph.CreateNodeMap();

                INodeCursor enumerator =
                    graph.GetNodeCursor();
                while (enumerator.IsValid) {
                    Vertex node = enumerator.Node;

                    //Add label bounds to the node geometry.
                    Rectangle2 rect0 =
                        graph.GetRectangle(node);
                    // Union returns the other rectangle when one side is null, so a label without
                    // a box leaves rect0 unchanged.
                    foreach (ILabelHolder label in graph.GetNodeLabels(node)) {
                        rect0 =
                            Union(rect0, label.Box);
                    }
                    // The original size must be saved before SetSize further down, or the enlarged
                    // size would be stored and later restored in its place.
                    originalNodeBounds.SetObject(node,
                        graph.GetSize(node));
                    // save original coordinates
                    Point2 coords =
                        graph.GetCenter(node);
                    // The node grows by the same amount on both sides of its center, using
                    // whichever side of the union reaches farther. This lets SetCenter keep the
                    // original center while every label still falls inside the node.
                    double width =
                        Math.Ceiling(Math.Max(
                                           coords.X -
                                           rect0.X,
                                           rect0.X +
                                           rect0.Width -
                                           coords.X) +
                                   LabelMargin);
                    double height =
                        Math.Ceiling(Math.Max(
                                           coords.Y -
                                           rect0.Y,
                                           rect0.Y +
                                           rect0.Height -
                                           coords.Y) +
                                   LabelMargin);
                    // The new size is applied first and the node is then re-centered on the saved
                    // center, so the enlarged node stays centered at its original point.
                    graph.SetSize(node,
                        2.0 * width,
                        2.0 * height);
                    // set bigger new bounds
                    graph.SetCenter(node, coords);
                    // place it to original center
                    enumerator.Advance();
                }
            }
        }

        // <summary> Gives each node its original size back. </summary> 
        private void RestoreNodeSizes(LayoutGraph graph) {
            // Only works after EnlargeNodesByLabels ran in the same ApplyLayout call with the same
            // considerNodeLabels value. Otherwise originalNodeBounds would be missing or out of
            // date.
            if (considerNodeLabels) {
                INodeCursor enumerator =
                    graph.GetNodeCursor();
                while (enumerator.IsValid) {
                    Vertex node = enumerator.Node;
                    // The center is read after the layout has run, so each node keeps its new
                    // position and only its extent returns to the stored Extent.
                    Point2 coord =
                        graph.GetCenter(node);
                    // get updated position coordinates
                    graph.SetSize(node, (Extent) originalNodeBounds.GetValue(node));
                    // set original bounds
                    graph.SetCenter(node, coord);
                    // place it to updated center
                    enumerator.Advance();
                }
                // throw away this mapping
                graph.RegisterNodeMap(originalNodeBounds);
            }
        }

        /// <summary>
        /// Returns the bounding box of both rectangles; for example, (0,0,10,10) and (5,5,10,10)
        /// give (0,0,15,15). If one argument is null, the other is returned as it is, and two nulls
        /// give null.
        /// </summary>
        private Rectangle2 Union(Rectangle2 first,
            Rectangle2 second) {
            if (first != null && second != null) {
                double minX = Math.Min(first.X, second.X);
                double maxX = Math.Max(first.X +
                                       first.Width, second.X +
                                       second.Width);
                double minY = Math.Min(first.Y, second.Y);
                double maxY = Math.Max(first.Y +
                                       first.Height, second.Y +
                                       second.Height);
                return new Rectangle2(minX, minY,
                    maxX - minX, maxY - minY);
            }
            if (first != null) {
                return first;
            }
            return second;
        }

        //-------------- GROUP NODE CONSIDERATION ---------------
        private ITypedAccessor CreateSphereOfActionMap(LayoutGraph graph,
            ITypedAccessor fixedNodes) {
            // Builds the map that ApplyLayout puts under FixedNodeKey for a grouped graph with a
            // nonzero scope. It copies each node's provider value, then sets every descendant of a
            // fix-contents group to false, which keeps those descendants from moving; the group
            // node keeps its own value. For example, a fix-contents group whose children are both
            // flagged true ends with both children false.
            GroupTree groupHelper =
                new GroupTree(graph);
            // Records the nodes already cleared as descendants. A nested group that was reached
            // this way is skipped as a starting group, so its subtree is not walked a second time.
            IMutableStore invertedMap =
                MapFactory.CreateDefaultNodeMap();
            IMutableStore map2 =
                MapFactory.CreateDefaultNodeMap();

            INodeCursor enumerator =
                graph.GetNodeCursor();
            while (enumerator.IsValid) {
                Vertex node = enumerator.Node;
                map2.SetBool(node,
                    fixedNodes.GetBoolValue(node));
                enumerator.Advance();
            }

            ITypedAccessor
                groupModes = graph.GetDataProvider(GroupNodeModeDataKey);
            enumerator = graph.GetNodeCursor();
            while (enumerator.IsValid) {
                Vertex node = enumerator.Node;
                // In group mode 2, IsFixContentsNode returns true for every node, so every group
                // node counts here, whatever its own mode.
                if (groupHelper.IsGroupNode(node) &&
                    IsFixContentsNode(node, groupModes) &&
                    !invertedMap.GetBoolValue(node)) {
                    NodeList child =
                        groupHelper.GetDescendants(node);
                    INodeCursor childEnumerator =
                        child.GetNodeCursor();
                    while (childEnumerator.IsValid) {
                        Vertex grandChild =
                            childEnumerator.Node;
                        map2.SetBool(grandChild,
                            false);
                        invertedMap.SetBool(
                            grandChild, true);
                        childEnumerator.Advance();
                    }
                }
                enumerator.Advance();
            }
            // The GroupTree is disposed before returning. The returned map does not depend on it.
            groupHelper.Dispose();
            return map2;
        }

        /// <summary>
        /// In group mode 2, this returns true for any node, including nodes that are not groups.
        /// Otherwise it compares the per-node mode with GroupNodeModeFixContents, and because that
        /// is an object comparison, the provider must return that exact object.
        /// </summary>
        internal bool IsFixContentsNode(Vertex node,
            ITypedAccessor groupModes) {
            if (groupMode == 2) {
                return true;
            }
            if (groupModes != null)
                return groupModes.GetValue(node) ==
                       GroupNodeModeFixContents;
            return false;
        }

        /// <summary>
        /// In group mode 3, a node counts when the map that DetermineGroupMode placed under
        /// FixedGroupKey flags it, or for every node if that key holds no provider. Outside mode 3,
        /// it uses the same reference comparison as IsFixContentsNode.
        /// </summary>
        internal bool IsFixBoundsNode(Vertex node,
            ITypedAccessor groupModes,
            LayoutGraph graph) {
            if (groupMode == 3) {
                ITypedAccessor fixedGroups =
                    graph.GetDataProvider(
                        FixedGroupStage.FixedGroupKey);
                if (fixedGroups != null) {
                    return fixedGroups.GetBoolValue(node);
                }
                return true;
            }
            if (groupModes != null)
                return groupModes.GetValue(node) ==
                       GroupNodeModeFixBounds;
            return false;
        }

        //--------------------------------------------------------

        public override void ApplyLayout(LayoutGraph graph) {
            // This must run first. IsFixContentsNode, IsFixBoundsNode, CreateSphereOfActionMap and
            // the choice of refinement layouter all read the groupMode it sets.
            DetermineGroupMode(graph);
            // determine the group node mode

            EnlargeNodesByLabels(graph);
            // include node labels in the node bounds

            StartTimer();
            // determine start time

            bool noGroups =
                GroupTree.IsFlat(graph);
            // The caller's provider is kept in fixedNodes so that it can be put back after the
            // overlap removal step.
            ITypedAccessor fixedNodes =
                graph.GetDataProvider(
                    FixedNodeKey);
            if (fixedNodes != null) {
                // With scope 0, every node may move, so the provider is removed for the run. With
                // a nonzero scope on a grouped graph, it is replaced by a map that also holds the
                // contents of fix-contents groups in place. A flat graph with a nonzero scope
                // keeps the original provider.
                if (scope == 0) {
                    graph.RemoveDataProvider(FixedNodeKey);
                } else if (!noGroups) {
                    graph.SetDataProvider(
                        FixedNodeKey,
                        CreateSphereOfActionMap(graph,
                            fixedNodes));
                }
            }

            // The result is null whenever the scope is nonzero, so the start layout only runs for
            // scope 0.
            MultilevelLayouter multilevelLayouter =
                CreateMultilevelLayouter();
            if (multilevelLayouter != null) {
                // The start layout is skipped when groups exist and the group mode is 2 or 3, so
                // those groups keep their current placement until the refinement phase.
                if (noGroups || groupMode == 1) {
                    ConfigureMultilevelLayouter(multilevelLayouter); 
                    // prep the core layouter
                    multilevelLayouter.Apply(graph);
                    // apply core layout 
                    if (!noGroups) {
                        // With a null core layouter, this pass only recomputes the group node
                        // bounds after the children have moved. Nodes that MovableNodeFilter
                        // reports as true keep at least their current box, and childless nodes
                        // stay centered where they are.
                        ITypedAccessor arr2 =
                            new
                                MovableNodeFilter(this,
                                    graph);
                        new CompositeLayouter(null,
                            new CenteredBoundsCalculator(
                                new
                                    ComponentBoundsCalculator(
                                        GroupBoundsCalculator,
                                        arr2))).Apply(graph);
                    }
                }
            }

            // The timer is checked once, before refinement. For example, a ratio of 0.1 or less
            // skips refinement entirely, and so does a run in which more than maximumDuration ms
            // have already passed.
            if (!IsTimedOut() && qualityTimeRatio > QualityThreshold) {
                // See RequiresIterativeLayouter: an output restriction or group mode 3 needs the
                // iterative layouter, group mode 2 rules it out, and otherwise
                // nodeEdgeOverlapAvoided decides.
                if (RequiresIterativeLayouter()) {
                    IterativeLayouter iterativeLayouter =
                        CreateIterativeLayouter(graph);
                    if (iterativeLayouter != null) {
                        // The restriction is activated before the layouter runs and deactivated
                        // only after the group bounds have been recomputed.
                        outputRestriction.Activate(iterativeLayouter,
                            graph);
                        iterativeLayouter.NormalizeInput = false;
                        // When Apply installed the edge flags under this key, every edge marked as
                        // affected has its route reset before the force phase.
                        ITypedAccessor parallelEdges =
                            graph.GetDataProvider(
                                App.Maps.ParallelEdgeLayouter.ScopeDpKey);
                        if (parallelEdges != null) {
                            IEdgeCursor edgeCursor =
                                graph
                                    .GetEdgeCursor();
                            while (edgeCursor.IsValid) {
                                if (parallelEdges.GetBoolValue(
                                        edgeCursor.Edge)) {
                                    LayoutUtilities
                                        .ResetEdgeRoute(
                                            graph,
                                            edgeCursor.
                                                Edge);
                                }
                                edgeCursor.Advance();
                            }
                        }
                        // The flat-graph check is repeated here against the current graph. Only
                        // fix-contents mode with real groups takes this branch.
                        if (groupMode == 2 &&
                            !GroupTree.IsFlat(
                                graph)) {
                            GroupTree groupHelper
                                =
                                new
                                    GroupTree(
                                        graph);
                            // Holds the top-level nodes, that is, the children of the root.
                            // GroupNodeDataProvider maps exactly these nodes to the iterative
                            // layouter and maps every other node to null.
                            HashSet
                                hashSet =
                                    new
                                        HashSet
                                        (groupHelper
                                            .GetChildren(
                                                groupHelper
                                                    .Root));
                            groupHelper.Dispose();

                            LayouterSelector
                                randomplacer =
                                    new
                                        LayouterSelector
                                        ();

                            graph.SetDataProvider(
                                LayouterSelector
                                    .LayouterKey,
                                new
                                    GroupNodeDataProvider(
                                        hashSet,
                                        iterativeLayouter));
                            CompositeLayouter compinplacer
                                = new
                                    CompositeLayouter
                                    (
                                        randomplacer);
                            // ContentBoundsCalculator returns each group's current box, so during
                            // this pass the groups keep the size and position they had.
                            compinplacer
                                    .GroupBoundsCalculator
                                =
                                new
                                    ContentBoundsCalculator
                                    ();
                            compinplacer
                                .Apply(
                                    graph);
                            // The selector key is removed straight away, so it never stays on the
                            // graph after this pass.
                            graph.RemoveDataProvider(
                                LayouterSelector
                                    .LayouterKey);
                        } else {
                            iterativeLayouter.Apply(
                                graph);
                        }

                        // Recomputes the group bounds again, because the iterative layouter may
                        // have moved group contents.
                        if (!noGroups) {
                            ITypedAccessor arr5 =
                                new
                                    MovableNodeFilter(this,
                                        graph);
                            new CompositeLayouter(null,
                                new CenteredBoundsCalculator(
                                    new
                                        ComponentBoundsCalculator(
                                            GroupBoundsCalculator,
                                            arr5))).Apply(graph);
                        }

                        outputRestriction.Deactivate(iterativeLayouter,
                            graph);
                    }
                } else {
                    // Reached when no output restriction applies and either the group mode is 2,
                    // or the group mode is 1 and node-edge overlap avoidance is off.
                    OrganicLayouter organicLayouter =
                        CreateOrganicLayouter();
                    if (organicLayouter != null) {
                        // Passed through ConfigureOrganicLayouter into the group bounds
                        // calculator, so the organic layouter builds group boxes that include the
                        // nodes this filter marks.
                        ITypedAccessor movableNodes =
                            new
                                MovableNodeFilter(this,
                                    graph);
                        ConfigureOrganicLayouter(organicLayouter, movableNodes);
                        organicLayouter.Apply(graph);
                    }
                }
            }

            if (!nodeOverlapsAllowed) {
                // commence last optimization for overlap avoidance
                if (scope != 0) {
                    ITypedAccessor arr6 =
                        graph.GetDataProvider(
                            FixedNodeKey);
                    if (arr6 != null) {
                        graph.SetDataProvider(
                            ShuffleLayouter
                                .FixedNodeKey,
                            new
                                NonFixedNodeFilter(
                                    arr6));
                    }
                }

                // Grouped graphs are shuffled inside a CompositeLayouter so that the group bounds
                // follow their contents. The barycenter mode is turned off when only part of the
                // graph may move.
                if (!noGroups) {
                    ShuffleLayouter class2 =
                        new ShuffleLayouter();
                    if (scope != 0)
                        class2.BarycenterModeActive = false;
                    class2.
                        HorizontalOverlapCriterium =
                        Wrapping.UnfixedPortLayout;
                    class2.
                        MinimalNodeDistance =
                        minimalNodeDistance;
                    class2.SimpleModeActive =
                        false;
                    ITypedAccessor arr7 =
                        new
                            MovableNodeFilter(this,
                                graph);
                    new CompositeLayouter(class2,
                        new CenteredBoundsCalculator(
                            new
                                ComponentBoundsCalculator(
                                    GroupBoundsCalculator,
                                    arr7))).Apply(graph);
                } else {
                    // A flat graph with scope 0 has no fixed nodes to respect, so a sampling-based
                    // overlap removal is used. With the fixed seed, the same input gives the same
                    // placement.
                    if (scope == 0) {
                        RandomSampler class3;
                        if (deterministic) {
                            class3
                                = new
                                    RandomSampler
                                    (42L);
                        } else {
                            class3
                                = new
                                    RandomSampler
                                    ();
                        }
                        OverlapRemovalLayout
                            placementmethod
                                =
                                new
                                    OverlapRemovalLayout
                                    (
                                        class3,
                                        minimalNodeDistance);
                        placementmethod
                            .Apply(
                                graph);
                    } else {
                        // A flat graph with a nonzero scope uses the same shuffle settings as the
                        // grouped case, but without the composite wrapper, because there are no
                        // group bounds to update.
                        ShuffleLayouter class4 =
                            new ShuffleLayouter();
                        class4.
                            BarycenterModeActive =
                            false;
                        class4.
                            HorizontalOverlapCriterium =
                            Wrapping.UnfixedPortLayout;
                        class4.
                            MinimalNodeDistance =
                            minimalNodeDistance;
                        class4.SimpleModeActive =
                            false;
                        class4.Apply(
                            graph);
                    }
                }

                // Removes the inverted provider that was installed above for a nonzero scope.
                if (scope != 0)
                    graph.RemoveDataProvider(
                        ShuffleLayouter
                            .FixedNodeKey);
            }

            // Puts the caller's provider back, because earlier it was either removed (scope 0) or
            // replaced by the sphere-of-action map (grouped graph, nonzero scope).
            if (fixedNodes != null)
                graph.SetDataProvider(FixedNodeKey,
                    fixedNodes);

            // Clean-up
            CleanUpGroupModeData(graph);
            // Runs last, so the overlap removal above has already worked with the label-enlarged
            // sizes.
            RestoreNodeSizes(graph);
        }

        /// <summary>
        /// Removes the provider that DetermineGroupMode installed for mode 2 or 3. It then sets
        /// groupMode back to 1, so that IsFixContentsNode and IsFixBoundsNode go back to per-node
        /// answers after the run.
        /// </summary>
        private void CleanUpGroupModeData(LayoutGraph graph) {
            switch (groupMode) {
                case 2:
                    graph.RemoveDataProvider(
                        OrganicLayouter.FixedGroupNodesKey);
                    break;
                case 3:
                    graph.RemoveDataProvider(
                        FixedGroupStage.FixedGroupKey);
                    break;
                case 1:
                    break;
            }
            groupMode = 1;
        }

        /// <summary> Marks the edges and nodes that are affected by the layout, taking fixed nodes and group node modes into account. </summary>
        private static void MarkAffectedElements(LayoutGraph graph,
            IBackingMap edgeFlags,
            IBackingMap nodeFlags, int scopeMode) {
            // When neither provider exists, every edge and node is simply flagged true. Otherwise
            // each node gets an integer code: 0 for nodes counted as anchored, 1 for other nodes,
            // and the group's index plus 2 for nodes inside a fix-contents group. Node flags and
            // edge flags are then derived from these codes.
            ITypedAccessor
                fixedNodes =
                    graph.GetDataProvider(
                        FixedNodeKey);
            ITypedAccessor groupModes =
                graph.GetDataProvider(
                    GroupNodeModeDataKey);
            if (groupModes == null &&
                fixedNodes == null) {
                IEdgeCursor edgeCursor =
                    graph.GetEdgeCursor();
                while (edgeCursor.IsValid) {
                    edgeFlags.SetBool(
                        edgeCursor.Edge,
                        true);
                    edgeCursor.Advance();
                }
                INodeCursor nodeCursor =
                    graph.GetNodeCursor();
                while (nodeCursor.IsValid) {
                    nodeFlags.SetBool(
                        nodeCursor.Node,
                        true);
                    nodeCursor.Advance();
                }
            } else {
                // Every code starts at 0. This is the value every node keeps when no provider
                // exists or the scope is 0, unless the group rules below change it.
                int[] nodeCodes =
                    new int[
                        graph.NodeCount];
                if (fixedNodes != null
                    && scopeMode != 0) {
                    // For scope mode 1, a node gets code 0 if its provider value is true or if its
                    // layer value from BreadthFirstLayers.ComputeLayers lies between 0 and 4;
                    // every other node gets code 1.
                    if (scopeMode == 1) {
                        int[] layers =
                            new int[
                                graph
                                    .NodeCount];
                        // ComputeLayers writes through this map, and the loop below reads the
                        // results back from the layers array the map was built from.
                        IMutableStore nodeMap =
                            MapFactory
                                .NodeMapFromInts(
                                    layers);
                        BreadthFirstLayers
                            .ComputeLayers(
                                graph,
                                fixedNodes,
                                nodeMap);
                        INodeCursor
                            nodeCursor = graph.GetNodeCursor();
                        while (nodeCursor.IsValid) {
                            bool isFixed =
                                fixedNodes
                                    .GetBoolValue(
                                        nodeCursor
                                            .Node);
                            int layer =
                                layers[
                                    nodeCursor
                                        .Node.
                                        Index];
                            nodeCodes[
                                    nodeCursor.Node.
                                        Index] =
                                (isFixed || (layer >= 0
                                 && layer < 5))
                                    ? 0
                                    : 1;
                            nodeCursor.Advance();
                        }
                    } else {
                        // For other nonzero scope modes, the provider value alone decides: true
                        // gives code 0, and false gives code 1.
                        INodeCursor
                            nodeCursor = graph.GetNodeCursor();
                        while (nodeCursor.IsValid) {
                            nodeCodes[
                                    nodeCursor.Node.
                                        Index] =
                                (!fixedNodes
                                     .GetBoolValue(
                                         nodeCursor
                                             .Node))
                                    ? 1
                                    : 0;
                            nodeCursor.Advance();
                        }
                    }
                }
                if (GroupTree
                    .IsGrouped(
                        graph))
                {
                    GroupTree
                        groupTree =
                            new
                                GroupTree
                                (
                                    graph);
                    try {
                        int fixContentsGroups = 0;

                        INodeCursor
                            nodeCursor = graph.GetNodeCursor();
                        while (nodeCursor.IsValid) {
                            Vertex node
                                =
                                nodeCursor
                                    .Node;
                            if (groupTree
                                .IsGroupNode(
                                    node))
                            {
                                // A group counts as anchored when the scope is 0 or there is no
                                // provider; otherwise its provider value decides.
                                bool groupFixed =
                                    scopeMode !=
                                    0 &&
                                    fixedNodes
                                    !=
                                    null
                                        ? fixedNodes
                                            .GetBoolValue(
                                                node)
                                        : true;
                                object mode =
                                    groupModes !=
                                    null
                                        ? groupModes
                                            .GetValue(
                                                node)
                                        : null;
                                if (mode == null)
                                {
                                    mode =
                                        GroupNodeModeNormal;
                                }
                                // Fix-contents groups are only counted here. Their members are
                                // coded in the second pass, once it is known that at least one
                                // anchored group of that mode exists.
                                if (mode ==
                                    GroupNodeModeFixContents)
                                {
                                    if (groupFixed)
                                    {
                                        fixContentsGroups++;
                                    }
                                }
                                if (mode ==
                                    GroupNodeModeFixBounds)
                                {
                                    // A fix-bounds group gets code 0 when anchored and code 1
                                    // otherwise; its children are not changed.
                                    nodeCodes[
                                            node
                                                .Index] =
                                        groupFixed
                                            ? 0
                                            : 1;
                                }
                            }
                            nodeCursor
                                .Advance();
                        }
                        // Once any anchored fix-contents group exists, every node below some
                        // fix-contents group is coded by such a group, whether that group is
                        // anchored or not.
                        if (fixContentsGroups > 0) {
                            INodeCursor
                                innerCursor =
                                    graph
                                        .GetNodeCursor();
                            while (
                                innerCursor.IsValid) {
                                Vertex node2;
                                node2
                                    =
                                    innerCursor
                                        .Node;
                                Vertex ancestor
                                    =
                                    groupTree
                                        .GetParent(
                                            node2);
                                Vertex node3
                                    =
                                    null;
                                // The walk continues up to the root and overwrites node3 each
                                // time, so it ends with the fix-contents ancestor that is closest
                                // to the root.
                                while (ancestor
                                       != groupTree.Root)
                                {
                                    // groupModes is not null here, because fixContentsGroups grows only when a
                                    // group node had the fix-contents mode.
                                    object ancestorMode
                                        = groupModes
                                            .GetValue(
                                                ancestor);
                                    if (ancestorMode == GroupNodeModeFixContents)
                                    {
                                        node3
                                            = ancestor;
                                    }
                                    ancestor
                                        = groupTree
                                            .GetParent(
                                                ancestor);
                                }
                                // Example: a node whose topmost fix-contents ancestor has index 7
                                // gets code 9. Adding 2 keeps these codes apart from 0 and 1 and
                                // gives each group its own code.
                                if (node3 != null)
                                {
                                    nodeCodes[
                                            node2
                                                .Index] =
                                        node3.Index +
                                        2;
                                }
                                innerCursor
                                    .Advance();
                            }
                        }
                    }
                    finally {
                        groupTree
                            .Dispose();
                    }
                }
                IEdgeCursor edgeCursor =
                    graph.GetEdgeCursor();
                // An edge is unaffected only when both ends have the same nonzero code. For
                // example, two nodes of the same fix-contents group, both coded 9, give false, and
                // so do two nodes both coded 1. An edge with a code-0 end, or with two different
                // codes, gives true.
                while (edgeCursor.IsValid) {
                    Edge edge
                        = edgeCursor.Edge;
                    int sourceCode =
                        nodeCodes[
                            edge.Source.Index];
                    int targetCode =
                        nodeCodes[
                            edge.Target.Index];
                    if (sourceCode != 0
                        && targetCode != 0)
                    {
                        if (sourceCode != targetCode)
                        {
                            edgeFlags
                                .SetBool(
                                    edge,
                                    true);
                        }
                        else
                        {
                            edgeFlags
                                .SetBool(
                                    edge,
                                    false);
                        }
                    }
                    else
                    {
                        edgeFlags
                            .SetBool(
                                edge, true);
                    }
                    edgeCursor
                        .Advance();
                }
                INodeCursor
                    nodeCursor2 = graph.GetNodeCursor();
                // A node flag is true exactly when the node's code is 0.
                while (nodeCursor2.IsValid) {
                    nodeFlags.SetBool(
                        nodeCursor2.Node,
                        nodeCodes[
                                nodeCursor2.
                                    Node.Index] ==
                        0);
                    nodeCursor2.Advance();
                }
            }
        }

        /// <summary>
        /// Decides on the group node mode depending on the fixed nodes and the group node modes of the graph.
        /// </summary>
        private void DetermineGroupMode(LayoutGraph graph) {
            // The mode starts at normal, and this method only changes it when a provider exists
            // and the graph actually contains groups.
            groupMode = 1;
            ITypedAccessor fixedNodes =
                graph.GetDataProvider(FixedNodeKey);
            ITypedAccessor groupModes =
                graph.GetDataProvider(GroupNodeModeDataKey);
            if (groupModes != null ||
                fixedNodes != null) {
                if (GroupTree
                    .IsGrouped(
                        graph)
                   ) {
                    GroupTree
                        groupHelper =
                            new
                                GroupTree
                                (
                                    graph);
                    try {
                        int groupNodeCount =
                            0;
                        int simpleNodeCount =
                            0;
                        INodeCursor
                            nodeCursor = graph.GetNodeCursor();
                        while (nodeCursor.IsValid) {
                            Vertex node
                                =
                                nodeCursor
                                    .Node;
                            if (groupHelper
                                .IsGroupNode(
                                    node))
                            {
                                // A fix-contents group is counted only when it is anchored: when
                                // the scope is 0 or there is no provider, or otherwise when its
                                // provider value is true. Fix-bounds groups below are counted
                                // without this check.
                                bool magnetNode
                                    = scope
                                      !=
                                      0 &&
                                      fixedNodes !=
                                      null
                                          ? fixedNodes
                                              .GetBoolValue(
                                                  node)
                                          : true;
                                object obj
                                    = groupModes !=
                                      null
                                          ? groupModes
                                              .GetValue(
                                                  node)
                                          : null;
                                if (obj == null)
                                {
                                    obj
                                        =
                                        GroupNodeModeNormal;
                                }
                                if (obj ==
                                    GroupNodeModeFixContents)
                                {
                                    if (magnetNode)
                                    {
                                        groupNodeCount++;
                                    }
                                }
                                if (obj ==
                                    GroupNodeModeFixBounds)
                                {
                                    simpleNodeCount++;
                                }
                            }
                            nodeCursor
                                .Advance();
                        }
                        // Fix bounds takes precedence. For example, a graph with one fix-bounds
                        // group and one fix-contents group ends in mode 3, and only the fix-bounds
                        // group is marked.
                        if (simpleNodeCount > 0) {
                            IMutableStore
                                hashSet =
                                    MapFactory
                                        .CreateDefaultNodeMap
                                        ();
                            groupMode = 3;
                            INodeCursor
                                innerCursor =
                                    graph
                                        .GetNodeCursor
                                        ();
                            while (
                                innerCursor.IsValid) {
                                Vertex node2
                                    =
                                    innerCursor
                                        .Node;
                                // groupModes cannot be null here, because simpleNodeCount only
                                // grows when a mode was read from that provider.
                                if (groupHelper
                                    .IsGroupNode(
                                        node2) &&
                                    groupModes
                                        .GetValue(
                                            node2) ==
                                    GroupNodeModeFixBounds)
                                {
                                    hashSet
                                        .SetBool(node2,
                                            true);
                                }
                                innerCursor
                                    .Advance();
                            }
                            // FixedGroupStage and IsFixBoundsNode read this map.
                            // CleanUpGroupModeData removes it.
                            graph
                                .SetDataProvider(
                                    FixedGroupStage
                                        .FixedGroupKey,
                                    hashSet);
                        } else if (groupNodeCount > 0) {
                            groupMode = 2;
                            IMutableStore
                                set =
                                    MapFactory
                                        .CreateDefaultNodeMap();
                            INodeCursor
                                innerCursor =
                                    graph
                                        .GetNodeCursor
                                        ();
                            while (
                                innerCursor.IsValid) {
                                Vertex node3
                                    =
                                    innerCursor
                                        .Node;
                                // Uses the same anchoring rule as the count above. groupModes is
                                // not null, because groupNodeCount only grows when a mode was read
                                // from it.
                                if (groupHelper
                                    .IsGroupNode(
                                        node3) &&
                                    (scope ==
                                     0 ||
                                     fixedNodes ==
                                     null ||
                                     fixedNodes
                                         .GetBoolValue(
                                             node3)) &&
                                    groupModes.GetValue(
                                        node3) ==
                                    GroupNodeModeFixContents)
                                {
                                    set
                                        .SetBool(
                                            node3,
                                            true);
                                }
                                innerCursor
                                    .Advance();
                            }
                            // The map goes under the organic layouter's fixed-group key.
                            // CleanUpGroupModeData removes it.
                            graph
                                .SetDataProvider(
                                    OrganicLayouter
                                        .FixedGroupNodesKey,
                                    set);
                        }
                    }
                    finally {
                        groupHelper
                            .Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order, so an output restriction forces the iterative layouter even in
        /// group mode 2.
        /// </summary>
        private bool RequiresIterativeLayouter() {
            if (outputRestriction != OutputRestriction.None)
                return true;
            if (groupMode == 3)
                return true;
            if (groupMode == 2)
                return false;
            return nodeEdgeOverlapAvoided;
        }

        /// <summary>
        /// Builds a repulsion force with NodeSpacing set to preferredMinimalNodeDistance, wrapped
        /// in a linear weighting from 0 to 50. Its Factor starts at 0, and CreateIterativeLayouter
        /// replaces it with the force model's SecondaryValue.
        /// </summary>
        private WeightedCalculator CreateNodeRepulsion() {
            NodeRepulsion simpleRepulsionForce =
                new NodeRepulsion();
            simpleRepulsionForce.RestrictToBounds = true;
            simpleRepulsionForce.NodeSpacing = preferredMinimalNodeDistance;
            WeightedCalculator nodeBiasRepulsionForce =
                new
                    WeightedCalculator(
                        simpleRepulsionForce,
                        WeightedCalculator.Linear,
                        0d, 50.0);
            nodeBiasRepulsionForce.TimeModel =
                WeightedCalculator.Linear;
            nodeBiasRepulsionForce.Factor =
                0.0d;
            return nodeBiasRepulsionForce;
        }

        /// <summary>
        /// Starts with every stage disabled and adds only what this run needs. For a nonzero scope,
        /// a FixedBoundsAdjuster is added as the initial hook. A flat graph uses CoolDownOptions; a
        /// grouped graph uses ForceDirectedLayer, preceded by a FixedGroupStage in mode 3.
        /// </summary>
        private IterativeLayouter CreateIterativeLayouter(
            LayoutGraph graph) {
            IterativeLayouter iterativeLayouter =
                new IterativeLayouter(
                    false);
            iterativeLayouter.DisableAllStages();
            if (scope != 0) {
                FixedBoundsAdjuster
                    fixedBoundsAdjuster =
                        new FixedBoundsAdjuster
                            ();
                iterativeLayouter.AddInitialHook(fixedBoundsAdjuster);
            }
            CoolDownOptions forceModel;
            if (GroupTree
                .IsFlat(
                    graph)) {
                forceModel
                    = new CoolDownOptions();
            } else {
                forceModel
                    = new ForceDirectedLayer();
                if (groupMode == 3) {
                    iterativeLayouter.AddStage(
                        new FixedGroupStage());
                }
            }

            // The preset is applied before the range and secondary values are read below, so the
            // tenfold range and the repulsion factor are based on the values for this compactness.
            forceModel.
                ApplyPreset(compactness);

            iterativeLayouter.AddStage(
                forceModel);
            // Both spacings come from the preferred edge length, used here as a double without
            // truncation.
            iterativeLayouter.NodeSpacing =
                PreferredEdgeLength;
            iterativeLayouter.EdgeSpacing =
                PreferredEdgeLength;
            iterativeLayouter.UseEnergyModel = deterministic;
            // The cast expects the layouter's default termination criterion to be a
            // SmoothedThresholdPolicy; the language throws InvalidCastException if it is not.
            // MaxTicks uses the same budget as the organic path, for example 30000 * 0.6 * 0.8 =
            // 14400.
            SmoothedThresholdPolicy termination =
                (SmoothedThresholdPolicy)
                iterativeLayouter.TerminationCriterion;

            // For theoretical reasons the overall temperature should be managed in time.
            termination.MaxTicks = (long) (maximumDuration *
                                           qualityTimeRatio * 0.8);
            // depending on time assertion the initial temperature must apply accordingly
            double temperatureparam = qualityTimeRatio;
            // A higher ratio lowers both thresholds. At a ratio of 0.6, MinEnergy and MinSpeed are
            // 0.258 and 0.126 with overlap avoidance, or 0.249 and 0.123 without it. At a ratio of
            // 1, they are 0.03 and 0.01, or 0.015 and 0.005.
            if (nodeEdgeOverlapAvoided) {
                termination.MinEnergy = 0.6 -
                                        0.57 *
                                        temperatureparam;
                termination.MinSpeed = 0.3 -
                                       0.29 *
                                       temperatureparam;
                forceModel.RangeValue =
                    forceModel.RangeValue * 10;
            } else {
                termination.MinEnergy = 0.6 -
                                        0.585 *
                                        temperatureparam;
                termination.MinSpeed = 0.3 -
                                       0.295 *
                                       temperatureparam;
            }

            // Applied after the termination values have been set. The restriction's Activate and
            // Deactivate calls come later, in ApplyLayout.
            outputRestriction.Apply(iterativeLayouter);

            // The repulsion's weight is taken from the force model after its range has been
            // multiplied by ten above.
            if (nodeEdgeOverlapAvoided) {
                WeightedCalculator
                    nodeBiasRepulsionForce =
                        CreateNodeRepulsion();
                nodeBiasRepulsionForce
                    .Factor =
                        forceModel
                            .SecondaryValue;
                iterativeLayouter
                    .AddPreProcessor(
                        nodeBiasRepulsionForce);
            }
            return iterativeLayouter;
        }

        private void StartTimer() {
            startTime = UtilityHelpers.GetUnixTimeMilliseconds();
        }

        /// <summary>
        /// Example: with maximumDuration 30000, this returns true once more than 30000 ms have
        /// passed since StartTimer. A duration of 0 times out as soon as one millisecond has
        /// passed.
        /// </summary>
        private bool IsTimedOut() {
            return UtilityHelpers.GetUnixTimeMilliseconds() - startTime >
                   maximumDuration;
        }

        /// <summary>
        /// Returns null for any nonzero scope. ApplyLayout checks for null and then skips the start
        /// layout.
        /// </summary>
        private MultilevelLayouter CreateMultilevelLayouter() {
            if (scope != 0)
                return null;
            MultilevelLayouter
                layouter = new MultilevelLayouter();
            layouter.Deterministic = deterministic;
            return layouter;
        }

        private OrganicLayouter CreateOrganicLayouter() {
            return new OrganicLayouter();
        }

        /// <summary>
        /// The qualityTimeRatio &gt; 0 rule and the round counts below control how much effort goes
        /// into the start layout. Edge length is truncated to an int, so 40.7 becomes 40.
        /// </summary>
        private void ConfigureMultilevelLayouter(MultilevelLayouter multilevelLayouter) {
            multilevelLayouter.DisableAllStages();
            // If this layouter's own component stage is disabled, the multilevel layouter's
            // component stage is enabled instead; otherwise that option is left as it is after
            // DisableAllStages.
            if (!ComponentLayouterEnabled)
                multilevelLayouter.ComponentLayouterEnabled =
                    true;
            multilevelLayouter.AddLeadingStage(new InitialPlacer());
            multilevelLayouter.SmartInitialPlacement =
                qualityTimeRatio > 0;
            multilevelLayouter.PreferredEdgeLength =
                (int) preferredEdgeLength;
            multilevelLayouter.Deterministic = deterministic;
            multilevelLayouter.NodeSizeAware = nodeSizeAware;
            // Above the threshold, a ratio of 0.6 gives FinalRounds 2 + (int)4.8 = 6 and Rounds 8
            // + (int)13.2 = 21. At or below it, refinement is skipped, so the start layout gets
            // more rounds: a ratio of 0 gives 2 and 25, and a ratio of 0.1 gives 30 and 117 in
            // exact arithmetic.
            if (qualityTimeRatio > QualityThreshold) {
                multilevelLayouter.FinalRounds = 2 +
                                         (int) (qualityTimeRatio *
                                                8);
                multilevelLayouter.Rounds = 8 +
                                    (int) (qualityTimeRatio *
                                           22);
                multilevelLayouter.InitialTemperature = 15;
            } else {
                multilevelLayouter.FinalRounds = 2 +
                                         (int) (28 *
                                                qualityTimeRatio /
                                                QualityThreshold);
                multilevelLayouter.Rounds = 25 +
                                    (int) (92 *
                                           qualityTimeRatio /
                                           QualityThreshold);
                multilevelLayouter.InitialTemperature = 15;
            }
        }

        /// <summary>
        /// Disables all stages and sets every option used by the organic path. Force settings come
        /// from compactness, the time budget and temperature come from qualityTimeRatio, and group
        /// bounds are built by the filtered calculator.
        /// </summary>
        private void ConfigureOrganicLayouter(OrganicLayouter organicLayouter,
            ITypedAccessor movableNodes) {
            organicLayouter.DisableAllStages();
            organicLayouter.PreferredEdgeLength =
                (int) preferredEdgeLength;
            organicLayouter.InitialPlacement = Alignment2.UnfixedPortLayout; 
            // SphereOfAction is set again a few lines below from the scope field, and that later
            // value is the one that remains.
            organicLayouter.SphereOfAction = Justification.UnfixedNodeLayout;
            organicLayouter.ActivateTreeBeautifier = false;
            organicLayouter.ActivateDeterministicMode =
                deterministic;
            organicLayouter.SphereOfAction =
                (Justification) scope;
            // The buckets are half-open, so the default compactness of 0.5 falls into [0.5,0.6):
            // gravity 0, attraction 2, repulsion 1 and group compactness 0.4. Only a compactness
            // of exactly 1 reaches the gravity factor of 4.
            if (compactness == 0) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 0;
                organicLayouter.Repulsion = 0;
                organicLayouter.GroupNodeCompactness =
                    0.0;
            } else if (compactness < 0.2) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 1;
                organicLayouter.Repulsion = 0;
                organicLayouter.GroupNodeCompactness =
                    QualityThreshold;
            } else if (compactness < 0.4) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 1;
                organicLayouter.Repulsion = 1;
                organicLayouter.GroupNodeCompactness =
                    0.2;
            } else if (compactness < 0.5) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 1;
                organicLayouter.Repulsion = 1;
                organicLayouter.GroupNodeCompactness =
                    0.3;
            } else if (compactness < 0.6) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 1;
                organicLayouter.GroupNodeCompactness =
                    0.4;
            } else if (compactness < 0.7) {
                organicLayouter.GravityFactor = 0.0;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 2;
                organicLayouter.GroupNodeCompactness =
                    0.8;
            } else if (compactness < 0.8) {
                organicLayouter.GravityFactor = QualityThreshold;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 2;
                organicLayouter.GroupNodeCompactness =
                    1.0;
            } else if (compactness < 0.9) {
                organicLayouter.GravityFactor = 0.3;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 2;
                organicLayouter.GroupNodeCompactness =
                    1.0;
            } else if (compactness < 1) {
                organicLayouter.GravityFactor = 0.6;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 2;
                organicLayouter.GroupNodeCompactness =
                    1.0;
            } else {
                organicLayouter.GravityFactor = 4.0;
                organicLayouter.Attraction = 2;
                organicLayouter.Repulsion = 2;
                organicLayouter.GroupNodeCompactness =
                    1.0;
            }
            // Enlarged label nodes only help if their sizes are respected, so considering labels
            // also turns on size awareness.
            organicLayouter.ObeyNodeSize = nodeSizeAware || considerNodeLabels;
            organicLayouter.MaximumDuration =
                (long) (maximumDuration *
                        qualityTimeRatio * 0.8);
            // Example: a ratio of 0.6 gives a final temperature of 1.4 and an iteration factor of
            // 1 + 0.36 * 100 = 37. A ratio of 0 gives 2 and 1.
            organicLayouter.FinalTemperature =
                2 - qualityTimeRatio;
            organicLayouter.IterationFactor =
                1 +
                qualityTimeRatio * qualityTimeRatio * 100;
            // Nodes that movableNodes marks keep their current box inside their group's bounds,
            // and childless nodes are centered on their current position.
            organicLayouter.GroupBoundsCalculator =
                new
                    CenteredBoundsCalculator(new
                        ComponentBoundsCalculator(GroupBoundsCalculator,
                            movableNodes));
        }

        /// <summary> Specifies the ratio of layouting time to the overall time including
        /// postprocessing. This value must be within [0,1].
        /// </summary>
        public virtual double QualityTimeRatio {
            get => qualityTimeRatio;
            set {
                // NaN fails both comparisons and is rejected.
                if (value >= 0 &&
                    value <= 1)
                    qualityTimeRatio = value;
                else
                    throw new
                        ArgumentException("Ratio must lie within [0,1]");
            }
        }

        /// <summary> A timeout in terms of milliseconds. This value determines the maximum layouting time. </summary>
        public virtual long MaximumDuration {
            get => maximumDuration;
            set {
                // Zero is accepted. It means refinement is skipped as soon as any time has passed
                // after StartTimer.
                if (value < 0)
                    throw new ArgumentException("Maximum Duration must be non negative");

                maximumDuration = value;
            }
        }

        /// <summary> Specifies the layout scope. This affects the consideration of the nodes' neighborhood.
        /// </summary>
        public virtual Sorting Scope {
            get =>
                (Sorting) scope;
            // The enum value is narrowed to sbyte. Only 0 versus any other value, and 1 inside
            // MarkAffectedElements, change behavior in this class.
            set => scope = (sbyte) value;
        }

        /// <summary> Sets the factor that weights compactness versus other layouting criteria, i.e. directional balance and
        /// edge length uniformity. This value must be in [0,1]. The default is <c>0.5</c>.
        /// </summary>
        public virtual double Compactness {
            get { return compactness; }
            set {
                // NaN is rejected, like every value outside [0,1].
                if (value >= 0 &&
                    value <= 1)
                    compactness = value;
                else
                    throw new
                        ArgumentException("Compactness must lie within [0,1]");
            }
        }

        /// <summary> Sets the preferred edge length. </summary>
        public virtual double PreferredEdgeLength {
            get { return preferredEdgeLength; }
            // No range check is made. The multilevel and organic layouters truncate the value to
            // an int, while the iterative layouter uses it unchanged.
            set => preferredEdgeLength = value;
        }

        /// <summary> Sets the initial preferred minimal node distance. </summary>
        public virtual double PreferredMinimalNodeDistance {
            get => preferredMinimalNodeDistance;
            // Read only by CreateNodeRepulsion, so it has an effect only when node-edge overlap
            // avoidance is on.
            set => preferredMinimalNodeDistance = value;
        }

        /// <summary> Specifies whether or not to obey the node sizes of the graph.
        /// </summary>
        public virtual bool NodeSizeAware {
            get => nodeSizeAware;
            set => nodeSizeAware = value;
        }

        /// <summary> Specifies whether or not the layout runs in deterministic mode. </summary>
        public virtual bool Deterministic {
            get => deterministic;
            set => deterministic = value;
        }

        /// <summary> Specifies the minimal distance between nodes.
        /// </summary>
        public virtual double MinimalNodeDistance {
            // No range check is made. Values below the saved component spacing do not shrink that
            // spacing.
            get => minimalNodeDistance;
            set => minimalNodeDistance = value;
        }

        /// <summary> Specifies whether or not node overlaps are allowed. If they are not allowed,
        /// a final overlap removal step is run after the layout.
        /// </summary>
        public virtual bool NodeOverlapsAllowed {
            get => nodeOverlapsAllowed;
            set => nodeOverlapsAllowed = value;
        }

        /// <summary> The <c>OutputRestriction</c> restricts the area that the result of the
        /// layout may occupy.
        /// </summary>
        public virtual OutputRestriction OutputRestriction {
            get => outputRestriction;
            set => outputRestriction = value;
        }

        /// <summary>
        /// FixedNodeKey is the same key object as the organic layouter's sphere-of-action key, so
        /// both layouters read one provider. SecondaryLayoutKey likewise aliases the organic edge
        /// length key.
        /// </summary>
        static GroupAwareOrganicLayouter() {
            FixedNodeKey = OrganicLayouter.SphereOfActionNodesKey;

            GroupNodeModeDataKey =
                "y.layout.organic.SmartOrganicLayouter.GROUP_NODE_MODE_DATA";
            GroupNodeModeNormal = "GROUP_NODE_MODE_NORMAL";
            GroupNodeModeFixBounds = "GROUP_NODE_MODE_FIX_BOUNDS";
            GroupNodeModeFixContents = "GROUP_NODE_MODE_FIX_CONTENTS";
            SecondaryLayoutKey = OrganicLayouter.EdgeLengthDataKey;
        }

        /// <summary> Data provider key for the nodes that the layout may move. </summary>
        public static readonly object FixedNodeKey;

        /// <summary> Data provider key for the mode of each group node. </summary>
        public static readonly object GroupNodeModeDataKey;
 
        /// <summary>
        /// Together with GroupNodeModeFixBounds and GroupNodeModeFixContents, this is one of the
        /// values read from the GroupNodeModeDataKey provider. The comparisons in this class are on
        /// object references, so providers must return these exact objects. A node with no value is
        /// treated as normal.
        /// </summary>
        public static readonly object
            GroupNodeModeNormal; 

        public static readonly object
            GroupNodeModeFixBounds; 

        public static readonly object
            GroupNodeModeFixContents; 

        public static readonly object SecondaryLayoutKey;

        /// <summary>
        /// Maps each node flagged true by the wrapped provider to null and every other node to the
        /// same string. As the component id provider, this separates the nodes flagged true from
        /// the rest.
        /// </summary>
        private sealed class NodeStyleProvider : DataProviderBase2 {
            private readonly ITypedAccessor fixedNodes;

            public NodeStyleProvider(ITypedAccessor fixedNodes) {
                this.fixedNodes = fixedNodes;
            }

            public override object GetValue(object item) {
                return fixedNodes.GetBoolValue(item)
                    ? null
                    : "nonfixed";
            }
        }

        /// <summary>
        /// Returns true only for edges whose source node has a false flag in nodeFlags; any other
        /// item gives false.
        /// </summary>
        private sealed class SelfLoopEdgeFilter : DataProviderBase2 {
            private readonly IMutableStore nodeFlags;

            public SelfLoopEdgeFilter(IMutableStore nodeFlags) {
                this.nodeFlags = nodeFlags;
            }

            public override bool GetBoolValue(object item) {
                if (item is Edge) {
                    Edge edge =
                        (Edge) item;
                    return !nodeFlags.GetBoolValue(edge.Source);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the iterative layouter for the nodes in the set and null for all others.
        /// LayouterSelector reads it under LayouterKey to decide which nodes are laid out by that
        /// layouter.
        /// </summary>
        private sealed class GroupNodeDataProvider : DataProviderBase2 {
            private readonly HashSet groupNodes;
            private readonly IterativeLayouter layouter;

            public GroupNodeDataProvider(HashSet groupNodes, IterativeLayouter layouter) {
                this.groupNodes = groupNodes;
                this.layouter = layouter;
            }

            public override object GetValue(object item) {
                return groupNodes.Contains(item)
                    ? (object) layouter
                    : null;
            }
        }

        /// <summary>
        /// Inverts the wrapped provider for every item, so nodes flagged true become false and the
        /// reverse.
        /// </summary>
        private sealed class NonFixedNodeFilter : DataProviderBase2 {
            private readonly ITypedAccessor fixedNodes;

            public NonFixedNodeFilter(ITypedAccessor fixedNodes) {
                this.fixedNodes = fixedNodes;
            }

            public override bool GetBoolValue(object item) {
                return !fixedNodes.GetBoolValue(item);
            }
        }

        /// <summary>
        /// Returns the group node's current box and ignores its children, so any group laid out
        /// with this calculator keeps its current size and position.
        /// </summary>
        private sealed class ContentBoundsCalculator : IRanker {
            public RectangleBase Rank(LayoutGraph graph,
                Vertex vertex, NodeList children) {
                IRectangle node = graph.GetNodeLayout(vertex);
                return new
                    RectangleBase.FrameRectangle(node.X, node.Y, node.Width,
                        node.Height);
            }
        }

        /// <summary>
        /// Runs as an initial hook of the iterative layouter. When the FixedNodeKey provider
        /// exists, each node it flags false gets a mass of 1.0, and nodes flagged true keep
        /// whatever mass the model gave them.
        /// </summary>
        private sealed class FixedBoundsAdjuster : IWorkItem {
            public void Process(SimulationContext context,
                EnergyModel model) {
                LayoutGraph graph =
                    model.GetBox();
                ITypedAccessor obstaclesIds =
                    graph.GetDataProvider(GroupAwareOrganicLayouter.FixedNodeKey);
                if (obstaclesIds != null) {
                    INodeCursor enumerator =
                        graph.GetNodeCursor();
                    while (enumerator.IsValid) {
                        Vertex node = enumerator.Node;
                        if (!obstaclesIds.GetBoolValue(node)) {
                            model.GetNodeState(node)
                                .Mass = 1.0;
                        }
                        enumerator.Advance();
                    }
                }
            }
        }
 
        /// <summary>
        /// Returns true for nodes that must not be moved as part of a group: fix-bounds and
        /// fix-contents nodes, and, when the provider exists, any node it flags false. Both
        /// providers are read once in the constructor, so ApplyLayout creates a new filter each
        /// time it needs one.
        /// </summary>
        internal class MovableNodeFilter : DataProviderBase2 {
            private ITypedAccessor groupModes;
            private ITypedAccessor fixedNodes;
            private LayoutGraph graph;
            private readonly GroupAwareOrganicLayouter layouter;

            internal MovableNodeFilter(GroupAwareOrganicLayouter layouter,
                LayoutGraph graph) {
                this.layouter = layouter;
                this.graph = graph;
                groupModes =
                    graph.GetDataProvider(
                        GroupAwareOrganicLayouter.GroupNodeModeDataKey);
                fixedNodes =
                    graph.GetDataProvider(
                        GroupAwareOrganicLayouter.FixedNodeKey);
            }

            public override bool GetBoolValue(object item) {
                Vertex node =
                    (Vertex) item;
                // In group mode 2 or 3, the group checks return true for every node, except that
                // in mode 3 the FixedGroupKey map narrows the result.
                bool obstacle =
                    layouter.IsFixBoundsNode(node,
                        groupModes, graph) ||
                    layouter.IsFixContentsNode(node,
                        groupModes);
                if (!obstacle && fixedNodes != null) {
                    // fix nodes as obstacles are not affected by layout
                    obstacle = !fixedNodes.GetBoolValue(node);
                }

                return obstacle;
            }
        }

        /// <summary>
        /// Wraps another bounds calculator. For nodes that the filter marks, the result is widened
        /// so it always contains the node's current box. The filter is either given directly or
        /// looked up under a key on each call.
        /// </summary>
        internal sealed class ComponentBoundsCalculator : IRanker {
            private readonly IRanker ranker;
            private ITypedAccessor nodeFilter;
            private object dataKey;

            public ComponentBoundsCalculator(IRanker ranker,
                object key) {
                nodeFilter = null;
                dataKey = null;
                dataKey = key;
                this.ranker = ranker;
            }

            public ComponentBoundsCalculator(IRanker ranker,
                ITypedAccessor filter) {
                nodeFilter = null;
                dataKey = null;
                nodeFilter = filter;
                this.ranker = ranker;
            }

            public RectangleBase Rank(
                LayoutGraph graph,
                Vertex vertex,
                NodeList children) {
                // When built with a key, the filter is fetched again from the graph on every call.
                // A missing provider makes this calculator pass everything through to the wrapped
                // one.
                if (dataKey != null) {
                    nodeFilter =
                        graph.GetDataProvider(dataKey);
                }
                if (nodeFilter != null &&
                    nodeFilter.GetBoolValue(
                        vertex)) {
                    // For a marked childless node, its current box is returned as it is. If its
                    // width or height is 0, the node's layout is first resized to the wrapped
                    // calculator's size.
                    if (children.Empty) {
                        IRectangle layout7 =
                            graph
                                .GetNodeLayout(vertex);
                        if (layout7.Width ==
                            0.0 ||
                            layout7.Height ==
                            0.0) {
                            RectangleBase rectD11 =
                                ranker
                                    .Rank(
                                        graph,
                                        vertex,
                                        children);
                            layout7.
                                SetSize(
                                    rectD11.Width,
                                    rectD11
                                        .
                                        Height);
                        }
                        return new
                            RectangleBase.FrameRectangle(layout7.X, layout7.Y, layout7.Width,
                                layout7.Height);
                    }
                    RectangleBase rectD12 =
                        ranker.Rank(
                            graph, vertex, children);
                    IRectangle layout8 =
                        graph
                            .GetNodeLayout(vertex);
                    // Example: a wrapped result of (10,10,50,40) and a current box of (0,20,30,30)
                    // give x 0, y 10, x2 60 and y2 50, so the returned rectangle is (0,10,60,40).
                    double
                        x =
                            Math.Min(rectD12.X,
                                layout8.X),
                        y =
                            Math.Min(rectD12.Y,
                                layout8.Y),
                        x2 =
                            Math.Max(rectD12.MaxX,
                                layout8.X +
                                layout8.Width),
                        y2 =
                            Math.Max(rectD12.MaxY,
                                layout8.Y +
                                layout8.Height);
                    rectD12.SetBounds(x, y,
                        x2 - x, y2 - y);
                    return rectD12;
                }
                return ranker
                    .Rank(graph,
                        vertex, children);
            }
        }

        /// <summary>
        /// Centers the wrapped calculator's rectangle on the node's current center for childless
        /// nodes; nodes with children are passed through unchanged.
        /// </summary>
        internal sealed class CenteredBoundsCalculator : IRanker {
            private readonly IRanker ranker;

            public CenteredBoundsCalculator(IRanker ranker) {
                this.ranker = ranker;
            }

            public RectangleBase Rank(
                LayoutGraph graph,
                Vertex vertex,
                NodeList children) {
                if (children.Empty) {
                    RectangleBase rectD13 =
                        ranker
                            .Rank(
                                graph,
                                vertex,
                                children);
                    double rank_centerx =
                        graph
                            .GetCenterX(
                                vertex);
                    double rank_centery =
                        graph
                            .GetCenterY(
                                vertex);
                    // Example: a node centered at (100,50) with a wrapped size of 20x10 gets the
                    // bounds (90,45,20,10).
                    rectD13.SetBounds(
                        rank_centerx -
                        rectD13.Width *
                        0.5,
                        rank_centery -
                        rectD13.
                            Height *
                        0.5,
                        rectD13.Width,
                        rectD13
                            .Height);
                    return rectD13;
                }
                return ranker
                    .Rank(graph,
                        vertex, children);
            }
        }
    }
}
