/*
 * Assigns horizontal coordinates to the nodes of a layered drawing by running four
 * alignment-and-compaction passes, each over the same graph re-ordered as a mirror image
 * (left-right, top-bottom, or both). Each node's final center x is the mean of its two middle
 * candidates. In each pass, AlignMedianEdges chains nodes into vertical blocks along median
 * in-edges, PlaceBlock packs each block as far left as its left neighbours allow, and
 * ComputeClassShifts moves whole classes of blocks together. All passes share per-node arrays
 * indexed by Vertex.Index, which InitializeArrays fills and ResetAlignment clears, so
 * ArrangeLayers must keep its order of calls. SpacingDecorator wraps another settings object so
 * that node borders grow to cover node labels while that object runs.
 */
#pragma warning disable 1591
namespace Hierarchic.Layering
{
    using Algorithms;
    using App.Geometry;
    using App.Maps;
    using Collections;
    using GraphAlgorithms;
    using GraphLayout;
    using System;
    using System.Collections;

    /// <summary>
    /// Mirroring is done in place on the graph by reversing layers and edge lists and negating port
    /// offsets, not on a copy, so after ArrangeLayers the graph's order matches the order it
    /// started with.
    /// </summary>
    internal class CoordinateAssigner : LayerPlacerBase
    {
        // Fields
        private int[] layerPositions;
        /// <summary>
        /// Index of the node directly to the left in the same layer, or -1 for the first node of a
        /// layer.
        /// </summary>
        private int[] leftNeighbours;
        /// <summary>
        /// Index of the node directly to the right in the same layer, or -1 for the last node of a
        /// layer.
        /// </summary>
        private int[] rightNeighbours;
        /// <summary>
        /// Indexed by edge index; true marks an edge that RemoveOutOfRangeEdges excluded from
        /// median alignment.
        /// </summary>
        private bool[] markedEdges;
        /// <summary>
        /// Root of the block each node belongs to; a node that is not aligned is its own root.
        /// </summary>
        private int[] roots;
        /// <summary>
        /// Next member of the node's block; the last member points back to the root, so each block
        /// is a cycle that is walked until the root comes round again.
        /// </summary>
        private int[] aligns;
        /// <summary>
        /// Four candidate x arrays, one per pass, merged by CenterCoordinates.
        /// </summary>
        private double[][] coordinates;
        /// <summary>
        /// Shift for a class, stored at its sink index; double.MaxValue means no shift has been
        /// found.
        /// </summary>
        private double[] shifts;
        /// <summary>
        /// Class representative of each root; blocks with the same sink are placed relative to each
        /// other and shifted as one unit.
        /// </summary>
        private int[] sinks;
        private bool[] visited;
        /// <summary>
        /// X of the target port of the aligned in-edge that joins this node to the block member
        /// above it.
        /// </summary>
        private double[] targetOffsets;
        /// <summary>
        /// X of the source port of the aligned edge leaving this node for the block member below
        /// it.
        /// </summary>
        private double[] sourceOffsets;
        private double[] nodeWidths;
        /// <summary>
        /// Extra spacing between a node and its right neighbour, stored on the left node of the
        /// pair.
        /// </summary>
        private double[] gaps;

        // Methods
        protected override void ArrangeLayers(NodeList[] nodeLayers, ITypedAccessor layering)
        {
            // The pass order is: original order, left-right mirror, top-bottom mirror, then both.
            // The second and fourth results are negated to undo the left-right mirror, and each
            // mirror is applied twice in total, so the graph returns to its starting order.
            LayoutGraph graph = this.CurrentGraph;
            this.ArrangeGroups(graph, nodeLayers);
            this.InitializeArrays(graph, nodeLayers);
            // Marked edges are written straight into markedEdges through the edge map, so they
            // must be marked before the first AlignMedianEdges.
            RemoveOutOfRangeEdges(nodeLayers, MapFactory.EdgeMapFromBools(this.markedEdges), this.dummyMap, this.layerPositions);
            this.ResetAlignment(graph, this.coordinates[0]);
            this.AlignMedianEdges(graph, nodeLayers);
            this.ComputeCoordinates(graph, this.coordinates[0], nodeLayers);
            this.RelinkLayerEdges(nodeLayers);
            this.ResetAlignment(graph, this.coordinates[1]);
            this.AlignMedianEdges(graph, nodeLayers);
            this.ComputeCoordinates(graph, this.coordinates[1], nodeLayers);
            this.RelinkLayerEdges(nodeLayers);
            this.NegateValues(this.coordinates[1]);
            this.ReorderLayers(nodeLayers);
            this.ResetAlignment(graph, this.coordinates[2]);
            this.AlignMedianEdges(graph, nodeLayers);
            this.ComputeCoordinates(graph, this.coordinates[2], nodeLayers);
            this.RelinkLayerEdges(nodeLayers);
            this.ResetAlignment(graph, this.coordinates[3]);
            this.AlignMedianEdges(graph, nodeLayers);
            this.ComputeCoordinates(graph, this.coordinates[3], nodeLayers);
            this.RelinkLayerEdges(nodeLayers);
            this.NegateValues(this.coordinates[3]);
            this.ReorderLayers(nodeLayers);
            this.CenterCoordinates(graph);
        }

