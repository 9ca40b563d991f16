/*
 * Produces a node order for a graph. ReduceGraph may first add edges that join components and
 * blocks, then calls BuildDecomposition, then removes those added edges and returns a cursor over
 * the order. BuildDecomposition repeatedly takes a lowest-degree node from a degree-keyed bucket
 * queue, adds fill edges among its neighbours, and hands the node to a GraphMutator until three
 * nodes remain. It then strips the step edges, reads a critical path from the remaining graph as
 * the base order, and puts the original step edges back. RestoreNodes then inserts missing nodes
 * beside placed neighbours, using the graph that ReduceGraph stored in InputGraph.
 */
using System;
using Algorithms;
using GraphAlgorithms;

namespace GraphLayout
{
    internal class DegreeBoundedReducer : IViewFactory
    {
        /// <summary>
        /// Set by ReduceGraph and read by BuildDecomposition and RestoreNodes, which take no graph
        /// parameter, so ReduceGraph must run before either of them.
        /// </summary>
        internal Graph2 InputGraph;

        /// <summary>
        /// Read by both get_Locked and get_IsLockedNow; while true, ReduceGraph skips both the
        /// component and the block connection step.
        /// </summary>
        internal bool Locked;

        /// <summary>
        /// Through the setters, Locked implies Pending: set_Locked(true) also sets Pending, and
        /// set_Pending(false) also clears Locked.
        /// </summary>
        internal bool Pending;

        public DegreeBoundedReducer()
        {
            this.Locked = false;
            this.Pending = false;
        }

        /// <summary>
        /// Edges added here to join components or blocks exist only while BuildDecomposition runs
        /// and are removed one by one before the cursor is returned.
        /// </summary>
        public virtual INodeCursor ReduceGraph(Graph2 graph)
        {
            this.InputGraph = graph;
            // Starts empty so the removal loop has nothing to do when both connection steps are
            // skipped.
            EdgeList2 addedEdges = new EdgeList2();
            if (!this.get_Locked())
            {
                addedEdges = ComponentAlgorithms.ConnectComponents(graph);
            }
            if (!this.get_IsLockedNow())
            {
                // Appended rather than assigned so that component connectors from the previous
                // step stay tracked for removal.
                addedEdges.AppendList(ComponentAlgorithms.ConnectBlocks(graph));
            }
            NodeList order = this.BuildDecomposition();
            while (!addedEdges.Empty)
            {
                graph.RemoveEdge((Edge)addedEdges.PopFirst());
            }
            return order.GetNodeCursor();
        }

        public virtual bool get_Locked()
        {
            return this.Locked;
        }

        public virtual void set_Pending(bool value)
        {
            this.Pending = value;
            if (!this.Pending)
            {
                this.Locked = false;
            }
        }

        public virtual bool get_IsLockedNow()
        {
            return this.Locked;
        }

        public virtual void set_Locked(bool value)
        {
            this.Locked = value;
            if (this.Locked)
            {
                this.Pending = true;
            }
        }

