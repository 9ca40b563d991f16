/*
 * Assigns horizontal coordinates to nodes that are already sorted into rows, using two independent
 * placers. PositionOptimizer packs each row from the left and records each node's left and right
 * row neighbours in two node maps. It then shifts groups of crowded nodes toward the weighted mean
 * x of their edge partners, relaxes single nodes through a work queue, and straightens runs of
 * degree-one nodes into vertical lines. PolylineDrawer centres rows on the widest one and sweeps
 * down and then up, merging crowded nodes into chains that move as one; it then runs a fixed
 * number of per-node adjustment rounds. Both read and write node positions directly on
 * CurrentGraph, so each step works from the positions left by the step before.
 */
using System;
using Algorithms;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;

namespace Hierarchic.Layering
{
    // -------------------------------------------------------------------------------
    // PositionOptimizer Source
    // -------------------------------------------------------------------------------

    internal class PositionOptimizer : LayerPlacerBase
    {
        // Fields
        internal const bool EnableTrace = false;

        /// <summary>
        /// Shifts at or below this size are ignored by RelaxPositions, and HasRoomBetween subtracts
        /// it from gaps so that nodes exactly one separation apart still count as crowded.
        /// </summary>
        internal const double Epsilon = 1E-05;

        /// <summary>
        /// When true, MoveNode and AssignRowPositions round x to a multiple of nodeGridSize for
        /// real nodes and of edgeGridSize for dummy nodes.
        /// </summary>
        private bool snapToGrid = false;

        /// <summary>
        /// Set by InitializeState to the larger of the two edge distances, and never below 1.
        /// </summary>
        private double edgeGridSize = 0.0;

        /// <summary>
        /// Set by InitializeState to MinimalNodeDistance rounded down to a whole multiple of
        /// edgeGridSize.
        /// </summary>
        private double nodeGridSize = 0.0;

        /// <summary>
        /// Maps each node to the next node on its right in the same row, or null for the last node;
        /// AssignRowPositions fills it and the clamping, boundary and separation code reads it.
        /// </summary>
        protected IMutableStore rightNeighborMap = null;

        /// <summary>
        /// Mirror of rightNeighborMap: each node maps to the node on its left in its row, or null
        /// for the row's first node.
        /// </summary>
        protected IMutableStore leftNeighborMap = null;

        /// <summary>
        /// Each timer covers one phase. A method calls Toggle on entry and again before every
        /// return, so any new early exit must also toggle to keep the pair balanced.
        /// </summary>
        internal PausableTimer setupTiming = null;

        internal PausableTimer layoutTiming = null;

        internal PausableTimer assignTiming = null;

        internal PausableTimer chainTiming = null;

        internal PausableTimer alignTiming = null;

        internal PausableTimer relaxTiming = null;

        internal PausableTimer shiftTiming = null;

        internal PausableTimer collectTiming = null;

        internal PausableTimer averageTiming = null;

        internal PausableTimer clampTiming = null;

        internal PausableTimer energyTiming = null;

        internal PausableTimer distributeTiming = null;

        /// <summary>
        /// Weight of an edge whose two ends both have a dummyMap entry. With the defaults, such
        /// segments pull ten times harder than an edge between real nodes, which weighs 1.
        /// </summary>
        private double dummyEdgeWeight = 10.0;

        /// <summary>
        /// Weight of an edge with exactly one dummy end.
        /// </summary>
        private double mixedEdgeWeight = 2.0;

        /// <summary>
        /// Upper bound on shifting-and-relaxing rounds in ArrangeLayers; with 1, at most one round
        /// runs.
        /// </summary>
        private int maxIterations = 1;

        // Constructors
        public PositionOptimizer()
        {
            // Every timer is created with false before any phase can toggle it.
            setupTiming = new PausableTimer(false);
            layoutTiming = new PausableTimer(false);
            assignTiming = new PausableTimer(false);
            chainTiming = new PausableTimer(false);
            alignTiming = new PausableTimer(false);
            relaxTiming = new PausableTimer(false);
            shiftTiming = new PausableTimer(false);
            collectTiming = new PausableTimer(false);
            averageTiming = new PausableTimer(false);
            clampTiming = new PausableTimer(false);
            energyTiming = new PausableTimer(false);
            distributeTiming = new PausableTimer(false);
        }

        // Methods
        protected virtual void InitializeState()
        {
            // Must run before AssignRowPositions, because it creates the neighbour maps that
            // AssignRowPositions fills.
            setupTiming.Toggle();
            edgeGridSize = Math.Max(this.MinimalMultiEdgeDistance, this.MinimalEdgeDistance);
            if (edgeGridSize < 1.0)
            {
                edgeGridSize = 1.0;
            }
            // Example: MinimalNodeDistance 25 with an edge grid of 10 gives (int)2.5 = 2, so
            // nodeGridSize is 20.
            nodeGridSize = (int)(this.MinimalNodeDistance / edgeGridSize) * edgeGridSize;
            // Each map starts from one null slot per node, so every node begins with no neighbour
            // until AssignRowPositions links the rows.
            rightNeighborMap = MapFactory.NodeMapFromObjects(new object[this.CurrentGraph.NodeCount]);
            leftNeighborMap = MapFactory.NodeMapFromObjects(new object[this.CurrentGraph.NodeCount]);
            setupTiming.Toggle();
        }

        /// <summary>
        /// Order matters: state and neighbour maps first, then the packed start positions, then
        /// rounds of group shifting and relaxation judged by total energy, and finally chain
        /// straightening on the result.
        /// </summary>
        protected override void ArrangeLayers(NodeList[] layers, ITypedAccessor accessor)
        {
            layoutTiming.Toggle();
            InitializeState();
            AssignRowPositions(layers);
            double energy = ComputeTotalEnergy();
            // Starting from infinity lets the first round run whenever the initial energy is
            // finite.
            double previousEnergy = double.PositiveInfinity;
            int i = 0;
            while (i < maxIterations)
            {
                // Stops as soon as a round fails to lower the weighted horizontal edge length,
                // even if maxIterations allows more.
                if (energy >= previousEnergy)
                {
                    break;
                }
                zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
                i++;
                previousEnergy = energy;
                // First pass goes forward from the second row with direction -1, so segments
                // follow the weighted offsets of their outgoing edges.
                for (int j = 1; j < layers.Length; j++)
                {
                    ObjectLinkedList segments = this.BuildSegments(layers[j], -1);
                    this.ShiftEdgeGroup(segments, -1);
                }

                // Backward pass from the second-to-last row to the first row, with direction 1,
                // which averages over incoming edges.
                for (int k = layers.Length - 2; k >= 0; k--)
                {
                    ObjectLinkedList segments = this.BuildSegments(layers[k], 1);
                    this.ShiftEdgeGroup(segments, 1);
                }

                // Inner rows only, with direction 0, so both incoming and outgoing edges pull each
                // segment.
                for (int l = 1; l < (layers.Length - 1); l++)
                {
                    ObjectLinkedList segments = this.BuildSegments(layers[l], 0);
                    this.ShiftEdgeGroup(segments, 0);
                }

                this.RelaxPositions();
                energy = this.ComputeTotalEnergy();
            }
            zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
            // Chains are collected after the loop so they reflect the final relaxed positions.
            ObjectLinkedList chains = this.CollectChains();
            this.ApplyPathConstraints(chains);
            layoutTiming.Toggle();
        }

