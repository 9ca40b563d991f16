/*
 * Builds planar embeddings and inserts or reroutes edges in them. CrossingCostTracker adds
 * memoized per-node subtree costs to an embedder and uses them to pick which side of a vertex a
 * fragment is joined on. PlanarityGuard runs an embedding through a path validator and hands it to
 * a fallback handler when the check fails, so AddChild must run before GetContent.
 * SelfLoopPlanarizer takes self-loops out before embedding and puts them back afterwards.
 * EdgeRouter3 inserts edges by a Dijkstra search over the dual graph (faces as nodes), with its
 * own indexed binary heap, then splits the crossed edges; it can also reroute edges round by round
 * while that lowers crossings. EdgeCostComparer and EdgeOrderProvider order edges by node type and
 * port constraints.
 */
using System;
using System.Collections;
using GraphLayout;
namespace FlowSupport {
    internal class CrossingCostTracker : PlanarEmbedder3 {
        /// <summary>
        /// One slot per node, indexed by Rank(); -1 means the cost has not been computed yet.
        /// InitializeNodes resets it and ComputeSubtreeCost fills it lazily.
        /// </summary>
        internal int[] CachedCosts;
        public CrossingCostTracker() {
        }
        internal CrossingCostTracker(GraphSolverBase ordering) : base(ordering) {
        }
        /// <summary>
        /// The base setup runs first so that Nodes is populated and its length can size the cache.
        /// Every slot is then set to -1 so that no cost from an earlier graph survives. The base
        /// result is returned unchanged.
        /// </summary>
        internal override bool InitializeNodes() {
            bool result = base.InitializeNodes();
            CachedCosts = new int[Nodes.Length];
            for (int i = 0; i < CachedCosts.Length; i++)
                CachedCosts[i] = -1;
            return result;
        }
        /// <summary>
        /// Memoized recursive cost. For each pending edge it walks that edge's ring of links,
        /// adding each link's weight and the subtree cost of every vertex passed, and it stops when
        /// OtherEnd leads back to the edge. Example: first link weight 1, then one vertex of cost 3
        /// reached by a link of weight 2 that closes the ring: 1 + 2 + 3 = 6. A node with no
        /// pending edges costs 0.
        /// </summary>
        internal virtual int ComputeSubtreeCost(Vertex2 node) {
            if (CachedCosts[node.Rank()] == -1) {
                int cost = 0;
                if (node.GetPendingEdges() != null) {
                    Collections.IObjectIterator iterator = node.GetPendingEdges().GetIterator();
                    while (iterator.HasNext) {
                        PlanarEdge edge = (PlanarEdge)iterator.Next();
                        PlanarLink link = edge.FirstLink();
                        PlanarVertex current = link.OtherEnd(edge);
                        cost += link.Weight();
                        // The ring closes only when OtherEnd returns the starting edge itself. The
                        // cast below requires every vertex on the ring to be a Vertex2.
                        while (current != edge) {
                            link = current.AttachLink(link);
                            cost += link.Weight();
                            cost += ComputeSubtreeCost((Vertex2)current);
                            current = link.OtherEnd(current);
                        }
                    }
                }
                // The result is stored under the node's rank, so later calls for the same node
                // return it without walking again until InitializeNodes clears the cache.
                CachedCosts[node.Rank()] = cost;
            }
            return CachedCosts[node.Rank()];
        }
        /// <summary>
        /// Moves the node's trailing edges one at a time from side^1 to side and numbers each new
        /// port 2 plus the node's subtree cost. Because that cost is cached, every port created in
        /// one call gets the same number. The loop ends only when HasTrailingEdge(index) turns
        /// false.
        /// </summary>
        protected override void RotateNode(Vertex2 node, int side, int index) {
            while (node.HasTrailingEdge(index)) {
                NumberedPort port = (NumberedPort)node.ConnectEdge(node.GetEdgeList().PeekLast(), side ^ 1, side);
                port.SetNumber(2 + ComputeSubtreeCost(node));
            }
        }
        /// <summary>
        /// Walks from start toward a vertex or edge of the root's rank and explores both sides (0
        /// and 1) of each current vertex, keeping a running cost per side. A side stops at the
        /// first PlanarEdge, or closes at a Vertex2 that reaches the rank. Closed sides are
        /// counted, and two closed sides end the walk with false. Otherwise one open side is
        /// chosen, the working link lists are spliced, and the walk either finishes on an edge of
        /// that rank (true) or continues from that edge's Kind().
        /// </summary>
        protected override bool TryEmbedFragment(Vertex2 root, Vertex2 start, PlanarLink startLink) {
            int rank = root.Rank();
            bool result = false;
            int closedSides = 0;
            int[] costs = new int[2];
            bool[] done = new bool[2];
            Vertex2 current = start;
            PlanarEdge previousEdge = null;
            int previousSide = 0;
            PlanarVertex anchor = current;
            int anchorSide = 0;
            // All three working lists get CrossLinks before anything is appended. The pending
            // lists get it again after every step, and ResultList after a success.
            this.PendingLists[0].CrossLinks();
            this.PendingLists[1].CrossLinks();
            this.ResultList.CrossLinks();
            this.ResultList.AppendElement(startLink);
            int entrySide = 0;
            bool reached = false;
            bool joined = false;
            while (!result) {
                // Both sides of the current vertex closed on rank-reaching vertices, so no
                // fragment can be embedded and the result stays false.
                if (closedSides >= 2)
                    break;
                bool hasReach = false;
                // HasReachTo is queried only while neither flag is set. Once a vertex has reached
                // the rank or a side has been joined, reached stays true for every later step.
                if (!reached && !joined)
                    hasReach = current.HasReachTo(rank);
                else
                    hasReach = true;
                reached = hasReach;
                // Side 0 counts as done from the start when current is not saturated, so only side
                // 1 is walked. Side 1 always starts open.
                done[0] = !current.IsSaturated();
                done[1] = false;
                costs[0] = 0;
                costs[1] = 0;
                PlanarVertex next = null;
                PlanarLink link = null;
                PlanarEdge lastEdge = null;
                int lastSide = 0;
                // A vertex that cannot reach the rank first has its trailing edges rotated onto
                // side 1.
                if (!reached && current.HasTrailingEdge(rank))
                    RotateNode(current, 1, rank);
                for (int i = 0; i < 2; i++) {
                    if (!done[i]) {
                        anchor = current;
                        anchorSide = i;
                        // After the first step, side 1 of an unreached vertex starts at current
                        // itself along the opposite link, adds no cost, and records side 1 as the
                        // entry side. Every other case steps to the neighbour and charges the link
                        // weight plus current's subtree cost.
                        if (i == 1 && !reached && previousEdge != null) {
                            next = current;
                            entrySide = i;
                            link = current.GetLink(i ^ 1);
                        } else {
                            link = current.GetLink(i);
                            next = link.OtherEnd(current);
                            costs[i] += link.Weight();
                            costs[i] += this.ComputeSubtreeCost(current);
                        }
                        bool stop = false;
                        while (!stop) {
                            // A side can be marked done from inside the walk (a join, or a closing
                            // vertex), which ends its loop at the next turn.
                            if (done[i])
                                break;
                            // Meeting an edge always ends the walk on this side.
                            if (next is PlanarEdge) {
                                PlanarEdge edge = (PlanarEdge)next;
                                stop = true;
                                if (reached) {
                                    // Both sides have now reached an edge. The side with the
                                    // larger or equal cost is joined and marked done, with side 0
                                    // taken on a tie. Example: costs 5 and 3 join side 0 at
                                    // current; costs 2 and 4 join side 1 at the anchor.
                                    if (i == 1 && !done[0]) {
                                        if (costs[0] >= costs[1]) {
                                            JoinLinks(current, lastEdge, 0, lastSide, costs[0]);
                                            done[0] = true;
                                        } else {
                                            link = lastEdge.AttachLink(PlanarEmbedder3.JoinLinks(anchor, lastEdge, anchorSide, lastSide ^ 1, costs[1]));
                                            done[1] = true;
                                        }
                                    }
                                } else if (i == 1) {
                                    // Not reached: side 1 is joined only when side 0 is still open
                                    // and cheaper. Otherwise side 0 is just marked done without a
                                    // join.
                                    if (!done[0] && costs[0] < costs[1]) {
                                        done[1] = true;
                                        link = lastEdge.AttachLink(PlanarEmbedder3.JoinLinks(anchor, lastEdge, anchorSide, lastSide ^ 1, costs[1]));
                                    } else
                                        done[0] = true;
                                } else
                                    link = PlanarEmbedder3.JoinLinks(anchor, edge, anchorSide, edge.SideOf(link, i ^ 1), costs[0]);
                                // The edge and the side its link enters are kept for the other
                                // side's comparison and for the success test after both sides.
                                lastEdge = edge;
                                lastSide = edge.SideOf(link, i ^ 1);
                            } else if (next is Vertex2) {
                                Vertex2 node = (Vertex2)next;
                                // Each vertex passed adds its subtree cost to this side's running
                                // total.
                                costs[i] += this.ComputeSubtreeCost(node);
                                if (node.HasReachTo(rank)) {
                                    // A vertex that reaches the rank closes this side. It is
                                    // joined at the anchor with the accumulated cost, and the cost
                                    // is then cleared.
                                    closedSides++;
                                    done[i] = true;
                                    PlanarEmbedder3.JoinLinks(anchor, next, anchorSide, node.SideOf(link, 1 ^ entrySide), costs[i]);
                                    costs[i] = 0;
                                    joined = true;
                                    stop = !done[0];
                                } else {
                                    // At a vertex with exactly this index the entry side is
                                    // recomputed and trailing edges are rotated onto it. A back
                                    // port, if present, becomes the new anchor and link, with this
                                    // side's cost reset. It is connected or disconnected by side
                                    // and queued on this side's pending list.
                                    if (node.HasExactIndex(rank)) {
                                        entrySide = (node.SideOf(link, entrySide ^ 1) ^ 1);
                                        if (node.HasTrailingEdge(rank))
                                            RotateNode(node, entrySide, rank);
                                        if (!node.GetBackPorts().Empty) {
                                            PlanarLink backPort = node.PopBackPort();
                                            anchorSide = entrySide;
                                            anchor = node;
                                            costs[i] = 0;
                                            if (anchorSide == 1)
                                                node.Disconnect(backPort);
                                            else
                                                node.Connect(backPort);
                                            link = backPort;
                                            this.PendingLists[i].AppendElement(backPort);
                                            // Once the rank is reached, a back port also settles
                                            // the other side: side 0 is joined when side 1 is
                                            // being walked and side 0 is still open, and the other
                                            // side is counted as closed only if it was not already
                                            // done.
                                            if (reached) {
                                                if (i == 1 && !done[0])
                                                    JoinLinks(current, lastEdge, 0, lastSide, costs[0]);
                                                if (!done[i ^ 1])
                                                    closedSides++;
                                                done[i ^ 1] = true;
                                            }
                                        }
                                    }
                                    // The walk advances one link along the ring, adding that
                                    // link's weight.
                                    link = next.AttachLink(link);
                                    next = link.OtherEnd(next);
                                    costs[i] += link.Weight();
                                }
                            }
                        }
                    }
                }
                // With fewer than two closed sides, the first side that is not done is chosen:
                // side 1 if side 0 is done, side 0 otherwise.
                if (closedSides < 2) {
                    int chosen;
                    if (done[0])
                        chosen = 1;
                    else
                        chosen = 0;
                    // After the first step, the previous edge's links are spliced into current's
                    // ring. They are prepended for side 0 and appended for side 1, and the edge is
                    // reversed first when it was entered on the chosen side.
                    if (previousEdge != null) {
                        if (previousSide == chosen)
                            previousEdge.Reverse();
                        if (chosen == 0)
                            current.Links().PrependRing(previousEdge.Links());
                        else
                            current.Links().AppendRing(previousEdge.Links());
                    } else {
                        // On the first step startLink is attached to the chosen side instead, and
                        // one back port is popped with its value discarded.
                        if (chosen == 0)
                            current.Disconnect(startLink);
                        else
                            current.Connect(startLink);
                        current.PopBackPort();
                    }
                    // The chosen side's pending links always go into the result. When the rank was
                    // not reached, the other side's links are also added at the front in reverse
                    // order.
                    this.ResultList.AppendRing(this.PendingLists[chosen]);
                    if (!reached)
                        this.ResultList.PrependReversedRing(this.PendingLists[chosen ^ 1]);
                    // Success is an edge of the root's rank. Every result link is re-sourced to
                    // that edge and closed, then spliced into its ring: prepended for side 0,
                    // appended reversed for side 1.
                    if (lastEdge.Rank() == rank) {
                        result = true;
                        Collections.IObjectIterator iterator = this.ResultList.GetIterator();
                        while (iterator.HasNext) {
                            PlanarLink resultLink = (PlanarLink)iterator.Next();
                            resultLink.From(lastEdge);
                            resultLink.Close();
                        }
                        if (lastSide == 0)
                            lastEdge.Links().PrependRing(this.ResultList);
                        else
                            lastEdge.Links().AppendReversedRing(this.ResultList);
                        this.ResultList.CrossLinks();
                    } else {
                        // Otherwise the edge is marked done and becomes the previous edge. The
                        // walk restarts at its Kind() with both sides open again.
                        lastEdge.MarkDone();
                        previousEdge = lastEdge;
                        previousSide = lastSide;
                        current = lastEdge.Kind();
                        closedSides = 0;
                    }
                    this.PendingLists[0].CrossLinks();
                    this.PendingLists[1].CrossLinks();
                }
            }
            return result;
        }
        /// <summary>
        /// The embedding is tested twice. It is first tested with a fresh GraphOrdering, and only
        /// if that passes is it retested with a PrecomputedOrdering built from the embedding, whose
        /// result is returned. On failure Ordering is left as the GraphOrdering.
        /// </summary>
        public override bool AcceptsNode(EdgeRecoverer embedding) {
            this.Ordering = new GraphOrdering();
            if (base.AcceptsNode(embedding)) {
                this.Ordering = new PrecomputedOrdering(embedding);
                return base.AcceptsNode(embedding);
            }
            return false;
        }
        /// <summary>
        /// Uses the same two-stage acceptance on a new EdgeRecoverer over the graph. On success it
        /// keeps the precomputed ordering and reinitializes nodes, which also clears CachedCosts.
        /// Otherwise it falls back to the base reset. In both cases the edges marked by the
        /// embedding are removed at the end.
        /// </summary>
        internal override void ResetGraph(GraphAlgorithms.Graph2 graph) {
            this.InputGraph = graph;
            this.Ordering = new GraphOrdering();
            EdgeRecoverer embedding = new EdgeRecoverer(graph);
            if (base.AcceptsNode(embedding)) {
                this.Ordering = new PrecomputedOrdering(embedding);
                this.InitializeNodes();
            } else
                base.ResetGraph(graph);
            embedding.RemoveMarkedEdges();
        }
    }
    /// <summary>
    /// state is 0 before AddChild, 1 when the validator accepted the embedding and 2 when the
    /// fallback handled it.
    /// </summary>
    internal class PlanarityGuard : IContainerView {
        internal IContainerView fallback;
        private int state;
        private PathValidator validator;
        /// <summary>
        /// A null handler throws at once, so fallback is set for every constructed instance.
        /// </summary>
        public PlanarityGuard(IContainerView handler) {
            this.fallback = null;
            if (handler == null)
                throw new ArgumentException("You must specify a handler for non-planar graphs!");
            this.fallback = handler;
            this.validator = new PathValidator();
        }
        /// <summary>
        /// The validator gets the first try. The fallback is called only when CheckRoute fails, and
        /// the state records which one owns the result.
        /// </summary>
        public virtual void AddChild(EdgeRecoverer embedding) {
            if (this.validator.CheckRoute(embedding)) {
                this.state = 1;
                return;
            }
            this.fallback.AddChild(embedding);
            this.state = 2;
        }
        /// <summary>
        /// The result must come from whichever handler took the embedding. State 0 means AddChild
        /// has not run and throws.
        /// </summary>
        public virtual GraphAlgorithms.EdgeList2 GetContent() {
            if (this.state == 0)
                throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
            if (this.state == 1)
                return this.validator.Edges();
            return this.fallback.GetContent();
        }
    }
    /// <summary>
    /// RemoveSelfLoops must run before ReinsertEdges. The loops removed are held in selfLoops, and
    /// PushFirst stores them in reverse of the cursor order.
    /// </summary>
    internal class SelfLoopPlanarizer {
        private GraphAlgorithms.EdgeList2 selfLoops;
        private EdgeRecoverer embedding;
        public SelfLoopPlanarizer(EdgeRecoverer embedding) {
            this.selfLoops = new GraphAlgorithms.EdgeList2();
            this.embedding = embedding;
        }
        /// <summary>
        /// Each self-loop is removed silently from the embedding's graph and kept for reinsertion.
        /// </summary>
        public virtual void RemoveSelfLoops() {
            GraphAlgorithms.Graph2 graph = this.embedding.Graph();
            for (GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
                if (cursor.Edge.SelfLoop) {
                    this.selfLoops.PushFirst(cursor.Edge);
                    graph.RemoveEdgeSilently(cursor.Edge);
                }
        }
        /// <summary>
        /// Puts each stored loop back. If its node is isolated, the loop's reverse edge is added,
        /// faces are recomputed and the first enumerated face becomes the outer face. Otherwise the
        /// loop is attached next to an anchor in-edge and the embedding is rerun.
        /// </summary>
        public virtual void ReinsertEdges() {
            GraphAlgorithms.Graph2 graph = this.embedding.Graph();
            GraphAlgorithms.IEdgeCursor cursor = this.selfLoops.GetCursor2();
            while (cursor.IsValid) {
                GraphAlgorithms.Edge loop = cursor.Edge;
                // Degree is checked before the loop is added. Only the first loop on a node that
                // was isolated takes this path, because later loops on the same node see a degree
                // above 0.
                if (loop.Source.Degree == 0) {
                    graph.AddEdgeSilently(loop);
                    this.embedding.AddReverseEdge(loop);
                    this.embedding.FindFaces();
                    this.embedding.SetOuterFace(this.embedding.EnumerateFaces().GetEntry());
                } else {
                    // The anchor defaults to the node's first in-edge. It is replaced by the last
                    // in-edge whose face has a cursor of size 1, if any.
                    GraphAlgorithms.Edge anchor = null;
                    GraphAlgorithms.IEdgeCursor edges = loop.Source.EnumerateInEdgeList();
                    while (edges.IsValid) {
                        if (anchor == null)
                            anchor = edges.Edge;
                        if (this.embedding.GetFace(edges.Edge).GetCursor().Size == 1)
                            anchor = edges.Edge;
                        edges.Advance();
                    }
                    graph.AddEdgeSilently(loop);
                    this.embedding.AttachEdge(anchor, loop);
                    this.embedding.RunEmbedding();
                }
                cursor.Advance();
            }
        }
    }
    internal class EdgeRouter3 {
        private EdgeRecoverer embedding;
        private FaceSplitter splitter;
        /// <summary>
        /// Shared by every search. ShortestPathSearch clears it and refills it.
        /// </summary>
        internal PathHeap PathQueue;
        /// <summary>
        /// One heap entry per dual node index, kept between searches so that PathHeap.Insert can
        /// reuse the objects instead of allocating new ones.
        /// </summary>
        internal HeapEntry[] Entries;
        /// <summary>
        /// Indexed by dual edge Index. distances and pathEdges are indexed by dual node Index.
        /// </summary>
        private int[] edgeCosts;
        private int[] distances;
        private GraphAlgorithms.Edge[] pathEdges;
        private GraphAlgorithms.IMutablePropertyStore costProvider;
        /// <summary>
        /// Node arrays start at twice the node count and edge costs at twice the edge count of the
        /// embedded graph. The dual graph can be larger, and RouteEdge grows the arrays by
        /// doubling. Example: 10 nodes give size 20; a dual with 45 nodes grows pathEdges 20 → 40 →
        /// 80.
        /// </summary>
        public EdgeRouter3(EdgeRecoverer embedding) {
            this.costProvider = null;
            this.embedding = embedding;
            int size = 2 * this.embedding.Graph().NodeTally;
            this.splitter = new FaceSplitter(embedding);
            this.edgeCosts = new int[2 * this.embedding.Graph().EdgeTally];
            this.distances = new int[size];
            this.pathEdges = new GraphAlgorithms.Edge[size];
            this.PathQueue = new PathHeap(this, size);
            this.Entries = new HeapEntry[size];
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetCostProvider(GraphAlgorithms.IMutablePropertyStore costProvider) {
            this.costProvider = costProvider;
        }
        /// <summary>
        /// One dual graph serves the whole batch and stays attached to the host while each edge is
        /// routed to a path of original edges and split in. When logging is enabled for this
        /// router, the embedding is checked after every insertion and an exception is thrown if it
        /// is invalid. The dual is detached and its marked edges removed at the end.
        /// </summary>
        public virtual void RouteAll(GraphAlgorithms.EdgeList2 edges) {
            GraphLayout.DualGraph builder = new GraphLayout.DualGraph(this.embedding, edges);
            builder.AttachToHost();
            GraphAlgorithms.IEdgeCursor cursor = edges.GetCursor2();
            while (cursor.IsValid) {
                GraphAlgorithms.Edge edge = cursor.Edge;
                GraphAlgorithms.EdgeList2 path = this.RouteEdge(edge, ChoiceKind.Value1, builder, null);
                this.splitter.Split(path, edge);
                if (Algorithms.Logger.IsEnabledFor(this) && !this.embedding.IsEmbeddingValid())
                    throw new Exception("Combinatorial Embedder failed !");
                cursor.Advance();
            }
            builder.DetachFromHost();
            builder.RemoveMarkedEdges();
        }
        /// <summary>
        /// Routes one edge on a dual built from the embedding alone and never attached to the host,
        /// then removes the dual's marked edges.
        /// </summary>
        public virtual void RouteSingleEdge(GraphAlgorithms.Edge edge) {
            GraphLayout.DualGraph builder = new GraphLayout.DualGraph(this.embedding);
            GraphAlgorithms.EdgeList2 path = this.RouteEdge(edge, ChoiceKind.Value1, builder, null);
            this.splitter.Split(path, edge);
            builder.RemoveMarkedEdges();
        }
        /// <summary>
        /// Adds two temporary dual nodes. Source gets an edge to the face node of every edge in
        /// edge.Source's in-edge list, and the face nodes of edge.Target's in-edges get edges into
        /// target. A cheapest path between them gives the faces to cross. Value0 returns the dual
        /// path and Value1 returns the crossed original edges; any other value throws. A null path
        /// means the target was unreachable.
        /// </summary>
        protected virtual GraphAlgorithms.EdgeList2 RouteEdge(GraphAlgorithms.Edge edge, ChoiceKind resultKind, GraphLayout.DualGraph builder, GraphAlgorithms.Edge[] excludedEdges) {
            GraphAlgorithms.Graph2 dual = builder.Graph();
            GraphAlgorithms.Vertex source = dual.CreateNode();
            GraphAlgorithms.Vertex target = dual.CreateNode();
            GraphAlgorithms.IEdgeCursor sourceEdges = edge.Source.EnumerateInEdgeList();
            while (sourceEdges.IsValid) {
                GraphAlgorithms.Edge adjacent = sourceEdges.Edge;
                GraphAlgorithms.Vertex faceNode = builder.GetDualNode(this.embedding.GetFace(adjacent));
                dual.CreateEdge(source, faceNode);
                sourceEdges.Advance();
            }
            GraphAlgorithms.IEdgeCursor targetEdges = edge.Target.EnumerateInEdgeList();
            while (targetEdges.IsValid) {
                GraphAlgorithms.Edge adjacent = targetEdges.Edge;
                GraphAlgorithms.Vertex faceNode = builder.GetDualNode(this.embedding.GetFace(adjacent));
                dual.CreateEdge(faceNode, target);
                targetEdges.Advance();
            }
            // Arrays grow by doubling until they cover the dual's node and edge counts. The
            // temporary nodes added above are included in that count.
            while (this.pathEdges.Length < dual.NodeTally)
                this.pathEdges = new GraphAlgorithms.Edge[2 * this.pathEdges.Length];
            while (this.edgeCosts.Length < dual.EdgeTally)
                this.edgeCosts = new int[2 * this.edgeCosts.Length];
            while (this.distances.Length < dual.NodeTally)
                this.distances = new int[2 * this.distances.Length];
            // With the default cost 1 on every dual edge, path length counts crossings. A cost
            // provider overrides only dual edges that have an original edge, so the connector
            // edges keep cost 1.
            ArraySorter.Fill(this.edgeCosts, 1);
            if (this.costProvider != null) {
                GraphAlgorithms.IEdgeCursor edges = this.embedding.Graph().GetEdgeCursor();
                while (edges.IsValid) {
                    GraphAlgorithms.Edge original = edges.Edge;
                    GraphAlgorithms.Edge dualEdge = builder.GetDualEdge(original);
                    this.edgeCosts[dualEdge.Index] = this.GetEdgeCost(original);
                    edges.Advance();
                }
            }
            // Excluded dual edges cost 0, so the rerouted edge's own segments are crossed for
            // free.
            if (excludedEdges != null)
                for (int i = 0; i < excludedEdges.Length; i++)
                    this.edgeCosts[excludedEdges[i].Index] = 0;
            this.ShortestPathSearch(dual, source, target, true, this.edgeCosts, this.distances, this.pathEdges);
            GraphAlgorithms.EdgeList2 path = GraphAlgorithms.ShortestPaths.BuildEdgePathFromEdges(source, target, this.pathEdges);
            // int.MaxValue is the distance ShortestPathSearch leaves on nodes it never reached.
            if (this.distances[target.Index] == 2147483647)
                path = null;
            // Only when logging is enabled: a missing path while source and target share a
            // connected component throws.
            if (path == null && Algorithms.Logger.IsEnabledFor(this)) {
                GraphAlgorithms.IMutableStore components = dual.CreateNodeMap();
                GraphAlgorithms.ComponentAlgorithms.AssignComponents(dual, components);
                bool connected = components.GetIntValue(source) == components.GetIntValue(target);
                dual.RegisterNodeMap(components);
                if (connected)
                    throw new Exception("Error computing shortest dual path");
            }
            // Two edges are dropped from the path before the temporary source and target nodes are
            // removed from the dual.
            if (path != null) {
                path.RemoveLastEdge();
                path.Remove(path.Last);
            }
            dual.RemoveNode(source);
            dual.RemoveNode(target);
            switch (resultKind) {
            default:
                throw new Exception("Unknown return type style in EdgeRouter.routeEdge()");
            case ChoiceKind.Value0:
                return path;
            case ChoiceKind.Value1:
                return this.ConvertPath(builder, path);
            }
        }
        /// <summary>
        /// Marked edges take the cost of their twin, so both copies of an edge read one value from
        /// the provider.
        /// </summary>
        private int GetEdgeCost(GraphAlgorithms.Edge edge) {
            if (this.embedding.IsEdgeMarked(edge))
                return this.costProvider.GetIntValue(this.embedding.GetTwin(edge));
            return this.costProvider.GetIntValue(edge);
        }
        /// <summary>
        /// Null stays null and an empty path gives an empty list. Otherwise each dual edge is
        /// mapped to its original and added at the front, so the result runs in reverse of the dual
        /// path. Remove2 empties the dual path as it goes.
        /// </summary>
        private GraphAlgorithms.EdgeList2 ConvertPath(GraphLayout.DualGraph builder, GraphAlgorithms.EdgeList2 dualPath) {
            GraphAlgorithms.EdgeList2 result = new GraphAlgorithms.EdgeList2();
            if (dualPath == null)
                return null;
            if (dualPath.Empty)
                return result;
            GraphAlgorithms.Edge dualEdge = null;
            GraphAlgorithms.Edge original = null;
            GraphAlgorithms.IEdgeCursor cursor = dualPath.GetCursor2();
            cursor.Reset();
            while (cursor.IsValid) {
                dualEdge = cursor.Edge;
                original = builder.GetOriginalEdge(dualEdge);
                result.AddFirst(original);
                cursor.Remove2();
            }
            return result;
        }
        /// <summary>
        /// Works in rounds. Each round keeps only the edges still split into more than one segment
        /// and sorts them by segment count, highest first. For each candidate it prices a route
        /// with its own segments free. The first candidate whose new route crosses fewer edges is
        /// removed and reinserted, which starts a new round. A round without improvement, no
        /// candidates, or reaching maxRounds (-1 means unlimited) ends the loop.
        /// </summary>
        public virtual void RerouteEdges(int maxRounds, GraphAlgorithms.EdgeList2 edges) {
            bool done = false;
            int rounds = 0;
            int gain = 0;
            GraphLayout.DualGraph builder = new GraphLayout.DualGraph(this.embedding);
            builder.AttachToHost();
            while (!done) {
                // A fresh copy of the list each round, so removing candidates never changes the
                // caller's list.
                GraphAlgorithms.EdgeList2 candidates = new GraphAlgorithms.EdgeList2(edges.GetCursor2());
                GraphAlgorithms.IEdgeCursor cursor = candidates.GetCursor2();
                while (cursor.IsValid) {
                    GraphAlgorithms.Edge edge = cursor.Edge;
                    GraphAlgorithms.IEdgeCursor segments = this.embedding.GetSegments(edge);
                    if (segments.Size == 1)
                        candidates.Remove(edge);
                    cursor.Advance();
                }
                if (candidates.Count == 0 || maxRounds != -1 && rounds >= maxRounds)
                    break;
                rounds++;
                candidates.SortWith(new DegreeComparer(this));
                bool improved = false;
                GraphAlgorithms.IEdgeCursor candidateCursor = candidates.GetCursor2();
                while (candidateCursor.IsValid) {
                    GraphAlgorithms.Edge candidate = candidateCursor.Edge;
                    // Two slots per segment: the segment's dual edge and its twin.
                    GraphAlgorithms.Edge[] excluded = new GraphAlgorithms.Edge[2 * this.embedding.GetSegments(candidate).Size];
                    int count = 0;
                    GraphAlgorithms.IEdgeCursor segmentCursor = this.embedding.GetSegments(candidate);
                    while (segmentCursor.IsValid) {
                        GraphAlgorithms.Edge dualEdge = builder.GetDualEdge(segmentCursor.Edge);
                        excluded[count++] = dualEdge;
                        excluded[count++] = builder.GetTwin(dualEdge);
                        segmentCursor.Advance();
                    }
                    GraphAlgorithms.EdgeList2 path = this.RouteEdge(candidate, ChoiceKind.Value0, builder, excluded);
                    int crossings = 0;
                    if (path.Count != 0) {
                        GraphAlgorithms.IEdgeCursor pathCursor = path.GetCursor2();
                        while (pathCursor.IsValid) {
                            // Only positive-cost dual edges are counted. The candidate's own
                            // excluded segments cost 0 and are never counted as crossings.
                            if (this.edgeCosts[pathCursor.Edge.Index] > 0)
                                crossings++;
                            pathCursor.Advance();
                        }
                    }
                    // An edge split into n segments crosses n - 1 edges. Example: 4 segments give
                    // 3 crossings, and a new path with 1 crossing adds 2 to gain.
                    int currentCrossings = this.embedding.GetSegments(candidate).Size - 1;
                    if (currentCrossings > crossings) {
                        gain += (currentCrossings - crossings);
                        this.RemoveRoutedEdge(candidate);
                        // After removal the edge's segments are gone, so it is routed again with
                        // no exclusions and split into the embedding.
                        path = this.RouteEdge(candidate, ChoiceKind.Value1, builder, null);
                        this.splitter.Split(path, candidate);
                        improved = true;
                        break;
                    }
                    candidateCursor.Advance();
                }
                if (!improved)
                    done = true;
            }
            builder.DetachFromHost();
            builder.RemoveMarkedEdges();
            // The total gain across all rounds is reported at trace level 0.
            if (gain == 0)
                Algorithms.Logger.TraceLineAtLevel(this, 0, "  no improvement gained by rerouting edges");
            else
                Algorithms.Logger.TraceLineAtLevel(this, 0, "  improvement: " + gain + " crossing(s) less");
        }
        /// <summary>
        /// Reroutes with no limit on the number of rounds.
        /// </summary>
        public virtual void RerouteAll(GraphAlgorithms.EdgeList2 edges) {
            this.RerouteEdges(-1, edges);
        }
        /// <summary>
        /// Removes every segment of the edge. A segment target other than the edge's own target is
        /// a crossing node; these are collected first and removed only after all segments are gone.
        /// </summary>
        private void RemoveRoutedEdge(GraphAlgorithms.Edge edge) {
            GraphAlgorithms.NodeList crossings = new GraphAlgorithms.NodeList();
            GraphAlgorithms.IEdgeCursor cursor = this.embedding.GetSegments(edge);
            while (cursor.IsValid) {
                GraphAlgorithms.Edge segment = cursor.Edge;
                if (segment.Target != edge.Target)
                    crossings.Add(segment.Target);
                this.embedding.RemoveEdge(segment);
                cursor.Advance();
            }
            GraphAlgorithms.INodeCursor nodeCursor = crossings.GetNodeCursor();
            while (nodeCursor.IsValid) {
                this.embedding.RemoveCrossing(nodeCursor.Node);
                nodeCursor.Advance();
            }
        }
        /// <summary>
        /// Dijkstra with the indexed heap. All nodeCount distances are set to int.MaxValue and all
        /// predecessors to null, and the search stops as soon as target is popped. Costs must be
        /// non-negative, because a popped node is never revisited. Example: with unit costs, a
        /// node's distance equals its number of dual edges from source.
        /// </summary>
        public virtual void ShortestPathSearch(GraphAlgorithms.Graph2 graph, GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target, bool directed, int[] costs, int[] distances, GraphAlgorithms.Edge[] predecessors) {
            int nodeCount = graph.NodeTally;
            while (this.Entries.Length < nodeCount)
                this.Entries = new HeapEntry[2 * this.Entries.Length];
            for (int i = 0; i < nodeCount; i++) {
                predecessors[i] = null;
                distances[i] = 2147483647;
            }
            int sourceIndex = source.Index;
            distances[sourceIndex] = 0;
            this.PathQueue.Clear();
            this.Entries[sourceIndex] = this.PathQueue.Insert(0, source, this.Entries[sourceIndex], sourceIndex);
            while (!this.PathQueue.IsEmpty()) {
                HeapEntry entry = this.PathQueue.Min();
                this.PathQueue.Remove(entry);
                GraphAlgorithms.Vertex node = entry.Node;
                if (node == target)
                    break;
                int nodeIndex = entry.NodeIndex;
                int distance = distances[nodeIndex];
                for (GraphAlgorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
                    GraphAlgorithms.Vertex neighbor = edge.Target;
                    int index = neighbor.Index;
                    int newDistance = distance + costs[edge.Index];
                    // A node with no predecessor has not been seen yet and is inserted. The source
                    // is excluded because it has no predecessor but is already queued.
                    if (predecessors[index] == null && neighbor != source) {
                        distances[index] = newDistance;
                        this.Entries[index] = this.PathQueue.Insert(newDistance, neighbor, this.Entries[index], index);
                    } else {
                        // A known node is updated only on a strictly shorter distance, so ties
                        // keep the first predecessor found.
                        if (newDistance >= distances[index])
                            continue;
                        distances[index] = newDistance;
                        this.PathQueue.DecreaseKey(this.Entries[index], newDistance);
                    }
                    predecessors[index] = edge;
                }
            }
        }
        /// <summary>
        /// Sorts edges with more segments first; equal counts compare as 0.
        /// </summary>
        private sealed class DegreeComparer : IComparer {
            private readonly EdgeRouter3 router;
            public DegreeComparer(EdgeRouter3 router) {
                this.router = router;
            }
            int IComparer.Compare(object x, object y) {
                GraphAlgorithms.Edge first = (GraphAlgorithms.Edge)x;
                GraphAlgorithms.Edge second = (GraphAlgorithms.Edge)y;
                int size = this.router.embedding.GetSegments(first).Size;
                int size2 = this.router.embedding.GetSegments(second).Size;
                if (size == size2)
                    return 0;
                if (size > size2)
                    return -1;
                return 1;
            }
        }
        /// <summary>
        /// HeapPosition is the entry's 1-based slot in PathHeap.items, and the heap updates it on
        /// every move so that DecreaseKey and Remove can find the entry.
        /// </summary>
        internal class HeapEntry {
            internal int Key;
            internal GraphAlgorithms.Vertex Node;
            internal int NodeIndex;
            internal int HeapPosition;
            internal HeapEntry(int key, GraphAlgorithms.Vertex node, int heapPosition, int nodeIndex) {
                this.Key = key;
                this.Node = node;
                this.HeapPosition = heapPosition;
                this.NodeIndex = nodeIndex;
            }
        }
        /// <summary>
        /// A 1-based binary min-heap on Key. Slot 0 holds the sift-up sentinel and the slot after
        /// the last entry is written by SiftDown, which gives capacity + 2 slots.
        /// </summary>
        internal class PathHeap {
            private HeapEntry[] items;
            private int count;
            private int capacity;
            private readonly EdgeRouter3 owner;
            public PathHeap(EdgeRouter3 owner, int capacity) {
                this.owner = owner;
                this.items = new HeapEntry[capacity + 2];
                this.count = 0;
                this.capacity = capacity;
            }
            /// <summary>
            /// When full, capacity grows by 1024 and the items are copied. A non-null reusable
            /// entry is overwritten instead of allocating a new one. The entry starts at the new
            /// last slot and sifts up, and it is returned so the caller can keep it in Entries.
            /// </summary>
            public virtual HeapEntry Insert(int key, GraphAlgorithms.Vertex node, HeapEntry reusable, int nodeIndex) {
                if (this.count == this.capacity) {
                    this.capacity += 1024;
                    HeapEntry[] grown = new HeapEntry[this.capacity + 2];
                    Array.Copy(this.items, 0, grown, 0, this.items.Length);
                    this.items = grown;
                }
                this.count++;
                HeapEntry entry;
                if (reusable == null)
                    entry = new HeapEntry(key, node, this.count, nodeIndex);
                else {
                    entry = reusable;
                    reusable.Key = key;
                    reusable.Node = node;
                    reusable.HeapPosition = this.count;
                    reusable.NodeIndex = nodeIndex;
                }
                this.SiftUp(this.count, entry);
                return entry;
            }
            /// <summary>
            /// Only slots 1..count are nulled; entries themselves are left for reuse.
            /// </summary>
            public virtual void Clear() {
                for (int i = 1; i <= this.count; i++)
                    this.items[i] = null;
                this.count = 0;
            }
            /// <summary>
            /// The entry is copied into slot 0 as a sentinel: when parent reaches 0 its key equals
            /// the entry's key, so the loop stops without a bounds check. Example: key 2 at
            /// position 5, parent 2 with key 7, root key 1: 7 moves down to slot 5, then 1 is not
            /// greater, and the entry lands in slot 2.
            /// </summary>
            public virtual void SiftUp(int position, HeapEntry entry) {
                this.items[0] = entry;
                int parent = position / 2;
                for (HeapEntry current = this.items[parent]; current.Key > entry.Key; current.HeapPosition = position, position = parent, parent >>= 1, current = this.items[parent])
                    this.items[position] = current;
                this.items[position] = entry;
                entry.HeapPosition = position;
            }
            /// <summary>
            /// Moves the entry down, each time swapping with the smaller child and taking the left
            /// child on a tie, until no child has a smaller key.
            /// </summary>
            public virtual void SiftDown(int position, HeapEntry entry) {
                int child = position << 1;
                this.items[this.count + 1] = this.items[this.count];
                while (child <= this.count) {
                    HeapEntry current = this.items[child];
                    if (child < this.count && this.items[child + 1].Key < current.Key)
                        current = this.items[++child];
                    if (entry.Key <= current.Key)
                        break;
                    this.items[position] = current;
                    current.HeapPosition = position;
                    position = child;
                    child <<= 1;
                }
                this.items[position] = entry;
                entry.HeapPosition = position;
            }
            /// <summary>
            /// The last entry fills the removed entry's slot and sifts down when its key is larger,
            /// or up otherwise. Removing the last entry itself only shrinks the heap.
            /// </summary>
            public virtual void Remove(HeapEntry entry) {
                HeapEntry last = this.items[this.count];
                this.items[this.count] = null;
                this.count--;
                if (entry != last)
                    if (last.Key > entry.Key)
                        this.SiftDown(entry.HeapPosition, last);
                    else
                        this.SiftUp(entry.HeapPosition, last);
            }
            /// <summary>
            /// Only sifts up, so the new key must not be larger than the old one.
            /// </summary>
            public virtual void DecreaseKey(HeapEntry entry, int key) {
                entry.Key = key;
                this.SiftUp(entry.HeapPosition, entry);
            }
            /// <summary>
            /// The smallest key is in slot 1; callers check IsEmpty first.
            /// </summary>
            public virtual HeapEntry Min() {
                return this.items[1];
            }
            [System.Runtime.CompilerServices.SpecialName]
            public virtual bool IsEmpty() {
                return this.count == 0;
            }
            public virtual int Size() {
                return this.count;
            }
        }
    }
    /// <summary>
    /// Holds paired per-side values, where true selects the first and false the second, along with
    /// a node, a flag, a rank and an optional chain of line segments.
    /// </summary>
    internal class SideState {
        private bool firstFlag;
        private bool secondFlag;
        private Collections.IObjectCollection firstPath;
        private Collections.IObjectCollection secondPath;
        private bool firstMark;
        private bool secondMark;
        private GraphAlgorithms.ObjectLinkedList firstEdges;
        private GraphAlgorithms.ObjectLinkedList secondEdges;
        private GraphAlgorithms.Vertex node;
        private GraphAlgorithms.ObjectLinkedList chain;
        private bool flagged;
        internal int Rank;
        public SideState() {
        }
        public virtual bool GetFlag(bool first) {
            if (!first)
                return this.secondFlag;
            return this.firstFlag;
        }
        public virtual Collections.IObjectCollection GetPath(bool first) {
            if (!first)
                return this.secondPath;
            return this.firstPath;
        }
        public virtual bool GetMark(bool first) {
            if (!first)
                return this.secondMark;
            return this.firstMark;
        }
        public virtual GraphAlgorithms.ObjectLinkedList GetEdges(bool first) {
            if (!first)
                return this.secondEdges;
            return this.firstEdges;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual GraphAlgorithms.Vertex GetNode() {
            return this.node;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetNode(GraphAlgorithms.Vertex node) {
            this.node = node;
        }
        /// <summary>
        /// With no chain yet this returns null rather than an empty cursor.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual GraphAlgorithms.ICursor GetChain() {
            if (this.chain != null)
                return this.chain.GetCursor();
            return null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool GetFlagged() {
            return this.flagged;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetFlagged(bool flagged) {
            this.flagged = flagged;
        }
        public virtual void SetPath(bool first, Collections.IObjectCollection path) {
            if (first)
                this.firstPath = path;
            else
                this.secondPath = path;
        }
        public virtual void SetFlag(bool first, bool value) {
            if (first)
                this.firstFlag = value;
            else
                this.secondFlag = value;
        }
        public virtual void SetMark(bool first, bool value) {
            if (first)
                this.firstMark = value;
            else
                this.secondMark = value;
        }
        public virtual void SetEdges(bool first, GraphAlgorithms.ObjectLinkedList edges) {
            if (first)
                this.firstEdges = edges;
            else
                this.secondEdges = edges;
        }
        /// <summary>
        /// The chain list is created on first use.
        /// </summary>
        public virtual void AddChainEdge(App.Geometry.LineSegment segment) {
            if (this.chain == null)
                this.chain = new GraphAlgorithms.ObjectLinkedList();
            this.chain.Add(segment);
        }
        /// <summary>
        /// Without a chain this does nothing; otherwise it replaces the first or last cell's
        /// segment in place.
        /// </summary>
        public virtual void SetChainEnd(bool first, App.Geometry.LineSegment segment) {
            if (this.chain == null)
                return;
            if (first)
                this.chain.FirstCell.Info = segment;
            else
                this.chain.LastCell.Info = segment;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetChain(GraphAlgorithms.ObjectLinkedList chain) {
            this.chain = chain;
        }
        /// <summary>
        /// An existing chain is cleared and reused. The holder is initialized before reading, and
        /// every segment it yields is appended in order.
        /// </summary>
        public virtual void LoadChain(App.Geometry.ILineSegmentHolder segments) {
            if (this.chain == null)
                this.chain = new GraphAlgorithms.ObjectLinkedList();
            else
                this.chain.Clear();
            segments.Initialize();
            while (segments.IsValid) {
                this.chain.Add((App.Geometry.LineSegment)segments.Current);
                segments.Advance();
            }
        }
        internal class EdgeSegmentPair {
            public Segment2 Segment;
            public App.Maps.PortCandidate Info;
            public EdgeSegmentPair(Segment2 segment, App.Maps.PortCandidate info) {
                this.Segment = segment;
                this.Info = info;
            }
        }
    }
    /// <summary>
    /// Orders edges by ascending cost, so the most negative edges come first.
    /// </summary>
    internal class EdgeCostComparer : IComparer {
        /// <summary>
        /// A source node of the first type outweighs a target of that type. Two port ends add at
        /// most -32 in total, so neither can close the 64 gap.
        /// </summary>
        private const int SourceNodeCost = -128;
        private const int TargetNodeCost = -64;
        private const int FixedPortCost = -16;
        private const int FreePortCost = -4;
        private const int DirectionCost = -1;
        private const int NoCost = 0;
        private App.Maps.LayoutGraph graph;
        private OrthogonalRouting.OrthogonalEdgeRouter router;
        public EdgeCostComparer(App.Maps.LayoutGraph graph, OrthogonalRouting.OrthogonalEdgeRouter router) {
            this.graph = graph;
            this.router = router;
        }
        int IComparer.Compare(object x, object y) {
            return this.GetCost((GraphAlgorithms.Edge)x) - this.GetCost((GraphAlgorithms.Edge)y);
        }
        /// <summary>
        /// Example: a source of the first type with one fixed, unflagged port at the source end and
        /// no target ports gives -128 - 16 + 0 = -144. That edge sorts before one with free ports
        /// at both ends, which gives -4 - 4 = -8.
        /// </summary>
        private int GetCost(GraphAlgorithms.Edge edge) {
            int cost = 0;
            if (this.router.IsFirstNodeType(edge.Source))
                cost += SourceNodeCost;
            else if (this.router.IsFirstNodeType(edge.Target))
                cost += TargetNodeCost;
            cost += this.GetPortCost(EdgeRouter4.LookupPortSet(this.graph, edge, true));
            return cost + this.GetPortCost(EdgeRouter4.LookupPortSet(this.graph, edge, false));
        }
        /// <summary>
        /// Each candidate costs -16 if fixed or -4 if free, and each of the four direction flags
        /// adds 1. The end's cost is the lowest over its candidates, and null or empty candidates
        /// give 0. Example: a fixed candidate with two flags costs -14.
        /// </summary>
        private int GetPortCost(Collections.IObjectCollection candidates) {
            int cost = 0;
            if (candidates != null && !candidates.Empty) {
                Collections.IObjectIterator iterator = candidates.GetIterator();
                while (iterator.HasNext) {
                    App.Maps.PortCandidate candidate = (App.Maps.PortCandidate)iterator.Next();
                    int portCost = 0;
                    if (candidate.Fixed)
                        portCost = FixedPortCost;
                    else
                        portCost = FreePortCost;
                    if (candidate.HasDirection(App.Maps.PortFlags.Sublayouter))
                        portCost -= DirectionCost;
                    if (candidate.HasDirection(App.Maps.PortFlags.SwimLaneLayouter))
                        portCost -= DirectionCost;
                    if (candidate.HasDirection(App.Maps.PortFlags.AutoOrientNodes))
                        portCost -= DirectionCost;
                    if (candidate.HasDirection(App.Maps.PortFlags.SubLayoutOrient))
                        portCost -= DirectionCost;
                    cost = Math.Min(portCost, cost);
                }
            }
            return cost;
        }
    }
    internal class EdgeOrderProvider {
        internal App.Maps.LayoutGraph OrderingGraph;
        internal OrthogonalRouting.OrthogonalEdgeRouter BlockedNodes;
        private GraphAlgorithms.EdgeList2 edges;
        public EdgeOrderProvider(App.Maps.LayoutGraph graph, GraphAlgorithms.EdgeList2 edges, OrthogonalRouting.OrthogonalEdgeRouter router) {
            this.OrderingGraph = graph;
            this.BlockedNodes = router;
            this.edges = edges;
        }
        /// <summary>
        /// Sorts a new list built from the stored edges with EdgeCostComparer and returns it.
        /// </summary>
        public virtual GraphAlgorithms.EdgeList2 GetSortedEdges() {
            EdgeCostComparer comparer = new EdgeCostComparer(this.OrderingGraph, this.BlockedNodes);
            GraphAlgorithms.EdgeList2 sorted = new GraphAlgorithms.EdgeList2(this.edges);
            sorted.SortWith(comparer);
            return sorted;
        }
    }
}