        /// <summary>
        /// Returns the graph's own node order for fewer than three nodes. Otherwise it removes
        /// nodes by lowest current degree until three remain; for a 7-node graph the loop runs four
        /// rounds, with remaining at 7, 6, 5 and 4.
        /// </summary>
        internal virtual NodeList BuildDecomposition()
        {
            if (this.InputGraph.NodeCount < 3)
            {
                return new NodeList(this.InputGraph.GetNodeCursor());
            }
            // removalStep tags the neighbours of each round's node, covered records whether a
            // tagged neighbour already has a step edge, and addedEdgeFlags marks edges created
            // here so they can be told apart from original edges.
            IMutableStore removalStep = this.InputGraph.CreateNodeMap();
            IMutableStore covered = this.InputGraph.CreateNodeMap();
            IMutablePropertyStore addedEdgeFlags = this.InputGraph.CreateEdgeMap();
            ITypedAccessor degreeWeight = new DegreeBoundedReducer.DegreeWeight();
            // Keys are degrees from 0 up to the largest degree in the graph; positions are
            // adjusted one bucket at a time below as edges change.
            NodeBucketQueue queue = new NodeBucketQueue(this.InputGraph, degreeWeight, 0, this.MaxDegree(this.InputGraph));
            int remaining = this.InputGraph.NodeCount;
            EdgeList2 allEdges = new EdgeList2();
            EdgeList2 stepEdges = new EdgeList2();
            GraphMutator mutator = new GraphMutator(this.InputGraph);
            while (remaining > 3)
            {
                Vertex current = queue.DequeueMin();
                // The current value of remaining identifies the round and is unique, because it
                // only decreases.
                int? step = new int?(remaining);
                INodeCursor markCursor = current.EnumerateNeighborNodes();
                while (markCursor.IsValid)
                {
                    // Resetting covered here keeps flags from earlier rounds from counting in this
                    // one.
                    removalStep.SetObject(markCursor.Node, step);
                    covered.SetBool(markCursor.Node, false);
                    markCursor.Advance();
                }
                INodeCursor scanCursor = current.EnumerateNeighborNodes();
                while (scanCursor.IsValid)
                {
                    Vertex neighbor = scanCursor.Node;
                    IEdgeCursor inEdgeCursor = neighbor.EnumerateInEdgeList();
                    while (inEdgeCursor.IsValid)
                    {
                        Edge edge = inEdgeCursor.Edge;
                        // Collects in-edges of each neighbour whose target carries this round's
                        // tag and flags both of their endpoints as covered; these become the
                        // round's step edges.
                        if (removalStep.GetIntValue(edge.Target) == remaining)
                        {
                            stepEdges.Add(edge);
                            covered.SetBool(edge.Source, true);
                            covered.SetBool(edge.Target, true);
                        }
                        inEdgeCursor.Advance();
                    }
                    scanCursor.Advance();
                }
                // Fill is needed only when fewer than degree minus one step edges were found; a
                // node of degree 4, for example, needs three.
                if (stepEdges.Count < current.Degree - 1)
                {
                    Vertex unpaired = null;
                    INodeCursor pairCursor = current.EnumerateNeighborNodes();
                    while (pairCursor.IsValid)
                    {
                        Vertex neighbor = pairCursor.Node;
                        // Pairs uncovered, tagged neighbours two at a time with new edges, in
                        // neighbour order; an odd one out is left in unpaired.
                        if (removalStep.GetIntValue(neighbor) == remaining && !covered.GetBoolValue(neighbor))
                        {
                            if (unpaired == null)
                            {
                                unpaired = neighbor;
                            }
                            else
                            {
                                Edge pairEdge = this.InputGraph.CreateEdge(unpaired, neighbor);
                                addedEdgeFlags.SetBool(pairEdge, true);
                                stepEdges.Add(pairEdge);
                                unpaired = null;
                            }
                        }
                        pairCursor.Advance();
                    }
                    if (unpaired != null)
                    {
                        // Joins the leftover neighbour to the first other neighbour it is not
                        // already adjacent to.
                        INodeCursor partnerCursor = current.EnumerateNeighborNodes();
                        while (partnerCursor.IsValid)
                        {
                            Vertex candidate = partnerCursor.Node;
                            if (candidate != unpaired && candidate.FindEdgeBetween(unpaired) == null)
                            {
                                Edge partnerEdge = this.InputGraph.CreateEdge(unpaired, candidate);
                                addedEdgeFlags.SetBool(partnerEdge, true);
                                stepEdges.Add(partnerEdge);
                                break;
                            }
                            partnerCursor.Advance();
                        }
                    }
                    if (stepEdges.Count < current.Degree - 1)
                    {
                        // Still short: picks the lowest-degree neighbour (the first one on ties)
                        // and links it to further non-adjacent neighbours until the
                        // degree-minus-one count is reached or the neighbours run out.
                        int minDegree = 2147483647;
                        Vertex lowest = null;
                        INodeCursor lowestCursor = current.EnumerateNeighborNodes();
                        while (lowestCursor.IsValid)
                        {
                            Vertex candidate = lowestCursor.Node;
                            if (candidate.Degree < minDegree)
                            {
                                lowest = candidate;
                                minDegree = candidate.Degree;
                            }
                            lowestCursor.Advance();
                        }
                        INodeCursor fillCursor = current.EnumerateNeighborNodes();
                        while (fillCursor.IsValid)
                        {
                            Vertex other = fillCursor.Node;
                            if (lowest.FindEdgeBetween(other) == null && lowest != other)
                            {
                                Edge fillEdge = this.InputGraph.CreateEdge(lowest, other);
                                addedEdgeFlags.SetBool(fillEdge, true);
                                stepEdges.Add(fillEdge);
                                if (stepEdges.Count >= current.Degree - 1)
                                {
                                    break;
                                }
                            }
                            fillCursor.Advance();
                        }
                    }
                }
                // Each neighbour moves down one bucket, and each endpoint of a step edge created
                // in this round moves up one.
                for (INodeCursor updateCursor = current.EnumerateNeighborNodes(); updateCursor.IsValid; updateCursor.Advance())
                {
                    Vertex neighbor = updateCursor.Node;
                    queue.MoveToPreviousBucket(neighbor);
                }
                IEdgeCursor stepCursor = stepEdges.GetCursor2();
                while (stepCursor.IsValid)
                {
                    Edge edge = stepCursor.Edge;
                    if (addedEdgeFlags.GetBoolValue(edge))
                    {
                        queue.MoveToNextBucket(edge.Source);
                        queue.MoveToNextBucket(edge.Target);
                    }
                    stepCursor.Advance();
                }
                // AppendList moves the edges out of stepEdges, leaving it empty for the next round.
                allEdges.AppendList(stepEdges);
                // The node goes to the mutator only after the queue updates, and decrementing
                // remaining gives the next round a new tag.
                mutator.AddVertex(current);
                remaining--;
            }
            mutator.ProcessPending();
            queue.Dispose();
            // Removes every step edge still in a graph: created ones with RemoveEdge, original
            // ones with RemoveEdgeSilently, so the restore loop below can add them back.
            IEdgeCursor cleanupCursor = allEdges.GetCursor2();
            while (cleanupCursor.IsValid)
            {
                Edge edge = cleanupCursor.Edge;
                if (edge.Graph != null)
                {
                    if (addedEdgeFlags.GetBoolValue(edge))
                    {
                        this.InputGraph.RemoveEdge(edge);
                    }
                    else
                    {
                        this.InputGraph.RemoveEdgeSilently(edge);
                    }
                }
                cleanupCursor.Advance();
            }
            // The code reads the first two edges of this path, so the path must have at least two.
            EdgeList2 path = GraphAnalysis.CriticalPath(this.InputGraph);
            NodeList order = new NodeList();
            Edge firstEdge = (Edge)path.GetAt(0);
            Edge secondEdge = (Edge)path.GetAt(1);
            Vertex node = null;
            // The start node is the end of the first edge that the second edge does not share. For
            // a→b then b→c, the sources differ and a is not c, so the walk starts at a and yields
            // a, b, c.
            if (firstEdge.Source != secondEdge.Source)
            {
                if (firstEdge.Source == secondEdge.Target)
                {
                    node = firstEdge.Target;
                }
                else
                {
                    node = firstEdge.Source;
                }
            }
            else
            {
                node = firstEdge.Target;
            }
            order.Add(node);
            IEdgeCursor pathCursor = path.GetCursor2();
            while (pathCursor.IsValid)
            {
                Edge edge = pathCursor.Edge;
                node = edge.GetOpposite(node);
                order.Add(node);
                pathCursor.Advance();
            }
            // Adds back only original step edges that are out of the graph; created edges stay
            // removed.
            IEdgeCursor restoreCursor = allEdges.GetCursor2();
            while (restoreCursor.IsValid)
            {
                Edge edge = restoreCursor.Edge;
                if (!addedEdgeFlags.GetBoolValue(edge) && edge.Graph == null)
                {
                    this.InputGraph.AddEdgeSilently(edge);
                }
                restoreCursor.Advance();
            }
            this.InputGraph.RegisterNodeMap(covered);
            this.InputGraph.RegisterEdgeMap(addedEdgeFlags);
            this.InputGraph.RegisterNodeMap(removalStep);
            // Adds the nodes that the path did not reach.
            this.RestoreNodes(order);
            return order;
        }

