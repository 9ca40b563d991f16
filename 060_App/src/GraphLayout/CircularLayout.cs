/*
 * Places a graph's nodes so that a chosen subset lies on a circle in a chosen order, with the
 * remaining nodes inside it. ApplyLayout and ApplyLayoutInPlace pick ring nodes in one of three
 * ways: by a cost on ring-order edge lengths (SelectCircleNodes), from the sketch
 * (SelectCircleNodesRadially), or from an organic plus radial prelayout (LayoutCompact). A force
 * simulation then runs, in which a spring keeps inner nodes within the ring and
 * RadialCompactionStep widens it. RefineLayout then pushes nodes apart, rebuilds the ring from the
 * outermost nodes and spreads overlapping boxes. circleNodeMap, circleNodes, forceMap and
 * springForce are shared state that the nested hooks read during every layouter run, so they must
 * be set before the layouter starts.
 */
namespace GraphLayout;

using System;
using System.Collections;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using App.Layout;
using Graph.Styling;
using Graph.Anchoring;
using Algorithms;

internal class CircularLayout : LayoutAlgorithmBase
{
    /// <summary>
    /// Upper bound on the enlargement rounds in RefineLayout's overlap loop, so a pair that never
    /// separates cannot keep that loop going.
    /// </summary>
    private const int MaxSpreadSteps = 5;

    /// <summary>
    /// Per-node flag that is true once a node belongs to the ring. The selection methods and the
    /// RadialLayouter listener write it; the hooks, ResetPositions and ScaleInnerNodes read it.
    /// Each ApplyLayout or ApplyLayoutInPlace call creates a fresh map.
    /// </summary>
    private IMutableStore circleNodeMap;

    /// <summary>
    /// Per-node magnitude of the last spring force. TrackedSpringForce writes it and
    /// RadialCompactionStep reads it; it is only set up in LayoutWithSprings.
    /// </summary>
    private IMutableStore forceMap;

    /// <summary>
    /// Nodes that must stay on the ring; its size is also a lower bound on the ring node count in
    /// ApplyLayout.
    /// </summary>
    private NodeList previousOrder;

    /// <summary>
    /// The spring of the current simulation; RadialCompactionStep raises its limit as the ring
    /// grows.
    /// </summary>
    private SpringForce springForce;

    /// <summary>
    /// Total node count, used by InsertBetweenNeighbours to stop once every node is on the ring.
    /// </summary>
    private int nodeCount;

    /// <summary>
    /// Largest ring radius allowed when AutomaticRadius is set; RefineLayout scales larger drawings
    /// down to it.
    /// </summary>
    private double maxRadius;

    /// <summary>
    /// Nodes in the order handed to the layout; SelectCircleNodes uses a node's position here as
    /// its ring index.
    /// </summary>
    private NodeList orderedNodes;

    private bool compact;

    /// <summary>
    /// The ring nodes in ring order, which the base ApplyLayout calls place on the circle.
    /// </summary>
    private NodeList circleNodes;

    public virtual bool IsCompact() => compact;

    public virtual void SetCompact(bool value) => compact = value;

    public virtual NodeList CurrentOrder() => circleNodes;

    public virtual void SetPreviousOrder(NodeList order) => previousOrder = order;

    /// <summary>
    /// Caps the layouter's next run at maxTicks. The layouter's TerminationCriterion must be a
    /// SmoothedThresholdPolicy, or the cast throws InvalidCastException.
    /// </summary>
    public virtual void RunSteps(IterativeLayouter layouter, long maxTicks)
    {
        ((SmoothedThresholdPolicy)layouter.TerminationCriterion).MaxTicks = maxTicks;
    }

    internal override double ApplyLayout(INodeCursor nodes, double radius)
    {
        // The radius can never drop below the value derived from MinimalRingLength divided by 2π, so a
        // caller passing a small radius still gets at least that ring.
        this.maxRadius = Math.Max(this.MinimalRingLength / 6.283185307179586, radius);
        // A missing previous order is treated as empty so that its Count can be read below.
        if (this.previousOrder == null)
            this.previousOrder = [];

        // Lower bound on ring size: the larger of previousOrder's count and 4(√n − 1) + 1,
        // truncated. For n = 16 this gives 4·3 + 1 = 13; for n = 100 it gives 37.
        var minCircleCount = Math.Max(this.previousOrder.Count,
            (int)(4.0 * (Math.Sqrt(this.Graph.NodeTally) - 1.0) + 1.0));
        this.nodeCount = this.Graph.NodeTally;
        this.orderedNodes = new NodeList(nodes);
        // Graphs of eight nodes or fewer, and graphs that need more ring nodes than they have,
        // skip the simulation and put every node on the circle in input order. With n = 16 and
        // minCircleCount 13, 16 > 12 holds, so the simulation runs.
        if (this.Graph.NodeTally > 8 && this.Graph.NodeTally > minCircleCount - 1)
        {
            double result;
            this.circleNodeMap = this.Graph.CreateNodeMap();
            IterativeLayouter layouter = new IterativeLayouter(false);
            var coolDown = new CoolDownOptions();
            layouter.AddStage(coolDown);
            layouter.UseEnergyModel = true;
            // The tick budget grows with the number k of inner nodes as 1000·k^0.75, with a floor
            // of 500; for k = 16 it is 1000·8 = 8000.
            var maxTicks = Math.Max((long)(1000.0 *
                                           Math.Pow(this.Graph.NodeTally - this.circleNodes.Count, 0.75)), 500L);
            var termination = new SmoothedThresholdPolicy();
            termination.MaxTicks = maxTicks;
            termination.MinEnergy = 0.05;
            termination.MinSpeed = 0.03;
            layouter.TerminationCriterion = termination;
            // Before every step, node radii follow box size and ring nodes get unit mass. Both
            // hooks read circleNodes at that moment, so later changes to the ring take effect.
            layouter.AddPreStepHook(new SizeWeightUpdater(this));
            layouter.AddPreStepHook(new UnitWeightUpdater(this));
            if (this.compact)
                result = this.LayoutCompact(layouter, coolDown);
            else
                result = this.LayoutWithSprings(layouter, radius, minCircleCount, coolDown);
            // Both variants end in the same refinement, which receives the ring radius they
            // produced.
            result = this.RefineLayout(layouter, result, coolDown, this.PreferredEdgeLength);
            // The membership map is passed to RegisterNodeMap only after refinement, because every
            // pass up to then reads or writes it.
            this.Graph.RegisterNodeMap(this.circleNodeMap);
            return result;
        }

        // π/n is half the angular gap 2π/n between n evenly spaced positions; it becomes the start
        // angle for the base ring placement.
        var angle = 3.141592653589793 / this.Graph.NodeTally;
        this.InitialAngle = angle;
        this.circleNodes = this.orderedNodes;
        return base.ApplyLayout(this.orderedNodes.GetNodeCursor(), radius);
    }