        /// <summary>
        /// Passes both neighbour maps to CurrentGraph.RegisterNodeMap.
        /// </summary>
        protected virtual void ReleaseNeighbors()
        {
            this.CurrentGraph.RegisterNodeMap(leftNeighborMap);
            this.CurrentGraph.RegisterNodeMap(rightNeighborMap);
        }

        /// <summary>
        /// For each chain, walks its cells and keeps a running intersection of the nodes' allowed
        /// centre intervals from GetBoundary. When the next interval no longer overlaps, the run so
        /// far is aligned to one x by AdjustCellRange, and a new run starts. Example: intervals
        /// [0,100] and [40,150] give [40,100]; a third interval [120,200] gives max 120 &gt; min
        /// 100, so the first two nodes move to 70 and the new run starts at [120,200]. All chains
        /// are repeated while any alignment reports a move; the return value tells whether anything
        /// moved.
        /// </summary>
        protected virtual bool ApplyPathConstraints(ObjectLinkedList chains)
        {
            assignTiming.Toggle();
            bool changed = false;
            // Reused two-slot buffers holding [left bound, right bound]; a side with no row
            // neighbour holds double.MinValue or double.MaxValue.
            double[] range = new double[2];
            double[] candidate = new double[2];
            double[] overlap = new double[2];
            bool moved;
            do
            {
                moved = false;
                GraphAlgorithms.ICursor cursor = chains.GetCursor();
                while (cursor.IsValid)
                {
                    NodeList chain = (NodeList)cursor.Current;
                    Vertex node = chain.GetFirstNode();
                    range[0] = this.GetBoundary(node, true);
                    range[1] = this.GetBoundary(node, false);
                    ChainLink start = chain.FirstCell;
                    // Steps by GetPrevious from the first cell, which is the same stepping
                    // AdjustCellRange uses, so start always comes before end in that walk.
                    for (ChainLink cell = chain.FirstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
                    {
                        node = (Vertex)cell.Info;
                        candidate[0] = this.GetBoundary(node, true);
                        candidate[1] = this.GetBoundary(node, false);
                        overlap[0] = Math.Max(range[0], candidate[0]);
                        overlap[1] = Math.Min(range[1], candidate[1]);
                        if (overlap[1] < overlap[0])
                        {
                            // GetNext gives the cell just before the current one in this walk,
                            // which is the last cell that still fit the current run.
                            ChainLink end = cell.GetNext();
                            // A run made of a single cell is not aligned.
                            if ((end != null) && !ReferenceEquals(end, start))
                            {
                                // moved is not reset between chains within one pass, so a move in
                                // any chain makes the whole do-while repeat.
                                moved |= this.AdjustCellRange(start, end, range);
                                changed |= moved;
                            }
                            // The cell that broke the overlap opens the next run with its own
                            // interval.
                            start = cell;
                            range[0] = candidate[0];
                            range[1] = candidate[1];
                        }
                        else
                        {
                            range[0] = overlap[0];
                            range[1] = overlap[1];
                        }
                    }
                    // Closes the final run, which reaches to the chain's last cell.
                    // AdjustCellRange may overwrite the range slots, but range is reloaded for the
                    // next chain.
                    moved |= this.AdjustCellRange(start, chain.LastCell, range);
                    changed |= moved;
                    cursor.Advance();
                }
            }
            while (moved);
            assignTiming.Toggle();
            return changed;
        }

        /// <summary>
        /// Builds maximal paths of chain nodes (see IsChainNode). From an unmarked chain node it
        /// walks back over single incoming edges while the predecessor is still a chain node, to
        /// find the path head, and then forward over single outgoing edges. Each node added is
        /// marked in chainOfNode so later cursor positions skip it. Example: a→b→c where each node
        /// has degree one on the path side gives one chain [a,b,c], whichever of the three the
        /// cursor meets first. Paths of one node are not returned.
        /// </summary>
        protected virtual ObjectLinkedList CollectChains()
        {
            chainTiming.Toggle();
            IMutableStore chainOfNode = MapFactory.NodeMapFromObjects(new object[this.CurrentGraph.NodeCount]);
            ObjectLinkedList chains = new ObjectLinkedList();
            INodeCursor nodes = this.CurrentGraph.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                if ((chainOfNode.GetValue(node) == null) && this.IsChainNode(node))
                {
                    while ((node.InDegree == 1) && this.IsChainNode(node.EnumerateInSourceNodes().Node))
                    {
                        node = node.EnumerateInSourceNodes().Node;
                    }

                    NodeList chain = new NodeList();
                    chain.Add(node);
                    chainOfNode.SetObject(node, chain);
                    while (node.OutDegree == 1)
                    {
                        node = node.EnumerateOutTargetNodes().Node;
                        if (!this.IsChainNode(node))
                        {
                            break;
                        }
                        chain.Add(node);
                        chainOfNode.SetObject(node, chain);
                    }
                    // Only chains of two or more nodes have anything to align.
                    if (chain.Count > 1)
                    {
                        chains.Add(chain);
                    }
                }
                nodes.Advance();
            }
            chainTiming.Toggle();
            return chains;
        }