        /// <summary>
        /// Runs only when the order lacks some nodes, placing each time the unplaced node that has
        /// the most placed neighbours.
        /// </summary>
        internal virtual void RestoreNodes(NodeList order)
        {
            if (order.Count < this.InputGraph.NodeCount)
            {
                // Maps each placed node to its ChainLink in the order; a null value means the node
                // is not yet placed.
                IMutableStore cells = this.InputGraph.CreateNodeMap();
                for (ChainLink cell = order.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Vertex placed = (Vertex)cell.Info;
                    cells.SetObject(placed, cell);
                }
                ITypedAccessor counter = new DegreeBoundedReducer.NeighborCounter(this, cells);
                // The counter serves both as the key (the placed-neighbour count, 0 to
                // order.Count) and as the second accessor, whose bool value is true only for
                // unplaced nodes.
                NodeBucketQueue queue = new NodeBucketQueue(this.InputGraph, counter, 0, order.Count, counter);
                while (!queue.Empty)
                {
                    Vertex placed = queue.DequeueMax();
                    INodeCursor anchorCursor = placed.EnumerateNeighborNodes();
                    while (anchorCursor.IsValid)
                    {
                        Vertex neighbor = anchorCursor.Node;
                        // The first placed neighbour becomes the anchor. If the node after it,
                        // wrapping around, is also adjacent, inserting after the anchor puts the
                        // new node between two of its neighbours; otherwise it goes before the
                        // anchor.
                        if (cells.GetValue(neighbor) != null)
                        {
                            ChainLink anchor = (ChainLink)cells.GetValue(neighbor);
                            Vertex next = (Vertex)order.GetNextCircular(anchor).Info;
                            ChainLink inserted = null;
                            if (placed.FindEdgeBetween(next) != null)
                            {
                                inserted = order.InsertAfter(placed, anchor);
                            }
                            else
                            {
                                inserted = order.InsertBefore(placed, anchor);
                            }
                            cells.SetObject(placed, inserted);
                            break;
                        }
                        anchorCursor.Advance();
                    }
                    INodeCursor updateCursor = placed.EnumerateNeighborNodes();
                    while (updateCursor.IsValid)
                    {
                        Vertex neighbor = updateCursor.Node;
                        // Each unplaced neighbour has just gained a placed neighbour, so it rises
                        // one bucket.
                        if (cells.GetValue(neighbor) == null)
                        {
                            queue.MoveToNextBucket(neighbor);
                        }
                        updateCursor.Advance();
                    }
                }
                this.InputGraph.RegisterNodeMap(cells);
                queue.Dispose();
            }
        }

