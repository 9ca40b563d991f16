using GraphAlgorithms;

namespace GraphLayout
{
    using System;

    /// <summary>
    /// Algorithm to compute the k best paths in weighted graphs
    /// by means of heaps of sidetrack edges.
    /// </summary>
    internal class SidetrackHeapBuilder
    {
        // Start from a reversed graph - all edge weigth >= 0
        // Edge weigth can be symmetric (E[i->j] = E[j->i] ) or unsymmetric - buile a heap for each vertex in graph
        // the heap fron vertex i has all edges ->j distance from j= weigth(i, j ) + heap_weight (j)
        // heapWeight is the cost of the best path from vertex i to the target t.
        private Vertex[] nodes;                        // nodes
        private SidetrackNode[] sidetrackHeaps;        // sidetrack heap per node

        private IMutablePropertyStore sidetrackWeights;  // edge weights
        private IMutablePropertyStore sidetrackMarks;    // sidetrack edge mark (true=yes false=no)

        private static bool debug = false;

        // --------------------------
        // compute k shortest path Methods

        /// <summary>
        /// Find the k-best distict paths from src to dest (nodes)
        /// k=1 ==> the shortest path
        /// </summary>
        /// <param name="graph">graph</param>
        /// <param name="weights">graph edge weights</param>
        /// <param name="src">the source node</param>
        /// <param name="dest">the destination node</param>
        /// <param name="k">number of paths</param>
        /// <returns>an enumerable list of at most k different paths from src to dest, sorted in ascending order
        /// with respect to total weight</returns>
        public virtual ObjectLinkedList BuildPathCollection(Graph2 graph, ITypedAccessor weights,
        Vertex src, Vertex dest, int k)
        {
            ObjectLinkedList temp_that;
            temp_that = new ObjectLinkedList();
            temp_that.AddFromCursor(new PathEnumerator(this,
                        graph, weights, src, dest, k, k));
            return temp_that;
        }

        /// <summary>
        /// Find the k-best distict paths from src to dest (edges)
        /// k=1 ==> the shortest path
        /// </summary>
        /// <param name="graph">graph</param>
        /// <param name="weights">graph edge weights</param>
        /// <param name="src">the source node</param>
        /// <param name="dest">the destination node</param>
        /// <param name="k">number of paths</param>
        /// <returns>an enumerable list of at most k different paths from src to dest, sorted in ascending order
        /// with respect to total weight</returns>
        public virtual GraphAlgorithms.ICursor CreatePathEnumerator(Graph2 graph, ITypedAccessor weights,
        Vertex src, Vertex dest, int k)
        {
            return new PathEnumerator(this,
                        graph, weights, src, dest, 31, k);
        }

        /// <summary>
        /// Build the heap edges of all sidetracks.
        /// </summary>
        /// <param name="nodeIndex">the index of the node at which to construct the sidetrack heap</param>
        /// <param name="parentIndex">the index of the parent node, -1 if there is none</param>
        internal virtual void BuildSidetracksHeap(int nodeIndex, int parentIndex)
        {
            SidetrackNode sh_parent;   // sidetrack heap of parent node
            int nSidetracks;           // number of sidetracks
            Edge[] queueArc;
            Edge min, e;
            bool isSideTrack;
            double delta;

            if (debug)
            {
                Algorithms.Logger.ErrorLine("buildSidetracksHeap(" + nodeIndex + "," + parentIndex + ")");
            }

            // The target has no successor link and is passed -1, so its heap starts from nothing
            // instead of inheriting from a parent.
            sh_parent = (parentIndex != -1) ? sidetrackHeaps[parentIndex] : null;
            nSidetracks = 0; // number of sidetrack below v
            min = null;
            e = nodes[nodeIndex].FirstOutEdge;
            while (e != null)
            {                            // for each arc(u,v) bin A[u]
                // Only edges marked during setup count as sidetracks; shortest-path tree edges and
                // edges into nodes that cannot reach the target stay unmarked.
                isSideTrack = sidetrackMarks.GetBoolValue(e);
                delta = sidetrackWeights.GetDoubleValue(e);
                if (debug)
                {
                    Algorithms.Logger.ErrorLine("edge=" + e + " isSideTrack=" + isSideTrack + "  delta=" + delta);
                }
                if (isSideTrack)
                { // not a tree edge
                    // The first sidetrack seen only seeds min and is not counted. Every later one
                    // adds one, so nSidetracks ends as the number of sidetracks minus one, which
                    // is exactly how many sit in ArcHeap beside Arc.
                    if (min == null)
                    {
                        min = e;
                    }
                    else
                    {
                        // On a tie the earlier edge stays min, because the comparison is strict.
                        if (delta < sidetrackWeights.GetDoubleValue(min)) min = e;
                        nSidetracks++;
                    }
                }
                e = e.NextOutEdge;
            }
            if (min != null)
            {
                if (debug)
                {
                    Algorithms.Logger.ErrorLine("heapSize=" + nSidetracks + "  min=" + FormatEdge(min, sidetrackWeights));
                }
                // Arc holds the cheapest sidetrack, and ArcHeap holds only the others. Candidates
                // use HeapPos -1 to mean Arc and 0.. to index ArcHeap.
                sidetrackHeaps[nodeIndex] = new SidetrackNode();
                sidetrackHeaps[nodeIndex].Arc = min;
                sidetrackHeaps[nodeIndex].ArcHeapCount = nSidetracks;
                sidetrackHeaps[nodeIndex].NodeIndex = nodeIndex;
                if (nSidetracks > 0)
                {
                    queueArc = new Edge[nSidetracks];
                    int i = 0;
                    e = nodes[nodeIndex].FirstOutEdge;
                    while (e != null)
                    {                            // for each arc(u,v) bin A[u]
                        // Min is excluded by reference, so the array fills exactly nSidetracks
                        // slots. With equal weights, only the one edge chosen as min is left out.
                        if (sidetrackMarks.GetBoolValue(e) && e != min)
                        { // not a tree edge
                            queueArc[i++] = e;
                        }
                        e = e.NextOutEdge;
                    }
                    System.Collections.IComparer temp_icomparer;
                    temp_icomparer = new ArcWeightComparer(this);
                    sidetrackHeaps[nodeIndex].ArcHeap = new BinaryHeap(queueArc, temp_icomparer);
                }
                else
                {
                    sidetrackHeaps[nodeIndex].ArcHeap = null;
                }
                if (debug)
                    Algorithms.Logger.ErrorLine("preTreeHeapAdd");
                PrintTree(sidetrackHeaps[nodeIndex], 0);
                // The parent's heap is cloned along the merge path rather than modified. Every
                // node's heap therefore shares structure with its parent's while the parent's heap
                // stays valid. This is why the parent must already be built.
                sidetrackHeaps[nodeIndex] = MergeTreeHeap(sh_parent, sidetrackHeaps[nodeIndex]);
                if (debug)
                    Algorithms.Logger.ErrorLine("postTreeHeapAdd");
                PrintTree(sidetrackHeaps[nodeIndex], 0);
            }
            else
            {
                // With no sidetracks of its own, the node reuses its parent's heap object
                // unchanged. It may be null when no ancestor has a sidetrack either.
                sidetrackHeaps[nodeIndex] = sh_parent;
                if (debug)
                    Algorithms.Logger.ErrorLine("no sidetracks. propagating prev");
            }
        }