        /// <summary>
        /// Moves every node from startCell through endCell to one shared centre x and returns true
        /// only if some node travelled more than 5 units. A bounded range uses its midpoint. An
        /// unbounded side is replaced by the extreme centre among the two end nodes and their
        /// single outside partners, and the target snaps to that side. Example: range [MinValue,
        /// 300], first at 120, last at 180, first's only predecessor at 90 gives lower 90 and
        /// target 90. The range array is overwritten in place.
        /// </summary>
        protected virtual bool AdjustCellRange(ChainLink startCell, ChainLink endCell, double[] range)
        {
            alignTiming.Toggle();
            bool moved = false;
            // A one-cell run returns early and toggles alignTiming first, keeping the timer pair
            // balanced.
            if (startCell == endCell)
            {
                alignTiming.Toggle();
                return false;
            }
            Vertex first = (Vertex)startCell.Info;
            Vertex last = (Vertex)endCell.Info;
            // Computed before the unbounded checks, which replace it whenever a side is open. If
            // both sides are open, the second check wins, so the target becomes the upper side.
            double target = (range[0] + range[1]) / 2.0;
            if (range[0] <= double.MinValue)
            {
                range[0] = Math.Min(this.CurrentGraph.GetCenterX(first), this.CurrentGraph.GetCenterX(last));
                double lower = range[0];
                if (first.InDegree == 1)
                {
                    lower = Math.Min(lower, this.CurrentGraph.GetCenterX(first.EnumerateInSourceNodes().Node));
                }
                if (last.OutDegree == 1)
                {
                    lower = Math.Min(lower, this.CurrentGraph.GetCenterX(last.EnumerateOutTargetNodes().Node));
                }
                range[0] = lower;
                // Keeps the range ordered when every observed centre lies right of the fixed right
                // bound.
                if (range[0] > range[1])
                {
                    range[0] = range[1];
                }
                target = range[0];
            }
            if (range[1] >= double.MaxValue)
            {
                range[1] = Math.Max(this.CurrentGraph.GetCenterX(first), this.CurrentGraph.GetCenterX(last));
                double upper = range[1];
                if (first.InDegree == 1)
                {
                    upper = Math.Max(upper, this.CurrentGraph.GetCenterX(first.EnumerateInSourceNodes().Node));
                }
                if (last.OutDegree == 1)
                {
                    upper = Math.Max(upper, this.CurrentGraph.GetCenterX(last.EnumerateOutTargetNodes().Node));
                }
                range[1] = upper;
                if (range[1] < range[0])
                {
                    range[1] = range[0];
                }
                target = range[1];
            }
            do
            {
                Vertex node = (Vertex)startCell.Info;
                // Small moves are still applied below but do not count, which lets the repeat loop
                // in ApplyPathConstraints settle.
                if (Math.Abs(this.CurrentGraph.GetCenterX(node) - target) > 5.0)
                {
                    moved = true;
                }
                this.CurrentGraph.SetCenter(node, target, this.CurrentGraph.GetCenterY(node));
                startCell = startCell.GetPrevious();
            }
            while (startCell != endCell.GetPrevious());
            alignTiming.Toggle();
            return moved;
        }

        /// <summary>
        /// True for in/out degrees (1,0), (1,1) and (0,1); false for isolated nodes and for any
        /// node with two or more edges on either side, such as (2,1) or (1,2).
        /// </summary>
        protected virtual bool IsChainNode(Vertex node)
        {
            if (node.InDegree == 1)
            {
                return (node.OutDegree < 2);
            }
            if (node.OutDegree != 1)
            {
                return false;
            }
            return (node.InDegree < 2);
        }

        /// <summary>
        /// Work-queue relaxation: all nodes start queued, and each popped node moves by its
        /// weighted offset over all incident edges, clamped against its row neighbours. When a node
        /// really moves, its neighbours that are currently out of the queue are queued again. The
        /// dequeued flag keeps a node from being queued twice at once. The NodeCount squared step
        /// cap bounds the work, for example at most 100 pops for 10 nodes.
        /// </summary>
        protected virtual void RelaxPositions()
        {
            relaxTiming.Toggle();
            int steps = 0;
            NodeList queue = new NodeList(this.CurrentGraph.GetNodeCursor());
            bool[] dequeued = new bool[this.CurrentGraph.NodeCount];
            while (!queue.Empty)
            {
                if (steps >= (this.CurrentGraph.NodeCount * this.CurrentGraph.NodeCount))
                {
                    break;
                }
                steps++;
                Vertex node = queue.PopNode();
                dequeued[node.Index] = true;
                double shift = this.ComputeWeightedOffset(node, node.EnumerateIncidentEdges());
                shift = this.ClampDisplacement(node, shift);
                // Moves of Epsilon or less are dropped and queue no neighbours, which lets the
                // queue drain.
                if (Math.Abs(shift) > Epsilon)
                {
                    this.MoveNode(node, shift);
                    for (INodeCursor neighbors = node.EnumerateNeighborNodes(); neighbors.IsValid; neighbors.Advance())
                    {
                        if (dequeued[neighbors.Node.Index])
                        {
                            dequeued[neighbors.Node.Index] = false;
                            queue.AddLast(neighbors.Node);
                        }
                    }
                }
            }
            relaxTiming.Toggle();
        }

        /// <summary>
        /// Each segment moves rigidly by the mean offset of its nodes, clamped on the side it moves
        /// toward. A segment holds consecutive row nodes with its leftmost node first, so only its
        /// first node can meet a left neighbour and only its last node a right one. A zero shift
        /// takes the second branch, and ClampDisplacement returns it unchanged.
        /// </summary>
        protected virtual void ShiftEdgeGroup(ObjectLinkedList groups, int direction)
        {
            shiftTiming.Toggle();
            GraphAlgorithms.ICursor cursor = groups.GetCursor();
            while (cursor.IsValid)
            {
                NodeList group = (NodeList)cursor.Current;
                double shift = this.AverageDisplacement(group.GetCursor(), direction);
                if (shift < 0.0)
                {
                    shift = this.ClampDisplacement(group.GetFirstNode(), shift);
                    this.MoveNodes(group.GetCursor(), shift);
                }
                else
                {
                    shift = this.ClampDisplacement((Vertex)group.Last, shift);
                    this.MoveNodes(group.GetCursor(), shift);
                }
                cursor.Advance();
            }
            shiftTiming.Toggle();
        }