        /// <summary>
        /// Gives 0 for a graph with no nodes; the result is the top bucket of the degree queue.
        /// </summary>
        internal virtual int MaxDegree(Graph2 graph)
        {
            int max = 0;
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                max = Math.Max(max, cursor.Node.Degree);
                cursor.Advance();
            }
            return max;
        }

        /// <summary>
        /// Both values are read from the shared cell map: the count of a node's placed neighbours,
        /// and whether the node itself is still unplaced.
        /// </summary>
        internal class NeighborCounter : DataProviderBase2
        {
            internal IMutableStore cellMap;

            private readonly DegreeBoundedReducer owner;

            internal NeighborCounter(DegreeBoundedReducer owner, IMutableStore cellMap)
            {
                this.owner = owner;
                this.cellMap = cellMap;
            }

            public override int GetIntValue(object node)
            {
                int count = 0;
                INodeCursor cursor = ((Vertex)node).EnumerateNeighborNodes();
                while (cursor.IsValid)
                {
                    if (cellMap.GetValue(cursor.Node) != null)
                    {
                        count++;
                    }
                    cursor.Advance();
                }
                return count;
            }

            public override bool GetBoolValue(object node)
            {
                return cellMap.GetValue((Vertex)node) == null;
            }
        }

        /// <summary>
        /// Supplies a node's current degree as its key in the decomposition queue.
        /// </summary>
        internal class DegreeWeight : DataProviderBase2
        {
            public override int GetIntValue(object node)
            {
                return ((Vertex)node).Degree;
            }
        }
    }
}