        /// <summary>
        /// Turns x values computed in a left-right mirrored order back into the coordinates of the
        /// original order.
        /// </summary>
        internal virtual void NegateValues(double[] values)
        {
            int index = 0;
            while (index < values.Length)
            {
                values[index] = -values[index];
                index++;
            }
        }

        /// <summary>
        /// Mirrors the graph left to right. It reverses each layer, rebuilds positions and
        /// neighbours, reverses every node's in- and out-edge lists, and negates the relative port
        /// x values, so the next pass sees the mirror image.
        /// </summary>
        internal virtual void RelinkLayerEdges(NodeList[] layers)
        {
            for (int index = 0; index < layers.Length; index++)
            {
                NodeList layer = layers[index];
                // Position, neighbour and gap data below are rebuilt from this reversed order.
                layer.Reverse();
            }
            for (int index = 0; index < layers.Length; index++)
            {
                int position = 0;
                Vertex previous = null;
                INodeCursor enumerator = layers[index].GetNodeCursor();
                while (enumerator.IsValid)
                {
                    Vertex node = enumerator.Node;
                    int index2 = node.Index;
                    this.layerPositions[index2] = position++;
                    this.leftNeighbours[index2] = (previous != null) ? previous.Index : -1;
                    this.rightNeighbours[index2] = -1;
                    if (previous != null)
                    {
                        this.rightNeighbours[previous.Index] = index2;
                        // The pair (previous, node) is reversed relative to the old order, where
                        // gaps[node] held the gap between node and its old right neighbour,
                        // previous. Copying that value keeps the gap on the left member of the
                        // pair. This works because gaps[node] is only overwritten once node
                        // becomes previous.
                        this.gaps[previous.Index] = this.gaps[index2];
                    }
                    previous = node;
                    int edges = node.InDegree;
                    // Reverses the in-edge list by moving its head behind the fixed last edge d,
                    // one edge at a time: [a,b,c,d] becomes [b,c,d,a], then [c,d,b,a], then
                    // [d,c,b,a]. Placing each moved edge before its next out-edge keeps its place
                    // in the source's out-list.
                    if (edges > 1)
                    {
                        Edge lastInEdge = node.LastInEdge;
                        Edge firstInEdge = node.FirstInEdge;
                        while (edges > 1)
                        {
                            Edge movedEdge = firstInEdge;
                            firstInEdge = firstInEdge.NextInEdge;
                            this.CurrentGraph.ReassignEdge(movedEdge, movedEdge.NextOutEdge, lastInEdge, Toggle.Before, Toggle.After);
                            edges--;
                        }
                    }
                    edges = node.OutDegree;
                    // Reverses the out-edge list the same way, keeping each moved edge's place in
                    // its target's in-list.
                    if (edges > 1)
                    {
                        Edge lastOutEdge = node.LastOutEdge;
                        Edge firstOutEdge = node.FirstOutEdge;
                        while (edges > 1)
                        {
                            Edge movedEdge = firstOutEdge;
                            firstOutEdge = firstOutEdge.NextOutEdge;
                            this.CurrentGraph.ReassignEdge(movedEdge, lastOutEdge, movedEdge.NextInEdge, Toggle.After, Toggle.Before);
                            edges--;
                        }
                    }
                    enumerator.Advance();
                }
            }
            // Port positions are relative to the node center, so negating x mirrors them together
            // with the node order.
            IEdgeCursor edges2 = this.CurrentGraph.GetEdgeCursor();
            while (edges2.IsValid)
            {
                Edge edge = edges2.Edge;
                Point2 point = this.CurrentGraph.GetSourcePointRel(edge);
                this.CurrentGraph.SetSourcePointRel(edge, new Point2(-point.X, point.Y));
                Point2 targetPoint = this.CurrentGraph.GetTargetPointRel(edge);
                this.CurrentGraph.SetTargetPointRel(edge, new Point2(-targetPoint.X, targetPoint.Y));
                edges2.Advance();
            }
        }