        /// <summary>
        /// Starts with one segment per row node in row order and merges two adjacent segments when
        /// they are crowded and the left one wants to move right at least as much as the right one.
        /// Moving them separately would push them into each other. Example: touching segments
        /// wanting +8 and -3 merge and later move together by their combined mean. Sweeps repeat
        /// until no merge happens.
        /// </summary>
        protected virtual ObjectLinkedList BuildSegments(NodeList layer, int direction)
        {
            collectTiming.Toggle();
            ObjectLinkedList segments = new ObjectLinkedList();
            for (INodeCursor nodes = layer.GetNodeCursor(); nodes.IsValid; nodes.Advance())
            {
                NodeList segment = new NodeList();
                segment.Add(nodes.Node);
                segments.Add(segment);
            }
            bool merged;
            do
            {
                merged = false;
                ChainLink cell = segments.FirstCell;
                while (cell != null)
                {
                    NodeList left = (NodeList)cell.Info;
                    // The neighbour to the right is reached by GetPrevious, matching the row order
                    // from GetNodeCursor.
                    cell = cell.GetPrevious();
                    if (cell != null)
                    {
                        NodeList right = (NodeList)cell.Info;
                        // HasRoomBetween returns true when the gap between the left segment's last
                        // node and the right segment's first node is below the required
                        // separation, that is, when they already touch.
                        if (this.HasRoomBetween((Vertex)left.Last, right.GetFirstNode()))
                        {
                            double leftShift = this.AverageDisplacement(left.GetCursor(), direction);
                            double rightShift = this.AverageDisplacement(right.GetCursor(), direction);
                            if (leftShift >= rightShift)
                            {
                                merged = true;
                                left.AddFromCursor(right.GetCursor());
                                segments.RemoveCell(cell);
                                // Continues with the segment beyond the absorbed one; the enlarged
                                // segment is compared again in the next sweep of the do-while.
                                cell = cell.GetPrevious();
                            }
                        }
                    }
                }
            }
            while (merged);
            collectTiming.Toggle();
            return segments;
        }

        protected virtual LayoutGraph LayoutGraph
        {
            set
            {
                this.CurrentGraph = value;
            }
        }

        /// <summary>
        /// Weighted mean of (partner x minus node x) over the given edges. Example: weights 1 and
        /// 10 with offsets +20 and -5 give (20 - 50) / 11, about -2.73. A zero sum returns 0, which
        /// also covers a node with no edges, where the division would be 0/0.
        /// </summary>
        protected virtual double ComputeWeightedOffset(Vertex node, IEdgeCursor edges)
        {
            double weightedSum = 0.0;
            double totalWeight = 0.0;
            // Initialize rewinds the cursor, so callers may pass a freshly created enumeration or
            // a reused one.
            edges.Initialize();
            while (edges.IsValid)
            {
                Edge edge = edges.Edge;
                double weight = this.GetEdgeWeight(edge);
                totalWeight += weight;
                weightedSum += weight * (this.CurrentGraph.GetCenterX(edge.GetOpposite(node)) - this.CurrentGraph.GetCenterX(node));
                edges.Advance();
            }
            if (weightedSum == 0.0)
            {
                return 0.0;
            }
            return (weightedSum / totalWeight);
        }

        /// <summary>
        /// True only when other is node's direct right or left row neighbour and the gap between
        /// their borders, less Epsilon, is below the separation. Example: right border 100, left
        /// border 120, separation 20 gives 19.99999 &lt; 20, so true. Nodes that are not adjacent
        /// give false.
        /// </summary>
        protected virtual bool HasRoomBetween(Vertex node, Vertex other)
        {
            if (ReferenceEquals(this.rightNeighborMap.GetValue(node), other))
            {
                return ((this.GetLeftBorder(other) - this.GetRightBorder(node) - Epsilon) < this.GetSeparation(node, false));
            }
            if (ReferenceEquals(this.leftNeighborMap.GetValue(node), other))
            {
                return ((this.GetLeftBorder(node) - this.GetRightBorder(other) - Epsilon) < this.GetSeparation(node, true));
            }
            return false;
        }

        /// <summary>
        /// Caps a move so the node keeps at least its separation from the neighbour it moves
        /// toward. Example: left neighbour's right border 50, node's left border 80, separation 20
        /// gives a limit of -10, so -25 becomes -10. If the gap is already below the separation,
        /// the limit has the opposite sign and the result pushes the node away.
        /// </summary>
        protected virtual double ClampDisplacement(Vertex node, double shift)
        {
            clampTiming.Toggle();
            if (shift != 0.0)
            {
                if (shift < 0.0)
                {
                    Vertex leftNode = (Vertex)this.leftNeighborMap.GetValue(node);
                    if (leftNode != null)
                    {
                        shift = Math.Max(shift, (this.GetRightBorder(leftNode) - this.GetLeftBorder(node)) + this.GetSeparation(node, true));
                    }
                }
                else
                {
                    Vertex rightNode = (Vertex)this.rightNeighborMap.GetValue(node);
                    if (rightNode != null)
                    {
                        shift = Math.Min(shift, (this.GetLeftBorder(rightNode) - this.GetRightBorder(node)) - this.GetSeparation(node, false));
                    }
                }
            }
            clampTiming.Toggle();
            return shift;
        }

        /// <summary>
        /// Mean of ComputeWeightedOffset over the nodes. Direction -1 uses outgoing edges, 0 uses
        /// all incident edges, and any other value uses incoming edges. The callers pass segments
        /// that hold at least one node, so count is positive.
        /// </summary>
        protected virtual double AverageDisplacement(GraphAlgorithms.ICursor nodes, int direction)
        {
            averageTiming.Toggle();
            int count = 0;
            double total = 0.0;
            nodes.Initialize();
            while (nodes.IsValid)
            {
                count++;
                Vertex node = (Vertex)nodes.Current;
                switch (direction)
                {
                    case -1:
                        total += this.ComputeWeightedOffset(node, node.EnumerateOutEdgeList());
                        break;

                    case 0:
                        total += this.ComputeWeightedOffset(node, node.EnumerateIncidentEdges());
                        break;

                    default:
                        total += this.ComputeWeightedOffset(node, node.EnumerateInEdgeList());
                        break;
                }
                nodes.Advance();
            }
            averageTiming.Toggle();
            return (total / count);
        }

        /// <summary>
        /// Applies the shift and, when snapping, rounds to the nearest grid multiple by adding half
        /// a cell and truncating. Example: grid 20 and x 37 give (int)(47/20) = 2, so x becomes 40.
        /// Nodes without a dummyMap entry use the node grid, and dummy nodes use the finer edge
        /// grid.
        /// </summary>
        protected virtual void MoveNode(Vertex node, double shift)
        {
            double x = this.CurrentGraph.GetCenterX(node) + shift;
            if (this.snapToGrid)
            {
                if (this.dummyMap.GetValue(node) == null)
                {
                    x = ((int)((x + (this.nodeGridSize / 2.0)) / this.nodeGridSize)) * this.nodeGridSize;
                }
                else
                {
                    x = ((int)((x + (this.edgeGridSize / 2.0)) / this.edgeGridSize)) * this.edgeGridSize;
                }
            }
            this.CurrentGraph.SetCenter(node, x, this.CurrentGraph.GetCenterY(node));
        }

        protected virtual void MoveNodes(GraphAlgorithms.ICursor nodes, double shift)
        {
            nodes.Initialize();
            while (nodes.IsValid)
            {
                this.MoveNode((Vertex)nodes.Current, shift);
                nodes.Advance();
            }
        }

