/*
 * Routes each edge of a laid-out graph as an orthogonal polyline built from fixed patterns,
 * keeping the cheapest combination of source and target port candidates. Apply checks node sizes
 * unless a marker provider is present, runs the core layout, and builds two sorted sweep-event
 * lists from node boxes and the paths of edges that are not rerouted: one sweeps along x and one
 * along y. For each candidate pair, CreateRoute turns the geometry so the source port faces toward
 * smaller y, then draws a pattern chosen from where the target box lies and which side its port is
 * on. ComputeCost adds length, bend, port, self-loop and crossing costs, and the crossing cost
 * comes from querying the event lists. Non-self-loop edges are routed in a first pass and
 * self-loops in a second, and each chosen route is inserted into both lists so later edges pay for
 * crossing it.
 */
using System;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Ranking;

namespace OrthogonalRouting;

/// <summary>
/// The routing state lives in instance fields: the two event lists, the sweep stamp, the
/// affected-edges accessor and the rotated grid origin. Apply rebuilds them on each call, and
/// CreateRoute and the cost methods read them.
/// </summary>
internal class OrthogonalPatternEdgeRouter : LayoutStageBase
{
    /// <summary>
    /// Something that takes up space in one sweep list: a node box or an edge segment, described by
    /// primary (sweep) and secondary (perpendicular) coordinates. In the horizontal list primary is
    /// x and secondary is y. In the vertical list the two are swapped.
    /// </summary>
    internal abstract class SweepObject
    {
        /// <summary>
        /// Shared field with two uses. While PrepareEvents runs, it holds the list index of the
        /// object's latest open event. During crossing queries, AddCrossingCosts writes the current
        /// sweepStamp into it to mark the object as already closed or already counted for the
        /// segment being costed.
        /// </summary>
        internal int eventIndex;

        /// <summary>
        /// Returns what a route segment pays for meeting this object. The segment lies at primary
        /// coordinate position and spans rangeBegin to rangeEnd in the secondary direction; zero
        /// means no contact.
        /// </summary>
        internal abstract double GetCrossingCost(Edge edge, double position, double rangeBegin, double rangeEnd, OrthogonalPatternEdgeRouter router);

        /// <summary>
        /// Builds an open or close event for this object at the given primary coordinate;
        /// PrepareEvents uses it to close and reopen objects that stay open for long.
        /// </summary>
        internal abstract SweepEvent CreateEvent(bool isOpen, double position);
    }

    /// <summary>
    /// A node box in one sweep list; BuildSweepEvents creates two per node, one with x as primary
    /// and one with y as primary.
    /// </summary>
    internal class NodeSweepObject : SweepObject
    {
        private readonly Vertex node;

        private readonly double primaryBegin;

        private readonly double secondaryBegin;

        private readonly double primaryEnd;

        private readonly double secondaryEnd;

        /// <summary>
        /// Stores the box as a begin and an end on each axis. Example: primary 100 with primarySize
        /// 50 gives the primary range 100 to 150.
        /// </summary>
        internal NodeSweepObject(Vertex node, double primary, double secondary, double primarySize, double secondarySize)
        {
            this.node = node;
            primaryBegin = primary;
            secondaryBegin = secondary;
            primaryEnd = primarySize + primary;
            secondaryEnd = secondarySize + secondary;
        }

        /// <summary>
        /// Charges NodeCrossingCost when the segment touches the box of a node that is neither end
        /// of the edge. A group node that is the parent of either end costs nothing.
        /// </summary>
        internal override double GetCrossingCost(Edge edge, double position, double rangeBegin, double rangeEnd, OrthogonalPatternEdgeRouter router)
        {
            var graph = edge.Graph;
            var groupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
            var nodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
            var parentIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
            // The group exemption applies only when all three providers exist and this node is
            // flagged as a group. Then an edge whose source or target has this node's id as its
            // parent id crosses the group border for free.
            if (nodeIds != null && parentIds != null && groupFlags != null
                                 && groupFlags.GetBoolValue(node))
            {
                var nodeId = nodeIds.GetValue(node);
                var sourceParent = parentIds.GetValue(edge.Source);
                var targetParent = parentIds.GetValue(edge.Target);
                if ((sourceParent != null && sourceParent.Equals(nodeId)) || (targetParent != null && targetParent.Equals(nodeId)))
                    return 0.0;
            }

            // All bounds are inclusive, so a segment running along a border counts as a crossing.
            // Example: a box at x 100..150, y 20..60 in the horizontal list and a vertical segment
            // at x 120 from y 0 to 30. 120 lies inside and 0..30 overlaps 20..60, so the default
            // cost of 50 applies.
            if (node != edge.Source && node != edge.Target
                                    && (position >= primaryBegin) && (position <= primaryEnd)
                                    && (rangeBegin <= secondaryEnd) && (rangeEnd >= secondaryBegin))
                return router.NodeCrossingCost;
            return 0.0;
        }

        internal override SweepEvent CreateEvent(bool isOpen, double position)
            => new SweepEvent(isOpen, position, secondaryBegin, secondaryEnd, this);

        public override string ToString() => "NodeObject{node=" + node + '}';
    }

    /// <summary>
    /// A straight segment of an edge path that is kept fixed or already routed, stored by its two
    /// endpoints. Both builders in this class pass the endpoint with the smaller primary coordinate
    /// as start.
    /// </summary>
    internal class EdgeSweepObject : SweepObject
    {
        private readonly double startPrimary;

        private readonly double startSecondary;

        private readonly double endPrimary;

        private readonly double endSecondary;

        internal EdgeSweepObject(double startPrimary, double startSecondary, double endPrimary, double endSecondary)
        {
            this.startPrimary = startPrimary;
            this.startSecondary = startSecondary;
            this.endPrimary = endPrimary;
            this.endSecondary = endSecondary;
        }

        public override string ToString() => "EdgeObject{}";

        /// <summary>
        /// The secondary extent is passed in order, and the SweepEvent constructor orders it again
        /// anyway.
        /// </summary>
        internal override SweepEvent CreateEvent(bool isOpen, double position)
            => new SweepEvent(isOpen, position, Math.Min(startSecondary, endSecondary), Math.Max(startSecondary, endSecondary), this);

        /// <summary>
        /// Separates a crossing from an overlap. A segment that advances in the primary direction
        /// meets the query segment at one point at most. A segment at a single primary coordinate
        /// lies parallel to the query and can overlap it.
        /// </summary>
        internal override double GetCrossingCost(Edge edge, double position, double rangeBegin, double rangeEnd,
            OrthogonalPatternEdgeRouter router)
        {
            // Quick rejects: the query range lies wholly below, or wholly above, both endpoints'
            // secondary values, so the two cannot meet.
            if (rangeEnd < startSecondary && rangeEnd < endSecondary)
                return 0.0;
            if (rangeBegin > startSecondary && rangeBegin > endSecondary)
                return 0.0;
            var crossingCost = router.EdgeCrossingCost;
            // Interpolates the segment's secondary value at the query position. Example: segment
            // from (0, 5) to (10, 5), queried at position 4 over 0..10. The slope is 0 and the
            // crossing at 5 lies in range, so EdgeCrossingCost (default 5) is returned.
            if (endPrimary != startPrimary)
            {
                var slope = (endSecondary - startSecondary) / (endPrimary - startPrimary);
                var crossing = startSecondary + (slope * (position - startPrimary));
                if (crossing <= rangeEnd && crossing >= rangeBegin)
                    return crossingCost;
                return 0.0;
            }

            // Parallel case. The segment is open in the list only at its own primary coordinate,
            // so meeting it here means lying on the same line. Any overlap of the secondary
            // ranges, even a single shared point, costs EdgeOverlapCost, which defaults to 0.
            var overlapCost = router.EdgeOverlapCost;
            if (endSecondary > startSecondary)
            {
                if (rangeBegin <= endSecondary && rangeEnd >= startSecondary)
                    return overlapCost;
                return 0.0;
            }

            // The same overlap test for a segment stored with start after end in the secondary
            // direction, or for one of zero length.
            if (rangeBegin <= startSecondary && rangeEnd >= endSecondary)
                return overlapCost;
            return 0.0;
        }
    }

    /// <summary>
    /// Open or close event of a sweep object, ordered by the primary coordinate x. yBegin and yEnd
    /// hold the object's secondary extent, named for the horizontal list.
    /// </summary>
    internal class SweepEvent : IComparable
    {
        internal readonly bool isOpen;

        internal readonly double x;

        internal readonly double yBegin;

        internal readonly double yEnd;

        /// <summary>
        /// Number of objects open just after this event in list order. AddCrossingCosts uses it to
        /// know how many open events to collect when walking back from a position.
        /// </summary>
        internal int openEventCount;

        internal readonly SweepObject graphicalObject;

        /// <summary>
        /// Creates an event at primary coordinate 0 with an empty secondary extent.
        /// </summary>
        internal SweepEvent(bool isOpen, SweepObject graphicalObject)
            : this(isOpen, 0.0, 0.0, 0.0, graphicalObject)
        {
        }

        /// <summary>
        /// Stores the secondary extent with yBegin no larger than yEnd, whatever order first and
        /// second arrive in.
        /// </summary>
        internal SweepEvent(bool isOpen, double x, double first, double second, SweepObject graphicalObject)
        {
            this.isOpen = isOpen;
            this.graphicalObject = graphicalObject;
            this.x = x;
            if (first < second)
            {
                yBegin = first;
                yEnd = second;
            }
            else
            {
                yBegin = second;
                yEnd = first;
            }
        }

        /// <summary>
        /// Sorts by x; at equal x every open event comes before every close event, so an object
        /// ending where another begins is still open at that position. Example: open at 5 against
        /// close at 5 gives -1, and two opens at 5 give 0.
        /// </summary>
        public virtual int CompareTo(object o)
        {
            var other = (SweepEvent) o;
            var difference = x - other.x;
            if (difference > 0.0)
                return 1;
            if (difference < 0.0)
                return -1;
            if (isOpen)
            {
                if (!other.isOpen)
                    return -1;
                return 0;
            }

            if (!other.isOpen)
                return 0;
            return 1;
        }

        public override string ToString()
            => "Event{open=" + isOpen + ", x=" + x + ", yBegin=" + yBegin + ", yEnd=" + yEnd
               + ", openEventCount=" + openEventCount + ", graphicalObject=" + graphicalObject + '}';
    }

    /// <summary>
    /// Tolerance used to treat a route segment as vertical or horizontal in ComputeCrossingCost,
    /// and to treat two fixed port x values as aligned.
    /// </summary>
    private const double Epsilon = 0.001;