        /// <summary>
        /// Mirrors the graph top to bottom. It reverses every edge, swapping its port points so
        /// that each port stays at the same node, reverses the layer array, and re-sorts the nodes
        /// and edges by layerPositions. Positions within a layer are not changed.
        /// </summary>
        internal virtual void ReorderLayers(NodeList[] layers)
        {
            IEdgeCursor edges = this.CurrentGraph.GetEdgeCursor();
            while (edges.IsValid)
            {
                Edge edge = edges.Edge;
                this.CurrentGraph.ReverseEdge(edge);
                Point2 point = this.CurrentGraph.GetSourcePointRel(edge);
                Point2 targetPoint = this.CurrentGraph.GetTargetPointRel(edge);
                this.CurrentGraph.SetTargetPointRel(edge, point);
                this.CurrentGraph.SetSourcePointRel(edge, targetPoint);
                edges.Advance();
            }
            // Popping from the end of a list built from the layers fills the array in reverse
            // order.
            ObjectLinkedList list = new ObjectLinkedList(layers);
            for (int index = 0; index < layers.Length; index++)
            {
                layers[index] = (NodeList) list.PopLast();
            }
            IComparer comparison = new SequenceComparer(this.layerPositions, 6);
            IComparer comparison2 = new SequenceComparer(this.layerPositions, 5);
            this.CurrentGraph.SortNodesAndEdges(comparison, comparison2);
        }

        /// <summary>
        /// Allocates every per-node and per-edge array and records, for each layer, positions,
        /// neighbours, widths and the gap after each node except the last. It then sorts node edge
        /// lists with comparers built on layerPositions, because AlignMedianEdges picks in-edges by
        /// their rank in the list and relies on that order.
        /// </summary>
        protected virtual void InitializeArrays(Graph2 graph, NodeList[] layers)
        {
            int nodeCount = graph.NodeCount;
            int edgeCount = graph.EdgeCount;
            this.layerPositions = new int[nodeCount];
            this.leftNeighbours = new int[nodeCount];
            this.rightNeighbours = new int[nodeCount];
            this.roots = new int[nodeCount];
            this.aligns = new int[nodeCount];
            this.sinks = new int[nodeCount];
            this.nodeWidths = new double[nodeCount];
            this.gaps = new double[nodeCount];
            // One array of nodeCount values for each of the four passes.
            this.coordinates = UtilityHelpers.CreateJaggedArray(typeof(double), 4, nodeCount) as double[][];
            this.shifts = new double[nodeCount];
            this.targetOffsets = new double[nodeCount];
            this.sourceOffsets = new double[nodeCount];
            this.visited = new bool[nodeCount];
            this.markedEdges = new bool[edgeCount];
            for (int index = 0; index < layers.Length; index++)
            {
                int position = 0;
                Vertex previous = null;
                INodeCursor nodes = layers[index].GetNodeCursor();
                while (nodes.IsValid)
                {
                    Vertex node = nodes.Node;
                    int index2 = node.Index;
                    this.layerPositions[index2] = position++;
                    this.leftNeighbours[index2] = (previous != null) ? previous.Index : -1;
                    this.rightNeighbours[index2] = -1;
                    if (previous != null)
                    {
                        this.rightNeighbours[previous.Index] = index2;
                        this.gaps[previous.Index] = this.GetNodeCoordinate(previous);
                    }
                    this.nodeWidths[index2] = this.CurrentGraph.GetWidth(node);
                    previous = node;
                    nodes.Advance();
                }
            }
            IComparer comparer = new EdgeOrderer.EndpointComparer(this.layerPositions, true);
            IComparer comparer2 = new EdgeOrderer.EndpointComparer(this.layerPositions, false);
            graph.SortNodesAndEdges(comparer, comparer2);
        }

        /// <summary>
        /// Starts a pass with every node as a one-member block that is its own root, class sink and
        /// successor, with no offsets. double.MaxValue in positions and shifts means "not placed
        /// yet" and "no shift"; ComputeCoordinates and PlaceBlock test for that value.
        /// </summary>
        protected virtual void ResetAlignment(Graph2 graph, double[] positions)
        {
            INodeCursor nodes = graph.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                int index = node.Index;
                this.roots[index] = index;
                this.aligns[index] = index;
                positions[index] = double.MaxValue;
                this.sinks[index] = index;
                this.shifts[index] = double.MaxValue;
                this.visited[index] = false;
                this.sourceOffsets[index] = 0.0;
                this.targetOffsets[index] = 0.0;
                nodes.Advance();
            }
        }