    /// <summary>
    /// Builds the ring from a prelayout: optionally an organic layout, then centring on the origin,
    /// then a RadialLayouter. The radial layouter's result nodes become circleNodes, and its radius
    /// is returned.
    /// </summary>
    private double LayoutCompact(IterativeLayouter layouter, CoolDownOptions coolDown)
    {
        // When FromSketch is set, the current positions are kept as the starting point and no organic
        // prelayout runs.
        if (!this.FromSketch)
        {
            // Cleared here and refilled from the radial result at the end.
            this.circleNodes = [];
            EdgeList2 addedEdges;
            // Edges are added to join the graph only when it is not biconnected, and exactly the
            // returned list of added edges is removed after the organic pass.
            if (!GraphPredicates.IsBiconnected(this.Graph))
                addedEdges = ComponentAlgorithms.ConnectComponents(this.Graph);
            else
                addedEdges = [];
            var organic = new GroupAwareOrganicLayouter
            {
                Compactness = 0.3,
                Deterministic = true,
                NodeSizeAware = true,
                QualityTimeRatio = 0.5,
                PreferredEdgeLength = this.PreferredEdgeLength,
                MinimalNodeDistance = this.PreferredEdgeLength
            };
            organic.DisableAllStages();
            organic.Apply(this.Graph);
            if (addedEdges.Count > 0)
            {
                var edgeCursor = addedEdges.GetCursor2();
                while (edgeCursor.IsValid)
                {
                    var edge = edgeCursor.Edge;
                    this.Graph.RemoveEdge(edge);
                    edgeCursor.Advance();
                }
            }

            // Rescales so the farthest node lies at distance FixedRadius. If every node sits at the
            // origin, maxDistance is zero and this divides by zero.
            if (!this.AutomaticRadius)
            {
                var maxDistance = this.MaxDistanceFromOrigin();
                var rotator = new GraphRotator();
                rotator.ScaleFactor = this.FixedRadius / maxDistance;
                rotator.ApplyLayout(this.Graph);
            }
        }

        var radial = new RadialLayouter();
        radial.Listener(this.circleNodeMap);
        radial.SetAutoRadius(this.AutomaticRadius);
        // The bounding box of all nodes is shifted so its centre sits at the origin, because
        // AngleComparer, MaxDistanceFromOrigin and CollectOuterNodes all measure from (0, 0).
        var bounds = LayoutUtilities.GetNodesBounds(this.Graph, this.Graph.GetNodeCursor());
        var center = new Point2(bounds.CenterX, bounds.CenterY);
        var x = center.X;
        var y = center.Y;
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            this.Graph.MoveBy(node, -x, -y);
            cursor.Advance();
        }

        // Without a sketch the margin is MinimalNodeDistance; with one it is half the bounding-box
        // diagonal, so a 300 × 400 box gives √(150² + 200²) = 250.
        if (!this.FromSketch)
        {
            radial.Margin(this.MinimalNodeDistance);
            radial.Locked(false);
        }
        else
        {
            var halfHeight = bounds.Height / 2.0;
            var halfWidth = bounds.Width / 2.0;
            var halfDiagonal = Math.Sqrt(halfHeight * halfHeight + halfWidth * halfWidth);
            radial.Margin(halfDiagonal);
            radial.Locked(false);
        }