    /// <summary>
    /// Key of a marker provider. While the marker is on the graph, the node-size check is skipped,
    /// and Apply removes it only when that same call added it.
    /// </summary>
    private static readonly string NodeSizeCheckedKey;

    /// <summary>
    /// Default key under which Apply looks up the affected-edges provider.
    /// </summary>
    public static readonly object AffectedEdgesKeyName;

    private bool gridRoutingEnabled;

    /// <summary>
    /// Origin of the routing grid in graph coordinates.
    /// </summary>
    private Point2 gridOrigin;

    /// <summary>
    /// The grid origin expressed in the rotated frame of the CreateRoute call in progress.
    /// CreateRoute sets it before any snapping, and SnapToGrid and GetGridOffset read it.
    /// </summary>
    private Point2 rotatedGridOrigin;

    /// <summary>
    /// Events sweeping along x (primary x, secondary y); vertical route segments are costed against
    /// this list.
    /// </summary>
    private IObjectList horizontalEvents;

    /// <summary>
    /// Events sweeping along y (primary y, secondary x); horizontal route segments are costed
    /// against this list.
    /// </summary>
    private IObjectList verticalEvents;

    /// <summary>
    /// Incremented once per costed route segment, so AddCrossingCosts can mark objects it has
    /// handled for that segment without clearing earlier marks.
    /// </summary>
    private int sweepStamp;

    /// <summary>
    /// Four direction-only candidates used when an edge has no candidates or constraints.
    /// SplitCandidates may return this very instance, so callers copy it before adding to it.
    /// </summary>
    private readonly ObjectList defaultCandidates;

    private object affectedEdgesKey;

    /// <summary>
    /// Read at the start of routing. When null, every edge is rerouted and no existing path enters
    /// the sweep lists. Otherwise only edges with a true value are rerouted and the others act as
    /// obstacles.
    /// </summary>
    private ITypedAccessor affectedEdges;

    /// <summary>
    /// Defaults to 0, so collinear overlaps with other segments cost nothing unless a cost is set.
    /// </summary>
    private double edgeOverlapCost;

    /// <summary>
    /// Clearance kept between detours and node borders, the margin required by the gap test, and
    /// the inset of self-loop candidates from node corners.
    /// </summary>
    private double minDistance = 10.0;

    private double bendCost = 1.0;

    private double edgeCrossingCost = 5.0;

    private double nodeCrossingCost = 50.0;

    private double gridWidth = 10.0;

    /// <summary>
    /// PrepareEvents starts closing and reopening long-open objects once its running work measure
    /// exceeds this value at a new primary coordinate.
    /// </summary>
    private int maxAccumulatedOpenCount = 50;

    /// <summary>
    /// Objects whose open event lies more than this many list positions back are the ones
    /// PrepareEvents closes and reopens.
    /// </summary>
    private int maxEventDistance = 20;

    /// <summary>
    /// Key that Apply uses to look up the affected-edges provider; it defaults to
    /// AffectedEdgesKeyName.
    /// </summary>
    public virtual object AffectedEdgesDpKey
    {
        get => affectedEdgesKey;
        set => affectedEdgesKey = value;
    }

    public virtual double MinimumDistance
    {
        get => minDistance;
        set => minDistance = value;
    }

    public virtual double GridWidth
    {
        get => gridWidth;
        set
        {
            // Widths below 2 are rejected with ArgumentException; a width of exactly 2 is
            // accepted.
            if (value < 2.0)
                throw new ArgumentException("Grid width must be greater than 2");
            gridWidth = value;
        }
    }

    public virtual Point2 GridOrigin
    {
        get => gridOrigin;
        set => gridOrigin = value;
    }

    /// <summary>
    /// When true, movable ports move to the nearest grid line along their side, and detour moves
    /// flagged for snapping are rounded onto grid lines in their direction of travel.
    /// </summary>
    public virtual bool GridRoutingEnabled
    {
        get => gridRoutingEnabled;
        set => gridRoutingEnabled = value;
    }

    /// <summary>
    /// Charged once for each segment in the sweep lists that a route segment crosses; default 5.
    /// </summary>
    public virtual double EdgeCrossingCost
    {
        get => edgeCrossingCost;
        set => edgeCrossingCost = value;
    }

    /// <summary>
    /// Charged for each node box a route segment touches, other than the edge's own end nodes;
    /// default 50.
    /// </summary>
    public virtual double NodeCrossingCost
    {
        get => nodeCrossingCost;
        set => nodeCrossingCost = value;
    }

    /// <summary>
    /// Cost of each interior route point in ComputeBendCost, and part of the self-loop penalty.
    /// </summary>
    public virtual double BendCost
    {
        get => bendCost;
        set => bendCost = value;
    }

    public virtual double EdgeOverlapCost
    {
        get => edgeOverlapCost;
        set => edgeOverlapCost = value;
    }

    static OrthogonalPatternEdgeRouter()
    {
        NodeSizeCheckedKey = "y.layout.router.ORTHOGONAL_PATTERN_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";
        AffectedEdgesKeyName = "y.layout.router.OrthogonalPatternEdgeRouter.AFFECTED_EDGES";
    }

    /// <summary>
    /// Starts with the grid origin at (0, 0), the default affected-edges key, and one
    /// direction-only candidate for each of the four direction flags that also serve as port sides
    /// elsewhere.
    /// </summary>
    public OrthogonalPatternEdgeRouter()
    {
        gridOrigin = new Point2(0.0, 0.0);
        affectedEdgesKey = AffectedEdgesKeyName;
        defaultCandidates = new ObjectList();
        defaultCandidates.Add(PortCandidate.ForDirection(PortFlags.Sublayouter));
        defaultCandidates.Add(PortCandidate.ForDirection(PortFlags.SubLayoutOrient));
        defaultCandidates.Add(PortCandidate.ForDirection(PortFlags.SwimLaneLayouter));
        defaultCandidates.Add(PortCandidate.ForDirection(PortFlags.AutoOrientNodes));
        horizontalEvents = new ObjectList();
        verticalEvents = new ObjectList();
    }

    /// <summary>
    /// Reports whether Apply can be expected to succeed. The node-size check runs unless the marker
    /// is present, and an ArgumentException from it yields false. Otherwise the core layouter
    /// decides, or the result is true when there is none. The marker is not set here.
    /// </summary>
    public override bool TryApply(LayoutGraph graph)
    {
        if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
            try
            {
                CheckNodeSizes(graph);
            }
            catch (ArgumentException)
            {
                return false;
            }

        return CoreLayouter?.TryApply(graph) ?? true;
    }

    public override void Apply(LayoutGraph graph)
    {
        // Records whether this call added the marker, so that only this call removes it; calls
        // made while the marker is present skip the check.
        var sizesChecked = false;
        if (graph.GetDataProvider(NodeSizeCheckedKey) == null)
        {
            CheckNodeSizes(graph);
            graph.SetDataProvider(NodeSizeCheckedKey, ProviderFactory.Constant(true));
            sizesChecked = true;
        }

        // Runs before the sweep lists are built, so node boxes and kept paths are read as this
        // step leaves them.
        LayoutCore(graph);
        if (graph.EdgeCount > 0)
        {
            // Order matters here: affectedEdges must be read before BuildSweepEvents, which uses
            // it to decide which edge paths become obstacles.
            new EndpointClamper().Apply(graph);
            affectedEdges = graph.GetDataProvider(affectedEdgesKey);
            var reversed = false;
            BuildSweepEvents(graph);
            var bestRoute = new ObjectLinkedList();
            // Pass 0 routes every edge that is not a self-loop, and pass 1 routes only self-loops,
            // so self-loops are costed against all other routes.
            for (var pass = 0; pass < 2; pass++)
            {
                var edgeCursor = graph.GetEdgeCursor();
                while (edgeCursor.IsValid)
                {
                    // Reset for each edge. A route replaces the best one only at strictly lower
                    // cost, so on ties the earliest pair in iteration order wins, and the forward
                    // route wins over the reversed one.
                    var bestCost = double.MaxValue;
                    bestRoute.Clear();
                    var edge = edgeCursor.Edge;
                    if (pass != 0 || !edge.SelfLoop)
                    {
                        if (pass != 1 || edge.SelfLoop)
                        {
                            // With no provider every edge is routed; with a provider, only edges
                            // whose value is true.
                            if (affectedEdges == null || affectedEdges.GetBoolValue(edge))
                            {
                                var source = edge.Source;
                                var target = edge.Target;
                                var sourceCandidates = GetPortCandidates(graph, edge, true);
                                var targetCandidates = GetPortCandidates(graph, edge, false);
                                // Tries every source candidate against every target candidate,
                                // each in both directions. Example: four single-direction
                                // candidates at each end give 16 pairs and 32 routes.
                                for (var sourceIterator = sourceCandidates.GetIterator(); sourceIterator.HasNext;)
                                {
                                    var sourceCandidate = (PortCandidate) sourceIterator.Next();
                                    for (var targetIterator = targetCandidates.GetIterator(); targetIterator.HasNext;)
                                    {
                                        var targetCandidate = (PortCandidate) targetIterator.Next();
                                        var route = CreateRoute(graph, source, target, sourceCandidate, targetCandidate);
                                        var cost = ComputeCost(edge, route, sourceCandidate, targetCandidate);
                                        if (cost < bestCost)
                                        {
                                            bestRoute = route;
                                            bestCost = cost;
                                            reversed = false;
                                        }

                                        // Reverse direction: the route is built from the target
                                        // port to the source port, so the target candidate decides
                                        // the rotation. It is costed with the candidates in their
                                        // original roles and reversed before use, so the path
                                        // still runs from source to target.
                                        route = CreateRoute(graph, target, source, targetCandidate, sourceCandidate);
                                        cost = ComputeCost(edge, route, sourceCandidate, targetCandidate);
                                        if (cost < bestCost)
                                        {
                                            bestRoute = route;
                                            bestCost = cost;
                                            reversed = true;
                                        }
                                    }
                                }

                                // A route of one point or none, which happens when no cost fell
                                // below double.MaxValue, leaves the edge's path as it was.
                                if (bestRoute.Count > 1)
                                {
                                    if (reversed)
                                        bestRoute.Reverse();
                                    graph.SetPath(edge, bestRoute);
                                    // Adds the new route's segments to both sweep lists, so edges
                                    // routed later pay for crossing or overlapping it.
                                    RegisterRoute(bestRoute);
                                }
                            }
                        }
                    }

                    edgeCursor.Advance();
                }
            }
        }

        // Removes the marker only if this call added it.
        if (sizesChecked)
            graph.RemoveDataProvider(NodeSizeCheckedKey);
    }