        /// <summary>
        /// Marks edges that median alignment must skip, for layers 2 through count-2. Each layer is
        /// cut into segments that end at a dummy node whose single in-edge comes from another
        /// dummy, or at the last node. The segment's upper bound is that edge source's position, or
        /// the upper layer's node count for the last segment. For every node in the segment, an
        /// edge whose source position lies outside [lowerBound, upperBound] is marked. Example:
        /// upper layer of 5 nodes, dummy chain at index 3 whose source sits at 2; nodes 0 to 3 keep
        /// sources in [-1, 2], and the next segment keeps [2, 5].
        /// </summary>
        public static void RemoveOutOfRangeEdges(NodeList[] nodeMap, IMutablePropertyStore edgeMap, IMutableStore dummyMap, int[] layerPositions)
        {
            int count = nodeMap.Length;
            for (int index = 2; index < (count - 1); index++)
            {
                int lowerBound = -1;
                int processed = 0;
                int current = 0;
                // This cursor trails nodes and covers the pending segment from processed up to
                // current.
                INodeCursor enumerator = nodeMap[index].GetNodeCursor();
                INodeCursor nodes = nodeMap[index].GetNodeCursor();
                while (nodes.IsValid)
                {
                    Vertex node = nodes.Node;
                    Vertex source = null;
                    bool isDummyChain = false;
                    if (node.InDegree == 1)
                    {
                        source = node.FirstInEdge.Source;
                        if ((dummyMap.GetValue(source) != null) && (dummyMap.GetValue(node) != null))
                        {
                            isDummyChain = true;
                        }
                    }
                    if ((current == (nodeMap[index].Count - 1)) || isDummyChain)
                    {
                        int upperBound = isDummyChain ? layerPositions[source.Index] : nodeMap[index - 1].Count;
                        while (processed <= current)
                        {
                            Vertex pendingNode = enumerator.Node;
                            IEdgeCursor edges = pendingNode.EnumerateOutEdgeList();
                            while (edges.IsValid)
                            {
                                Edge edge = edges.Edge;
                                int position = layerPositions[edge.Source.Index];
                                if ((position < lowerBound) || (position > upperBound))
                                {
                                    edgeMap.SetBool(edges.Edge, true);
                                }
                                edges.Advance();
                            }
                            enumerator.Advance();
                            processed++;
                        }
                        lowerBound = upperBound;
                    }
                    current++;
                    nodes.Advance();
                }
            }
        }

        /// <summary>
        /// Builds vertical blocks layer by layer. Each node is joined to the source of one of its
        /// median in-edges when the node is not aligned yet, the edge is not marked, and the source
        /// lies right of the source used by the previous alignment in this layer, which keeps
        /// aligned edges from crossing.
        /// </summary>
        public virtual void AlignMedianEdges(LayoutGraph g, NodeList[] nodeLayers)
        {
            for (int index = 1; index < nodeLayers.Length; index++)
            {
                int lastPosition = -1;
                ChainLink firstCell = nodeLayers[index].FirstCell;
                while (firstCell != null)
                {
                    Vertex info = (Vertex) firstCell.Info;
                    int nodeIndex = info.Index;
                    int inDegree = info.InDegree;
                    if (inDegree != 0)
                    {
                        // Median ranks for in-degree d are floor((d+1)/2) and ceil((d+1)/2). For
                        // d=4 they are 2 and 3, so both middle edges are tried. For d=3 both are
                        // 2, and for d=1 both are 1. The lower median is tried first.
                        int lowerMedian = (int) Math.Floor(((double) (inDegree + 1)) / 2.0);
                        int upperMedian = (int) Math.Ceiling(((double) (inDegree + 1)) / 2.0);
                        int rank = 1;
                        Edge inEdge = info.FirstInEdge;
                        while (rank < lowerMedian)
                        {
                            inEdge = inEdge.NextInEdge;
                            rank++;
                        }
                        bool aligned = false;
                        while (rank <= upperMedian)
                        {
                            if (aligned)
                            {
                                break;
                            }
                            IPathLayout path = this.CurrentGraph.GetEdgeLayout(inEdge);
                            Vertex source = inEdge.Source;
                            int sourceIndex = source.Index;
                            // aligns[nodeIndex] == nodeIndex means the node has not joined a block
                            // in this layer yet. After one success, aligned stops the upper median
                            // from being tried.
                            if (((this.aligns[nodeIndex] == info.Index) && !this.markedEdges[inEdge.Index]) && (lastPosition < this.layerPositions[sourceIndex]))
                            {
                                lastPosition = this.layerPositions[sourceIndex];
                                // Splices the node into the source's block: the source now points
                                // to the node, and the node takes the source's root and points
                                // back to it, closing the cycle.
                                this.aligns[sourceIndex] = info.Index;
                                this.roots[nodeIndex] = this.roots[sourceIndex];
                                this.aligns[nodeIndex] = this.roots[nodeIndex];
                                aligned = true;
                                // Port x values are stored so that PlaceBlock can offset the
                                // members of a block and make the aligned edge run straight
                                // between its two ports.
                                this.sourceOffsets[sourceIndex] = path.SourcePoint.X;
                                this.targetOffsets[nodeIndex] = path.TargetPoint.X;
                            }
                            inEdge = inEdge.NextInEdge;
                            rank++;
                        }
                    }
                    firstCell = firstCell.GetPrevious();
                }
            }
        }