        /// <summary>
        /// Sums weight times absolute horizontal length, visiting each edge from both of its ends,
        /// so every edge counts twice. ArrangeLayers only compares totals, so the factor cancels.
        /// </summary>
        protected virtual double ComputeTotalEnergy()
        {
            energyTiming.Toggle();
            double energy = 0.0;
            for (INodeCursor nodes = this.CurrentGraph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
            {
                for (IEdgeCursor edges = nodes.Node.EnumerateIncidentEdges(); edges.IsValid; edges.Advance())
                {
                    Edge edge = edges.Edge;
                    energy += this.GetEdgeWeight(edge) * Math.Abs(this.CurrentGraph.GetCenterX(edge.Source) - this.CurrentGraph.GetCenterX(edge.Target));
                }
            }
            energyTiming.Toggle();
            return energy;
        }

        /// <summary>
        /// A node counts as dummy when dummyMap holds a value for it. Real to real gives 1, one
        /// dummy end gives mixedEdgeWeight, and two dummy ends give dummyEdgeWeight.
        /// </summary>
        protected virtual double GetEdgeWeight(Edge edge)
        {
            if (this.dummyMap.GetValue(edge.Source) == null)
            {
                if (this.dummyMap.GetValue(edge.Target) == null)
                {
                    return 1.0;
                }
                return (this.mixedEdgeWeight * 1.0);
            }
            if (this.dummyMap.GetValue(edge.Target) == null)
            {
                return (this.mixedEdgeWeight * 1.0);
            }
            return (this.dummyEdgeWeight * 1.0);
        }

        /// <summary>
        /// Returns the extreme centre x the node may take without breaking the separation from its
        /// neighbour on that side: the neighbour's facing border, plus or minus the separation,
        /// plus or minus the node's own half span. With no neighbour it returns double.MinValue or
        /// double.MaxValue, which AdjustCellRange treats as unbounded.
        /// </summary>
        protected virtual double GetBoundary(Vertex node, bool leftSide)
        {
            if (leftSide)
            {
                Vertex leftNode = (Vertex)this.leftNeighborMap.GetValue(node);
                if (leftNode == null)
                {
                    return double.MinValue;
                }
                return ((this.GetRightBorder(leftNode) + this.GetSeparation(node, true)) + this.GetLeftHalfSpan(node));
            }
            Vertex rightNode = (Vertex)this.rightNeighborMap.GetValue(node);
            if (rightNode == null)
            {
                return double.MaxValue;
            }
            return ((this.GetLeftBorder(rightNode) - this.GetSeparation(node, false)) - this.GetRightHalfSpan(node));
        }

        /// <summary>
        /// Required gap to the row neighbour on the given side, or 0 with no neighbour. Between two
        /// dummy nodes, whose dummyMap entries are edges, it is MinimalMultiEdgeDistance when this
        /// node's edge ends at the other edge's source or target, and MinimalEdgeDistance
        /// otherwise. Any pair involving a real node uses MinimalNodeDistance.
        /// </summary>
        protected virtual double GetSeparation(Vertex node, bool leftSide)
        {
            Vertex neighbor;
            if (leftSide)
            {
                if (this.leftNeighborMap.GetValue(node) == null)
                {
                    return 0.0;
                }
                neighbor = (Vertex)this.leftNeighborMap.GetValue(node);
            }
            else
            {
                if (this.rightNeighborMap.GetValue(node) == null)
                {
                    return 0.0;
                }
                neighbor = (Vertex)this.rightNeighborMap.GetValue(node);
            }
            Edge nodeEdge = (Edge)this.dummyMap.GetValue(node);
            Edge neighborEdge = (Edge)this.dummyMap.GetValue(neighbor);
            if ((nodeEdge != null) && (neighborEdge != null))
            {
                if (!ReferenceEquals(nodeEdge.Target, neighborEdge.Source) && !ReferenceEquals(nodeEdge.Target, neighborEdge.Target))
                {
                    return this.MinimalEdgeDistance;
                }
                return this.MinimalMultiEdgeDistance;
            }
            return this.MinimalNodeDistance;
        }

        /// <summary>
        /// After ArrangeGroups, packs each row from x = 0 in row order and links neighbours. The
        /// links are written before GetSeparation runs, because GetSeparation reads
        /// leftNeighborMap. Example: a first node of width 40 with no margin and no left neighbour
        /// gets centre 20, leaving x at 40; a second node of width 30 with separation 10 gets
        /// centre 40 + 15 + 10 = 65.
        /// </summary>
        protected virtual void AssignRowPositions(NodeList[] layers)
        {
            distributeTiming.Toggle();
            this.ArrangeGroups(this.CurrentGraph, layers);
            for (int i = 0; i < layers.Length; i++)
            {
                double x = 0.0;
                Vertex previous = null;
                for (INodeCursor nodes = layers[i].GetNodeCursor(); nodes.IsValid; nodes.Advance())
                {
                    Vertex node = nodes.Node;
                    if (previous != null)
                    {
                        this.rightNeighborMap.SetObject(previous, node);
                        this.leftNeighborMap.SetObject(node, previous);
                    }
                    previous = node;
                    x += (this.CurrentGraph.GetNodeLayout(node).Width / 2.0) + (this.GetLeftMargin(node) + this.GetSeparation(node, true));
                    if (this.snapToGrid)
                    {
                        if (this.dummyMap.GetValue(node) == null)
                        {
                            x = ((int)((x + (this.nodeGridSize / 2.0)) / this.nodeGridSize)) * this.nodeGridSize;
                        }
                        else
                        {
                            x = ((int)((x + (this.edgeGridSize / 2.0)) / this.edgeGridSize)) * this.edgeGridSize;
                        }
                    }
                    this.CurrentGraph.SetCenter(node, x, this.CurrentGraph.GetCenterY(node));
                    // Advances past the node's right half and right margin; the next node adds its
                    // own left margin and separation.
                    x += (this.CurrentGraph.GetNodeLayout(node).Width / 2.0) + this.GetRightMargin(node);
                }
            }
            distributeTiming.Toggle();
        }
    }

    // -------------------------------------------------------------------------------
    // PolylineDrawer Source
    // -------------------------------------------------------------------------------

    internal class PolylineDrawer : LayerPlacerBase
    {
        // Fields
        internal const bool EnableTrace = false;

        /// <summary>
        /// Per node index, the mean x offset to the row above or below, written by
        /// ComputeUpperAverages or ComputeLowerAverages and read through
        /// NodeChain.GetAverageOffset.
        /// </summary>
        internal double[] nodeOffsets = null;