        if (!this.AutomaticRadius)
            radial.SetFallbackRadius(this.FixedRadius);
        radial.Apply(this.Graph);
        // The nodes the radial layouter placed become the ring in its order, and its radius is the
        // result.
        this.circleNodes = radial.ResultNodes();
        return radial.Radius();
    }

    /// <summary>
    /// Picks ring nodes, places them on a circle, then runs the simulation with a spring that
    /// bounds inner nodes by the ring and a hook that grows the ring from the recorded forces.
    /// Afterwards the outermost nodes, plus any inner nodes that join two adjacent ring nodes, form
    /// the new ring, which base.ApplyLayout places at the farthest node distance.
    /// </summary>
    private double LayoutWithSprings(IterativeLayouter layouter, double radius, int minCircleCount,
        CoolDownOptions coolDown)
    {
        this.forceMap = this.Graph.CreateNodeMap();
        double result;
        // In the sketch case with an anchored sequencer, the start angle is the direction from the
        // anchor to the first ring node.
        if (this.FromSketch && NodeSequencer is LayoutAlgorithmBase.AnchoredSequencer anchored)
        {
            this.SelectCircleNodesRadially();
            var first = this.circleNodes.GetFirstNode();
            var anchorX = anchored.GetAnchor().X;
            var anchorY = anchored.GetAnchor().Y;
            var angle = Math.Atan2(this.Graph.GetCenterY(first) - anchorY,
                this.Graph.GetCenterX(first) - anchorX);
            this.InitialAngle = angle;
            result = base.ApplyLayout(this.circleNodes.GetNodeCursor(), radius);
        }
        else
        {
            // Otherwise ring nodes come from the edge-length cost, with count set to the node
            // total, and the start angle is half the gap between the k ring positions.
            this.SelectCircleNodes(minCircleCount, this.Graph.NodeTally);
            var angle = 3.141592653589793 / this.circleNodes.GetNodeCursor().Size;
            this.InitialAngle = angle;
            result = base.ApplyLayout(this.circleNodes.GetNodeCursor(), radius);
        }

        // All inner nodes start at the origin before the simulation.
        this.ResetPositions();
        this.springForce = new TrackedSpringForce(this);
        // limit = radius and length = 0.2·radius, so the spring acts beyond reach = 0.8·radius.
        // For radius 100, a node at distance 90 gets strength (90 − 80)/20 = 0.5 towards the
        // spring's anchor.
        this.springForce.SetLimit(result);
        this.springForce.SetLength(0.2 * result);
        var calculator = new WeightedCalculator(this.springForce, WeightedCalculator.Quad, 0.0, 1.0);
        calculator.Factor = 1.0;
        calculator.TimeModel = WeightedCalculator.Constant;
        layouter.AddPreProcessor(calculator);
        // The compaction hook starts at the current radius and uses 0.2·radius both as growth step
        // and as threshold.
        var compaction = new RadialCompactionStep(this);
        layouter.AddStepHook(compaction);
        compaction.SetRadius(result);
        compaction.SetStep(0.2 * result);
        layouter.EdgeSpacing = this.PreferredEdgeLength;
        layouter.NodeSpacing = this.PreferredEdgeLength;
        coolDown.SecondaryValue = 2.0;
        layouter.ApplyLayout(this.Graph);
        // The hook and the spring calculator are removed because RefineLayout runs this same
        // layouter again with its own forces.
        layouter.RemoveStepHook(compaction);
        layouter.RemovePreProcessor(calculator);
        this.Graph.RegisterNodeMap(this.forceMap);
        // The new ring radius is the distance of the farthest node from the origin.
        result = this.MaxDistanceFromOrigin();
        // Nodes within max(MinimalNodeDistance/2, PreferredEdgeLength) of the outermost distance also join the ring.
        var margin = Math.Max(this.MinimalNodeDistance / 2.0, this.PreferredEdgeLength);
        this.CollectOuterNodes(result, margin);
        this.InsertBetweenNeighbours();
        var start = this.circleNodes.GetFirstNode();
        // The ring starts at its first node's current angle, so base placement begins where that
        // node already is.
        var startAngle = Math.Atan2(this.Graph.GetCenterY(start), this.Graph.GetCenterX(start));
        this.InitialAngle = startAngle;
        result = base.ApplyLayout(this.circleNodes.GetNodeCursor(), result);
        return result;
    }

    /// <summary>
    /// Final pass for every variant. It optionally shrinks the drawing to maxRadius, runs the
    /// layouter with node repulsion and a containment spring, then removes overlaps. It re-forms
    /// the ring from the outermost nodes and stretches inner nodes to fill the new ring. With
    /// AutomaticRadius it also spreads the whole drawing until the detected overlaps are gone or
    /// MaxSpreadSteps rounds have run. Returns the ring radius.
    /// </summary>
    private double RefineLayout(IterativeLayouter layouter, double radius, CoolDownOptions coolDown, double spacing)
    {
        // When AutomaticRadius is set, the drawing is scaled down to maxRadius but node sizes are kept, so
        // boxes may now overlap. The later loop handles that.
        if (this.AutomaticRadius && radius > this.maxRadius)
        {
            // For example, maxRadius 200 and radius 250 give a factor of 0.8.
            var factor = this.maxRadius / radius;
            var rotator = new GraphRotator();
            rotator.ScaleFactor = factor;
            rotator.ScaleNodeSize = false;
            rotator.ApplyLayout(this.Graph);
            radius = this.maxRadius;
        }

        coolDown.RangeValue = 3.0;
        layouter.NodeSpacing = spacing;
        layouter.EdgeSpacing = spacing;
        var repulsion = new WeightedCalculator(new NodeRepulsion(), WeightedCalculator.Linear, 0.0,
            Math.Max(spacing, this.MinimalNodeDistance));
        ((NodeRepulsion)repulsion.CoreCalculator).NodeSpacing = spacing;
        repulsion.Factor = 0.25;
        repulsion.TimeModel = WeightedCalculator.Linear05;
        layouter.AddPreProcessor(repulsion);
        // A fresh spring replaces any TrackedSpringForce left from LayoutWithSprings.
        this.springForce = new SpringForce();
        // With h as halfSpacing, limit = radius − h and length = h, so the spring acts beyond
        // radius − 2h. For radius 200, spacing 40 and MinimalNodeDistance 10: h = 20, limit = 180
        // and reach = 160.
        var halfSpacing = Math.Max(spacing / 2.0, this.MinimalNodeDistance / 2.0);
        this.springForce.SetLimit(radius - halfSpacing);
        this.springForce.SetLength(halfSpacing);
        var spring = new WeightedCalculator(this.springForce, WeightedCalculator.Quad, 0.0, 1.0);
        layouter.AddPreProcessor(spring);
        spring.Factor = 1.0;
        long ticks;
        // With automatic radius in the spring variant, the budget is ElapsedTicks from the
        // layouter's context; otherwise it is 1000·k^0.75 for k inner nodes. Either way at least
        // 200 ticks are allowed.
        if (this.AutomaticRadius && !this.compact)
            ticks = layouter.Context.ElapsedTicks;
        else
            ticks = (long)(1000.0 *
                           Math.Pow(this.Graph.NodeTally - this.circleNodes.Count,
                               0.75));

        this.RunSteps(layouter, Math.Max(200L, ticks));
        layouter.ApplyLayout(this.Graph);
        if (this.AutomaticRadius)
        {
            // With automatic radius, OverlapRemovalLayout separates boxes after the simulation,
            // using a sampler seeded with the constant 42.
            var sampler = new RandomSampler(42L);
            var overlapRemoval = new OverlapRemovalLayout(sampler, spacing);
            overlapRemoval.Apply(this.Graph);
        }

        // previousRadius keeps the radius the simulation was bounded by; radius becomes the
        // farthest node's distance.
        var previousRadius = radius;
        radius = this.MaxDistanceFromOrigin();
        // Ring membership is widened with a tolerance of half MinimalNodeDistance, and the ring is
        // re-sorted by angle.
        this.CollectOuterNodes(radius, this.MinimalNodeDistance / 2.0);
        var start = this.circleNodes.GetFirstNode();
        var startAngle = Math.Atan2(this.Graph.GetCenterY(start),
            this.Graph.GetCenterX(start));
        // With automatic radius the ring is placed anew at the measured radius; with a fixed
        // radius it is placed in place and radius keeps the measured value.
        if (this.AutomaticRadius)
        {
            this.InitialAngle = startAngle;
            radius = base.ApplyLayout(this.circleNodes.GetNodeCursor(), radius);
        }
        else
        {
            this.InitialAngle = startAngle;
            base.ApplyLayoutInPlace(this.circleNodes.GetNodeCursor(), 0.0);
        }

        // maxSize is the largest width or height among the ring nodes.
        var maxSize = 0.0;
        var cursor = this.circleNodes.GetNodeCursor();
        while (cursor.IsValid)
        {
            var size = this.Graph.GetRectangle(cursor.Node);
            maxSize = Math.Max(maxSize, size.Height);
            maxSize = Math.Max(maxSize, size.Width);
            cursor.Advance();
        }

        // Inner nodes are stretched when the ring, less one box size, is wider than the previous
        // bound. For example, previousRadius 100, radius 150 and maxSize 30 give (150 − 30)/100 =
        // 1.2. Factors of 1 or less leave them where they are.
        var scale = (radius - maxSize) / previousRadius;
        if (scale > 1.0)
            this.ScaleInnerNodes(scale);
        if (this.AutomaticRadius)
        {
            // Overlaps are found only once, on boxes widened by spacing/2. Each round then scales
            // every position by (r + g)/r, with g = max(maxSize/5, 5), and drops pairs that no
            // longer overlap. With r = 150 and maxSize 30, g = 6 and the first factor is 156/150 =
            // 1.04.
            var overlaps = this.FindOverlaps(this.Graph.GetNodeCursor(), spacing);
            this.RemoveResolvedOverlaps(overlaps, spacing);
            previousRadius = radius;
            var growth = Math.Max(maxSize / 5.0, 5.0);
            var steps = 0;
            while (!overlaps.Empty)
            {
                if (steps++ >= MaxSpreadSteps)
                    break;
                var next = previousRadius + growth;
                this.ScaleAll(next / previousRadius);
                this.RemoveResolvedOverlaps(overlaps, spacing);
                previousRadius = next;
            }
        }

        return radius;
    }

    /// <summary>
    /// Scales every node centre about the origin while keeping box sizes, so boxes move apart.
    /// </summary>
    private void ScaleAll(double factor)
    {
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            var x = this.Graph.GetCenterX(node);
            var y = this.Graph.GetCenterY(node);
            this.Graph.SetCenter(node, x * factor, y * factor);
            cursor.Advance();
        }
    }

    /// <summary>
    /// Grows a rectangle by amount on every side, so width and height each grow by 2·amount.
    /// </summary>
    private static Rectangle2 Enlarge(Rectangle2 rectangle, double amount)
    {
        return new Rectangle2(rectangle.X - amount, rectangle.Y - amount,
            rectangle.Width + 2.0 * amount, rectangle.Height + 2.0 * amount);
    }

    /// <summary>
    /// Drops pairs whose boxes are now at least spacing apart, or, when spacing is zero or less, no
    /// longer intersect.
    /// </summary>
    private void RemoveResolvedOverlaps(ObjectLinkedList overlaps, double spacing)
    {
        var cursor = overlaps.GetCursor();
        while (cursor.IsValid)
        {
            var pair = (OverlapPair)cursor.Current;
            if (!pair.StillOverlaps(spacing))
                overlaps.RemoveAt(cursor);
            cursor.Advance();
        }
    }

    /// <summary>
    /// Each box is grown by spacing/2 on every side, so nearby boxes and not only touching ones
    /// intersect. The sweep reports intersecting box pairs to the collector, which turns them into
    /// OverlapPair entries. The nodes cursor is consumed.
    /// </summary>
    private ObjectLinkedList FindOverlaps(INodeCursor nodes, double spacing)
    {
        ObjectLinkedList boxes = [];
        var half = spacing * 0.5;
        while (nodes.IsValid)
        {
            var node = nodes.Node;
            boxes.Add(new NodeBox(this, node, Enlarge(this.Graph.GetRectangle(node), half)));
            nodes.Advance();
        }

        var collector = new EdgePairCollector(this);
        IntervalSweep.SweepIntersections(boxes, collector);
        return collector.GetPairs();
    }

    /// <summary>
    /// Marks ring nodes by cost. previousOrder nodes are forced in with cost −1, and in a tree
    /// every leaf costs 0. Any other node costs the sum, over its edges, of the circular index
    /// distance to the other end minus one, so edges to ring-order neighbours cost nothing. Among
    /// the first count sorted nodes, a node is taken while fewer than minCount are chosen or when
    /// its cost is at most 0. The ring keeps orderedNodes order, then InsertBetweenNeighbours adds
    /// more.
    /// </summary>
    private void SelectCircleNodes(int minCount, int count)
    {
        var costMap = this.Graph.CreateNodeMap();
        var n = this.Graph.NodeTally;
        if (this.previousOrder != null)
        {
            var iterator = this.previousOrder.GetIterator();
            while (iterator.HasNext)
            {
                var node = (Vertex)iterator.Next();
                this.circleNodeMap.SetBool(node, true);
            }
        }

        // nodeArray and indexMap both follow orderedNodes, so a node's array index equals its ring
        // index.
        var nodeArray = this.orderedNodes.ToArray2();
        var indexMap = this.Graph.CreateNodeMap();
        var position = 0;
        var cursor = this.orderedNodes.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            indexMap.SetInt(node, position);
            cursor.Advance();
            ++position;
        }

        var isTree = TreeAlgorithms.IsTreeByTraversal(this.Graph);
        for (var index = 0; index < nodeArray.Length; ++index)
        {
            var node = nodeArray[index];
            if (this.circleNodeMap.GetBoolValue(node))
            {
                costMap.SetInt(node, -1);
                continue;
            }

            if (isTree && node.Degree == 1)
            {
                costMap.SetInt(node, 0);
                continue;
            }

            var cost = 0;
            var edges = node.EnumerateIncidentEdges();
            while (edges.IsValid)
            {
                var edge = edges.Edge;
                var otherIndex = indexMap.GetIntValue(edge.GetOpposite(node));
                int distance;
                // Circular distance minus one: with n = 10, index 2 and other 8, the result is
                // min(6, 4) − 1 = 3.
                if (index > otherIndex)
                    distance = Math.Min(index - otherIndex, otherIndex + n - index) - 1;
                else
                    distance = Math.Min(otherIndex - index, n + index - otherIndex) - 1;
                cost += distance;
                edges.Advance();
            }

            costMap.SetInt(node, cost);
        }

        // The array is sorted with a comparer built from costMap, and the selection loop below
        // walks nodes in that order.
        ArraySorter.Sort(nodeArray, ComparerFactory.ForEdgeIndex(costMap));
        var selected = 0;
        for (var index = 0; index < count; ++index)
        {
            var node = nodeArray[index];
            if (selected < minCount || costMap.GetIntValue(node) <= 0)
            {
                this.circleNodeMap.SetBool(node, true);
                ++selected;
            }
        }

        NodeList onCircle = [];
        var orderedCursor = this.orderedNodes.GetNodeCursor();
        while (orderedCursor.IsValid)
        {
            var node = orderedCursor.Node;
            if (this.circleNodeMap.GetBoolValue(node))
                onCircle.Add(node);
            orderedCursor.Advance();
        }

        this.circleNodes = onCircle;
        if (this.circleNodes.Count <= count)
            this.InsertBetweenNeighbours();
        // Both temporary maps are passed to RegisterNodeMap once selection is done.
        this.Graph.RegisterNodeMap(costMap);
        this.Graph.RegisterNodeMap(indexMap);
    }

    /// <summary>
    /// Repeatedly scans the non-ring nodes. A node with exactly two ring neighbours that are next
    /// to each other in circular ring order is inserted into circleNodes before whichever of the
    /// two comes first, and is marked in circleNodeMap. Passes repeat while any insertion happened,
    /// since a newly added node can make another qualify, and stop once every node is on the ring.
    /// </summary>
    private void InsertBetweenNeighbours()
    {
        // Nothing to do when the ring already holds every node.
        if (this.circleNodes.Count >= this.nodeCount)
            return;
        NodeList remaining = [];
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            if (!this.circleNodeMap.GetBoolValue(node))
                remaining.Add(node);
            cursor.Advance();
        }

        bool inserted;
        do
        {
            inserted = false;
            var remainingCursor = remaining.GetNodeCursor();
            while (remainingCursor.IsValid)
            {
                var node = remainingCursor.Node;
                NodeList circleNeighbours = [];
                var neighbours = node.EnumerateNeighborNodes();
                while (neighbours.IsValid)
                {
                    var neighbour = neighbours.Node;
                    if (this.circleNodeMap.GetBoolValue(neighbour))
                        circleNeighbours.Add(neighbour);
                    neighbours.Advance();
                }

                if (circleNeighbours.Count == 2)
                {
                    var first = circleNeighbours.GetFirstNode();
                    var last = circleNeighbours.GetLastNode();
                    var firstCell = this.circleNodes.FindCell(first);
                    var lastCell = this.circleNodes.FindCell(last);
                    if (this.circleNodes.GetNextCircular(firstCell) == lastCell)
                    {
                        this.circleNodes.InsertBefore(node, firstCell);
                        this.circleNodeMap.SetBool(node, true);
                        remaining.Remove(node);
                        inserted = true;
                    }
                    else if (this.circleNodes.GetNextCircular(lastCell) == firstCell)
                    {
                        this.circleNodes.InsertBefore(node, lastCell);
                        this.circleNodeMap.SetBool(node, true);
                        remaining.Remove(node);
                        inserted = true;
                    }
                }

                if (this.circleNodes.Count >= this.nodeCount)
                    return;
                remainingCursor.Advance();
            }
        } while (inserted);
    }

    /// <summary>
    /// Scales only inner nodes about the origin, leaving ring nodes where they are.
    /// </summary>
    private void ScaleInnerNodes(double factor)
    {
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            if (!this.circleNodeMap.GetBoolValue(node))
            {
                var x = this.Graph.GetCenterX(node);
                var y = this.Graph.GetCenterY(node);
                this.Graph.SetCenter(node, x * factor, y * factor);
            }

            cursor.Advance();
        }
    }

    /// <summary>
    /// Largest Euclidean distance of a node centre from the origin; 0 when there are no nodes.
    /// </summary>
    private double MaxDistanceFromOrigin()
    {
        var maxDistance = 0.0;
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            var x = this.Graph.GetCenterX(node);
            var y = this.Graph.GetCenterY(node);
            var distance = Math.Sqrt(x * x + y * y);
            maxDistance = Math.Max(maxDistance, distance);
            cursor.Advance();
        }

        return maxDistance;
    }

    /// <summary>
    /// Marks every node at least radius − tolerance from the origin, keeps nodes marked earlier,
    /// and makes all marked nodes the ring, sorted by polar angle. With radius 200 and tolerance 5,
    /// nodes at distance 195 or more are added.
    /// </summary>
    private void CollectOuterNodes(double radius, double tolerance)
    {
        NodeList outer = [];
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            var x = this.Graph.GetCenterX(node);
            var y = this.Graph.GetCenterY(node);
            var distance = Math.Sqrt(x * x + y * y);
            if (distance >= radius - tolerance)
                this.circleNodeMap.SetBool(node, true);
            if (this.circleNodeMap.GetBoolValue(node))
                outer.Add(node);
            cursor.Advance();
        }

        CollectionUtils.SortListWith(outer, new AngleComparer(this));
        this.circleNodes = outer;
    }

    /// <summary>
    /// In-place variant on FixedRadius. Without compact, it takes at least eight ring nodes by
    /// cost. If some nodes stay inside, the ring is placed, inner nodes go back to the origin and
    /// RefineLayout runs with spacing FixedRadius/√n (300/√25 = 60). Otherwise every node goes on
    /// the ring in input order. In compact mode it runs LayoutCompact, then RefineLayout with the
    /// same spacing.
    /// </summary>
    internal override void ApplyLayoutInPlace(INodeCursor nodes, double radius)
    {
        this.circleNodeMap = this.Graph.CreateNodeMap();
        this.orderedNodes = new NodeList(nodes);
        var layouter = new IterativeLayouter(false);
        var coolDown = new CoolDownOptions();
        layouter.AddStage(coolDown);
        layouter.UseEnergyModel = true;
        layouter.AddPreStepHook(new SizeWeightUpdater(this));
        layouter.AddPreStepHook(new UnitWeightUpdater(this));
        this.nodeCount = this.Graph.NodeTally;
        if (!this.compact)
        {
            this.SelectCircleNodes(8, this.nodeCount);
            if (this.Graph.NodeTally > 8 && this.Graph.NodeTally > this.circleNodes.Count)
            {
                var circleAngle = 3.141592653589793 / this.circleNodes.Count;
                this.InitialAngle = circleAngle;
                base.ApplyLayoutInPlace(this.circleNodes.GetNodeCursor(), 0.0);
                this.ResetPositions();
                this.RefineLayout(layouter, this.FixedRadius,
                    coolDown, this.FixedRadius / Math.Sqrt(this.Graph.NodeTally));
            }
            else
            {
                var angle = 3.141592653589793 / this.Graph.NodeTally;
                this.InitialAngle = angle;
                base.ApplyLayoutInPlace(this.orderedNodes.GetNodeCursor(), 0.0);
                this.circleNodes = this.orderedNodes;
                return;
            }
        }
        else
        {
            this.LayoutCompact(layouter, coolDown);
            this.RefineLayout(layouter, this.FixedRadius, coolDown,
                this.FixedRadius / Math.Sqrt(this.Graph.NodeTally));
        }

        this.Graph.RegisterNodeMap(this.circleNodeMap);
    }

    /// <summary>
    /// Moves every non-ring node to the origin, so the next simulation starts inner nodes from the
    /// centre.
    /// </summary>
    internal virtual void ResetPositions()
    {
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            if (!this.circleNodeMap.GetBoolValue(node))
                this.Graph.SetCenter(node, 0.0, 0.0);
            cursor.Advance();
        }
    }

    /// <summary>
    /// Takes nodes within two standard deviations of the mean distance from the centroid and places
    /// them radially. It then marks every node whose distance reaches the ring mean minus MinimalNodeDistance.
    /// </summary>
    private void SelectCircleNodesRadially()
    {
        var center = this.Centroid(this.Graph.GetNodeCursor());
        var sum = 0.0;
        var sumOfSquares = 0.0;
        var count = this.Graph.NodeTally;
        var cursor = this.Graph.GetNodeCursor();
        while (cursor.IsValid)
        {
            var node = cursor.Node;
            var distance = center.DistanceTo(this.Graph.GetCenter(node));
            sum += distance;
            sumOfSquares += distance * distance;
            cursor.Advance();
        }

        var mean = sum / count;
        // Sample variance from the running sums, (nΣd² − (Σd)²)/(n(n − 1)); rounding can make it
        // slightly negative, hence the clamp.
        var variance = (count * sumOfSquares - sum * sum) / (count * (count - 1.0));
        if (variance < 0.0)
            variance = 0.0;
        var deviation = Math.Sqrt(variance);
        NodeList outliers = [];
        // Outliers are only looked for when the spread exceeds 0.1. For example, mean 100 and
        // deviation 10 flag nodes nearer than 80 or farther than 120.
        if (deviation > 0.1)
        {
            var outlierCursor = this.Graph.GetNodeCursor();
            while (outlierCursor.IsValid)
            {
                var node = outlierCursor.Node;
                var distance = center.DistanceTo(this.Graph.GetCenter(node));
                if (distance < mean - 2.0 * deviation || distance > mean + 2.0 * deviation)
                    outliers.Add(node);
                outlierCursor.Advance();
            }
        }

        // Outliers are handed to the GraphMutator before the radial pass, and ProcessPending runs
        // after it. The RadialLayouter is centred at the centroid, with fixed radius mean and
        // circleNodeMap as its listener.
        var hider = new GraphMutator(this.Graph);
        hider.AddVertices(outliers);
        var radial = new RadialLayouter();
        radial.Locked(true);
        radial.Center(center);
        radial.Listener(this.circleNodeMap);
        radial.SetAutoRadius(false);
        radial.SetFallbackRadius(mean);
        radial.Margin(mean);
        radial.Locked(true);
        radial.Apply(this.Graph);
        var ring = radial.ResultNodes();
        hider.ProcessPending();
        // The centroid and mean distance are recomputed from the ring nodes the radial pass
        // returned. Every node at least ringMean − MinimalNodeDistance from that centroid is
        // marked, so ringMean 100 and distance 10 mark nodes from 90 outwards.
        center = this.Centroid(ring.GetNodeCursor());
        sum = 0.0;
        var ringCount = ring.Count;
        var ringCursor = ring.GetNodeCursor();
        while (ringCursor.IsValid)
        {
            var node = ringCursor.Node;
            var distance = center.DistanceTo(this.Graph.GetCenter(node));
            sum += distance;
            ringCursor.Advance();
        }

        var ringMean = sum / ringCount;
        var allCursor = this.Graph.GetNodeCursor();
        while (allCursor.IsValid)
        {
            var node = allCursor.Node;
            var distance = center.DistanceTo(this.Graph.GetCenter(node));
            if (distance >= ringMean - this.MinimalNodeDistance)
                this.circleNodeMap.SetBool(node, true);
            allCursor.Advance();
        }

        // previousOrder nodes are always kept on the ring.
        if (this.previousOrder != null)
        {
            var iterator = this.previousOrder.GetIterator();
            while (iterator.HasNext)
            {
                var node = (Vertex)iterator.Next();
                this.circleNodeMap.SetBool(node, true);
            }
        }

        this.circleNodes = [];
        // An anchored sequencer's anchor is set to the ring centre before ReduceGraph, and
        // LayoutWithSprings reads that anchor for the start angle. circleNodes keeps the
        // sequencer's order.
        var sequencer = NodeSequencer;
        if (sequencer is LayoutAlgorithmBase.AnchoredSequencer anchored)
            anchored.SetAnchor(new Point2(center.X, center.Y));
        this.orderedNodes = new NodeList(sequencer.ReduceGraph(this.Graph));
        var orderedCursor = this.orderedNodes.GetNodeCursor();
        while (orderedCursor.IsValid)
        {
            var node = orderedCursor.Node;
            if (this.circleNodeMap.GetBoolValue(node))
                this.circleNodes.AddLast(node);
            orderedCursor.Advance();
        }
    }

    /// <summary>
    /// Mean of the node centres. The cursor is reset first, so a cursor used earlier still covers
    /// every node; an empty cursor divides 0 by 0 and yields NaN.
    /// </summary>
    private Point2 Centroid(INodeCursor nodes)
    {
        var sumX = 0.0;
        var sumY = 0.0;
        nodes.Initialize();
        while (nodes.IsValid)
        {
            var node = nodes.Node;
            sumX += this.Graph.GetCenterX(node);
            sumY += this.Graph.GetCenterY(node);
            nodes.Advance();
        }

        var x = sumX / nodes.Size;
        var y = sumY / nodes.Size;
        return new Point2(x, y);
    }

    public CircularLayout()
    {
        // The ring starts empty, so the hooks and Count reads have a list before any layout runs.
        this.circleNodes = [];
    }

    /// <summary>
    /// Sweep visitor that records each reported pair of intersecting NodeBox entries as an
    /// OverlapPair of their nodes.
    /// </summary>
    internal class EdgePairCollector : IntervalSweep.IIntervalVisitor
    {
        private ObjectLinkedList pairs;

        private readonly CircularLayout layout;

        public virtual ObjectLinkedList GetPairs() => pairs;

        public virtual void Report(object first, object second)
        {
            var firstBox = (NodeBox)first;
            var secondBox = (NodeBox)second;
            pairs.Add(new OverlapPair(this.layout, firstBox.GetNode(),
                secondBox.GetNode()));
        }

        public EdgePairCollector(CircularLayout owner)
        {
            layout = owner;
            pairs = [];
        }
    }

    /// <summary>
    /// Two nodes whose enlarged boxes met; StillOverlaps re-checks their current rectangles.
    /// </summary>
    internal class OverlapPair(CircularLayout owner, Vertex source, Vertex target)
    {
        internal Vertex first = source;

        internal Vertex second = target;

        private readonly CircularLayout layout = owner;

        internal virtual bool StillOverlaps(double spacing)
        {
            if (spacing > 0.0)
            {
                var distance = RectangleUtils.RectangleDistance(this.layout.Graph.GetRectangle(this.first),
                    this.layout.Graph.GetRectangle(this.second));
                return distance < spacing;
            }

            return Rectangle2.Intersects(this.layout.Graph.GetRectangle(this.first),
                this.layout.Graph.GetRectangle(this.second));
        }
    }

    /// <summary>
    /// Pairs a node with its enlarged box; the sweep reads BoundingBox, not the node's current
    /// rectangle.
    /// </summary>
    internal class NodeBox(CircularLayout owner, Vertex vertex, Rectangle2 box) : IBoundingBoxHolder
    {
        private Vertex node = vertex;

        private Rectangle2 bounds = box;

        private readonly CircularLayout layout = owner;

        public virtual Vertex GetNode() => node;

        public virtual Rectangle2 BoundingBox => bounds;
    }

    /// <summary>
    /// Orders nodes by Atan2 of their centre around the origin, in increasing angle from just above
    /// −π up to π, which starts at the negative x axis.
    /// </summary>
    private sealed class AngleComparer(CircularLayout owner) : IComparer
    {
        private readonly CircularLayout layout = owner;

        int IComparer.Compare(object x, object y)
        {
            var first = (Vertex)x;
            var second = (Vertex)y;
            var firstAngle = Math.Atan2(this.layout.Graph.GetCenterY(first),
                this.layout.Graph.GetCenterX(first));
            var secondAngle = Math.Atan2(this.layout.Graph.GetCenterY(second),
                this.layout.Graph.GetCenterX(second));
            if (firstAngle < secondAngle)
                return -1;
            return firstAngle > secondAngle ? 1 : 0;
        }
    }

    /// <summary>
    /// Sets each node's simulation radius to the larger of the two values from GetWidth and
    /// GetHeight, so large boxes repel from farther away.
    /// </summary>
    internal class SizeWeightUpdater(CircularLayout owner) : IWorkItem
    {
        private readonly CircularLayout layout = owner;

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            var graph = model.GetBox();
            var cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                var node = cursor.Node;
                var state = model.GetNodeState(node);
                var radius = Math.Max(graph.GetWidth(node), graph.GetHeight(node));
                state.Radius = radius;
                cursor.Advance();
            }
        }
    }

    /// <summary>
    /// Before each step, gives every current ring node mass 1; other nodes are not touched.
    /// </summary>
    internal class UnitWeightUpdater(CircularLayout owner) : IWorkItem
    {
        private readonly CircularLayout layout = owner;

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            var cursor = this.layout.circleNodes.GetNodeCursor();
            while (cursor.IsValid)
            {
                var node = cursor.Node;
                var state = model.GetNodeState(node);
                state.Mass = 1.0;
                cursor.Advance();
            }
        }
    }

    /// <summary>
    /// Spring that also stores the length of its result vector per node in forceMap, for
    /// RadialCompactionStep to read.
    /// </summary>
    internal class TrackedSpringForce(CircularLayout owner) : SpringForce
    {
        private readonly CircularLayout layout = owner;

        public override IVector Evaluate(IVertex vertex, SimulationContext context,
            IMutableVector result)
        {
            base.Evaluate(vertex, context, result);
            this.layout.forceMap.SetDouble(vertex.GetNode(),
                result.GetLength());
            return result;
        }
    }

    /// <summary>
    /// Step hook that grows the ring radius from the spring forces recorded on inner nodes, moving
    /// ring nodes outward with it.
    /// </summary>
    internal class RadialCompactionStep(CircularLayout owner) : IWorkItem
    {
        private double step;

        private double radius;

        private readonly CircularLayout layout = owner;

        public virtual double GetStep() => step;

        public virtual void SetStep(double value) => step = value;

        public virtual double GetRadius() => radius;

        public virtual void SetRadius(double value) => radius = value;

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            var graph = model.GetBox();
            // Nothing to do without inner nodes, which also keeps the average below from dividing
            // by zero.
            if (graph.NodeTally - this.layout.circleNodes.Count <= 0)
                return;
            var weighted = 0.0;
            // Each inner node's recorded force is weighted by model.GetVertex(node).GetMinY()
            // divided by model.GetMaxX(), and the weighted sum is averaged over the inner nodes.
            var scale = 1.0 / model.GetMaxX();
            var cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                var node = cursor.Node;
                if (!this.layout.circleNodeMap.GetBoolValue(node))
                {
                    var relative = model.GetVertex(node).GetMinY() * scale;
                    weighted += this.layout.forceMap.GetDoubleValue(node) * relative;
                }

                cursor.Advance();
            }

            var average = weighted / (graph.NodeTally - this.layout.circleNodes.Count);
            var threshold = this.step;
            // growth = step · average · (1 − energy), and it must reach step, i.e. average·(1 −
            // energy) ≥ 1 for a positive step. With step 20, average 1.5 and energy 0.2, growth is
            // 24, the radius goes from 100 to 124 and ring positions scale by 1.24.
            var cooling = 1.0 - context.Energy;
            var growth = this.step * average * cooling;
            if (average != 0.0 && growth >= threshold)
            {
                var previous = this.radius;
                this.radius += growth;
                // The spring limit follows the radius, so inner nodes may move out with the ring.
                this.layout.springForce.SetLimit(this.radius);
                var factor = this.radius / previous;
                var circleCursor = this.layout.circleNodes.GetNodeCursor();
                while (circleCursor.IsValid)
                {
                    var node = circleCursor.Node;
                    var state = model.GetNodeState(node);
                    var x = state.GetX() * factor;
                    var y = state.GetY() * factor;
                    state.SetPosition(x, y, 0.0);
                    circleCursor.Advance();
                }
            }
        }
    }
}