        /// <summary>
        /// Reconstructs single-target shotest path, starting at 'from'
        /// and until 'to' is met.
        /// </summary>
        /// <param name="from">start node</param>
        /// <param name="to">end node</param>
        /// <param name="sp">single-target shortest path tree</param>
        /// <param name="path">
        /// Append all arcs on the shortest path from 'from' to 'to' to this list.
        /// </param>
        internal virtual void CollectPathEdges(Vertex from, Vertex to, ITypedAccessor sp, EdgeList2 path)
        {
            // This follows successor links until it reaches 'to'. When from == to it adds nothing.
            // 'to' must lie on the tree path from 'from', otherwise a missing link ends the walk
            // with a null edge.
            for (Vertex current = from; current != to; )
            {
                Edge link;
                link = (Edge)sp.GetValue(current);
                path.Add(link);
                current = link.Target;
            }
        }

        /// <summary>
        /// Prints a tree heap - used for debugging only (package-private)
        /// </summary>
        internal virtual void PrintTree(SidetrackNode print_node, int indent)
        {

            for (int j = 0; j < indent; j++)
            {
                if (debug)
                    Algorithms.Logger.Error(" ");
            }
            if (print_node == null)
            {
                if (debug)
                    Algorithms.Logger.ErrorLine("-");
            }
            else
            {
                if (debug)
                    Algorithms.Logger.Error(FormatEdge(print_node.Arc, sidetrackWeights) + " nDescent=" + print_node.Descent);
                if (debug)
                    Algorithms.Logger.Error(" [");
                if (print_node.ArcHeap != null)
                {
                    for (int i = 0; i < print_node.ArcHeapCount; i++)
                    {
                        if (debug)
                            Algorithms.Logger.Error(FormatEdge((Edge)print_node.ArcHeap.ItemAt(i), sidetrackWeights));
                    }
                }
                if (debug)
                    Algorithms.Logger.ErrorLine("]");

                if ((print_node.Left == null) && (print_node.Right == null))
                    return;
                PrintTree(print_node.Left, indent + 1);
                PrintTree(print_node.Right, indent + 1);
            }
        }

        /// <summary>
        /// Prints an arc - used for debugging only (package-private)
        /// </summary>
        internal virtual string FormatEdge(Edge e, ITypedAccessor weights)
        {
            // The weight is cast to int for display only, so 2.7 prints as 2.
            return "(" + e.Source.Index + ' ' + e.Target.Index + ' ' + ((int)(weights.GetDoubleValue(e))) + ")";
        }