        /// <summary>
        /// Chain that currently holds each node of the row being swept; rebuilt by BuildChains and
        /// updated on every merge.
        /// </summary>
        internal NodeChain[] chainOfNode = null;

        /// <summary>
        /// Index of each node inside its rows array, used to reach the adjacent node on either
        /// side.
        /// </summary>
        internal int[] positionInRow = null;

        /// <summary>
        /// Per-node step value that AdjustPositions grows or shrinks by growthRatio each round,
        /// kept within 0 to 100.
        /// </summary>
        internal int[] stepSizes = null;

        /// <summary>
        /// Each node's move in the previous AdjustPositions round; its sign decides whether the
        /// step grows or shrinks.
        /// </summary>
        internal double[] lastDisplacements = null;

        /// <summary>
        /// Set to 50 by ResetState and nudged by the average step change of each node.
        /// </summary>
        internal int globalStep = 0;

        internal int stepLimit = 0;

        internal double growthRatio = 0.0;

        /// <summary>
        /// One array per layer, in layer order, holding the nodes in their given row order.
        /// </summary>
        internal Vertex[][] rows = null;

        /// <summary>
        /// Chains of the row currently being swept, in row order.
        /// </summary>
        internal ObjectLinkedList chains = null;

        /// <summary>
        /// Upper bound on down-and-up sweep pairs in RunPasses.
        /// </summary>
        internal int maxPasses = 5;

        /// <summary>
        /// Exact number of AdjustPositions rounds run by RunIterations.
        /// </summary>
        internal int maxSweeps = 10;

        // Constructors
        public PolylineDrawer()
        {
        }

        // Methods
        protected override void ArrangeLayers(NodeList[] layers, ITypedAccessor accessor)
        {
            // Allocates every per-node array indexed by Vertex.Index and copies the layers into
            // rows before any phase runs. The three phases must run in this order: the start
            // layout, then chain sweeps, then per-node rounds.
            Logger.TraceLine(this, "Polyline Drawer");
            this.rows = new Vertex[layers.Length][];
            this.positionInRow = new int[this.CurrentGraph.NodeCount];
            this.nodeOffsets = new double[this.CurrentGraph.NodeCount];
            this.chainOfNode = new NodeChain[this.CurrentGraph.NodeCount];
            this.lastDisplacements = new double[this.CurrentGraph.NodeCount];
            this.stepSizes = new int[this.CurrentGraph.NodeCount];
            for (int i = 0; i < layers.Length; i++)
            {
                ObjectLinkedList layer = layers[i];
                Vertex[] row = this.rows[i] = new Vertex[layer.Count];
                int position = 0;
                for (GraphAlgorithms.ICursor cursor = layer.GetCursor(); cursor.IsValid; cursor.Advance())
                {
                    Vertex node = (Vertex)cursor.Current;
                    this.positionInRow[node.Index] = position;
                    row[position] = node;
                    position++;
                }
            }
            this.PositionRows();
            this.RunPasses();
            this.RunIterations();
        }

        /// <summary>
        /// Row width is the sum of node widths plus NodeSpacingValue between each pair. Each row
        /// starts at half the difference from the widest row, so rows are centred. Example: widest
        /// row 300 and this row 200 give a start x of 50. Nodes are vertically centred within their
        /// row's tallest height, and rows stack downward with LayerSpacingValue between them.
        /// </summary>
        internal virtual void PositionRows()
        {
            double maxWidth = 0.0;
            double[] rowWidths = new double[this.rows.Length];
            double[] rowHeights = new double[this.rows.Length];
            for (int i = 0; i < this.rows.Length; i++)
            {
                double width = 0.0;
                double height = 0.0;
                Vertex[] row = this.rows[i];
                for (int j = 0; j < row.Length; j++)
                {
                    width += this.CurrentGraph.GetSize(row[j]).Width;
                    height = Math.Max(height, this.CurrentGraph.GetSize(row[j]).Height);
                }
                width += (row.Length - 1) * this.NodeSpacingValue;
                maxWidth = Math.Max(maxWidth, width);
                rowHeights[i] = height;
                rowWidths[i] = width;
            }
            double y = 0.0;
            for (int k = 0; k < this.rows.Length; k++)
            {
                Vertex node;
                double top;
                double x = (maxWidth - rowWidths[k]) / 2.0;
                Vertex[] row = this.rows[k];
                for (int m = 0; m < row.Length; m++)
                {
                    node = row[m];
                    top = y + ((rowHeights[k] - this.CurrentGraph.GetSize(node).Height) / 2.0);
                    this.CurrentGraph.SetLocation(node, new Point2(x, top));
                    x += this.CurrentGraph.GetSize(node).Width + this.NodeSpacingValue;
                }
                y += rowHeights[k] + this.LayerSpacingValue;
            }
        }

        /// <summary>
        /// Runs down-and-up sweep pairs until one fails to lower the total deviation or maxPasses
        /// is reached.
        /// </summary>
        internal virtual void RunPasses()
        {
            double previous = double.MaxValue;
            double current = this.ComputeTotalDeviation();
            // Only matters when the deviation is at least double.MaxValue; raising previous above
            // it lets the first pass run.
            if (current >= previous)
            {
                previous = current + 1.0;
            }
            for (int i = 0; i < this.maxPasses; i++)
            {
                if (current >= previous)
                {
                    break;
                }
                previous = current;
                this.SweepTopDown();
                this.SweepBottomUp();
                current = this.ComputeTotalDeviation();
            }
        }

        /// <summary>
        /// For each node, adds the signed x offsets to all its predecessors and successors and
        /// takes the absolute value of that sum. Example: a node at 100 with predecessors at 80 and
        /// 130 and a successor at 90 gives -20 + 30 - 10 = 0, so balanced pulls count as no
        /// deviation.
        /// </summary>
        internal virtual double ComputeTotalDeviation()
        {
            double total = 0.0;
            INodeCursor nodes = this.CurrentGraph.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                double x = this.CurrentGraph.GetCenter(node).X;
                double upper = 0.0;
                double lower = 0.0;
                for (INodeCursor sources = node.EnumerateInSourceNodes(); sources.IsValid; sources.Advance())
                {
                    upper += this.CurrentGraph.GetCenter(sources.Node).X - x;
                }
                for (INodeCursor targets = node.EnumerateOutTargetNodes(); targets.IsValid; targets.Advance())
                {
                    lower += this.CurrentGraph.GetCenter(targets.Node).X - x;
                }
                total += Math.Abs(upper + lower);
                nodes.Advance();
            }
            return total;
        }