    /// <summary>
    /// The graph serves both as the provider of group flags and nodes and as the host of node
    /// layouts.
    /// </summary>
    private void CheckNodeSizes(LayoutGraph graph) => ValidateNodeSizes(graph, graph);

    /// <summary>
    /// Checks each node, calling ValidateGroupNode for nodes flagged as groups and ValidateNode for
    /// the rest. Without a group provider, every node counts as a normal node.
    /// </summary>
    private void ValidateNodeSizes(IDataProvider dataProvider, ILabelLayoutHost layoutHost)
    {
        var groupFlags = dataProvider.GetDataProvider(DataKeys.GroupDpKey) ?? ProviderFactory.Constant(false);
        var nodes = dataProvider.GetNodes();
        while (nodes.HasNext)
        {
            object node = nodes.Next();
            if (!groupFlags.GetBoolValue(node))
                ValidateNode(layoutHost, node);
            else
                ValidateGroupNode(layoutHost, node);
        }
    }

    /// <summary>
    /// Throws ArgumentException if width or height is exactly zero; any other value passes,
    /// negative ones included. The method is virtual, so a subclass can change the test.
    /// </summary>
    protected virtual void ValidateNode(ILabelLayoutHost layoutHost, object node)
    {
        var layout = layoutHost.GetNodeLayout(node);
        if (layout.Width != 0.0 && layout.Height != 0.0)
            return;
        throw new ArgumentException(
            "Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
    }

    /// <summary>
    /// The same test for group nodes, kept in a separate virtual method so a subclass can treat
    /// group nodes differently.
    /// </summary>
    protected virtual void ValidateGroupNode(ILabelLayoutHost layoutHost, object node)
    {
        var layout = layoutHost.GetNodeLayout(node);
        if (layout.Width != 0.0 && layout.Height != 0.0)
            return;
        throw new ArgumentException(
            "Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
    }

    /// <summary>
    /// Builds eight fixed candidates for one end of a self-loop, two per side, each inset by
    /// minDistance from the corners and costing 0.1. Offsets are measured from the node center.
    /// Example: a 60 by 40 node with minDistance 10 gets x offsets -20 and 20 on the sides at y -20
    /// and 20, and y offsets -10 and 10 on the sides at x -30 and 30.
    /// </summary>
    private IObjectCollection CreateSelfLoopCandidates(IRectangle nodeLayout)
    {
        var cost = 0.1;
        var candidates = new HashSet();
        candidates.Add(PortCandidate.AtOffsetWithCost(-nodeLayout.Width * 0.5 + minDistance,
            (-nodeLayout.Height) * 0.5, PortFlags.Sublayouter, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost((nodeLayout.Width * 0.5) - minDistance,
            (-nodeLayout.Height) * 0.5, PortFlags.Sublayouter, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost(nodeLayout.Width * 0.5, minDistance - (nodeLayout.Height * 0.5),
            PortFlags.SubLayoutOrient, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost(nodeLayout.Width * 0.5, (nodeLayout.Height * 0.5) - minDistance,
            PortFlags.SubLayoutOrient, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost((nodeLayout.Width * 0.5) - minDistance,
            nodeLayout.Height * 0.5, PortFlags.SwimLaneLayouter, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost((-nodeLayout.Width * 0.5) + minDistance,
            nodeLayout.Height * 0.5, PortFlags.SwimLaneLayouter, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost(-nodeLayout.Width * 0.5, (nodeLayout.Height * 0.5) - minDistance,
            PortFlags.AutoOrientNodes, cost));
        candidates.Add(PortCandidate.AtOffsetWithCost(-nodeLayout.Width * 0.5,
            (-nodeLayout.Height) * 0.5 + minDistance, PortFlags.AutoOrientNodes, cost));
        return candidates;
    }

    /// <summary>
    /// Rebuilds both sweep lists from scratch. Every node box goes into each list once, and the
    /// paths of edges that are not rerouted are added segment by segment. PrepareEvents then sorts
    /// each list and fills in the open counts.
    /// </summary>
    private void BuildSweepEvents(LayoutGraph graph)
    {
        verticalEvents.Clear();
        horizontalEvents.Clear();
        for (var nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
        {
            var node = nodeCursor.Node;
            var box = ((LayoutGraph) node.Graph).GetNodeLayout(node);
            // Horizontal list: the object opens at the box's left x and closes at its right x,
            // with its extent over y.
            var horizontalObject = new NodeSweepObject(node, box.X, box.Y, box.Width,
                box.Height);
            var horizontalOpen = new SweepEvent(true, box.X, box.Y,
                box.Y + box.Height, horizontalObject);
            var horizontalClose = new SweepEvent(false, box.X + box.Width, box.Y,
                box.Y + box.Height, horizontalObject);
            horizontalEvents.Add(horizontalOpen);
            horizontalEvents.Add(horizontalClose);
            // Vertical list: the same box with axes swapped, opening at the top y and closing at
            // the bottom y, with its extent over x.
            var verticalObject = new NodeSweepObject(node, box.Y, box.X, box.Height,
                box.Width);
            var verticalOpen = new SweepEvent(true, box.Y, box.X,
                box.X + box.Width, verticalObject);
            var verticalClose = new SweepEvent(false, box.Y + box.Height, box.X,
                box.X + box.Width, verticalObject);
            verticalEvents.Add(verticalOpen);
            verticalEvents.Add(verticalClose);
            // Walking only the in-edges visits each edge exactly once, at its target node.
            var edgeCursor = node.EnumerateInEdgeList();
            while (edgeCursor.IsValid)
            {
                var edge = edgeCursor.Edge;
                // Only edges that the provider marks as not affected become obstacles. Without a
                // provider none do, since every edge is then rerouted.
                if (affectedEdges != null && !affectedEdges.GetBoolValue(edge))
                {
                    Point2 previous = null;
                    for (var iterator = graph.GetPathList(edge).GetIterator();
                        iterator.HasNext;)
                    {
                        var point = (Point2) iterator.Next();
                        if (previous != null)
                        {
                            // Orders the segment's endpoints by x for the horizontal list and by y
                            // for the vertical list, so each open event precedes its close.
                            // Example: previous point (30, 5) followed by point (10, 5) gives left
                            // (10, 5) and right (30, 5).
                            Point2 left;
                            Point2 right;
                            if (point.X <= previous.X)
                            {
                                left = point;
                                right = previous;
                            }
                            else
                            {
                                left = previous;
                                right = point;
                            }

                            Point2 top;
                            Point2 bottom;
                            if (point.Y <= previous.Y)
                            {
                                top = point;
                                bottom = previous;
                            }
                            else
                            {
                                top = previous;
                                bottom = point;
                            }

                            // Each segment goes into both lists, with primary and secondary
                            // swapped for the vertical one.
                            AddSegmentEvents(horizontalEvents, left.X, left.Y, right.X, right.Y);
                            AddSegmentEvents(verticalEvents, top.Y, top.X, bottom.Y, bottom.X);
                        }

                        previous = point;
                    }
                }

                edgeCursor.Advance();
            }
        }

        // Sorting and counting must come after all additions, because AddCrossingCosts relies on
        // sorted lists with correct open counts.
        PrepareEvents(horizontalEvents);
        PrepareEvents(verticalEvents);
    }

    /// <summary>
    /// Chooses candidates for one end of an edge, in this order: an explicit candidate provider,
    /// then a port constraint on that end, then the defaults plus the built-in self-loop candidates
    /// for self-loops. The result is split so that each candidate names exactly one direction.
    /// </summary>
    private IObjectCollection GetPortCandidates(LayoutGraph graph, Edge edge, bool atSource)
    {
        ITypedAccessor candidateProvider;
        if (atSource)
            candidateProvider = graph.GetDataProvider(PortCandidate.SourceKey);
        else
            candidateProvider = graph.GetDataProvider(PortCandidate.TargetKey);
        IObjectCollection candidates = null;
        ITypedAccessor constraintProvider;
        // A candidate provider, when present, decides alone; port constraints are not consulted
        // even if its value yields no candidates.
        if (candidateProvider != null)
            candidates = CollectionUtils.AsCollection(candidateProvider.GetValue(edge));
        else
        {
            if (atSource)
                constraintProvider = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
            else
                constraintProvider = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
            if (constraintProvider != null)
            {
                var constraint = (PortSide) constraintProvider.GetValue(edge);
                if (constraint != null)
                {
                    candidates = new ObjectList();
                    // The constraint's side becomes a direction mask. A weak constraint turns into
                    // one direction-only candidate, a strong one into a fixed candidate at the
                    // edge's current port point relative to the node.
                    var direction = ToDirectionMask((sbyte) constraint.Side);
                    PortCandidate candidate;
                    if (constraint.Strong)
                    {
                        var location = !atSource
                            ? graph.GetTargetPointRel(edge)
                            : graph.GetSourcePointRel(edge);
                        candidate = PortCandidate.AtOffset(location.X, location.Y, (PortFlags) direction);
                    }
                    else
                        candidate = PortCandidate.ForDirection((PortFlags) direction);
                    candidates.Add(candidate);
                }
            }
        }

        // Reached when no provider yields candidates. The defaults are copied so the shared list
        // stays unchanged when self-loop candidates are added.
        if (candidates == null)
        {
            candidates = new ObjectList((IObjectCollection) defaultCandidates);
            if (edge.SelfLoop)
                candidates.AddAll(
                    CreateSelfLoopCandidates(graph.GetNodeLayout(atSource ? edge.Source : edge.Target)));
        }

        // Candidates from a provider are used as given; the eight built-in self-loop candidates
        // are added only in the default case.
        return SplitCandidates(candidates);
    }

    /// <summary>
    /// Maps a port side value to a direction mask. 1, 2, 4 and 8 stay as they are, while 0 and
    /// every other value become 15, meaning all four directions. Example: 3 gives 15.
    /// </summary>
    private int ToDirectionMask(sbyte side)
    {
        switch (side)
        {
            case 0:
                side = 15;
                break;
            case 1:
                side = 1;
                break;
            case 2:
                side = 2;
                break;
            default:
                side = 15;
                break;
            case 4:
                side = 4;
                break;
            case 8:
                side = 8;
                break;
        }

        return side;
    }

    /// <summary>
    /// Turns each candidate into one candidate per direction flag it carries, keeping its cost and,
    /// for fixed candidates, its offset. Example: an unfixed candidate with all four flags and cost
    /// 2 becomes four direction-only candidates of cost 2. A null input or an empty result yields
    /// the shared default list, which callers must not modify.
    /// </summary>
    private IObjectCollection SplitCandidates(IObjectCollection candidates)
    {
        IObjectCollection result = new ObjectList();
        if (candidates == null)
            result = defaultCandidates;
        else
        {
            var iterator = candidates.GetIterator();
            while (iterator.HasNext)
            {
                var candidate = (PortCandidate) iterator.Next();
                if ((candidate.Direction & PortFlags.Sublayouter) == PortFlags.Sublayouter)
                {
                    if (!candidate.Fixed)
                        result.Add(PortCandidate.ForDirectionCost(PortFlags.Sublayouter, candidate.Cost));
                    else
                        result.Add(PortCandidate.AtOffsetWithCost(candidate.XOffset, candidate.YOffset, PortFlags.Sublayouter, candidate.Cost));
                }

                if ((candidate.Direction & PortFlags.SubLayoutOrient) == PortFlags.SubLayoutOrient)
                {
                    if (!candidate.Fixed)
                        result.Add(PortCandidate.ForDirectionCost(PortFlags.SubLayoutOrient, candidate.Cost));
                    else
                        result.Add(PortCandidate.AtOffsetWithCost(candidate.XOffset, candidate.YOffset, PortFlags.SubLayoutOrient, candidate.Cost));
                }

                if ((candidate.Direction & PortFlags.SwimLaneLayouter) == PortFlags.SwimLaneLayouter)
                {
                    if (!candidate.Fixed)
                        result.Add(PortCandidate.ForDirectionCost(PortFlags.SwimLaneLayouter, candidate.Cost));
                    else
                        result.Add(PortCandidate.AtOffsetWithCost(candidate.XOffset, candidate.YOffset, PortFlags.SwimLaneLayouter, candidate.Cost));
                }

                if ((candidate.Direction & PortFlags.AutoOrientNodes) != PortFlags.AutoOrientNodes)
                    continue;
                if (!candidate.Fixed)
                    result.Add(PortCandidate.ForDirectionCost(PortFlags.AutoOrientNodes, candidate.Cost));
                else
                    result.Add(PortCandidate.AtOffsetWithCost(candidate.XOffset, candidate.YOffset, PortFlags.AutoOrientNodes, candidate.Cost));
            }
        }

        // Candidates carrying none of the four flags produce nothing, and that case falls back to
        // the defaults.
        if (result.Empty)
            result = defaultCandidates;
        return result;
    }

    /// <summary>
    /// Builds one orthogonal route as a list of points. The coordinates are first turned so the
    /// source port faces toward smaller y. The route is then drawn with the Move helpers from the
    /// source port, following where the target box lies and which side the target port is on.
    /// Finally, the points pass through the rotation matrix.
    /// </summary>
    private ObjectLinkedList CreateRoute(LayoutGraph graph, Vertex sourceNode, Vertex targetNode, PortCandidate sourcePort,
        PortCandidate targetPort)
    {
        var sourceCandidate = sourcePort;
        var targetCandidate = targetPort;
        var route = new ObjectLinkedList();
        var sourceBox = graph.GetNodeLayout(sourceNode);
        var targetBox = graph.GetNodeLayout(targetNode);
        var sourceDirection = (int) sourceCandidate.Direction;
        var targetDirection = (int) targetCandidate.Direction;
        // Rotation matrix stored row by row; it stays the identity for source direction 1 and for
        // any value without its own case.
        var rotation = new double[4]
        {
            1.0,
            0.0,
            0.0,
            1.0
        };
        // Each case turns both boxes, the grid origin and the target direction by the same amount.
        // Example for direction 8: a point (x, y) becomes (-y, x), so the side at smallest x
        // becomes the side at smallest y, and the target direction moves one step along the cycle
        // 1, 4, 2, 8.
        switch (sourceDirection)
        {
            case 8:
                rotation[0] = 0.0;
                rotation[1] = 1.0;
                rotation[2] = -1.0;
                rotation[3] = 0.0;
                sourceBox = new NodeRectangle(-(sourceBox.Y + sourceBox.Height), sourceBox.X, sourceBox.Height,
                    sourceBox.Width);
                targetBox = new NodeRectangle(-(targetBox.Y + targetBox.Height), targetBox.X, targetBox.Height,
                    targetBox.Width);
                rotatedGridOrigin = new Point2(-gridOrigin.Y, gridOrigin.X);
                targetDirection = RotateDirection(targetDirection, 0);
                break;
            // Half turn: (x, y) becomes (-x, -y), and target directions move two steps in the
            // cycle, so 1 and 2 swap, as do 4 and 8.
            case 2:
                rotation[0] = -1.0;
                rotation[1] = 0.0;
                rotation[2] = 0.0;
                rotation[3] = -1.0;
                sourceBox = new NodeRectangle(-(sourceBox.X + sourceBox.Width), -(sourceBox.Y + sourceBox.Height),
                    sourceBox.Width, sourceBox.Height);
                targetBox = new NodeRectangle(-(targetBox.X + targetBox.Width), -(targetBox.Y + targetBox.Height),
                    targetBox.Width, targetBox.Height);
                rotatedGridOrigin = new Point2(-gridOrigin.X, -gridOrigin.Y);
                targetDirection = RotateDirection(targetDirection, 1);
                break;
            case 1:
            default:
                rotatedGridOrigin = gridOrigin;
                break;
            // (x, y) becomes (y, -x), so the side at largest x becomes the side at smallest y;
            // target directions move three steps in the cycle, for example 1 becomes 8.
            case 4:
                rotation[0] = 0.0;
                rotation[1] = -1.0;
                rotation[2] = 1.0;
                rotation[3] = 0.0;
                sourceBox = new NodeRectangle(sourceBox.Y, -(sourceBox.X + sourceBox.Width), sourceBox.Height,
                    sourceBox.Width);
                targetBox = new NodeRectangle(targetBox.Y, -(targetBox.X + targetBox.Width), targetBox.Height,
                    targetBox.Width);
                rotatedGridOrigin = new Point2(gridOrigin.Y, -gridOrigin.X);
                targetDirection = RotateDirection(targetDirection, 2);
                break;
        }

        // A movable source port is always placed at the middle of the turned box's top side
        // (direction 1), where every pattern starts moving up. With grid routing it shifts to the
        // nearest grid line, which needs rotatedGridOrigin already set.
        if (!sourcePort.Fixed)
            sourceCandidate = CreateCenteredCandidate(sourcePort, sourceBox, 1);
        else
        {
            // A fixed offset is turned the same way as the boxes. Example for direction 8: offset
            // (3, -4) becomes (4, 3), matching the mapping of (x, y) to (-y, x).
            var offsetX = (sourceCandidate.XOffset * rotation[0]) + (sourceCandidate.YOffset * rotation[2]);
            var offsetY = (sourceCandidate.XOffset * rotation[1]) + (sourceCandidate.YOffset * rotation[3]);
            sourceCandidate = PortCandidate.AtOffsetWithCost(offsetX, offsetY, sourceCandidate.Direction, sourceCandidate.Cost);
        }

        // A movable target port uses the turned target direction to pick its side.
        if (!targetPort.Fixed)
            targetCandidate = CreateCenteredCandidate(targetPort, targetBox, targetDirection);
        else
        {
            var offsetX = (targetCandidate.XOffset * rotation[0]) + (targetCandidate.YOffset * rotation[2]);
            var offsetY = (targetCandidate.XOffset * rotation[1]) + (targetCandidate.YOffset * rotation[3]);
            targetCandidate = PortCandidate.AtOffsetWithCost(offsetX, offsetY, targetCandidate.Direction, targetCandidate.Cost);
        }

        // Start and end are the port points in the turned frame: box center plus candidate offset.
        double startX;
        double startY;
        double endX;
        double endY;
        var routeAsLoop = false;
        // A self-loop skips the relative-position patterns and is drawn by the loop code further
        // down.
        if (sourceNode == targetNode)
        {
            var sourceCenterX = sourceBox.X + (0.5 * sourceBox.Width);
            var sourceCenterY = sourceBox.Y + (0.5 * sourceBox.Height);
            var targetCenterX = targetBox.X + (0.5 * targetBox.Width);
            var targetCenterY = targetBox.Y + (0.5 * targetBox.Height);
            startX = sourceCenterX + sourceCandidate.XOffset;
            startY = sourceCenterY + sourceCandidate.YOffset;
            endX = targetCenterX + targetCandidate.XOffset;
            endY = targetCenterY + targetCandidate.YOffset;
            route.Add(new Point2(sourceCenterX + sourceCandidate.XOffset, sourceCenterY + sourceCandidate.YOffset));
            routeAsLoop = true;
        }
        else
        {
            // Codes from GetRelativePosition, with below meaning larger y: 0 target below, 1
            // above, 2 right, 3 left, 4 lower right, 5 lower left, 6 upper right, 7 upper left.
            var relation = GetRelativePosition(sourceBox, targetBox);
            var sourceCenterX = sourceBox.X + (0.5 * sourceBox.Width);
            var sourceCenterY = sourceBox.Y + (0.5 * sourceBox.Height);
            var targetCenterX = targetBox.X + (0.5 * targetBox.Width);
            var targetCenterY = targetBox.Y + (0.5 * targetBox.Height);
            startX = sourceCenterX + sourceCandidate.XOffset;
            startY = sourceCenterY + sourceCandidate.YOffset;
            endX = targetCenterX + targetCandidate.XOffset;
            endY = targetCenterY + targetCandidate.YOffset;
            route.Add(new Point2(sourceCenterX + sourceCandidate.XOffset, sourceCenterY + sourceCandidate.YOffset));
            switch (relation)
            {
                case 8:
                    routeAsLoop = true;
                    break;
                // The target lies below while the port leaves upward, so every pattern first
                // clears the source top by minDistance and then goes around. sourceRight and
                // targetRight are the distances from the start x to each box's right side.
                case 0:
                {
                    var sourceRight = sourceBox.X + sourceBox.Width - startX;
                    var targetRight = targetBox.X + targetBox.Width - startX;
                    var deltaX = endX - startX;
                    var lower = sourceBox.Y + sourceBox.Height;
                    var upper = targetBox.Y;
                    // limit is where a detour would run just past the source, rounded to the grid
                    // when grid routing is on; HasRoomBetween then asks whether limit keeps
                    // minDistance from both boxes.
                    var limit = !gridRoutingEnabled
                        ? sourceBox.Y + sourceBox.Height + minDistance
                        : SnapToGrid(sourceBox.Y + sourceBox.Height + minDistance, true, true);
                    switch (targetDirection)
                    {
                        // Target port on the left side: the route passes right of both boxes, goes
                        // below the target, left past its left side, then up and right into the
                        // port.
                        case 8:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (targetRight > sourceRight)
                                MoveRight(route, targetRight + minDistance, true);
                            else
                                MoveRight(route, sourceRight + minDistance, true);
                            MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route), true);
                            MoveLeft(route, LastX(route) - targetBox.X + minDistance, true);
                            MoveUp(route, LastY(route) - endY, false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        // Target port on top: if the port lies more than sourceRight plus
                        // minDistance to the right, one move right and one down suffice. Otherwise
                        // the route passes the source's right side and enters the gap below the
                        // source, at minDistance if there is room, else at the gap's middle.
                        // Example: source bottom 100, target top 130, minDistance 10: limit 110
                        // leaves 20, so the route runs at y 110.
                        case 1:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (deltaX > sourceRight + minDistance)
                            {
                                MoveRight(route, deltaX, false);
                                MoveDown(route, endY - LastY(route), false);
                                break;
                            }

                            MoveRight(route, sourceRight + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                                MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route),
                                    true);
                            else
                                MoveDown(route,
                                    (sourceBox.Y + sourceBox.Height + ((targetBox.Y - (sourceBox.Y +
                                     sourceBox.Height)) * 0.5)) - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        // Target port on the bottom: the route goes around the right of both
                        // boxes, below the target, left to the port's x, then up.
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (targetRight > sourceRight)
                                MoveRight(route, targetRight + minDistance, true);
                            else
                                MoveRight(route, sourceRight + minDistance, true);
                            MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route), true);
                            MoveLeft(route, LastX(route) - endX, false);
                            MoveUp(route, LastY(route) - endY, false);
                            break;
                        // Target port on the right: the route passes right of both boxes, then
                        // goes down to the port's y and left into it.
                        case 4:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveRight(route, Math.Max(targetRight, sourceRight) + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // The target lies above, so the upward start already heads toward it. leftOfTarget
                // and rightOfTarget tell whether the start x lies outside the target box's x
                // range.
                case 1:
                {
                    var leftOfTarget = startX < targetBox.X;
                    var rightOfTarget = startX > targetBox.X + targetBox.Width;
                    switch (targetDirection)
                    {
                        // Target port on the left: from left of the box an L-shape (up, then
                        // right) reaches it. Otherwise the route goes up, left past the target's
                        // left side, up to the port's y, then right.
                        case 8:
                            if (leftOfTarget)
                            {
                                MoveUp(route, startY - endY, false);
                                MoveRight(route, endX - startX, false);
                                break;
                            }

                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveLeft(route, startX - targetBox.X + minDistance, true);
                            MoveUp(route, LastY(route) - endY, false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        // Target port on top: when the start lies beside the target, the route
                        // rises to minDistance above the target's top, crosses to the port's x and
                        // comes down. When the start lies under the target, the route first goes
                        // around the target's right side.
                        case 1:
                            if (leftOfTarget)
                            {
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                                MoveRight(route, endX - startX, false);
                            }
                            else if (rightOfTarget)
                            {
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                                MoveLeft(route, startX - endX, false);
                            }
                            else
                            {
                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                                MoveRight(route, (targetBox.X + targetBox.Width) - startX + minDistance, true);
                                MoveUp(route, sourceBox.Y - targetBox.Y, true);
                                MoveLeft(route, LastX(route) - endX, false);
                            }

                            MoveDown(route, endY - LastY(route), false);
                            break;
                        // Target bottom faces the source. The boxes' x ranges touch or overlap
                        // here, and a straight vertical segment is used whenever the fixed ports
                        // allow one; otherwise the route jogs sideways between the boxes. Example:
                        // source x 0..100 and target x 60..200 overlap over 60..100, with center
                        // 80.
                        case 2:
                        {
                            var overlapBegin = sourceBox.X;
                            if (targetBox.X > sourceBox.X)
                                overlapBegin = targetBox.X;
                            var overlapEnd = targetBox.X + targetBox.Width;
                            if (sourceBox.X + sourceBox.Width < targetBox.X + targetBox.Width)
                                overlapEnd = sourceBox.X + sourceBox.Width;
                            var overlapCenter = overlapBegin + (0.5 * (overlapEnd - overlapBegin));
                            // Both ports fixed: if their x values agree within Epsilon, a single
                            // vertical segment; otherwise up, across to the end x, and up again.
                            if (sourcePort.Fixed && targetPort.Fixed)
                            {
                                if (Math.Abs(startX - endX) < Epsilon)
                                {
                                    MoveUp(route, startY - endY, false);
                                    break;
                                }

                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                                MoveRight(route, endX - startX, false);
                                MoveUp(route, LastY(route) - endY, false);
                                break;
                            }

                            // Only the source is fixed: if the start x lies within the overlap,
                            // the route rises straight to the port's y at the start x. Otherwise
                            // it moves sideways to the overlap center first.
                            if (sourcePort.Fixed)
                            {
                                if (startX >= overlapBegin && startX <= overlapEnd)
                                {
                                    MoveUp(route, startY - endY, false);
                                    break;
                                }

                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                                MoveRight(route, overlapCenter - startX, false);
                                MoveUp(route, (sourceBox.Y - endY) - minDistance, false);
                                break;
                            }

                            if (targetPort.Fixed)
                            {
                                // Only the target is fixed: the route restarts at the target
                                // port's x on the source's top border, so the start point moves to
                                // line up with the target port.
                                if (endX >= overlapBegin && endX <= overlapEnd)
                                {
                                    route.Clear();
                                    route.Add(new Point2(endX, sourceBox.Y));
                                    MoveUp(route, startY - endY, false);
                                    break;
                                }

                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                                MoveRight(route, endX - startX, false);
                                MoveUp(route, (sourceBox.Y - endY) - minDistance, false);
                                break;
                            }

                            // Neither port is fixed: a single vertical segment at the overlap
                            // center, from the source top to the target bottom.
                            route.Clear();
                            route.Add(new Point2(overlapCenter, sourceBox.Y));
                            MoveUp(route, sourceBox.Y - (targetBox.Y + targetBox.Height), false);
                            break;
                        }
                        // Target port on the right side: from right of the box an L-shape reaches
                        // it; otherwise the route goes around the target's right side.
                        case 4:
                            if (rightOfTarget)
                            {
                                MoveUp(route, startY - endY, false);
                                MoveLeft(route, startX - endX, false);
                                break;
                            }

                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveRight(route, (targetBox.X + targetBox.Width) - startX + minDistance, true);
                            MoveUp(route, LastY(route) - endY, false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // The target lies to the right and the y ranges overlap. sourceDepth is how far
                // the start lies below the source top (0 for a centered port), targetDepth how far
                // it lies below the target top, and deltaY how much higher the end lies than the
                // start.
                case 2:
                {
                    var sourceDepth = startY - sourceBox.Y;
                    var targetDepth = startY - targetBox.Y;
                    var deltaY = startY - endY;
                    var lower = sourceBox.X + sourceBox.Width;
                    var upper = targetBox.X;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.X + sourceBox.Width + minDistance
                        : SnapToGrid(sourceBox.X + sourceBox.Width + minDistance, true, true);
                    switch (targetDirection)
                    {
                        // Target left side faces the source: an L-shape is used if the end lies at
                        // least sourceDepth plus minDistance above the start. Otherwise the
                        // vertical leg runs in the gap, minDistance right of the source or at the
                        // gap's middle.
                        case 8:
                            if (deltaY >= sourceDepth + minDistance)
                            {
                                MoveUp(route, deltaY, false);
                                MoveRight(route, endX - startX, false);
                                break;
                            }

                            MoveUp(route, sourceDepth + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                                MoveRight(route,
                                    ((sourceBox.X + sourceBox.Width) + minDistance) - LastX(route), true);
                            else
                                MoveRight(route,
                                    (targetBox.X - ((targetBox.X - (sourceBox.X + sourceBox.Width)) * 0.5))
                                    - LastX(route), false);
                            MoveDown(route, endY - LastY(route), false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        case 1:
                            // Target port on top: climb above whichever box top is higher (the
                            // larger depth), then cross and come down into the port.
                            if (sourceDepth > targetDepth)
                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            else
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveRight(route, endX - startX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        // Target port on the bottom: with room in the gap, the route goes right of
                        // the source, below the target, back to the port's x and up. Otherwise it
                        // goes around the source's left side and below the lower of the two
                        // bottoms.
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width - startX + minDistance, true);
                                MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route),
                                    true);
                                MoveRight(route, endX - LastX(route), false);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                                if (sourceBox.Y + sourceBox.Height + minDistance > targetBox.Y + targetBox.Height)
                                    MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route),
                                        true);
                                else
                                    MoveDown(route,
                                        targetBox.Y + targetBox.Height + minDistance - LastY(route), true);
                                MoveRight(route, endX - LastX(route), false);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            break;
                        // Target port on the right: above the higher top, right past the target,
                        // then down and left into the port.
                        case 4:
                            if (sourceDepth > targetDepth)
                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            else
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveRight(route, (targetBox.X + targetBox.Width) - startX + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // Mirror of the previous case with the target on the left; lower and upper bound
                // the gap from the target's right side to the source's left side.
                case 3:
                {
                    var sourceDepth = startY - sourceBox.Y;
                    var targetDepth = startY - targetBox.Y;
                    var deltaY = startY - endY;
                    var lower = targetBox.X + targetBox.Width;
                    var upper = sourceBox.X;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.X - minDistance
                        : SnapToGrid(sourceBox.X - minDistance, false, true);
                    switch (targetDirection)
                    {
                        case 8:
                            if (sourceDepth > targetDepth)
                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            else
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveLeft(route, startX - targetBox.X + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        case 1:
                            if (sourceDepth > targetDepth)
                                MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            else
                                MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveLeft(route, startX - endX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                                MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route),
                                    true);
                                MoveLeft(route, LastX(route) - endX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width - startX + minDistance, true);
                                if (sourceBox.Y + sourceBox.Height + minDistance > targetBox.Y + targetBox.Height)
                                {
                                    MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route),
                                        true);
                                    MoveLeft(route, LastX(route) - endX, false);
                                    MoveUp(route, LastY(route) - endY, false);
                                }
                                else
                                {
                                    MoveDown(route,
                                        targetBox.Y + targetBox.Height + minDistance - LastY(route), true);
                                    MoveLeft(route, LastX(route) - endX, false);
                                    MoveUp(route, LastY(route) - endY, false);
                                }
                            }

                            break;
                        case 4:
                            if (deltaY >= sourceDepth + minDistance)
                            {
                                MoveUp(route, deltaY, false);
                                MoveLeft(route, startX - endX, false);
                                break;
                            }

                            MoveUp(route, sourceDepth + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                                MoveLeft(route, startX - upper + minDistance, true);
                            else
                                MoveLeft(route,
                                    startX - targetBox.X - targetBox.Width -
                                    ((sourceBox.X - (targetBox.X + targetBox.Width)) * 0.5), false);
                            MoveDown(route, endY - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // Target to the lower right. Every pattern starts by rising past the source top.
                // For a left or bottom port the gap test decides the route: with room, the descent
                // runs right of the source; otherwise it runs left of the source (left port) or
                // right of the target (bottom port).
                case 4:
                {
                    var lower = sourceBox.X + sourceBox.Width;
                    var upper = targetBox.X;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.X + sourceBox.Width + minDistance
                        : SnapToGrid(sourceBox.X + sourceBox.Width + minDistance, true, true);
                    switch (targetDirection)
                    {
                        case 8:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                                MoveRight(route, sourceBox.X + sourceBox.Width + minDistance - startX, true);
                            else
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        case 1:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveRight(route, endX - startX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width + minDistance - startX, true);
                                MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route),
                                    true);
                                MoveRight(route, endX - LastX(route), false);
                            }
                            else
                            {
                                MoveRight(route, targetBox.X + targetBox.Width + minDistance - startX, true);
                                MoveDown(route, targetBox.Y + targetBox.Height + minDistance - LastY(route),
                                    true);
                                MoveLeft(route, LastX(route) - endX, false);
                            }

                            MoveUp(route, LastY(route) - endY, false);
                            break;
                        case 4:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveRight(route, (targetBox.X + targetBox.Width) - startX + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // Target to the lower left. For a bottom or right port, room in the gap between
                // the target's right side and the source's left side sends the route left of the
                // source; otherwise it goes right of the source.
                case 5:
                {
                    var lower = targetBox.X + targetBox.Width;
                    var upper = sourceBox.X;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.X - minDistance
                        : SnapToGrid(sourceBox.X - minDistance, false, true);
                    switch (targetDirection)
                    {
                        case 8:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveLeft(route, startX - targetBox.X + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveRight(route, endX - LastX(route), false);
                            break;
                        case 1:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            MoveLeft(route, startX - endX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                                MoveDown(route, minDistance + targetBox.Y + targetBox.Height - LastY(route), true);
                                MoveLeft(route, LastX(route) - endX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width - startX + minDistance, true);
                                MoveDown(route, minDistance + targetBox.Y + targetBox.Height - LastY(route), true);
                                MoveLeft(route, LastX(route) - endX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            break;
                        case 4:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                            else
                                MoveRight(route, sourceBox.X + sourceBox.Width - startX + minDistance, true);
                            MoveDown(route, endY - LastY(route), false);
                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // Target to the upper right; here the gap tested is the vertical one between the
                // target bottom and the source top.
                case 6:
                {
                    var lower = targetBox.Y + targetBox.Height;
                    var upper = sourceBox.Y;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.Y - minDistance
                        : SnapToGrid(sourceBox.Y - minDistance, false, false);
                    switch (targetDirection)
                    {
                        // Target port on the left side: a plain L-shape, up to the port's y, then
                        // right.
                        case 8:
                            MoveUp(route, startY - endY, false);
                            MoveRight(route, endX - startX, false);
                            break;
                        case 1:
                            MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveRight(route, endX - startX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        // Target port on the bottom: with room in the vertical gap, the route
                        // crosses to the port's x inside the gap and rises. Otherwise it first
                        // goes around the source's left side and under the source.
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveRight(route, endX - startX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                                MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route), true);
                                MoveRight(route, endX - LastX(route), false);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            break;
                        // Target port on the right: with room, the route passes right of the
                        // target and rises to the port's y. Otherwise it first goes around and
                        // under the source. Both ways end with a move left into the port.
                        case 4:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveRight(route, targetBox.X + targetBox.Width - startX + minDistance, true);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveLeft(route, startX - sourceBox.X + minDistance, true);
                                MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route), true);
                                MoveRight(route,
                                    (targetBox.X + targetBox.Width + minDistance) - LastX(route), true);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            MoveLeft(route, LastX(route) - endX, false);
                            break;
                    }

                    break;
                }
                // Target to the upper left: the mirror of the previous case, with left and right
                // exchanged.
                case 7:
                {
                    var lower = targetBox.Y + targetBox.Height;
                    var upper = sourceBox.Y;
                    var limit = !gridRoutingEnabled
                        ? sourceBox.Y - minDistance
                        : SnapToGrid(sourceBox.Y - minDistance, false, false);
                    switch (targetDirection)
                    {
                        case 8:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveLeft(route, startX - targetBox.X + minDistance, true);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width - startX + minDistance, true);
                                MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route), true);
                                MoveLeft(route, LastX(route) - targetBox.X + minDistance, true);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            MoveRight(route, endX - LastX(route), false);
                            break;
                        case 1:
                            MoveUp(route, startY - targetBox.Y + minDistance, true);
                            MoveLeft(route, startX - endX, false);
                            MoveDown(route, endY - LastY(route), false);
                            break;
                        case 2:
                            MoveUp(route, startY - sourceBox.Y + minDistance, true);
                            if (HasRoomBetween(lower, upper, limit))
                            {
                                MoveLeft(route, startX - endX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }
                            else
                            {
                                MoveRight(route, sourceBox.X + sourceBox.Width + minDistance - LastX(route), true);
                                MoveDown(route, sourceBox.Y + sourceBox.Height + minDistance - LastY(route), true);
                                MoveLeft(route, LastX(route) - endX, false);
                                MoveUp(route, LastY(route) - endY, false);
                            }

                            break;
                        case 4:
                            MoveUp(route, startY - endY, false);
                            MoveLeft(route, startX - endX, false);
                            break;
                    }

                    break;
                }
            }
        }

        // Loop pattern used for self-loops: climb above the box by loopDistance, then come around
        // to the target port's side. Example: a 60 by 40 box gives loopDistance 20.
        if (routeAsLoop)
        {
            var loopDistance = Math.Min(sourceBox.Height, sourceBox.Width) / 2.0;
            MoveUp(route, startY - sourceBox.Y + loopDistance, true);
            switch (targetDirection)
            {
                case 8:
                    MoveLeft(route, startX - sourceBox.X + loopDistance, true);
                    MoveDown(route, endY - LastY(route), false);
                    MoveRight(route, endX - LastX(route), false);
                    break;
                case 1:
                {
                    // Top to top: move left by the distance between the ports; if both share an x,
                    // move to the box's left side instead, then go down to the end y.
                    var offset = startX - endX;
                    if (offset != 0.0)
                        MoveLeft(route, offset, false);
                    else
                        MoveLeft(route, startX - sourceBox.X, false);
                    MoveDown(route, endY - LastY(route), false);
                    break;
                }
                case 2:
                    MoveLeft(route, startX - sourceBox.X + loopDistance, true);
                    MoveDown(route, sourceBox.Y + sourceBox.Height + loopDistance - LastY(route), true);
                    MoveRight(route, endX - LastX(route), false);
                    MoveUp(route, LastY(route) - endY, false);
                    break;
                case 4:
                    MoveRight(route, sourceBox.X + sourceBox.Width - startX + loopDistance, true);
                    MoveDown(route, endY - LastY(route), false);
                    MoveLeft(route, LastX(route) - endX, false);
                    break;
            }
        }

        // Multiplies each point the loop visits by the matrix, mapping (x, y) to (x*r0 + y*r1,
        // x*r2 + y*r3); this undoes the turn applied above. Example for direction 8: a turned
        // point (-y, x) returns to (x, y).
        for (var cell = route.FirstCell; cell != null; cell = cell.GetPrevious())
        {
            var point = (Point2) cell.Info;
            cell.Info = new Point2((point.XCoord * rotation[0]) + (point.YCoord * rotation[1]),
                (point.XCoord * rotation[2]) + (point.YCoord * rotation[3]));
        }

        return route;
    }

    /// <summary>
    /// Adds up the partial costs. Self-loops leave out length and pay the self-loop cost instead;
    /// all other edges do the reverse. Every part is virtual, so a subclass can reweight one
    /// without touching the others.
    /// </summary>
    protected virtual double ComputeCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate)
    {
        var lengthCost = ComputeLengthCost(edge, route, sourceCandidate, targetCandidate);
        var bendCosts = ComputeBendCost(edge, route, sourceCandidate, targetCandidate);
        var crossingCost = ComputeCrossingCost(edge, route, sourceCandidate, targetCandidate);
        var selfLoopCost = ComputeSelfLoopCost(edge, route, sourceCandidate, targetCandidate);
        var portCost = ComputePortCost(edge, route, sourceCandidate, targetCandidate);
        if (edge.SelfLoop)
            return bendCosts + crossingCost + selfLoopCost + portCost;
        return lengthCost + bendCosts + crossingCost + portCost;
    }

    /// <summary>
    /// The two candidates' own costs; for example, two built-in self-loop candidates add 0.2.
    /// </summary>
    protected virtual double ComputePortCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate) => sourceCandidate.Cost + targetCandidate.Cost;

    /// <summary>
    /// Every interior point counts as a bend. Example: a 4-point route with the default bendCost of
    /// 1 costs 2.
    /// </summary>
    protected virtual double ComputeBendCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate) => bendCost * (route.Count - 2);

    /// <summary>
    /// Penalizes a self-loop whose two ends use the same direction by bendCost plus 1, which is 2
    /// by default.
    /// </summary>
    protected virtual double ComputeSelfLoopCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate)
    {
        if (sourceCandidate.Direction == targetCandidate.Direction && edge.Source == edge.Target)
            return bendCost + 1.0;
        return 0.0;
    }

    /// <summary>
    /// Sums the segment lengths and maps the total L to 1 - 1/L, which stays below 1, so length
    /// mostly separates routes whose other costs tie. Example: length 50 gives 0.98 and length 100
    /// gives 0.99; zero length gives 0.
    /// </summary>
    protected virtual double ComputeLengthCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate)
    {
        double length = 0;
        Point2 previous = null;
        for (var iterator = route.GetIterator(); iterator.HasNext;)
        {
            var point = (Point2) iterator.Next();
            if (previous != null)
                length += previous.DistanceTo(point);
            previous = point;
        }

        if (length <= 0.0)
            return 0;
        return 1.0 - (1.0 / length);
    }

    /// <summary>
    /// Costs each segment against the sweep list perpendicular to it: a vertical segment is a sweep
    /// position in the horizontal list, and a horizontal segment is one in the vertical list.
    /// </summary>
    protected virtual double ComputeCrossingCost(Edge edge, ObjectLinkedList route, PortCandidate sourceCandidate,
        PortCandidate targetCandidate)
    {
        double cost = 0;
        // With all three weights at zero, the sweep queries are skipped entirely.
        if (EdgeCrossingCost == 0.0 && EdgeOverlapCost == 0.0 && NodeCrossingCost == 0.0)
            return cost;
        Point2 previous = null;
        for (var iterator = route.GetIterator(); iterator.HasNext;)
        {
            var point = (Point2) iterator.Next();
            if (previous != null)
            {
                // A fresh stamp for each segment, so an object is counted at most once per segment
                // but can be counted again for the next one.
                sweepStamp++;
                if (Math.Abs(point.X - previous.X) <= Epsilon)
                    cost = AddCrossingCosts(edge, cost, horizontalEvents, point.X, Math.Min(point.Y, previous.Y),
                        Math.Max(point.Y, previous.Y));
                else
                {
                    // A segment off both axes by more than Epsilon throws; a zero-length segment
                    // is costed as a vertical one.
                    if (Math.Abs(point.Y - previous.Y) > Epsilon)
                        throw new InvalidOperationException("Edge is not routed orthogonally!");
                    cost = AddCrossingCosts(edge, cost, verticalEvents,
                        point.Y, Math.Min(point.X, previous.X),
                        Math.Max(point.X, previous.X));
                }
            }

            previous = point;
        }

        return cost;
    }

    /// <summary>
    /// Adds the cost of every object open at position. Starting from the last event not after
    /// position, it walks backward. Objects whose close event it passes ended before position and
    /// are marked; each unmarked open event is charged. The walk stops once that first event's
    /// openEventCount opens are found, or at the list start.
    /// </summary>
    private double AddCrossingCosts(Edge edge, double cost, IObjectList events, double position,
        double rangeBegin, double rangeEnd)
    {
        // FindEventIndex returns the first index past position, so subtracting one gives the last
        // event not after it, or -1 when position comes before every event.
        var index = FindEventIndex(position, events) - 1;
        if (index >= 0)
        {
            var sweepEvent = (SweepEvent) events.GetElementAt(index);
            var remaining = sweepEvent.openEventCount;
            while (remaining != 0 && sweepEvent != null)
            {
                // A close event met while walking back means its object ended before position, so
                // that object's open event, met later, must be skipped.
                if (!sweepEvent.isOpen)
                    sweepEvent.graphicalObject.eventIndex = sweepStamp;
                else if (sweepEvent.isOpen && sweepEvent.graphicalObject.eventIndex != sweepStamp)
                {
                    cost += sweepEvent.graphicalObject.GetCrossingCost(edge, position, rangeBegin, rangeEnd, this);
                    remaining--;
                }

                // Steps one event back and stops after index 0.
                sweepEvent = index > 0 ? (SweepEvent) events.GetElementAt(--index) : null;
            }
        }

        return cost;
    }

    /// <summary>
    /// Binary search for the first event lying after position. An open event exactly at position
    /// counts as before it and a close event as after it. Returns 0 for an empty list or when
    /// position precedes all events. Example: events open at 10 and close at 20, with position 20,
    /// give index 1.
    /// </summary>
    private int FindEventIndex(double position, IObjectList events)
    {
        if (events.Empty)
            return 0;
        if (((SweepEvent) events.GetElementAt(0)).x > position)
            return 0;
        var low = 0;
        var high = events.Count;
        while (true)
        {
            var middle = (low + high) / 2;
            var sweepEvent = (SweepEvent) events.GetElementAt(middle);
            if (sweepEvent.x < position)
                low = middle;
            else if (sweepEvent.x > position)
                high = middle;
            else if (sweepEvent.isOpen)
                low = middle;
            else
                high = middle;
            if (high - low <= 1)
                break;
        }

        return high;
    }

    /// <summary>
    /// Binary search with CompareTo for the slot after the last event not greater than newEvent, so
    /// equal events keep their insertion order; the shortcuts handle insertion at the front and at
    /// the back.
    /// </summary>
    private int FindInsertIndex(SweepEvent newEvent, IObjectList events)
    {
        if (events.Empty)
            return 0;
        if (((SweepEvent) events.GetElementAt(0)).CompareTo(newEvent) > 0)
            return 0;
        if (((SweepEvent) events.GetElementAt(events.Count - 1)).CompareTo(newEvent) < 0)
            return events.Count;
        var low = 0;
        var high = events.Count;
        while (true)
        {
            var middle = (low + high) / 2;
            var sweepEvent = (SweepEvent) events.GetElementAt(middle);
            if (sweepEvent.CompareTo(newEvent) > 0)
                high = middle;
            else
                low = middle;
            if (high - low <= 1)
                break;
        }

        return high;
    }

    /// <summary>
    /// True when position lies at least minDistance from both lower and upper. Example: lower 100,
    /// upper 130, position 110, minDistance 10: the distances are 10 and 20, both at least 10, so
    /// true.
    /// </summary>
    private bool HasRoomBetween(double lower, double upper, double position)
        => position - lower >= minDistance && upper - position >= minDistance;

    /// <summary>
    /// The route helpers read the last point, so a route must already hold its start point before
    /// any Move call.
    /// </summary>
    private double LastX(ObjectLinkedList route) => ((Point2)route.Last).X;

    private double LastY(ObjectLinkedList route) => ((Point2)route.Last).Y;

    /// <summary>
    /// Places a movable port at the middle of one side of the box, as offsets from the center: 8 is
    /// the side at smallest x, 4 at largest x, 2 at largest y, and 1 or any other value at smallest
    /// y. With grid routing, the coordinate along the side moves to the nearest grid line.
    /// </summary>
    private PortCandidate CreateCenteredCandidate(PortCandidate candidate, IRectangle box, int direction)
    {
        double xOffset;
        double yOffset;
        switch (direction)
        {
            case 8:
                xOffset = -box.Width * 0.5;
                yOffset = gridRoutingEnabled ? GetGridOffset(box.Y + (0.5 * box.Height), false) : 0.0;
                break;
            case 2:
                xOffset = gridRoutingEnabled ? GetGridOffset(box.X + (0.5 * box.Width), true) : 0.0;
                yOffset = box.Height * 0.5;
                break;
            case 1:
            default:
                xOffset = gridRoutingEnabled ? GetGridOffset(box.X + (0.5 * box.Width), true) : 0.0;
                yOffset = (-box.Height) * 0.5;
                break;
            case 4:
                xOffset = box.Width * 0.5;
                yOffset = gridRoutingEnabled ? GetGridOffset(box.Y + (0.5 * box.Height), false) : 0.0;
                break;
        }

        return PortCandidate.AtOffsetWithCost(xOffset, yOffset, candidate.Direction, candidate.Cost);
    }

    /// <summary>
    /// Signed offset from value to the nearest grid line on the given axis of the turned frame,
    /// preferring the upper line on a tie. Example: origin 0, width 10, value 23: down is -3 and up
    /// is 7, so the result is -3.
    /// </summary>
    private double GetGridOffset(double value, bool horizontal)
    {
        if (gridRoutingEnabled && gridWidth > 0.0)
        {
            var origin = horizontal ? rotatedGridOrigin.X : rotatedGridOrigin.Y;
            var down = Math.Floor((value - origin) / gridWidth) * gridWidth + origin - value;
            var up = (Math.Ceiling((value - origin) / gridWidth) * gridWidth) + origin - value;
            return Math.Abs(down) < Math.Abs(up) ? down : up;
        }

        return 0.0;
    }

    /// <summary>
    /// Classifies where the target box lies relative to the source box. If neither box lies wholly
    /// left or right of the other, the y order gives 0 or 1. Else, if neither lies wholly above or
    /// below, the x order gives 2 or 3. Else the diagonal quadrant gives 4 to 7. Boxes overlapping
    /// in both ranges are ordered by their top coordinates.
    /// </summary>
    private sbyte GetRelativePosition(IRectangle sourceBox, IRectangle targetBox)
    {
        sbyte relation = 0;
        var x = sourceBox.X;
        var y = sourceBox.Y;
        var width = sourceBox.Width;
        var height = sourceBox.Height;
        var x2 = targetBox.X;
        var y2 = targetBox.Y;
        var width2 = targetBox.Width;
        var height2 = targetBox.Height;
        var leftOf = x < x2 && x + width < x2;
        var rightOf = x > x2 && x > x2 + width2;
        var above = y < y2 && y + height < y2;
        var below = y > y2 && y > y2 + height2;
        if (!leftOf && !rightOf)
        {
            if (y + height < y2)
                relation = 0;
            else if (y > y2 + height2)
                relation = 1;
            else if (y < y2)
                relation = 0;
            else
                relation = 1;
        }
        else if (!above && !below)
        {
            if (x + width < x2)
                relation = 2;
            else if (x > x2 + width2)
                relation = 3;
            else if (x < x2)
                relation = 2;
            else
                relation = 3;
        }
        else if (x < x2)
        {
            if (y < y2)
                relation = 4;
            else if (y > y2)
                relation = 6;
        }
        else if (x > x2)
        {
            if (y < y2)
                relation = 5;
            else if (y > y2)
                relation = 7;
        }

        return relation;
    }

    /// <summary>
    /// Maps a direction mask to one flag in the cycle order 1, 4, 2, 8 (array indexes 0 to 3),
    /// keeping only the first bit found in that order. Example: mask 6 sets index 1.
    /// </summary>
    private static bool[] ToDirectionArray(int direction)
    {
        var directions = new bool[4];
        if ((direction & 1) != 0)
            directions[0] = true;
        else if ((direction & 4) != 0)
            directions[1] = true;
        else if ((direction & 2) != 0)
            directions[2] = true;
        else if ((direction & 8) != 0)
            directions[3] = true;
        return directions;
    }

    /// <summary>
    /// Inverse of ToDirectionArray for one set flag; any later set flag is ignored.
    /// </summary>
    private static int FromDirectionArray(bool[] directions)
    {
        var direction = 0;
        if (directions[0])
            direction |= 1;
        else if (directions[1])
            direction |= 4;
        else if (directions[2])
            direction |= 2;
        else if (directions[3])
            direction |= 8;
        return direction;
    }

    /// <summary>
    /// Turns a single direction by steps along the cycle 1, 4, 2, 8: quarterTurns 0 moves one step,
    /// 1 moves two and 2 moves three, and other values throw. A mask with none of the four bits
    /// gives 0. Example: direction 8 with quarterTurns 0 becomes 1.
    /// </summary>
    private int RotateDirection(int direction, sbyte quarterTurns)
    {
        var directions = ToDirectionArray(direction);
        int index;
        for (index = 0; index < directions.Length; index++)
        {
            var isSet = directions[index];
            if (isSet)
                break;
        }

        if (index == directions.Length)
            return FromDirectionArray(directions);

        int rotated;
        switch (quarterTurns)
        {
            default:
                throw new ArgumentException("Undefined angle given: " + quarterTurns);
            case 0:
                rotated = (index + 1) % directions.Length;
                break;
            case 1:
                rotated = (index + 2) % directions.Length;
                break;
            case 2:
                rotated = (index + 3) % directions.Length;
                break;
        }

        directions[rotated] = true;
        directions[index] = false;
        return FromDirectionArray(directions);
    }

    /// <summary>
    /// Rounds a coordinate up or down to a grid line of the turned grid origin, on x when
    /// horizontal is true and on y otherwise; without grid routing the value is returned unchanged.
    /// Example: origin 5, width 10, value 23: rounding up gives 25 and rounding down gives 15.
    /// </summary>
    private double SnapToGrid(double value, bool roundUp, bool horizontal)
    {
        if (gridRoutingEnabled)
        {
            if (roundUp)
            {
                if (horizontal)
                    return (Math.Ceiling((value - rotatedGridOrigin.X) / gridWidth) * gridWidth) + rotatedGridOrigin.X;
                return (Math.Ceiling((value - rotatedGridOrigin.Y) / gridWidth) * gridWidth) + rotatedGridOrigin.Y;
            }

            if (horizontal)
                return (Math.Floor((value - rotatedGridOrigin.X) / gridWidth) * gridWidth) + rotatedGridOrigin.X;
            return (Math.Floor((value - rotatedGridOrigin.Y) / gridWidth) * gridWidth) + rotatedGridOrigin.Y;
        }

        return value;
    }

    /// <summary>
    /// Appends a point below the last one (larger y). When snapping with grid routing, rounding
    /// goes in the direction of travel, so a positive move never ends up shorter than requested.
    /// </summary>
    private void MoveDown(ObjectLinkedList route, double distance, bool snap)
    {
        var x = LastX(route);
        var y = LastY(route);
        double newY;
        if (snap && gridRoutingEnabled)
            newY = SnapToGrid(y + distance, true, false);
        else
            newY = y + distance;
        route.Add(new Point2(x, newY));
    }

    /// <summary>
    /// Appends a point to the left (smaller x), rounding down onto the grid when snapping.
    /// </summary>
    private void MoveLeft(ObjectLinkedList route, double distance, bool snap)
    {
        var x = LastX(route);
        var y = LastY(route);
        double newX;
        if (snap && gridRoutingEnabled)
            newX = SnapToGrid(x - distance, false, true);
        else
            newX = x - distance;
        route.Add(new Point2(newX, y));
    }

    /// <summary>
    /// Appends a point to the right (larger x), rounding up onto the grid when snapping.
    /// </summary>
    private void MoveRight(ObjectLinkedList route, double distance, bool snap)
    {
        var x = LastX(route);
        var y = LastY(route);
        double newX;
        if (snap && gridRoutingEnabled)
            newX = SnapToGrid(x + distance, true, true);
        else
            newX = x + distance;
        route.Add(new Point2(newX, y));
    }

    /// <summary>
    /// Appends a point above (smaller y), rounding down onto the grid when snapping. Example: width
    /// 10, origin 0: y 53 moved up by 12 gives 41, which snaps to 40.
    /// </summary>
    private void MoveUp(ObjectLinkedList route, double distance, bool snap)
    {
        var x = LastX(route);
        var y = LastY(route);
        double newY;
        if (snap && gridRoutingEnabled)
            newY = SnapToGrid(y - distance, false, false);
        else
            newY = y - distance;
        route.Add(new Point2(x, newY));
    }

    /// <summary>
    /// Adds an open and a close event for one segment without keeping the order; BuildSweepEvents
    /// sorts the lists afterwards through PrepareEvents.
    /// </summary>
    private void AddSegmentEvents(IObjectList events, double startPrimary, double startSecondary, double endPrimary, double endSecondary)
    {
        SweepObject segment = new EdgeSweepObject(startPrimary, startSecondary, endPrimary, endSecondary);
        var openEvent = new SweepEvent(true, startPrimary, Math.Min(startSecondary, endSecondary), Math.Max(startSecondary, endSecondary),
            segment);
        var closeEvent = new SweepEvent(false, endPrimary, Math.Min(startSecondary, endSecondary), Math.Max(startSecondary, endSecondary),
            segment);
        events.Add(openEvent);
        events.Add(closeEvent);
    }

    /// <summary>
    /// Sorts the list and sets each event's openEventCount in one sweep. accumulated is a running
    /// measure of the backward-walk work. When it exceeds maxAccumulatedOpenCount at a new
    /// position, objects opened more than maxEventDistance events earlier get a close and a new
    /// open inserted at the current position, so later queries find their open event nearby.
    /// </summary>
    private void PrepareEvents(IObjectList events)
    {
        CollectionUtils.SortList(events);
        IObjectSet openObjects = new HashSet();
        var openCount = 0;
        var accumulated = 0;
        var lastPosition = double.MinValue;
        for (var i = 0; i < events.Count; i++)
        {
            var sweepEvent = (SweepEvent) events.GetElementAt(i);
            // Checked only when x advances, so all inserted events share the current event's
            // position.
            if (sweepEvent.x > lastPosition && accumulated > maxAccumulatedOpenCount)
            {
                IObjectList reopened = new ObjectList();
                for (var iterator = openObjects.GetIterator(); iterator.HasNext;)
                {
                    var openObject = (SweepObject) iterator.Next();
                    // Here eventIndex holds the list index of the object's latest open event.
                    if (i - openObject.eventIndex > maxEventDistance)
                    {
                        reopened.Add(openObject);
                        var closeEvent = openObject.CreateEvent(false, sweepEvent.x);
                        closeEvent.openEventCount = openCount = openCount - 1;
                        // Each insertion goes in front of the current event, and i moves past it
                        // so it keeps pointing at that event.
                        events.Add(i, closeEvent);
                        accumulated -= i - sweepEvent.graphicalObject.eventIndex;
                        i++;
                    }
                }

                // Reopens the objects in reverse order, each with the running open count, and
                // records the new open index in eventIndex.
                for (var j = reopened.Count - 1; j >= 0; j--)
                {
                    var openObject = (SweepObject) reopened.GetElementAt(j);
                    var openEvent = openObject.CreateEvent(true, sweepEvent.x);
                    openEvent.openEventCount = openCount = openCount + 1;
                    events.Add(i, openEvent);
                    openObject.eventIndex = i;
                    i++;
                    accumulated += openCount;
                }
            }

            lastPosition = sweepEvent.x;
            // An open event registers the object and its index. A close event removes the object,
            // subtracts its accumulated span and resets eventIndex to 0.
            if (sweepEvent.isOpen)
            {
                openObjects.Add(sweepEvent.graphicalObject);
                sweepEvent.graphicalObject.eventIndex = i;
                openCount++;
            }
            else
            {
                openObjects.Remove(sweepEvent.graphicalObject);
                accumulated -= i - sweepEvent.graphicalObject.eventIndex;
                sweepEvent.graphicalObject.eventIndex = 0;
                openCount--;
            }

            accumulated += openCount;
            // Stores the count after this event, which AddCrossingCosts later reads.
            sweepEvent.openEventCount = openCount;
        }
    }

    /// <summary>
    /// Inserts every segment of a chosen route into both sweep lists; the vertical list gets the
    /// points with x and y swapped, so y is primary there.
    /// </summary>
    private void RegisterRoute(ObjectLinkedList route)
    {
        Point2 previous = null;
        for (var iterator = route.GetIterator(); iterator.HasNext;)
        {
            var point = (Point2) iterator.Next();
            if (previous != null)
            {
                InsertSegmentEvents(new Point2(point.YCoord, point.XCoord), new Point2(previous.YCoord, previous.XCoord),
                    verticalEvents);
                InsertSegmentEvents(point, previous, horizontalEvents);
            }

            previous = point;
        }
    }

    /// <summary>
    /// Inserts one segment's open and close events into a sorted list while keeping every
    /// openEventCount correct; the point with the smaller X becomes the open end.
    /// </summary>
    private void InsertSegmentEvents(Point2 first, Point2 second, IObjectList events)
    {
        Point2 start;
        Point2 end;
        if (first.X <= second.X)
        {
            start = first;
            end = second;
        }
        else
        {
            start = second;
            end = first;
        }

        SweepObject segment = new EdgeSweepObject(start.X, start.Y, end.X, end.Y);
        var openEvent = new SweepEvent(true, start.X, start.Y, end.Y, segment);
        var closeEvent = new SweepEvent(false, end.X, end.Y, start.Y, segment);
        // Both slots are found on the unchanged list, and openIndex never exceeds closeIndex,
        // since the open event never sorts after the close.
        var closeIndex = FindInsertIndex(closeEvent, events);
        var openIndex = FindInsertIndex(openEvent, events);
        // The close event takes the count of the event before it, read before the increments
        // below; that equals the count once this segment has closed again.
        closeEvent.openEventCount = events.Count > closeIndex - 1 && closeIndex > 0 ? ((SweepEvent)events.GetElementAt(closeIndex - 1)).openEventCount : 0;
        // Every event between the two slots now sees one more open object.
        for (var j = openIndex; j < closeIndex; j++)
        {
            var sweepEvent = (SweepEvent) events.GetElementAt(j);
            sweepEvent.openEventCount++;
        }

        // The open event's count is the preceding event's count plus one for itself; that
        // preceding event is not among those just incremented.
        var previousCount = events.Count > openIndex - 1 && openIndex > 0 ? ((SweepEvent)events.GetElementAt(openIndex - 1)).openEventCount : 0;
        openEvent.openEventCount = previousCount + 1;
        // The close goes in first, at the higher index, so openIndex still points at the right
        // slot.
        events.Add(closeIndex, closeEvent);
        events.Add(openIndex, openEvent);
    }
}