        /// <summary>
        /// Add heapAdd_n to the tree heap heap_n without changing heap_n.
        /// Returns new heap root.
        /// </summary>
        internal virtual SidetrackNode MergeTreeHeap(SidetrackNode heap_n, SidetrackNode heapAdd_n)
        {
            // An empty heap makes the added node the whole heap. Its own children and count are
            // reset in place.
            if (heap_n == null)
            {
                heapAdd_n.Left = heapAdd_n.Right = null;
                heapAdd_n.Descent = 0;
                return heapAdd_n;
            }

            if (debug)
            {
                Algorithms.Logger.ErrorLine("newTreeHeapAdd(" + heap_n.NodeIndex + "," + heapAdd_n.NodeIndex + ")");
            }

            // Only the nodes on the descent path are cloned, and the rest is shared. The clone
            // counts the node being added in Descent.
            SidetrackNode newHeap = (SidetrackNode)heap_n.Clone();
            newHeap.Descent++;

            // This picks the side the new node descends into, going left when there is no left
            // child or when the right subtree is deeper than the left. The choice is by Descent
            // counts, not by weights.
            bool isRight = (newHeap.Left == null) || (newHeap.Right != null)
                    && (newHeap.Right.Descent > newHeap.Left.Descent);

            // The lighter sidetrack must sit on top. When the added node is lighter, it takes over
            // the clone's children and count, and the clone is pushed down one side.
            if (sidetrackWeights.GetDoubleValue(newHeap.Arc) > sidetrackWeights.GetDoubleValue(heapAdd_n.Arc))
            {
                heapAdd_n.Left = newHeap.Left;
                heapAdd_n.Right = newHeap.Right;
                heapAdd_n.Descent = newHeap.Descent;
                if (isRight)
                {
                    heapAdd_n.Left = MergeTreeHeap(heapAdd_n.Left, newHeap);
                }
                else
                {
                    heapAdd_n.Right = MergeTreeHeap(heapAdd_n.Right, newHeap);
                }
                // The added node itself becomes the root of the returned heap, so it is modified
                // rather than copied.
                return heapAdd_n;
            }

            if (isRight)
            {
                newHeap.Left = MergeTreeHeap(newHeap.Left, heapAdd_n);
            }
            else
            {
                newHeap.Right = MergeTreeHeap(newHeap.Right, heapAdd_n);
            }
            return newHeap;
        }

        // ==================================================
        // Inner classes
        /// <summary>
        /// PathEnumerator: a path enumeration
        /// </summary>
        internal class PathEnumerator : GraphAlgorithms.ICursor
        {

            /// <summary>
            /// create a new path eumerator from src to dest
            /// by passing a graph, a edge weight matrix,
            /// a source node, a destination node, the number of
            /// paths to prepare, and the maximum number of paths to emit
            /// </summary>
            internal PathEnumerator(SidetrackHeapBuilder owner, Graph2 graph, ITypedAccessor costs, Vertex source, Vertex target, int k, int pathLimit)
            {
                this.owner = owner;
                Graph = graph;
                this.costs = costs;
                Source = source;
                Target = target;
                K = k;
                PathLimit = pathLimit;
                InitializeSearch();
            }

            /// <summary>
            /// return true iff there are more entries
            /// </summary>
            public virtual bool IsValid
            {
                get
                {
                    return CurrentPath != null;
                }
            }

            /// <summary>
            /// move to the next entry
            /// </summary>
            public virtual void Advance()
            {
                AdvanceToNextPath();
            }

            /// <summary>
            /// return the current item
            /// </summary>
            public virtual object Current
            {
                get
                {
                    return CurrentPath;
                }
            }