        /// <summary>
        /// From the second row on, each row's nodes are pulled toward their predecessors. Rows
        /// above were already moved in this sweep, so offsets use their new positions.
        /// </summary>
        internal virtual void SweepTopDown()
        {
            for (int i = 1; i < this.rows.Length; i++)
            {
                bool merged;
                Vertex[] row = this.rows[i];
                this.ComputeUpperAverages(row);
                this.BuildChains(row);
                // Merge passes over the chain list repeat until none succeeds, so a chain can
                // absorb several neighbours in turn.
                do
                {
                    merged = false;
                    GraphAlgorithms.ICursor cursor = this.chains.GetCursor();
                    while (cursor.IsValid)
                    {
                        NodeChain chain = (NodeChain)cursor.Current;
                        if (this.TryMergeChain(chain, row))
                        {
                            merged = true;
                        }
                        cursor.Advance();
                    }
                }
                while (merged);
                this.ClampChainShifts(row);
            }
        }

        /// <summary>
        /// Mirror of SweepTopDown: from the second-to-last row upward, using offsets toward
        /// successors.
        /// </summary>
        internal virtual void SweepBottomUp()
        {
            for (int i = this.rows.Length - 2; i >= 0; i--)
            {
                bool merged;
                Vertex[] row = this.rows[i];
                this.ComputeLowerAverages(row);
                this.BuildChains(row);
                do
                {
                    merged = false;
                    GraphAlgorithms.ICursor cursor = this.chains.GetCursor();
                    while (cursor.IsValid)
                    {
                        NodeChain chain = (NodeChain)cursor.Current;
                        if (this.TryMergeChain(chain, row))
                        {
                            merged = true;
                        }
                        cursor.Advance();
                    }
                }
                while (merged);
                this.ClampChainShifts(row);
            }
        }

        /// <summary>
        /// Moves each chain by its mean offset, capped so the gap to the row node just beyond its
        /// moving end stays at least NodeSpacingValue. Example: average -30, left gap 25 and
        /// spacing 10 give max(-30, -15) = -15. Gaps are read when each chain is handled, so a
        /// chain sees moves already made by chains before it in the list.
        /// </summary>
        internal virtual void ClampChainShifts(Vertex[] row)
        {
            GraphAlgorithms.ICursor cursor = this.chains.GetCursor();
            while (cursor.IsValid)
            {
                double gap;
                NodeChain chain = (NodeChain)cursor.Current;
                double average = chain.GetAverageOffset();
                double shift = average;
                if (average < 0.0)
                {
                    Vertex first = (Vertex)chain.nodes.First;
                    if (this.positionInRow[first.Index] > 0)
                    {
                        Vertex leftNode = row[this.positionInRow[first.Index] - 1];
                        gap = this.GetGap(leftNode, first);
                        shift = Math.Max(average, -(gap - this.NodeSpacingValue));
                    }
                }
                else
                {
                    Vertex last = (Vertex)chain.nodes.Last;
                    if (this.positionInRow[last.Index] < (row.Length - 1))
                    {
                        Vertex rightNode = row[this.positionInRow[last.Index] + 1];
                        gap = this.GetGap(last, rightNode);
                        shift = Math.Min(average, gap - this.NodeSpacingValue);
                    }
                }
                chain.Shift(shift);
                cursor.Advance();
            }
        }

        /// <summary>
        /// Each node's offset is the mean of (source x minus node x) over its incoming sources; a
        /// node with no incoming edges gets 0 and is not pulled.
        /// </summary>
        internal virtual void ComputeUpperAverages(Vertex[] row)
        {
            for (int i = 0; i < row.Length; i++)
            {
                Vertex node = row[i];
                if (node.InDegree == 0)
                {
                    this.nodeOffsets[node.Index] = 0.0;
                }
                else
                {
                    double x = this.CurrentGraph.GetCenter(node).X;
                    double sum = 0.0;
                    for (INodeCursor sources = node.EnumerateInSourceNodes(); sources.IsValid; sources.Advance())
                    {
                        sum += this.CurrentGraph.GetCenter(sources.Node).X - x;
                    }
                    this.nodeOffsets[node.Index] = sum / node.InDegree;
                }
            }
        }

        /// <summary>
        /// Same as ComputeUpperAverages, but over outgoing targets and divided by OutDegree.
        /// </summary>
        internal virtual void ComputeLowerAverages(Vertex[] row)
        {
            for (int i = 0; i < row.Length; i++)
            {
                Vertex node = row[i];
                if (node.OutDegree == 0)
                {
                    this.nodeOffsets[node.Index] = 0.0;
                }
                else
                {
                    double x = this.CurrentGraph.GetCenter(node).X;
                    double sum = 0.0;
                    for (INodeCursor targets = node.EnumerateOutTargetNodes(); targets.IsValid; targets.Advance())
                    {
                        sum += this.CurrentGraph.GetCenter(targets.Node).X - x;
                    }
                    this.nodeOffsets[node.Index] = sum / node.OutDegree;
                }
            }
        }

        /// <summary>
        /// Starts a fresh list with one single-node chain per row node, in row order, replacing the
        /// previous row's chains.
        /// </summary>
        internal virtual void BuildChains(Vertex[] row)
        {
            this.chains = new ObjectLinkedList();
            for (int i = 0; i < row.Length; i++)
            {
                Vertex node = row[i];
                NodeChain chain = new NodeChain(this, node);
                this.chainOfNode[node.Index] = chain;
                this.chains.AddLast(chain);
            }
        }

        /// <summary>
        /// Absorbs the chain just to the right when the gap between them is below NodeSpacingValue
        /// and this chain wants to move right at least as much as that one. Example: gap 4 with
        /// spacing 10 and average offsets +6 and -2 merge. The right chain's nodes are appended in
        /// order and their chainOfNode entries are redirected.
        /// </summary>
        internal virtual bool TryMergeChain(NodeChain chain, Vertex[] row)
        {
            bool merged = false;
            Vertex last = (Vertex)chain.nodes.Last;
            if (this.positionInRow[last.Index] < (row.Length - 1))
            {
                Vertex rightNode = row[this.positionInRow[last.Index] + 1];
                NodeChain rightChain = this.chainOfNode[rightNode.Index];
                if ((this.GetGap(last, rightNode) < this.NodeSpacingValue) && (chain.GetAverageOffset() >= rightChain.GetAverageOffset()))
                {
                    merged = true;
                    GraphAlgorithms.ICursor cursor = rightChain.nodes.GetCursor();
                    while (cursor.IsValid)
                    {
                        Vertex node = (Vertex)cursor.Current;
                        chain.nodes.AddLast(node);
                        this.chainOfNode[node.Index] = chain;
                        cursor.Advance();
                    }
                    this.chains.Remove(rightChain);
                }
            }
            return merged;
        }

