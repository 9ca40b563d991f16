/*
 * Assigns integer ranks to the nodes of a directed graph so that each edge's target rank exceeds
 * its source rank by at least the edge's minimum length, and lowers the weighted sum of those
 * differences by network simplex pivots. Initialize builds ranks, a tree of edges, its parent and
 * child links, postorder numbers that identify subtrees, and a cut value per tree edge. Rank then
 * repeats until no tree edge has a negative cut value or the time limit is spent. FindLeavingEdge
 * picks such an edge, FindEnteringEdge picks the least-slack edge crossing the same cut, and
 * Exchange swaps them and repairs tree, cut values and ranks. Finally ranks are shifted to start
 * at 0 and written back.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using System;
    using Algorithms;

    internal class NetworkSimplex
    {
        private Graph2 graph;
        /// <summary>
        /// Indexed by edge index; every weight is 1 when no accessor is given.
        /// </summary>
        private int[] edgeWeights;
        /// <summary>
        /// Smallest allowed rank[target] − rank[source] per edge; an edge's slack is how far its
        /// rank difference exceeds this.
        /// </summary>
        private int[] minLengths;
        private int[] ranks;
        private Vertex root;
        /// <summary>
        /// Postorder number of each node in the tree; with low it gives the node's subtree as the
        /// range low..lim of postorder numbers.
        /// </summary>
        private int[] lim;
        /// <summary>
        /// Smallest postorder number inside each node's subtree, set on entry by UpdateSubtreeCore.
        /// </summary>
        private int[] low;
        /// <summary>
        /// Tree edge linking each node to its parent; the root's entry stays null.
        /// </summary>
        private Edge[] parentEdges;
        private int[] depths;
        /// <summary>
        /// Per node, the cells of tree edges to its children, each cell's targetIndex naming the
        /// child.
        /// </summary>
        private CellList[] childCells;
        /// <summary>
        /// Where the next FindLeavingEdge scan resumes, so scans rotate through the tree edges
        /// instead of always starting at the head.
        /// </summary>
        private EdgeCell searchCell;
        private Boolean[] treeEdges;
        private CellList treeEdgeCells;
        /// <summary>
        /// Cut value per tree edge as built by ComputeCutValue and updated by Exchange; a negative
        /// value makes the edge a candidate to leave the tree.
        /// </summary>
        private int[] cutValues;
        private int nodeCount;
        private int edgeCount;
        /// <summary>
        /// True for an edge on the current cycle when it points against the walk from the cycle's
        /// start node.
        /// </summary>
        private Boolean[] cycleDirections;
        /// <summary>
        /// Parity tells UpdateSubtreeCore whether it is entering (even) or leaving (odd) a node;
        /// each full pass adds 2, so the array never needs resetting.
        /// </summary>
        private int[] visitCounts;
        private int[] nodeStack;
        /// <summary>
        /// Rank shift each node inherits from its parent during UpdateSubtreeCore.
        /// </summary>
        private int[] pendingDeltas;
        private Edge[] edgeArray;
        /// <summary>
        /// End node indices cached by edge index for the loops in UpdateSubtreeCore and
        /// FindEnteringEdge.
        /// </summary>
        private int[] edgeSources;
        private int[] edgeTargets;
        private ObjectList cyclePath;
        private ObjectList reversePath;
        /// <summary>
        /// Two cells per edge, because a tree edge sits in its parent's child list and in
        /// treeEdgeCells at once, and a cell has only one set of links.
        /// </summary>
        private EdgeCell[] childCellByEdge;
        private EdgeCell[] treeCellByEdge;

        /// <summary>
        /// The shorter overloads pass no tree marks, no root, computed start ranks or no time limit
        /// as needed; all end in the eight-argument form.
        /// </summary>
        public virtual int Rank(Graph2 inputGraph, IMutableStore rankStore, ITypedAccessor weights, ITypedAccessor lengths)
        {
            return this.Rank(inputGraph, rankStore, weights, lengths, (ITypedAccessor)null, (Vertex)null, false, long.MaxValue);
        }//method Rank

        public virtual int Rank(Graph2 inputGraph, IMutableStore rankStore, ITypedAccessor weights, ITypedAccessor lengths, long timeLimit)
        {
            return this.Rank(inputGraph, rankStore, weights, lengths, (ITypedAccessor)null, (Vertex)null, false, timeLimit);
        }//method Rank

        public virtual int Rank(Graph2 inputGraph, IMutableStore rankStore, ITypedAccessor weights, ITypedAccessor lengths, ITypedAccessor treeEdgeMarks, Vertex rootNode, Boolean useGivenRanks)
        {
            return this.Rank(inputGraph, rankStore, weights, lengths, treeEdgeMarks, rootNode, useGivenRanks, long.MaxValue);
        }//method Rank

        /// <summary>
        /// Returns the number of rank levels, 0 for an empty graph and 1 for a single node. The
        /// time limit in milliseconds is checked before each pivot, so when it runs out the ranks
        /// are those left by the last completed exchange.
        /// </summary>
        public virtual int Rank(Graph2 inputGraph, IMutableStore rankStore, ITypedAccessor weights, ITypedAccessor lengths, ITypedAccessor treeEdgeMarks, Vertex rootNode, Boolean useGivenRanks, long timeLimit)
        {
            if (inputGraph.NodeCount < 1)
                return 0;

            if (inputGraph.NodeCount == 1)
            {
                rankStore.SetInt((object)inputGraph.FirstNode, 0);
                return 1;
            }

            long startTime = UtilityHelpers.GetUnixTimeMilliseconds();
            graph = inputGraph;
            Initialize(rankStore, weights, lengths, useGivenRanks, rootNode, treeEdgeMarks, timeLimit, startTime);
            Edge leaving;

            // The loop's update step runs Exchange, so each found pair is swapped before the time
            // is checked again; entering is always set before the first Exchange.
            for (Edge entering = (Edge)null; UtilityHelpers.GetUnixTimeMilliseconds() - startTime < timeLimit; Exchange(leaving, entering))
            {
                if ((leaving = FindLeavingEdge()) == null)
                {
                    break;
                }

                entering = FindEnteringEdge(leaving);
            }

            int result = NormalizeRanks();
            INodeCursor nodes = inputGraph.GetNodeCursor();
            for (; nodes.IsValid; nodes.Advance())
                rankStore.SetInt((object)nodes.Node, ranks[nodes.Node.Index]);

            return result;
        }//method Rank

        /// <summary>
        /// Allocates all per-run arrays from the current graph. The order matters: ranks must exist
        /// before FindTightTree tests tightness, tree marks before BuildTree, and BuildTree's
        /// parent links before InitializeCutValues.
        /// </summary>
        private void Initialize(IMutableStore rankStore, ITypedAccessor weights, ITypedAccessor lengths, Boolean useGivenRanks, Vertex rootNode, ITypedAccessor treeEdgeMarks, long timeLimit, long startTime)
        {
            nodeCount = graph.NodeCount;
            edgeCount = graph.EdgeCount;
            edgeWeights = new int[edgeCount];
            int index;

            if (weights != null)
            {
                IEdgeCursor edgeCursor = graph.GetEdgeCursor();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    edgeWeights[edge.Index] = weights.GetIntValue((object)edge);
                    edgeCursor.Advance();
                }//while
            }//if
            else
            {
                for (index = 0; index < edgeWeights.Length; ++index)
                    edgeWeights[index] = 1;
            }//else

            minLengths = new int[edgeCount];

            if (lengths != null)
            {
                IEdgeCursor edgeCursor = graph.GetEdgeCursor();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    minLengths[edge.Index] = lengths.GetIntValue((object)edge);
                    edgeCursor.Advance();
                }//while
            }//if
            else
            {
                for (index = 0; index < edgeWeights.Length; ++index)
                    minLengths[index] = 1;
            }//else

            ranks = new int[nodeCount];

            if (useGivenRanks)
            {
                INodeCursor nodeCursor = graph.GetNodeCursor();
                while (nodeCursor.IsValid)
                {
                    Vertex node = nodeCursor.Node;
                    ranks[node.Index] = rankStore.GetIntValue((object)node);
                    nodeCursor.Advance();
                }//while
            }//if
            else
                this.InitializeRanks();

            this.lim = new int[nodeCount];
            this.low = new int[nodeCount];
            this.depths = new int[nodeCount];
            this.parentEdges = new Edge[nodeCount];
            this.cutValues = new int[edgeCount];
            this.treeEdgeCells = new NetworkSimplex.CellList();

            // Without a given root, the first node from the node cursor is used.
            if (rootNode == null)
                this.root = graph.GetNodeCursor().Node;
            else
                this.root = rootNode;

            this.childCellByEdge = new NetworkSimplex.EdgeCell[edgeCount];
            this.treeCellByEdge = new NetworkSimplex.EdgeCell[edgeCount];

            IEdgeCursor cellCursor = graph.GetEdgeCursor();
            while (cellCursor.IsValid)
            {
                Edge edge = cellCursor.Edge;
                int number = edge.Index;
                this.childCellByEdge[number] = new NetworkSimplex.EdgeCell(number, edge);
                this.treeCellByEdge[number] = new NetworkSimplex.EdgeCell(number, edge);
                cellCursor.Advance();
            }//while 

            this.childCells = new NetworkSimplex.CellList[nodeCount];
            for (int i = 0; i < this.childCells.Length; ++i)
                this.childCells[i] = new NetworkSimplex.CellList();

            this.treeEdges = new Boolean[edgeCount];

            // Given marks are used as the tree as they are; otherwise a tree of tight edges is
            // grown.
            if (treeEdgeMarks != null)
            {
                IEdgeCursor markCursor = graph.GetEdgeCursor();
                while (markCursor.IsValid)
                {
                    Edge edge = markCursor.Edge;
                    if (treeEdgeMarks.GetBoolValue((object)edge))
                        this.treeEdges[edge.Index] = true;
                    markCursor.Advance();
                }//while
            }//if
            else
                FindTightTree(timeLimit);

            this.BuildTree();
            this.searchCell = this.treeEdgeCells.head;
            this.cycleDirections = new Boolean[edgeCount];
            this.visitCounts = new int[nodeCount];
            this.pendingDeltas = new int[nodeCount];
            this.edgeSources = new int[edgeCount];
            this.edgeTargets = new int[edgeCount];
            this.edgeArray = graph.GetEdgeArray();

            for (int edgeIndex = 0; edgeIndex < edgeCount; ++edgeIndex)
            {
                Edge edge = this.edgeArray[edgeIndex];
                this.edgeSources[edgeIndex] = edge.Source.Index;
                this.edgeTargets[edgeIndex] = edge.Target.Index;
            }//for

            this.cyclePath = new ObjectList(nodeCount);
            this.reversePath = new ObjectList(nodeCount);
            this.nodeStack = new int[nodeCount];
            // Time left of the overall limit; when it is already spent, cut values stay 0 and
            // Rank's loop stops at its first time check without any pivot.
            long remaining = timeLimit - UtilityHelpers.GetUnixTimeMilliseconds() + startTime;

            if (remaining <= 0L)
                return;

            this.InitializeCutValues();
        }//method Initialize

        /// <summary>
        /// Gives start ranks in topological order: every edge the node's cursor yields raises its
        /// target's rank to at least the node's rank plus the edge's minimum length, with all ranks
        /// starting at 0. Example: node at rank 2, edge length 1, target at 0, so target becomes 3.
        /// </summary>
        private void InitializeRanks()
        {
            NodeList order = GraphSorting.TopologicalSort(graph);
            INodeCursor nodeCursor = order.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                int rank = ranks[node.Index];
                IEdgeCursor edgeCursor;
                for (edgeCursor = node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
                {
                    Edge edge = edgeCursor.Edge;
                    if (rank + minLengths[edge.Index] > ranks[edge.Target.Index])
                        ranks[edge.Target.Index] = rank + minLengths[edge.Index];
                }//for

                nodeCursor.Advance();
            }//while

            return;
        }//method InitializeRanks

        private void FindTightTree(long timeLimit)
        {
            LayoutRanker ranker = new LayoutRanker();
            // LayoutRanker.SolveWithLimit is run on the rank array first, and tightness below is
            // tested on the ranks it leaves.
            ranker.SolveWithLimit(graph, ranks, minLengths, timeLimit);
            ObjectList stack = new ObjectList();
            stack.Add((object)root);
            Boolean[] visited = new Boolean[nodeCount];
            IEdgeCursor[] edgeCursors = new IEdgeCursor[nodeCount];

            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                edgeCursors[node.Index] = node.EnumerateIncidentEdges();
                nodeCursor.Advance();
            }//while

            // Depth-first walk from root over edges in either direction that marks as tree edges
            // only tight ones (rank difference equal to the minimum length) leading to unvisited
            // nodes. Each node keeps its own cursor, so when the walk returns to it the scan
            // resumes after the last edge tried.
            while (!stack.Empty)
            {
                Vertex key = (Vertex)stack.GetElementAt(stack.Count - 1);
                visited[key.Index] = true;
                IEdgeCursor edgeCursor = edgeCursors[key.Index];
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    Vertex opposite = edge.GetOpposite(key);

                    if (!visited[opposite.Index] && ranks[edge.Target.Index] - ranks[edge.Source.Index] - minLengths[edge.Index] == 0)
                    {
                        treeEdges[edge.Index] = true;
                        stack.Add((object)opposite);
                        break;
                    }//if 

                    edgeCursor.Advance();
                }//while

                // A node is popped only when it pushed no child in this round, that is when its
                // cursor is used up.
                if (stack.GetElementAt(stack.Count - 1) == (object)key)
                    stack.Remove(stack.Count - 1);
            }//while

            return;
        }//method FindTightTree

        /// <summary>
        /// Same walk as FindTightTree but along marked tree edges: each one found from key to an
        /// unvisited child makes key the parent, puts the edge's child cell in key's list and the
        /// edge in treeEdgeCells. Marked edges never reached from root get no cells.
        /// </summary>
        private void BuildTree()
        {
            ObjectList stack = new ObjectList();
            stack.Add((object)root);
            Boolean[] visited = new Boolean[nodeCount];
            IEdgeCursor[] edgeCursors = new IEdgeCursor[nodeCount];

            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                edgeCursors[node.Index] = node.EnumerateIncidentEdges();
                nodeCursor.Advance();
            }//while

            while (!stack.Empty)
            {
                Vertex key = (Vertex)stack.GetElementAt(stack.Count - 1);
                visited[key.Index] = true;
                IEdgeCursor edgeCursor = edgeCursors[key.Index];

                Edge treeEdge = null;
                Vertex child = null;

                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    Vertex opposite = edge.GetOpposite(key);
                    if (!visited[opposite.Index] && treeEdges[edge.Index])
                    {
                        treeEdge = edge;
                        child = opposite;
                        break;
                    }

                    edgeCursor.Advance();
                }

                if (treeEdge != null)
                {
                    EdgeCell cell = this.childCellByEdge[treeEdge.Index];
                    cell.targetIndex = child.Index;
                    this.childCells[key.Index].Append(cell);
                    this.parentEdges[child.Index] = treeEdge;
                    this.treeEdgeCells.Append(this.treeCellByEdge[treeEdge.Index]);
                    stack.Add((object)child);
                }

                if (stack.GetElementAt(stack.Count - 1) == (object)key)
                    stack.Remove(stack.Count - 1);
            }//while

            return;
        }//method BuildTree

        private void InitializeCutValues()
        {
            // A full pass from root with no entering end sets low, lim and depths for every
            // reached node and shifts no rank, since every delta is 0.
            this.UpdateSubtree(this.root, (Vertex)null, 1, 0);
            int count = graph.NodeCount;
            BucketPriorityQueue queue = new BucketPriorityQueue(graph, count + 1);

            Vertex node;
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                node = nodeCursor.Node;
                // Priority count − depth makes the deepest nodes leave the queue first, so each
                // child edge has its cut value before its parent edge needs it. Example: with 5
                // nodes, depth 3 gets priority 2 and the root priority 5.
                queue.Add(node, count - this.depths[node.Index]);
                nodeCursor.Advance();
            }

            while (!queue.Empty)
                this.ComputeCutValue(queue.RemoveMin());

            queue.Dispose();
            return;
        }

        /// <summary>
        /// Sets the cut value of node's parent edge from that edge's weight and every other edge at
        /// node. A child tree edge adds its cut value minus its weight when chained with the parent
        /// edge, otherwise weight minus cut value; a non-tree edge subtracts its weight when
        /// chained, otherwise adds it. All child edges must be done first.
        /// </summary>
        private void ComputeCutValue(Vertex node)
        {
            if (node == this.root)
                return;

            Edge parentEdge = this.parentEdges[node.Index];
            int cutValue = this.edgeWeights[parentEdge.Index];
            Edge edge;
            int edgeIndex;

            IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
            while (edgeCursor.IsValid)
            {
                edge = edgeCursor.Edge;
                edgeIndex = edge.Index;
                if (this.treeEdges[edgeIndex])
                {
                    if (edge != parentEdge)
                    {
                        if (this.AreChained(edge, parentEdge))
                            cutValue += this.cutValues[edgeIndex] - this.edgeWeights[edgeIndex];
                        else
                            cutValue += this.edgeWeights[edgeIndex] - this.cutValues[edgeIndex];
                    }
                }
                else if (this.AreChained(parentEdge, edge))
                    cutValue -= this.edgeWeights[edgeIndex];
                else
                    cutValue += this.edgeWeights[edgeIndex];

                edgeCursor.Advance();
            }

            this.cutValues[parentEdge.Index] = cutValue;
            return;
        }

        /// <summary>
        /// True when one edge ends where the other starts, so both pass through the shared node in
        /// one direction. Example: a→b with b→c is chained; a→b with c→b is not.
        /// </summary>
        private Boolean AreChained(Edge first, Edge second)
        {
            if (first.Source != second.Target)
                return first.Target == second.Source;
            else
                return true;
        }//method AreChained

        private void UpdateSubtree(Vertex subtreeRoot, Vertex enteringEnd, int firstLim, int depth)
        {
            this.UpdateSubtreeCore(subtreeRoot, enteringEnd, firstLim, depth);
            return;
        }//method UpdateSubtree

        /// <summary>
        /// Iterative depth-first walk over childCells from subtreeRoot, using nodeStack instead of
        /// recursion. On entry a node gets low = counter, its depth and its rank shift; on exit it
        /// gets lim = counter and counter advances, so lims are postorder numbers and a subtree
        /// covers low..lim. Example from counter 1: a root with leaf children a and b pushed in
        /// that order gives b 1..1, a 2..2 and root 1..3.
        /// </summary>
        private void UpdateSubtreeCore(Vertex subtreeRoot, Vertex enteringEnd, int firstLim, int depth)
        {
            int top = 0;
            int enteringIndex = enteringEnd == (Vertex)null ? -1 : enteringEnd.Index;
            int index = subtreeRoot.Index;
            int[] stack = this.nodeStack;
            stack[0] = index;
            int[] deltas = this.pendingDeltas;
            deltas[index] = 0;
            int[] lengths = this.minLengths;
            NetworkSimplex.CellList[] children = this.childCells;
            int[] rankArray = this.ranks;
            Edge[] parents = this.parentEdges;
            int[] visits = this.visitCounts;
            int[] lowArray = this.low;
            int[] depthArray = this.depths;
            int[] limArray = this.lim;
            int[] sources = this.edgeSources;
            int[] targets = this.edgeTargets;
            int counter = firstLim;

            while (top >= 0)
            {
                int key = stack[top];

                if (visits[key] % 2 == 0)
                {
                    int pending = deltas[key];
                    ++visits[key];
                    lowArray[key] = counter;
                    depthArray[key] = depth;
                    int delta;

                    // At the entering end, delta moves the node so its parent edge, now the
                    // entering edge, becomes tight, and that delta passes to its whole subtree
                    // while other nodes inherit 0. Example: source rank 2, target rank 7, length 1
                    // with target as the entering end gives delta 1 + 2 − 7 = −4, and target goes
                    // to 3.
                    if (key == enteringIndex)
                    {
                        Edge parentEdge = parents[enteringIndex];
                        int edgeIndex = parentEdge.Index;
                        int source = sources[edgeIndex];
                        int target = targets[edgeIndex];
                        delta = source != enteringIndex ? lengths[edgeIndex] + rankArray[source] - rankArray[target] : -lengths[edgeIndex] - rankArray[source] + rankArray[target];
                    }//if
                    else
                        delta = pending;

                    rankArray[key] += delta;
                    ++depth;

                    EdgeCell cell = children[key].head;
                    while (cell != null)
                    {
                        int child;
                        deltas[child = cell.targetIndex] = delta;
                        // All children are pushed at once, so the last one pushed is entered
                        // first.
                        stack[top = top + 1] = child;
                        cell = cell.next;
                    }//while
                }//if
                else
                {
                    ++visits[key];
                    limArray[key] = counter++;
                    --top;
                    --depth;
                }//else
            }//while

            return;
        }//method UpdateSubtreeCore

        /// <summary>
        /// True when removing edge from the tree leaves node joined to root.
        /// </summary>
        private Boolean IsOnRootSide(Edge edge, Vertex node)
        {
            return !this.SeparatesNodes(edge, node, this.root);
        }//method IsOnRootSide

        private Boolean SeparatesNodes(Edge edge, Vertex first, Vertex second)
        {
            int index1 = edge.Target.Index;
            int index2 = edge.Source.Index;
            return this.SeparatesIndices(index1, index2, first.Index, second.Index);
        }//method SeparatesNodes

        /// <summary>
        /// The end with the smaller lim is the lower end, and its low..lim range is the subtree cut
        /// off by the edge. Returns true exactly when one of the two nodes lies in that range.
        /// Example: range 1..3 with lims 2 and 5 gives true; lims 2 and 3 give false.
        /// </summary>
        private Boolean SeparatesIndices(int targetIndex, int sourceIndex, int firstIndex, int secondIndex)
        {
            int subtreeLim;
            int subtreeLow;

            if (this.lim[targetIndex] > this.lim[sourceIndex])
            {
                subtreeLim = this.lim[sourceIndex];
                subtreeLow = this.low[sourceIndex];
            }//if
            else
            {
                subtreeLim = this.lim[targetIndex];
                subtreeLow = this.low[targetIndex];
            }//else

            int first = this.lim[firstIndex];
            int second = this.lim[secondIndex];

            if (subtreeLow > first || subtreeLow > second || subtreeLim < first || subtreeLim < second)
                return subtreeLow <= first && subtreeLim >= first || subtreeLow <= second && subtreeLim >= second;

            return false;
        }//method SeparatesIndices

        /// <summary>
        /// Builds in path the tree path between from and to: the deeper end climbs until depths
        /// match, then both climb together until they meet. Edges from the to side are kept in
        /// reversePath and appended in reverse, so path runs from from to to, and directions marks
        /// an edge true when it points against that walk. Returns the meeting node, their nearest
        /// common ancestor.
        /// </summary>
        private Vertex CollectCyclePath(Vertex from, Vertex to, ObjectList path, Boolean[] directions)
        {
            int index1 = from.Index;
            int index2 = to.Index;
            this.reversePath.Clear();

            while (this.depths[index1] < this.depths[index2])
            {
                Edge edge = parentEdges[index2];
                this.reversePath.Add((object)edge);
                directions[edge.Index] = edge.Target != to;
                to = edge.GetOpposite(to);
                index2 = to.Index;
            }//while

            while (this.depths[index1] > this.depths[index2])
            {
                Edge edge = parentEdges[index1];
                path.Add((object)edge);
                directions[edge.Index] = edge.Source != from;
                from = edge.GetOpposite(from);
                index1 = from.Index;
            }//while

            while (from != to)
            {
                Edge edge;
                edge = parentEdges[index1];
                path.Add((object)edge);
                directions[edge.Index] = edge.Source != from;
                from = edge.GetOpposite(from);
                index1 = from.Index;
                edge = parentEdges[index2];
                this.reversePath.Add((object)edge);
                directions[edge.Index] = edge.Target != to;
                to = edge.GetOpposite(to);
                index2 = to.Index;
            }//while

            for (int index3 = this.reversePath.Count - 1; index3 >= 0; --index3)
                path.Add(this.reversePath.GetElementAt(index3));

            return from;
        }//method CollectCyclePath

        /// <summary>
        /// Round-robin scan of tree edges from searchCell, wrapping at the end, for the first
        /// negative cut value; the next scan resumes after the edge returned. A tree spanning all
        /// nodes has nodeCount − 1 cells, so nodeCount steps reach each one, and null means none is
        /// negative.
        /// </summary>
        private Edge FindLeavingEdge()
        {
            int[] cuts = cutValues;
            EdgeCell cell = searchCell;
            int count = 0;

            while (count++ < nodeCount)
            {
                if (cell == null)
                    cell = treeEdgeCells.head;

                if (cuts[cell.index] < 0)
                {
                    Edge edge = cell.edge;
                    this.searchCell = cell.next;
                    return edge;
                }//if

                cell = cell.next;
            }//while

            searchCell = cell;
            return (Edge)null;
        }//method FindLeavingEdge

        /// <summary>
        /// Among all edges, picks the one with least slack that crosses leaving's cut opposite to
        /// leaving's direction. leavingLim tells whether leaving's target lies in the cut-off
        /// subtree; if so, candidates run from inside the subtree to outside, otherwise from
        /// outside in. Ties go to the highest edge index, because the scan runs downward and needs
        /// strictly smaller slack.
        /// </summary>
        private Edge FindEnteringEdge(Edge leaving)
        {
            int best = -1;
            int minSlack = int.MaxValue;
            int sourceIndex = leaving.Source.Index;
            int targetIndex = leaving.Target.Index;
            int[] limArray = this.lim;
            int leavingLim = limArray[targetIndex];
            int subtreeLim;
            int subtreeLow;

            if (limArray[sourceIndex] > limArray[targetIndex])
            {
                subtreeLim = limArray[targetIndex];
                subtreeLow = this.low[targetIndex];
            }//if
            else
            {
                subtreeLim = limArray[sourceIndex];
                subtreeLow = this.low[sourceIndex];
            }//else

            int[] sources = this.edgeSources;
            int[] targets = this.edgeTargets;
            int[] rankArray = this.ranks;
            int[] lengths = this.minLengths;

            for (int index = edgeCount - 1; index >= 0; --index)
            {
                int source = sources[index];
                int target = targets[index];
                int slack = rankArray[target] - rankArray[source] - lengths[index];

                if (minSlack > slack)
                {
                    int sourceLim = limArray[source];
                    int targetLim = limArray[target];

                    // With T, S and L meaning target, source and leaving's target inside low..lim,
                    // this test reduces to (T and not S and not L) or (S and L and not T).
                    if ((subtreeLow > targetLim || subtreeLim < targetLim || (subtreeLow > sourceLim || subtreeLim < sourceLim) && (subtreeLow > leavingLim || subtreeLim < leavingLim))
                        && (subtreeLow <= targetLim && subtreeLim >= targetLim || subtreeLow <= sourceLim && subtreeLim >= sourceLim && subtreeLow <= leavingLim && subtreeLim >= leavingLim))
                    {
                        minSlack = slack;
                        best = index;
                    }//if
                }//if
            }//for

            return this.edgeArray[best];
        }//method FindEnteringEdge

        /// <summary>
        /// Swaps leaving out of the tree and entering in. current is the end of entering inside the
        /// cut-off subtree, and the cycle path runs from it through the tree to entering's other
        /// end. Each cycle edge's cut value changes by leaving's value, down when oriented like
        /// leaving and up otherwise.
        /// </summary>
        private void Exchange(Edge leaving, Edge entering)
        {
            cyclePath.Clear();
            int leavingIndex = leaving.Index;
            int enteringIndex = entering.Index;
            Vertex source = entering.Source;
            Vertex target = entering.Target;
            Vertex ancestor = null;

            Vertex current;

            if (this.IsOnRootSide(leaving, target))
            {
                current = source;
                // Entering closes the cycle from target back to source, so it points against a
                // walk that starts at source.
                this.cycleDirections[enteringIndex] = true;
                ancestor = this.CollectCyclePath(source, target, cyclePath, cycleDirections);
            }//if
            else
            {
                current = target;
                this.cycleDirections[enteringIndex] = false;
                ancestor = this.CollectCyclePath(target, source, cyclePath, cycleDirections);
            }//else

            Edge previousEdge = entering;
            Boolean rerooting = true;
            int cutValue = cutValues[leavingIndex];
            Boolean leavingDirection = cycleDirections[leavingIndex];
            int currentIndex = current.Index;

            Edge edge;
            int edgeIndex;
            int previousIndex;
            EdgeCell cell;

            for (int position = 0; position < cyclePath.Count; ++position)
            {
                edge = (Edge)cyclePath.GetElementAt(position);
                edgeIndex = edge.Index;

                if (cycleDirections[edgeIndex] == leavingDirection)
                    this.cutValues[edgeIndex] -= cutValue;
                else
                    this.cutValues[edgeIndex] += cutValue;

                // Re-rooting reverses each edge from current up to leaving: the node takes the
                // previous cycle edge as its parent link, and the edge's child cell moves from the
                // old parent's list to the old child's. At leaving the cell is only removed, which
                // cuts the subtree off its old parent.
                if (rerooting)
                {
                    this.parentEdges[currentIndex] = previousEdge;
                    previousIndex = currentIndex;
                    current = edge.GetOpposite(current);
                    currentIndex = current.Index;

                    cell = this.childCellByEdge[edgeIndex];
                    this.childCells[currentIndex].Remove(cell);

                    if (edge != leaving)
                    {
                        this.childCells[previousIndex].Append(cell);

                        cell.targetIndex = currentIndex;
                        previousEdge = edge;
                    }//if
                    else
                        rerooting = false;
                }//if
            }//for

            // Entering takes leaving's cut value, negated when both point the same way around the
            // cycle.
            this.cutValues[enteringIndex] = this.cycleDirections[leavingIndex] == this.cycleDirections[enteringIndex] ? -cutValue : cutValue;
            this.treeEdges[leavingIndex] = false;
            this.treeEdges[enteringIndex] = true;
            this.treeEdgeCells.Remove(this.treeCellByEdge[leavingIndex]);
            this.treeEdgeCells.Append(this.treeCellByEdge[enteringIndex]);
            int ancestorIndex = ancestor.Index;
            EdgeCell enteringCell = this.childCellByEdge[enteringIndex];

            if (IsOnRootSide(leaving, source))
            {
                enteringCell.targetIndex = target.Index;
                childCells[source.Index].Append(enteringCell);
                // The ancestor's old low and depth are reused as the start, so numbers outside its
                // subtree stay valid while the changed part is renumbered and shifted to make
                // entering tight.
                UpdateSubtree(ancestor, target, this.low[ancestorIndex], this.depths[ancestorIndex]);
                return;
            }//if
            else
            {
                enteringCell.targetIndex = source.Index;
                childCells[target.Index].Append(enteringCell);
                UpdateSubtree(ancestor, source, this.low[ancestorIndex], this.depths[ancestorIndex]);
            }

            return;
        }//method Exchange

        /// <summary>
        /// Shifts all ranks so the smallest is 0 and returns the number of levels, highest rank +
        /// 1. Example: ranks −2, 0 and 3 become 0, 2 and 5, and 6 is returned.
        /// </summary>
        private int NormalizeRanks()
        {
            int minRank = int.MaxValue;
            int maxRank = int.MinValue + 1;

            for (int index = 0; index < this.ranks.Length; ++index)
            {
                int rank = this.ranks[index];

                if (rank < minRank)
                    minRank = rank;

                if (rank > maxRank)
                    maxRank = rank;
            }//for

            if (minRank != 0)
            {
                for (int index = 0; index < this.ranks.Length; ++index)
                    this.ranks[index] -= minRank;

                maxRank -= minRank;
            }//if

            return maxRank + 1;
        }//method NormalizeRanks

        /// <summary>
        /// List node for one edge; index is the edge index, and targetIndex names the child when
        /// the cell sits in a child list.
        /// </summary>
        internal sealed class EdgeCell
        {
            internal EdgeCell next;
            internal EdgeCell previous;
            internal readonly int index;
            internal int targetIndex;
            internal readonly Edge edge;

            internal EdgeCell(int cellIndex, Edge cellEdge)
            {
                this.index = cellIndex;
                this.edge = cellEdge;
            }//constructor
        }//sealed class EdgeCell

        /// <summary>
        /// Doubly linked list of cells. Append resets a cell's links without unlinking it, so a
        /// cell must be removed from its current list before it is appended to another, and Remove
        /// expects the cell to be in this list.
        /// </summary>
        internal sealed class CellList
        {
            public EdgeCell head;
            public EdgeCell tail;

            public void Append(EdgeCell cell)
            {
                cell.previous = (EdgeCell)null;
                cell.next = (EdgeCell)null;

                if (this.tail == null)
                {
                    this.head = this.tail = cell;
                    return;
                }//if

                this.tail.next = cell;
                cell.previous = this.tail;
                this.tail = cell;
                return;
            }//method Append

            public void Remove(EdgeCell cell)
            {
                if (cell != this.head)
                    cell.previous.next = cell.next;
                else
                    this.head = cell.next;

                if (cell != this.tail)
                {
                    cell.next.previous = cell.previous;
                    return;
                }//if

                this.tail = cell.previous;
                return;
            }//method Remove

            public void Clear()
            {
                this.head = this.tail = (EdgeCell)null;
                return;
            }//method Clear
        }//sealed class CellList
    }//class NetworkSimplex
}//GraphLayout