            // --------
            /// <summary>
            /// start enumeration
            /// </summary>
            internal virtual void InitializeSearch()
            {
                CurrentPath = null;
                // Both maps are indexed by node and rebuilt on every enumerator, so weights and
                // links from an earlier search are not reused.
                successorLinks = Algorithms.MapFactory.NodeMapFromObjects(new Edge[Graph.NodeTally]);
                distances = Algorithms.MapFactory.NodeMapFromDoubles(new double[Graph.NodeTally]);

                // reverse all edges
                IEdgeCursor nodes = Graph.GetEdgeCursor();
                // Every edge is reversed in place so a single-source search from the target gives
                // each node's distance to the target. Until the restore loop runs, other users of
                // the same graph see reversed edges.
                for (; nodes.IsValid;
                    nodes.Advance())
                {
                    Graph.ReverseEdge(nodes.Edge);
                }

                // After this call, distances holds each node's cost to Target, and successorLinks
                // holds the first edge of its shortest path toward Target.
                GraphAlgorithms.ShortestPaths.DijkstraShortestPathsWithCost(Graph, Target, true, costs, distances, successorLinks); // shortest paths to the target, searched on the reversed graph
                // restore the edge directions
                IEdgeCursor nodes2 = Graph.GetEdgeCursor();
                // The restore loop puts every edge back to its original direction. Later steps
                // walk out-edges toward the target and depend on this.
                for (; nodes2.IsValid;
                    nodes2.Advance())
                {
                    Graph.ReverseEdge(nodes2.Edge);
                }

                EdgeList2 class614_3;    // temporary list
                class614_3 = new EdgeList2();

                INodeCursor nodeEnumerator;

                Vertex v;     // current node

                // Enumeration starts only if Source has a successor link or already is Target.
                // Otherwise CurrentPath stays null, and IsValid is false from the start.
                if ((successorLinks.GetValue(Source) != null) || (Source == Target))
                {
                    // Extract the shortest path from src to dest
                    owner.CollectPathEdges(Source, Target, successorLinks, class614_3);
                    // the shortest path is the first item of the enum to return
                    CurrentPath = class614_3;    // first path
                    // For K == 1 no sidetrack data is built. CandidateHeap stays null, so Advance
                    // ends the enumeration after the first path.
                    if (K > 1)
                    {
                        owner.nodes = Graph.GetNodeArray();
                        owner.sidetrackHeaps = new SidetrackNode[Graph.NodeTally];

                        // Sidetrack weights and marks are stored on the owner, so one builder
                        // serves one enumerator at a time. A second enumerator overwrites these
                        // fields.
                        owner.sidetrackWeights = Algorithms.MapFactory.EdgeMapFromDoubles(new double[Graph.EdgeTally]);    // edge weights
                        owner.sidetrackMarks = Algorithms.MapFactory.EdgeMapFromBools(new bool[Graph.EdgeTally]);    // sidetrack edge scan

                        // mark the sidetracks and compute their weights
                        nodeEnumerator = Graph.GetNodeCursor();
                        while (nodeEnumerator.IsValid)
                        {
                            v = nodeEnumerator.Node;
                            Edge sp_link;
                            sp_link = (Edge)successorLinks.GetValue(v); // shortest path link (edge)

                            for (Edge temp_edge_out = v.FirstOutEdge; temp_edge_out != null; temp_edge_out = temp_edge_out.NextOutEdge)
                            {
                                // a sidetrack leaves the shortest path tree towards a node from which t is reachable
                                if (temp_edge_out != sp_link && distances.GetDoubleValue(temp_edge_out.Target) < double.MaxValue)
                                {
                                    double sidetrack_v;

                                    // A sidetrack's weight is the extra cost of taking this edge
                                    // instead of the tree edge: cost minus (d(v) - d(head)).
                                    // Example: cost 5, d(v) = 7, d(head) = 4 gives 5 - 3 = 2. A
                                    // path's total is d(source) plus the sum of its sidetrack
                                    // weights.
                                    sidetrack_v = costs.GetDoubleValue(temp_edge_out) - (distances.GetDoubleValue(v) - distances.GetDoubleValue(temp_edge_out.Target));
                                    owner.sidetrackWeights.SetDouble(temp_edge_out, sidetrack_v);

                                    owner.sidetrackMarks.SetBool(temp_edge_out, true);
                                    if (SidetrackHeapBuilder.debug)
                                        Algorithms.Logger.ErrorLine("sidetrack: " + owner.FormatEdge(temp_edge_out, owner.sidetrackWeights));
                                }
                                else
                                {
                                    if (SidetrackHeapBuilder.debug)
                                        Algorithms.Logger.ErrorLine("shortpath: " + owner.FormatEdge(temp_edge_out, costs));
                                }
                            }

                            nodeEnumerator.Advance();
                        }


                        // walk the shortest path tree from the target and build the sidetrack heaps
                        ObjectStack pruned_path;
                        pruned_path = new ObjectStack(Graph.NodeTally);

                        // This is a depth-first walk down the shortest-path tree from the target.
                        // A node is pushed only after its successor has been popped, so the
                        // parent's sidetrack heap always exists before BuildSidetracksHeap merges
                        // into it.
                        pruned_path.Push(Target);

                        Vertex pg_v;
                        Edge v_succ_link;

                        while (!pruned_path.IsEmpty())
                        {
                            pg_v = (Vertex)pruned_path.Pop();
                            v_succ_link = (Edge)successorLinks.GetValue(pg_v);
                            owner.BuildSidetracksHeap(pg_v.Index, (v_succ_link == null) ? -1 : v_succ_link.Target.Index);

                            // for all links which have this vertex as target
                            Edge pg_l;

                            pg_l = pg_v.FirstInEdge;
                            while (pg_l != null)
                            {
                                var pg_pred_v = pg_l.Source;
                                // Only predecessors whose tree edge is this very edge are pushed.
                                // Each node is therefore visited once, and nodes that cannot reach
                                // the target are never visited.
                                if (successorLinks.GetValue(pg_pred_v) == pg_l)
                                {
                                    pruned_path.Push(pg_pred_v);
                                }
                                pg_l = pg_l.NextInEdge;
                            }
                        }

                        // With no sidetrack heap at the source, there is no alternative path.
                        // CandidateHeap stays null, and only the shortest path is emitted.
                        if (owner.sidetrackHeaps[Source.Index] != null)
                        {
                            if (SidetrackHeapBuilder.debug)
                            {
                                for (int j = 0; j < owner.sidetrackHeaps.Length; j++)
                                {
                                    Algorithms.Logger.ErrorLine("tree for  node " + j);
                                    owner.PrintTree(owner.sidetrackHeaps[j], 0);
                                }
                            }

                            System.Collections.IComparer temp_icomparer;
                            temp_icomparer = new PathWeightComparer();

                            // Every popped candidate is kept here because later candidates point
                            // to it through Parent. The array grows as needed.
                            PoppedCandidates = new PathCandidate[K + 1];    // initial capacity - k
                            PoppedCount = 0;
                            CurrentCandidate = new PathCandidate();
                            // The first candidate is the source heap's root sidetrack, and its
                            // weight is that sidetrack's extra cost over the shortest path.
                            CurrentCandidate.Weight = owner.sidetrackWeights.GetDoubleValue(owner.sidetrackHeaps[Source.Index].Arc);
                            CurrentCandidate.HeapPos = -1;
                            CurrentCandidate.Tree = owner.sidetrackHeaps[Source.Index];    // tree heap of the source node

                            CurrentCandidate.Parent = null;
                            // The initial size is 4 * (K + 1) because each pop pushes at most four
                            // candidates. Push grows the array beyond that if needed.
                            CandidateHeap = new BinaryHeap(4 * (K + 1), temp_icomparer);
                            // A clone is pushed because CurrentCandidate is reused and overwritten
                            // for every later push.
                            CandidateHeap.Push(CurrentCandidate.Clone());
                            if (SidetrackHeapBuilder.debug)
                            {
                                Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge(CurrentCandidate.Tree.Arc, owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                            }
                        }
                    }
                    // The first, shortest path counts toward PathLimit.
                    EmittedCount++;
                }
            }

            /// <summary>
            /// move to next entry
            /// </summary>
            internal virtual void AdvanceToNextPath()
            {
                CurrentPath = null;             // current/latest path
                PathCandidate temp_class1089s;  // candidate being unwound
                Edge endtolink;                 // last sidetrack of the path
                EdgeList2 spurpath;             // sidetracks of the path
                Vertex current;                 // current node while building the path

                if ((CandidateHeap != null) && (!CandidateHeap.IsEmpty()))
                {
                    // EmittedCount is incremented even when the limit is exceeded, so once
                    // PathLimit paths are out, every later call leaves CurrentPath null.
                    if (++EmittedCount <= PathLimit)
                    {
                        // The heap top is only read here. It is popped further below, after its
                        // path has been rebuilt.
                        temp_class1089s = (PathCandidate)CandidateHeap.ItemAt(0);     // the top of the heap
                        spurpath = new EdgeList2();
                        if (SidetrackHeapBuilder.debug)
                        {
                            Algorithms.Logger.ErrorLine("---------------------------------");
                            Algorithms.Logger.Error("top->weight=" + (int)(temp_class1089s.Weight));
                        }
                        // HeapPos -1 means the candidate's sidetrack is the tree node's own Arc.
                        // Any other value indexes that node's ArcHeap.
                        if (temp_class1089s.HeapPos == -1)
                        {
                            endtolink = temp_class1089s.Tree.Arc;
                        }
                        else
                        {
                            endtolink = (Edge)temp_class1089s.Tree.ArcHeap.ItemAt(temp_class1089s.HeapPos);
                        }
                        spurpath.PushFirst(endtolink);
                        if (SidetrackHeapBuilder.debug)
                        {
                            Algorithms.Logger.Error("  cutArc=" + owner.FormatEdge(endtolink, owner.sidetrackWeights));
                        }
                        PathCandidate temp_heap;
                        PathCandidate temp_link_in_path;
                        // This walks Parent links back to the first candidate, collecting
                        // sidetracks front to back. A step that only moves sideways (down the tree
                        // heap, or down inside one ArcHeap) replaces its parent's sidetrack
                        // instead of adding one. Such a parent's sidetrack is therefore skipped.
                        while ((temp_link_in_path = temp_class1089s.Parent) != null)
                        {
                            if ((temp_link_in_path.HeapPos != -1)
                                        || ((temp_class1089s.HeapPos != 0)
                                            && !(temp_class1089s.Tree == temp_link_in_path.Tree.Left)
                                            && !(temp_class1089s.Tree == temp_link_in_path.Tree.Right)))
                            {
                                if ((temp_link_in_path.HeapPos >= 0) && (temp_class1089s.HeapPos != -1))
                                {
                                    temp_class1089s = temp_link_in_path;
                                    continue;
                                }
                                temp_heap = temp_link_in_path;        // candidate which adds a sidetrack to the path
                                Edge spur_between_path_link;
                                spur_between_path_link =
                                        (temp_heap.HeapPos == -1) ? temp_heap.Tree.Arc : (Edge)temp_heap.Tree.ArcHeap.ItemAt(temp_heap.HeapPos);
                                spurpath.PushFirst(spur_between_path_link);
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("  cutArc=" + owner.FormatEdge(spur_between_path_link, costs));
                            }
                            temp_class1089s = temp_link_in_path;
                        }


                        if (SidetrackHeapBuilder.debug)
                            Algorithms.Logger.ErrorLine(string.Empty);

                        // Construct the path from the sidetracks
                        EdgeList2 finalpath;

                        finalpath = new EdgeList2();   // the one to return
                        current = Source;   // source (node)
                        // The sidetracks are listed in path order. Each gap between them and the
                        // final stretch to Target follows the shortest-path tree.
                        var sides = spurpath.GetCursor2();
                        Edge link;

                        while (sides.IsValid)
                        {
                            owner.CollectPathEdges(current, (link = (Edge)sides.Edge).Source, successorLinks, finalpath);
                            current = link.Target;
                            finalpath.Add(link);
                            sides.Advance();
                        }
                        owner.CollectPathEdges(current, Target, successorLinks, finalpath);
                        CurrentPath = finalpath;

                        // The array grows by its own length, capped at 1024. Example: 4 slots
                        // become 8, and 2000 slots become 3024.
                        if (PoppedCandidates.Length <= PoppedCount)
                        {
                            PathCandidate[] temp_paths;
                            temp_paths = new PathCandidate[PoppedCandidates.Length + System.Math.Min(PoppedCandidates.Length, 1024)];
                            Array.Copy(PoppedCandidates, 0, temp_paths, 0, PoppedCandidates.Length);
                            PoppedCandidates = temp_paths;
                        }
                        // The popped candidate is stored and becomes the Parent of every candidate
                        // pushed below. Those candidates derive their weight and path from it.
                        PoppedCandidates[PoppedCount++] = CurrentCandidate.Parent = (PathCandidate)CandidateHeap.Pop(); // pop the top
                        if (SidetrackHeapBuilder.debug)
                        {
                            Algorithms.Logger.ErrorLine("HEAPPOP   count=" + CandidateHeap.GetCount());
                        }
                        int before_heap_pos;
                        before_heap_pos = CurrentCandidate.Parent.HeapPos;

                        SidetrackNode before_heap_dest;
                        double distance_so_far;

                        before_heap_dest = CurrentCandidate.Parent.Tree;
                        distance_so_far = CurrentCandidate.Parent.Weight;
                        if (SidetrackHeapBuilder.debug)
                            Algorithms.Logger.ErrorLine("lastWeight = " + (int)(distance_so_far) + " lastHeapPos=" + before_heap_pos);

                        Edge spawnVertex; // sidetrack of the popped candidate
                        // The popped candidate's sidetrack is either the tree node's root Arc (-1)
                        // or an ArcHeap entry. Each case spawns different sibling candidates.
                        if (before_heap_pos == -1)
                        {
                            spawnVertex = before_heap_dest.Arc;
                            // The top
                            if (SidetrackHeapBuilder.debug)
                                Algorithms.Logger.ErrorLine("spawnVertex=" + owner.FormatEdge(spawnVertex, owner.sidetrackWeights));
                            // Add the sidetracks from left and right in the tree to the queue
                            CurrentCandidate.HeapPos = -1;
                            if (before_heap_dest.Left != null)
                            {
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("from->left->arc=" + owner.FormatEdge(before_heap_dest.Left.Arc, owner.sidetrackWeights));
                                CurrentCandidate.Tree = before_heap_dest.Left;
                                // A sibling replaces the popped sidetrack rather than adding to
                                // it. The new weight is the old weight minus the replaced
                                // sidetrack plus the new one. Example: 6 - 2 + 3 = 7.
                                CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.Arc) - owner.sidetrackWeights.GetDoubleValue(spawnVertex);
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("newPath.weight=" + (int)(CurrentCandidate.Weight));

                                CandidateHeap.Push(CurrentCandidate.Clone());
                                if (SidetrackHeapBuilder.debug)
                                {
                                    Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge(CurrentCandidate.Tree.Arc, owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                                }
                            }
                            if (before_heap_dest.Right != null)
                            {
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("from->right->arc=" + owner.FormatEdge(before_heap_dest.Right.Arc, owner.sidetrackWeights));
                                CurrentCandidate.Tree = before_heap_dest.Right;
                                CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.Arc) - owner.sidetrackWeights.GetDoubleValue(spawnVertex);
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("newPath.weight=" + (int)(CurrentCandidate.Weight));

                                CandidateHeap.Push(CurrentCandidate.Clone());
                                if (SidetrackHeapBuilder.debug)
                                {
                                    Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge(CurrentCandidate.Tree.Arc, owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                                }
                            }
                            // The ArcHeap entries of the same node are the other alternatives at
                            // the root Arc's position. Only entry 0 is offered now, and its
                            // children come when it is popped.
                            if (before_heap_dest.ArcHeapCount > 0)
                            {
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("from->arcHeapSize=" + before_heap_dest.ArcHeapCount);
                                CurrentCandidate.HeapPos = 0;
                                CurrentCandidate.Tree = before_heap_dest;
                                CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.ArcHeap.ItemAt(0)) - owner.sidetrackWeights.GetDoubleValue(spawnVertex);
                                CandidateHeap.Push(CurrentCandidate.Clone());
                                if (SidetrackHeapBuilder.debug)
                                {
                                    Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge((Edge)(CurrentCandidate.Tree.ArcHeap.ItemAt(0)), owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                                }
                            }
                        }
                        else
                        {
                            spawnVertex = (Edge)before_heap_dest.ArcHeap.ItemAt(before_heap_pos);
                            if (SidetrackHeapBuilder.debug)
                                Algorithms.Logger.ErrorLine("spawnVertex=" + owner.FormatEdge(spawnVertex, owner.sidetrackWeights));
                            CurrentCandidate.Tree = before_heap_dest;
                            // Children of ArcHeap entry p are taken at 2p + 1 and 2p + 2, and each
                            // is offered only if it lies within ArcHeapCount.
                            int iChild = 2 * before_heap_pos + 1;
                            if (before_heap_dest.ArcHeapCount > iChild)
                            {
                                CurrentCandidate.HeapPos = iChild;
                                CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.ArcHeap.ItemAt(iChild)) - owner.sidetrackWeights.GetDoubleValue(spawnVertex);
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("newPath.heapPos=" + CurrentCandidate.HeapPos + "  from->arcHeap[iChild]=" + owner.FormatEdge((Edge)before_heap_dest.ArcHeap.ItemAt(iChild), owner.sidetrackWeights));
                                CandidateHeap.Push(CurrentCandidate.Clone());
                                if (SidetrackHeapBuilder.debug)
                                    Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge((Edge)CurrentCandidate.Tree.ArcHeap.ItemAt(iChild), owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                                if (before_heap_dest.ArcHeapCount > ++iChild)
                                {
                                    CurrentCandidate.HeapPos = iChild;
                                    CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.ArcHeap.ItemAt(iChild)) - owner.sidetrackWeights.GetDoubleValue(spawnVertex);
                                    if (SidetrackHeapBuilder.debug)
                                        Algorithms.Logger.ErrorLine("newPath.heapPos=" + CurrentCandidate.HeapPos + "  from->arcHeap[iChild]=" + owner.FormatEdge((Edge)before_heap_dest.ArcHeap.ItemAt(iChild), owner.sidetrackWeights));
                                    CandidateHeap.Push(CurrentCandidate.Clone());
                                    if (SidetrackHeapBuilder.debug)
                                        Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge((Edge)CurrentCandidate.Tree.ArcHeap.ItemAt(iChild), owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                                }
                            }
                        }
                        // Here the path is extended rather than changed: after taking the
                        // sidetrack, its head's heap offers a further sidetrack. That sidetrack's
                        // weight is added on top, with nothing removed.
                        if (owner.sidetrackHeaps[spawnVertex.Target.Index] != null)
                        {
                            CurrentCandidate.HeapPos = -1;
                            CurrentCandidate.Tree = owner.sidetrackHeaps[spawnVertex.Target.Index];
                            CurrentCandidate.Weight = distance_so_far + owner.sidetrackWeights.GetDoubleValue(CurrentCandidate.Tree.Arc);
                            if (SidetrackHeapBuilder.debug)
                                Algorithms.Logger.ErrorLine("pathGraph[spawnVertex->dest]->arc" + owner.FormatEdge(CurrentCandidate.Tree.Arc, owner.sidetrackWeights) + " newPath.weight=" + (int)(CurrentCandidate.Weight));

                            CandidateHeap.Push(CurrentCandidate.Clone());
                            if (SidetrackHeapBuilder.debug)
                            {
                                Algorithms.Logger.ErrorLine("HEAPADD " + owner.FormatEdge(CurrentCandidate.Tree.Arc, owner.sidetrackWeights) + " count=" + CandidateHeap.GetCount());
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// move to prev entry - not supported
            /// </summary>
            public virtual void Remove2()
            {
                throw new System.NotSupportedException("prev() not supported");
            }

            /// <summary>
            /// not supported
            /// </summary>
            public virtual void Initialize()
            {
                throw new System.NotSupportedException("toFirst() not supported");
            }

            /// <summary>
            /// not supported
            /// </summary>
            public virtual void Reset()
            {
                throw new System.NotSupportedException("toLast() not supported");
            }

            /// <summary>
            /// not supported
            /// </summary>
            public virtual int Size
            {
                get
                {
                    throw new System.NotSupportedException("size() not supported");
                }
            }

            private sealed class PathWeightComparer : System.Collections.IComparer
            {
                public PathWeightComparer()
                {

                }

                int System.Collections.IComparer.Compare(object x, object y)
                {
                    double temp_double;
                    // The sign of the difference is returned instead of casting it. A difference
                    // of 0.4 would otherwise become 0 and count as equal.
                    temp_double = ((SidetrackHeapBuilder.PathCandidate)x).Weight - ((SidetrackHeapBuilder.PathCandidate)y).Weight;
                    if (temp_double > 0)
                        return 1;
                    if (temp_double < 0)
                        return -1;
                    return 0;
                }
            }


            private readonly SidetrackHeapBuilder owner;
            internal Graph2 Graph;
            internal ITypedAccessor costs;              // edge weight function
            internal Vertex Source;       // src node
            internal Vertex Target;      // dst node
            internal int K;                // number of paths to compute
            internal int PathLimit;        // maximum number of paths to emit
            internal int EmittedCount;     // current path number
            // -- used to compute the further paths

            internal PathCandidate CurrentCandidate;     // candidate used to fill the heap
            internal IMutableStore successorLinks;  // successor of each node along the shortest path tree
            internal IMutableStore distances;        // distance of each node to the target

            internal BinaryHeap CandidateHeap;
            internal PathCandidate[] PoppedCandidates;
            internal int PoppedCount;

            internal EdgeList2 CurrentPath;  // current result (next enum entry)
        }


        // --------
        // A comparator used by the heaps on the heads of sidetrack lists

        private sealed class ArcWeightComparer : System.Collections.IComparer
        {
            private readonly SidetrackHeapBuilder owner;
            public ArcWeightComparer(SidetrackHeapBuilder owner)
            {
                this.owner = owner;
                return;
            }
            int System.Collections.IComparer.Compare(object x, object y)
            {
                double temp_double;
                // Edges are compared by their sidetrack weight, so this comparer only works after
                // the weights are filled in.
                temp_double = owner.sidetrackWeights.GetDoubleValue(x) - owner.sidetrackWeights.GetDoubleValue(y);
                if (temp_double > 0)
                    return 1;
                if (temp_double < 0)
                    return -1;
                return 0;
            }
        }

        // --------

        /// <summary>
        /// A TreeHeap is a structure containing priority queues of adjacent
        /// paths in a shortest path tree along with the pointers to ancestors and
        /// children.
        /// <p>In other words, a priority queue maintains arcs that deviate
        /// from the shortest path at a fixed node in order of the total explicit
        /// weight of the deviation.  The ancestors and descendents are other
        /// nodes along the shortest paths leading from and to this node, which
        /// are organized into a random binary tree by the weight of the head of
        /// their priority queues.</p>
        /// </summary>
        internal class SidetrackNode : System.ICloneable
        {
            public virtual object Clone()
            {
                return MemberwiseClone();
            }

            internal SidetrackNode Left;     // left child in the tree heap
            internal SidetrackNode Right;    // right child in the tree heap
            /// <summary>
            /// Descent counts the nodes below in the tree heap. MergeTreeHeap uses it to choose
            /// which side to descend.
            /// </summary>
            internal int Descent;            // number of descendants in the tree heap = "nDescent";

            internal Edge Arc;               // the cheapest sidetrack edge at this node
            internal BinaryHeap ArcHeap;     // arc priority queue
            internal int ArcHeapCount;       // size of the priority queue

            internal int NodeIndex;          // node index
        }

        // --------

        /// <summary>
        /// Deviation encapsulates the total weight of an entire deviation from
        /// the shortest path as well as the node index from which the deviation
        /// occurred and the tree heap containing a list of potential paths
        /// rooted at that node.  This serves to descend the "priority-queue" heaps
        /// within the TreeHeap structures.
        /// </summary>
        internal class PathCandidate : System.ICloneable
        {
            public virtual object Clone()
            {
                return MemberwiseClone();
            }

            internal SidetrackNode Tree;     // tree heap node of the deviation
            internal int HeapPos;            // position in the arc heap, -1 for the node's own arc
            internal PathCandidate Parent;   // path to deviation node
            internal double Weight;          // weight of the deviation path
        }

        // --------

        internal class BinaryHeap
        {
            // ------------------------------------------------

            // the heap array
            internal object[] Items;

            internal System.Collections.IComparer Comparer;
            internal int Count;             // heap count

            internal int Capacity;

            internal BinaryHeap(int capacity, System.Collections.IComparer comparer)
            {
                Items = new object[capacity];
                Comparer = comparer;
                Capacity = capacity;
                return;
            }

            /// <summary>
            ///  construct a prority queue from an array populated in any order
            /// </summary>
            internal BinaryHeap(object[] items, System.Collections.IComparer comparer)
            {
                Items = items;
                Comparer = comparer;
                Count = items.Length;

                // The heap is built from the middle backwards so each sift works on subtrees that
                // are already in order. The passed array itself becomes the storage.
                for (int i = items.Length / 2 - 1; i >= 0; i--) // from middle backwards
                {
                    SiftDown(i); // restore the heap order
                }

                return;
            }

            /// <summary>
            /// Moves the element at the given position down until the heap order holds again
            /// </summary>
            internal virtual void SiftDown(int index)
            {
                object item = Items[index];
                int hole = index;

                int currentChild = 2 * index + 1; // current Child; 
                int temp_final_element_position = Count - 1;      // last node   
                // The loop stops before the last element. A single last child is handled after the
                // loop.
                while (currentChild < temp_final_element_position)
                { // while not the end
                    if (Comparer.Compare(Items[currentChild], Items[currentChild + 1]) > 0)
                        currentChild++;
                    if (Comparer.Compare(item, Items[currentChild]) <= 0)
                        break;
                    Items[hole] = Items[currentChild];
                    hole = currentChild;
                    currentChild = 2 * currentChild + 1;
                }
                if ((currentChild == temp_final_element_position) && (Comparer.Compare(item, Items[currentChild]) > 0))
                {
                    Items[hole] = Items[currentChild];
                    hole = currentChild;
                }
                Items[hole] = item;
                return;
            }

            /// <summary>
            /// add an object to the bin heap
            /// </summary>
            internal virtual void Push(object item)
            {
                object[] heapMax;

                if (Count == Capacity)
                {
                    // Capacity grows by twice itself, capped at 1024. Example: 10 becomes 30, and
                    // 1000 becomes 2024.
                    Capacity += System.Math.Min(2 * Capacity, 1024);
                    heapMax = new object[Capacity];
                    Array.Copy(Items, 0, heapMax, 0, Items.Length);
                    Items = heapMax;
                }

                int hole = Count;              // initial hole for new element
                if (hole > 0)
                {

                    for (int parent = (hole - 1) / 2; //next parent candidate
                        Comparer.Compare(Items[parent], item) > 0; parent = (parent - 1) / 2)
                    { // while out of oder
                        Items[hole] = Items[parent];
                        hole = parent;
                        // The loop stops at the root so that parent 0 is not compared against
                        // itself again.
                        if (parent <= 0)
                        {
                            break;
                        }
                    }
                }
                Items[hole] = item;
                Count++;
                return;
            }

            /// <summary>
            /// remove and return the minimum element
            /// </summary>
            internal virtual object Pop()
            {
                object temp_object = Items[0];
                // The last element moves to the top and sinks down. Callers check IsEmpty first,
                // because this method does not.
                Items[0] = Items[Count -= 1]; // the last element moves to the top
                SiftDown(0);
                return temp_object;
            }

            /// <summary>
            /// return true iff the queue is empty
            /// </summary>
            internal virtual bool IsEmpty()
            {
                return Count == 0;
            }

            /// <summary>
            /// return the current size of the queue
            /// </summary>
            internal virtual int GetCount()
            {
                return Count;
            }

            /// <summary>
            /// return the i'th item where the top element is at position 0
            /// </summary>
            internal virtual object ItemAt(int index)
            {
                return Items[index];
            }
            // -----------------------
        }

    }
}