        /// <summary>
        /// Places every unplaced block root, walking layers from the last to the first. It then
        /// computes class shifts starting from each layer's first node when that node is its class
        /// sink, and finally moves every node by its class's shift, if one was found.
        /// </summary>
        protected virtual void ComputeCoordinates(LayoutGraph graph, double[] positions, NodeList[] layers)
        {
            for (int index = layers.Length - 1; index >= 0; index--)
            {
                NodeList layer = layers[index];
                ChainLink firstCell = layer.FirstCell;
                while (firstCell != null)
                {
                    int nodeIndex = ((Vertex) firstCell.Info).Index;
                    if ((this.roots[nodeIndex] == nodeIndex) && (positions[nodeIndex] == double.MaxValue))
                    {
                        this.PlaceBlock(nodeIndex, positions);
                    }
                    firstCell = firstCell.GetPrevious();
                }
            }
            for (int index = 0; index < layers.Length; index++)
            {
                INodeCursor edges = layers[index].GetNodeCursor();
                if (edges.IsValid)
                {
                    Vertex node = layers[index].GetNodeCursor().Node;
                    int nodeIndex = node.Index;
                    // visited stops the same class from being shifted twice, and
                    // ComputeClassShifts also uses it for the roots it reaches.
                    if ((this.sinks[this.roots[nodeIndex]] == nodeIndex) && !this.visited[nodeIndex])
                    {
                        this.visited[nodeIndex] = true;
                        this.ComputeClassShifts(nodeIndex, positions);
                    }
                }
            }
            INodeCursor nodes = graph.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                int nodeIndex = node.Index;
                double x = this.shifts[this.sinks[this.roots[nodeIndex]]];
                // A class with no neighbouring class on its right keeps double.MaxValue and is
                // left where it is.
                if (x < double.MaxValue)
                {
                    positions[nodeIndex] += x;
                }
                nodes.Advance();
            }
        }

        /// <summary>
        /// Recursive block placement done with an explicit stack and a state per block. 0
        /// initializes, 1 and 4 walk the members, 2 looks up the left neighbour, and 3 places the
        /// block against it. Placing a left neighbour's block first is a push followed by a resume
        /// at state 3. 5 writes final member positions, and -1 is finished.
        /// </summary>
        private void PlaceBlock(int root, double[] positions)
        {
            IObjectList list = new ObjectList(50);
            list.Add(new BlockState(root));
            while (!list.Empty)
            {
                BlockState block = (BlockState) list.GetElementAt(list.Count - 1);
                // Entries with a state outside 0..5 are finished and only need popping.
                if ((block.state < 0) || (block.state > 5))
                {
                    list.Remove(list.Count - 1);
                    continue;
                }
                if (block.state == 0)
                {
                    // Setting the root's position to 0 right away marks the block as placed, so a
                    // neighbour that reaches it again does not push it a second time.
                    positions[block.origin] = 0.0;
                    block.offset = 0.0;
                    block.isFirst = true;
                    block.cursor = block.origin;
                    block.state = 1;
                }
                if (block.state == 1)
                {
                    // offset holds the cursor member's x relative to the root, built from port
                    // offsets. Subtracting the target port x here and adding the source port x in
                    // state 4 follows the chain.
                    if (block.cursor != block.origin)
                    {
                        block.offset -= this.targetOffsets[block.cursor];
                    }
                    // Position 0 means no left neighbour, so this member adds no constraint.
                    if (this.layerPositions[block.cursor] > 0)
                    {
                        block.state = 2;
                    }
                    else
                    {
                        block.state = 4;
                        continue;
                    }
                }
                if (block.state == 2)
                {
                    block.neighbour = this.leftNeighbours[block.cursor];
                    block.blockRoot = this.roots[block.neighbour];
                    block.state = 3;
                    // The left neighbour's block must be placed before this block can be set
                    // against it. The entry is already at state 3, so it resumes there once the
                    // pushed block is popped.
                    if (positions[block.blockRoot] == double.MaxValue)
                    {
                        list.Add(new BlockState(block.blockRoot));
                        continue;
                    }
                }
                if (block.state == 3)
                {
                    int neighbourRoot = block.blockRoot;
                    int origin = block.origin;
                    int neighbour = block.neighbour;
                    // A block still in its own class joins the class of the first left neighbour
                    // it meets. Only neighbours in the same class then constrain its position;
                    // other classes are separated later by shifts.
                    if (this.sinks[origin] == origin)
                    {
                        this.sinks[origin] = this.sinks[neighbourRoot];
                    }
                    if (this.sinks[origin] == this.sinks[neighbourRoot])
                    {
                        // The cursor member needs its center at least half of both widths plus the
                        // gap to the right of the neighbour's center. Subtracting offset turns
                        // that into a position for the root. Example: neighbour at 100, widths 20
                        // and 40, gap 10, offset 5 gives 100+30+10-5 = 135.
                        double candidate = ((positions[neighbour] + (0.5 * (this.nodeWidths[neighbour] + this.nodeWidths[block.cursor]))) + this.gaps[neighbour]) - block.offset;
                        // The first candidate overwrites the 0 placeholder because it may be
                        // negative. Later candidates keep the largest, which is the tightest
                        // constraint.
                        if (block.isFirst)
                        {
                            positions[origin] = candidate;
                            block.isFirst = false;
                        }
                        else
                        {
                            positions[origin] = Math.Max(positions[origin], candidate);
                        }
                    }
                    block.state = 4;
                }
                if (block.state == 4)
                {
                    block.offset += this.sourceOffsets[block.cursor];
                    block.cursor = this.aligns[block.cursor];
                    if (block.cursor != block.origin)
                    {
                        block.state = 1;
                        continue;
                    }
                    block.state = 5;
                }
                if (block.state == 5)
                {
                    // Sets each member relative to the root so that aligned ports line up.
                    // Example: the root's source port is at x +10 and the next member's target
                    // port is at -5. That member gets root+15, and both ports sit at root+10.
                    int blockStart = block.origin;
                    double shift = 0.0;
                    int member = blockStart;
                    do
                    {
                        if (member != blockStart)
                        {
                            shift -= this.targetOffsets[member];
                        }
                        positions[member] = positions[blockStart] + shift;
                        shift += this.sourceOffsets[member];
                        member = this.aligns[member];
                    }
                    while (member != blockStart);
                    block.state = -1;
                    list.Remove(list.Count - 1);
                }
            }
        }

        /// <summary>
        /// Depth-first walk over the blocks of one class, starting from the given root and stepping
        /// to right neighbours in the same class. Each member whose right neighbour is in another
        /// class limits the class shift to the free space between them, plus that neighbour class's
        /// own shift if it has one.
        /// </summary>
        private void ComputeClassShifts(int start, double[] positions)
        {
            ObjectList list = new ObjectList();
            list.Add(new PendingNode(start));
            while (list.Count > 0)
            {
                PendingNode entry = (PendingNode) list.GetElementAt(list.Count - 1);
                int node = entry.cursor;
                int origin = entry.origin;
                entry.cursor = this.aligns[node];
                // The entry is popped once its cursor wraps back to the root, but the current
                // member is still handled below.
                if (entry.cursor == origin)
                {
                    list.Remove(list.Count - 1);
                }
                int right = this.rightNeighbours[node];
                if (right >= 0)
                {
                    int rightSink = this.sinks[this.roots[right]];
                    if (rightSink != this.sinks[origin])
                    {
                        // Free space between the centers after removing the gap and half of both
                        // widths. Example: node at 0 and right neighbour at 100, widths 20 and 40,
                        // gap 10 gives 100-0-10-30 = 60.
                        double shift = ((positions[right] - positions[node]) - this.gaps[node]) - (0.5 * (this.nodeWidths[node] + this.nodeWidths[right]));
                        if (this.shifts[rightSink] != double.MaxValue)
                        {
                            shift += this.shifts[rightSink];
                        }
                        this.shifts[this.sinks[origin]] = Math.Min(this.shifts[this.sinks[origin]], shift);
                    }
                    else
                    {
                        int rightRoot = this.roots[right];
                        if (!this.visited[rightRoot])
                        {
                            this.visited[rightRoot] = true;
                            PendingNode next = new PendingNode(rightRoot);
                            list.Add(next);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the four candidates. Each array is first shifted so that its mean is 0, removing
        /// the different origins of the passes. Each node then takes the average of its two middle
        /// values, keeping its current y.
        /// </summary>
        protected virtual void CenterCoordinates(LayoutGraph g)
        {
            double[] offsets = new double[4];
            double[] means = new double[4];
            INodeCursor nodes = g.GetNodeCursor();
            while (nodes.IsValid)
            {
                Vertex node = nodes.Node;
                int index = node.Index;
                means[0] += this.coordinates[0][index];
                means[1] += this.coordinates[1][index];
                means[2] += this.coordinates[2][index];
                means[3] += this.coordinates[3][index];
                nodes.Advance();
            }
            means[0] /= (double) g.NodeTally;
            means[1] /= (double) g.NodeTally;
            means[2] /= (double) g.NodeTally;
            means[3] /= (double) g.NodeTally;
            INodeCursor enumerator2 = g.GetNodeCursor();
            while (enumerator2.IsValid)
            {
                Vertex node = enumerator2.Node;
                int index = node.Index;
                Point2 center = g.GetCenter(node);
                offsets[0] = this.coordinates[0][index] - means[0];
                offsets[1] = this.coordinates[1][index] - means[1];
                offsets[2] = this.coordinates[2][index] - means[2];
                offsets[3] = this.coordinates[3][index] - means[3];
                // After sorting, elements 1 and 2 are the middle two of four. Example: offsets 3,
                // -1, 7, 2 sort to -1, 2, 3, 7, giving x = 2.5.
                ArraySorter.Sort(offsets, 0, offsets.Length, null);
                double x = (offsets[1] + offsets[2]) / 2.0;
                g.SetCenter(node, new Point2(x, center.Y));
                enumerator2.Advance();
            }
        }

        /// <summary>
        /// Drops the per-pass arrays after the base class disposes its own state.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();

            this.layerPositions = null;
            this.leftNeighbours = null;
            this.nodeWidths = null;
            this.gaps = null;
            this.rightNeighbours = null;
            this.markedEdges = null;
            this.roots = null;
            this.aligns = null;
            this.coordinates = null;
            this.shifts = null;
            this.sinks = null;
            this.visited = null;
            this.sourceOffsets = null;
            this.targetOffsets = null;
        }

        // Nested Types
        private sealed class BlockState
        {
            // Fields
            internal readonly int origin;
            /// <summary>
            /// Step of the placement state machine in PlaceBlock; -1 means finished.
            /// </summary>
            internal sbyte state;
            /// <summary>
            /// Block member currently being examined, starting at origin.
            /// </summary>
            internal int cursor;
            /// <summary>
            /// Position of the cursor member relative to origin, from port offsets.
            /// </summary>
            internal double offset;
            /// <summary>
            /// True until the first neighbour constraint replaces the 0 placeholder.
            /// </summary>
            internal bool isFirst;
            internal int neighbour;
            internal int blockRoot;

            // Methods
            internal BlockState(int origin)
            {
                this.origin = origin;
            }
        }

        /// <summary>
        /// Stack entry for ComputeClassShifts: origin is the block root, and cursor steps through
        /// the members of its block.
        /// </summary>
        private class PendingNode
        {
            // Fields
            internal readonly int origin;
            internal int cursor;

            // Methods
            internal PendingNode(int origin)
            {
                this.origin = origin;
                this.cursor = origin;
            }
        }
    }

    /// <summary>
    /// Wraps another ILayoutSettings and, only for the length of ApplySettings, installs left and
    /// right node border providers that report at least the extent of node labels past the node on
    /// that side. All property setters forward to the wrapped object unchanged.
    /// </summary>
    internal class SpacingDecorator : ILayoutSettings
    {
        // Fields
        private ILayoutSettings inner;
        private LayoutGraph currentGraph;

        // Methods
        public SpacingDecorator(ILayoutSettings inner)
        {
            this.inner = inner;
        }

        public virtual void ApplySettings(LayoutGraph graph, NodeList[] nodeLayers, ITypedAccessor layering)
        {
            ITypedAccessor oldProvider = graph.GetDataProvider(NodeBorderKeys.NodeBorderLeftKey);
            SlackAdjustedMapper provider = new SlackAdjustedMapper(this, oldProvider, true);
            ITypedAccessor oldRightProvider = graph.GetDataProvider(NodeBorderKeys.NodeBorderRightKey);
            SlackAdjustedMapper rightProvider = new SlackAdjustedMapper(this, oldRightProvider, false);
            // currentGraph must be set before the inner call, because ComputeSlack reads it
            // whenever the inner settings query a border value.
            this.currentGraph = graph;
            graph.SetDataProvider(NodeBorderKeys.NodeBorderLeftKey, provider);
            graph.SetDataProvider(NodeBorderKeys.NodeBorderRightKey, rightProvider);
            try
            {
                this.inner.ApplySettings(graph, nodeLayers, layering);
            }
            finally
            {
                // The finally block puts the old providers back and clears the graph even when the
                // inner call throws.
                this.currentGraph = null;
                graph.SetDataProvider(NodeBorderKeys.NodeBorderLeftKey, oldProvider);
                graph.SetDataProvider(NodeBorderKeys.NodeBorderRightKey, oldRightProvider);
            }
        }

        /// <summary>
        /// Returns how far the node's labels extend past the node bounds on one side, never below
        /// 0. Example: node at x 100 with width 50 and a label at x 90 with width 80: the left
        /// slack is 100-90 = 10 and the right slack is 170-150 = 20.
        /// </summary>
        protected internal virtual double ComputeSlack(Vertex node, bool leftSide)
        {
            IRectangle bounds = this.currentGraph.GetNodeLayout(node);
            ILabelHolder[] ports = this.currentGraph.GetNodeLabels(node);
            if ((ports != null) && (ports.Length > 0))
            {
                double x = 0.0;
                for (int index = 0; index < ports.Length; index++)
                {
                    Rectangle2 box = ports[index].Box;
                    if (leftSide)
                    {
                        x = Math.Max(x, bounds.X - box.X);
                        continue;
                    }
                    x = Math.Max(x, (box.X + box.Width) - (bounds.X + bounds.Width));
                }
                return x;
            }
            return 0.0;
        }
        public virtual IMutableStore DummyMap
        {
            set
            {
                this.inner.DummyMap = value;
            }
        }

        public virtual double MinimalEdgeDistance
        {
            set
            {
                this.inner.MinimalEdgeDistance = value;
            }
        }

        public virtual double MinimalLayerDistance
        {
            set
            {
                this.inner.MinimalLayerDistance = value;
            }
        }

        public virtual double MinimalMultiEdgeDistance
        {
            set
            {
                this.inner.MinimalMultiEdgeDistance = value;
            }
        }

        public virtual double MinimalNodeDistance
        {
            set
            {
                this.inner.MinimalNodeDistance = value;
            }
        }

        // Nested Types
        internal sealed class SlackAdjustedMapper : ITypedAccessor
        {
            // Fields
            internal ITypedAccessor inner;
            internal bool isForward;
            /// <summary>
            /// Supplies ComputeSlack and the graph it reads.
            /// </summary>
            private readonly SpacingDecorator owner;

            // Methods
            internal SlackAdjustedMapper(SpacingDecorator owner, ITypedAccessor inner, bool isForward)
            {
                this.owner = owner;
                this.inner = inner;
                this.isForward = isForward;
            }

            public object GetValue(object item)
            {
                return this.inner.GetValue(item);
            }

            public bool GetBoolValue(object item)
            {
                return this.inner.GetBoolValue(item);
            }

            /// <summary>
            /// The border value becomes the larger of the wrapped provider's value and the label
            /// slack, so borders only grow. isForward picks the left side when true.
            /// </summary>
            public double GetDoubleValue(object item)
            {
                double baseValue = this.inner.GetDoubleValue(item);
                Vertex node = item as Vertex;
                double slack = this.owner.ComputeSlack(node, this.isForward);
                return Math.Max(baseValue, slack);
            }

            public int GetIntValue(object item)
            {
                return this.inner.GetIntValue(item);
            }
        }
    }
}