        /// <summary>
        /// Horizontal space between left's right edge, taken as location plus width, and right's
        /// location; it is negative when the two overlap.
        /// </summary>
        internal virtual double GetGap(Vertex left, Vertex right)
        {
            Point2 leftPosition = this.CurrentGraph.GetLocation(left);
            Point2 rightPosition = this.CurrentGraph.GetLocation(right);
            double leftEnd = leftPosition.X + this.CurrentGraph.GetSize(left).Width;
            double rightStart = rightPosition.X;
            return (rightStart - leftEnd);
        }

        /// <summary>
        /// Resets step state, then runs exactly maxSweeps rounds of AdjustPositions; the deviation
        /// values do not stop the loop early.
        /// </summary>
        internal virtual void RunIterations()
        {
            this.ResetState();
            double previous = double.MaxValue;
            double current = this.ComputeTotalDeviation();
            if (current >= previous)
            {
                previous = current + 1.0;
            }
            for (int i = 0; i < this.maxSweeps; i++)
            {
                this.AdjustPositions();
                current = this.ComputeTotalDeviation();
            }
        }

        /// <summary>
        /// Every node starts with step 50 and no previous move, so its first non-zero move counts
        /// as keeping direction.
        /// </summary>
        internal virtual void ResetState()
        {
            this.globalStep = 50;
            this.stepLimit = 10;
            this.growthRatio = 0.5;
            for (int i = this.CurrentGraph.NodeCount - 1; i >= 0; i--)
            {
                this.stepSizes[i] = this.globalStep;
                this.lastDisplacements[i] = 0.0;
            }
        }

        /// <summary>
        /// Walks every row in order and moves each node by its mean offset to all neighbours. The
        /// move is capped so the gap to the adjacent row node on the moving side stays at least
        /// NodeSpacingValue, the same rule ClampChainShifts applies. Nodes moved earlier in the
        /// round change the gaps that later nodes see.
        /// </summary>
        internal virtual void AdjustPositions()
        {
            for (int i = 0; i < this.rows.Length; i++)
            {
                Vertex[] row = this.rows[i];
                for (int j = 0; j < row.Length; j++)
                {
                    Vertex node = row[j];
                    double average = this.GetNodeAverage(node);
                    double x = average;
                    int oldStep = this.stepSizes[node.Index];
                    if (average < 0.0)
                    {
                        if (this.positionInRow[node.Index] > 0)
                        {
                            Vertex leftNode = row[this.positionInRow[node.Index] - 1];
                            double leftGap = this.GetGap(leftNode, node);
                            x = Math.Max(average, -(leftGap - this.NodeSpacingValue));
                        }
                    }
                    else if (this.positionInRow[node.Index] < (row.Length - 1))
                    {
                        Vertex rightNode = row[this.positionInRow[node.Index] + 1];
                        double rightGap = this.GetGap(node, rightNode);
                        x = Math.Min(average, rightGap - this.NodeSpacingValue);
                    }
                    int newStep;
                    // The step grows when the move is non-zero and keeps the sign of the last
                    // move, or the last move was zero. Example: oldStep 50 becomes 75, and a
                    // reversal or a zero move makes it 25.
                    if ((x != 0.0) && ((x * this.lastDisplacements[node.Index]) >= 0.0))
                    {
                        newStep = (int)((1.0 + this.growthRatio) * oldStep);
                    }
                    else
                    {
                        newStep = (int)((1.0 - this.growthRatio) * oldStep);
                    }
                    if (newStep < 0)
                    {
                        newStep = 0;
                    }
                    else if (newStep > 100)
                    {
                        newStep = 100;
                    }
                    // Integer division: a change of +25 over 10 nodes adds 2 to globalStep.
                    this.globalStep += (newStep - oldStep) / this.CurrentGraph.NodeCount;
                    this.CurrentGraph.SetLocation(node, this.CurrentGraph.GetLocation(node).Translate(x, 0.0));
                    this.lastDisplacements[node.Index] = x;
                    this.stepSizes[node.Index] = newStep;
                }
            }
        }

        /// <summary>
        /// Mean of (neighbour x minus node x) over EnumerateNeighborNodes, divided by Degree; a
        /// node with no edges returns 0.
        /// </summary>
        internal virtual double GetNodeAverage(Vertex node)
        {
            Point2 position;
            double sum = 0.0;
            double x = this.CurrentGraph.GetCenter(node).X;
            if (node.Degree > 0)
            {
                for (INodeCursor neighbors = node.EnumerateNeighborNodes(); neighbors.IsValid; neighbors.Advance())
                {
                    position = this.CurrentGraph.GetCenter(neighbors.Node);
                    sum += position.X - x;
                }
                sum /= node.Degree;
            }
            return sum;
        }

        // Nested Types
        internal class NodeChain
        {
            // Fields
            private readonly PolylineDrawer owner;

            /// <summary>
            /// Member nodes in left-to-right row order; merges append the right chain's nodes at
            /// the end, so First and Last stay the outer nodes.
            /// </summary>
            internal ObjectLinkedList nodes = null;

            internal ObjectLinkedList spanNodes = null;

            internal ObjectLinkedList mergedNodes = null;

            internal int rowIndex = 0;

            internal int chainIndex = 0;

            internal bool isLocked = false;

            // Constructors
            internal NodeChain(PolylineDrawer owner, Vertex node)
            {
                // The owner link gives the chain access to nodeOffsets and CurrentGraph.
                this.owner = owner;
                this.nodes = new ObjectLinkedList();
                this.nodes.AddLast(node);
            }

            /// <summary>
            /// Plain mean of the members' nodeOffsets; a chain always holds at least the node it
            /// was created with, so the count is positive.
            /// </summary>
            internal virtual double GetAverageOffset()
            {
                double sum = 0.0;
                for (GraphAlgorithms.ICursor cursor = this.nodes.GetCursor(); cursor.IsValid; cursor.Advance())
                {
                    sum += this.owner.nodeOffsets[((Vertex)cursor.Current).Index];
                }
                return (sum / this.nodes.Count);
            }

            /// <summary>
            /// Translates every member by the same x offset, which keeps their spacing inside the
            /// chain.
            /// </summary>
            internal virtual void Shift(double offset)
            {
                GraphAlgorithms.ICursor cursor = this.nodes.GetCursor();
                while (cursor.IsValid)
                {
                    Vertex node = (Vertex)cursor.Current;
                    this.owner.CurrentGraph.SetLocation(node, this.owner.CurrentGraph.GetLocation(node).Translate(offset, 0.0));
                    cursor.Advance();
                }
            }
        }
    }
}
