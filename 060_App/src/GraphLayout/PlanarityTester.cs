/*
 * Decides whether a graph is planar by testing each biconnected component that could be non-planar
 * with a recursive search over cycles and bridges. TestPlanarity stores the graph in the shared
 * field, exposes one component at a time, and afterwards restores the graph, including edge
 * directions flipped during the search. For each component, NextPath picks an oriented starting
 * path and FindBridges splits the other edges into bridges relative to it. IsPlanarComponent then
 * recurses into each non-tree bridge through BuildCycle. CheckBridgeConflicts finally requires
 * that conflicting bridges can be split into two groups, one inside and one outside the cycle.
 */
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
    internal class PlanarityTester
    {
        /// <summary>
        /// Every method other than TestPlanarity reads and changes this graph, so TestPlanarity
        /// must assign it before any of them runs.
        /// </summary>
        internal Graph2 graph;

        public virtual bool TestPlanarity(Graph2 inputGraph)
        {
            this.graph = inputGraph;
            GraphMutator allMutator = new GraphMutator(inputGraph);
            allMutator.AddEdgesAndVertices();
            // Records each edge's source before the search, because ReorientEdges reverses edges
            // and the loop after the component tests uses this map to turn them back.
            IMutablePropertyStore originalSources = inputGraph.CreateEdgeMap();
            IEdgeCursor edgeCursor = inputGraph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                originalSources.SetObject(edgeCursor.Edge, edgeCursor.Edge.Source);
                edgeCursor.Advance();
            }
            // Testing components separately is enough, since a graph is planar exactly when each
            // of its biconnected components is.
            EdgeList2[] components = ComponentAlgorithms.BiconnectedEdgeComponents(inputGraph);
            GraphMutator vertexMutator = new GraphMutator(inputGraph);
            vertexMutator.AddAllVertices();
            // Stays true when there are no components or when every component is too small to
            // test.
            bool planar = true;

            for (int i = 0; i < components.Length; i++)
            {
                if (!planar)
                {
                    break;
                }

                EdgeList2 component = components[i];
                // A component with fewer than 9 edges is skipped as planar, because the smallest
                // non-planar graph, K3,3, already has nine edges.
                if (component.Count >= 9)
                {
                    GraphMutator.CopyEdges(inputGraph, component.GetCursor2());

                    // A simple planar graph with n ≥ 3 vertices has at most 3n − 6 edges, so a
                    // denser component is rejected without the search; for example, 5 vertices and
                    // 10 edges exceed the limit of 9.
                    if ((graph.EdgeCount <= (3 * graph.NodeCount - 6)))
                        planar = this.CheckNextComponent();
                    else
                        planar = false;

                    // The component's edges are taken out again even after a failed test, so the
                    // restore steps below see the same graph state in every case.
                    GraphMutator.RemoveEdgesAndIsolated(inputGraph, component.GetCursor2());
                }
            }
            vertexMutator.ProcessPending();
            // Reverses back every edge whose source no longer matches the one recorded at the
            // start.
            IEdgeCursor restoreCursor = inputGraph.GetEdgeCursor();
            while (restoreCursor.IsValid)
            {
                Edge edge = restoreCursor.Edge;
                if (originalSources.GetValue(edge) != edge.Source)
                {
                    inputGraph.ReverseEdge(edge);
                }
                restoreCursor.Advance();
            }
            inputGraph.RegisterEdgeMap(originalSources);
            allMutator.ProcessPending();
            return planar;
        }

        /// <summary>
        /// Returns true when NextPath gives an empty list, which happens when the search tree is
        /// empty or when the starting path has no bridges.
        /// </summary>
        internal virtual bool CheckNextComponent()
        {
            EdgeList2 path = this.NextPath();
            if (path.Empty)
            {
                return true;
            }
            return this.IsPlanarComponent(path);
        }

        internal virtual bool IsPlanarComponent(EdgeList2 cycle)
        {
            this.TraceBegin(cycle);
            this.Trace(">>>isPlanar");
            ObjectLinkedList bridges = this.FindBridges(cycle);
            // Pass one adds every bridge through AddToGraph. Pass two takes out only the bridge
            // being recursed on. Pass three removes them all.
            GraphAlgorithms.ICursor addCursor = bridges.GetCursor();
            while (addCursor.IsValid)
            {
                GraphPatch patch = (GraphPatch) addCursor.Current;
                patch.AddToGraph(this.graph);
                addCursor.Advance();
            }
            bool planar = true;
            GraphAlgorithms.ICursor checkCursor = bridges.GetCursor();
            while (checkCursor.IsValid)
            {
                GraphPatch patch = (GraphPatch) checkCursor.Current;
                // When IsTree is false, the bridge is removed, BuildCycle reroutes the current
                // cycle through the remaining graph, and the new cycle is tested recursively. The
                // bridge is re-added before the result is checked.
                if (!patch.IsTree())
                {
                    patch.RemoveFromGraph(this.graph);
                    this.Trace("---findPath--");
                    EdgeList2 subCycle = this.BuildCycle(cycle);
                    planar = this.IsPlanarComponent(subCycle);
                    patch.AddToGraph(this.graph);
                    if (!planar)
                    {
                        // The bridge has already been re-added here, so the removal pass below
                        // still finds every bridge in the graph.
                        break;
                    }
                }
                checkCursor.Advance();
            }
            GraphAlgorithms.ICursor removeCursor = bridges.GetCursor();
            while (removeCursor.IsValid)
            {
                GraphPatch patch = (GraphPatch) removeCursor.Current;
                patch.RemoveFromGraph(this.graph);
                removeCursor.Advance();
            }
            if (planar)
            {
                // Conflicts are checked only when every recursive test passed. Planarity then also
                // requires the bridges to be placeable on the two sides of the cycle.
                planar = !this.CheckBridgeConflicts(bridges, cycle);
            }
            this.TraceBegin(cycle);
            this.Trace("<<<isPlanar " + planar);
            return planar;
        }

        /// <summary>
        /// Builds a conflict graph whose nodes are bridges. Two bridges are joined when their
        /// attachment points interleave along the cycle, so they cannot lie on the same side of it.
        /// </summary>
        internal virtual bool CheckBridgeConflicts(ObjectLinkedList bridges, EdgeList2 cycle)
        {
            Graph2 conflictGraph = new Graph2();
            IMutableStore positions = this.CollectNodeSet(cycle);
            IMutablePropertyStore edgePatches = this.graph.CreateEdgeMap();
            bool conflicting = false;
            // Each bridge records itself in edgePatches; the attachment scan below reads that map
            // to find which bridge owns an edge.
            for (ChainLink cell = bridges.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                ((GraphPatch) cell.Info).ReportIncidentEdges(positions, edgePatches);
            }
            // GetPrevious moves forward through this list. Because the inner loop starts after
            // cell, each unordered pair of bridges is compared exactly once.
            for (ChainLink cell = bridges.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                GraphPatch patch = (GraphPatch) cell.Info;
                // Numbers the cycle vertices relative to this bridge. The k-th attachment gets 2k,
                // and vertices after it get 2k+1; vertices before the first attachment keep −1.
                // Example: attachments at v1 and v4 of v0..v5 give −1,0,1,1,2,3.
                int attachments = -1;
                IEdgeCursor cycleCursor = cycle.GetCursor2();
                while (cycleCursor.IsValid)
                {
                    Vertex source = cycleCursor.Edge.Source;
                    bool attached = false;
                    IEdgeCursor incident = source.EnumerateIncidentEdges();
                    while (incident.IsValid)
                    {
                        if (((GraphPatch) edgePatches.GetValue(incident.Edge)) == patch)
                        {
                            attached = true;
                            break;
                        }
                        incident.Advance();
                    }
                    if (attached)
                    {
                        attachments++;
                        positions.SetInt(source, attachments * 2);
                    }
                    else
                    {
                        positions.SetInt(source, (attachments * 2) + 1);
                    }
                    cycleCursor.Advance();
                }

                Vertex patchNode;
                Vertex otherNode;
                for (ChainLink otherCell = cell.GetPrevious(); otherCell != null; otherCell = otherCell.GetPrevious())
                {
                    GraphPatch other = (GraphPatch) otherCell.Info;
                    // Sentinels lie outside every position (the largest is 2·attachments+1), so a
                    // bridge without cycle vertices yields a negative span and no conflict.
                    int highest = -3;
                    int lowest = (attachments * 4) + 1;
                    bool between = false;
                    IEdgeCursor otherEdges = other.GetEdges();
                    while (otherEdges.IsValid)
                    {
                        Edge edge = otherEdges.Edge;
                        if (positions.GetValue(edge.Source) != null)
                        {
                            int sourcePosition = positions.GetIntValue(edge.Source);
                            if (sourcePosition < 0)
                            {
                                // Vertices before the first attachment belong to the same arc as
                                // those after the last one, so −1 is folded into that wrap-around
                                // arc.
                                sourcePosition = (attachments * 2) + 1;
                            }
                            else if ((sourcePosition > 0) && (sourcePosition < (attachments * 2)))
                            {
                                // Flags an attachment of the other bridge lying strictly inside
                                // the span from this bridge's first attachment to its last.
                                between = true;
                            }
                            highest = System.Math.Max(highest, sourcePosition);
                            lowest = System.Math.Min(lowest, sourcePosition);
                        }
                        if (positions.GetValue(edge.Target) != null)
                        {
                            int targetPosition = positions.GetIntValue(edge.Target);
                            if (targetPosition < 0)
                            {
                                targetPosition = (attachments * 2) + 1;
                            }
                            else if ((targetPosition > 0) && (targetPosition < (attachments * 2)))
                            {
                                between = true;
                            }
                            highest = System.Math.Max(highest, targetPosition);
                            lowest = System.Math.Min(lowest, targetPosition);
                        }
                        otherEdges.Advance();
                    }
                    bool conflict = false;
                    // Integer division maps an odd position 2k+1 to the arc [k, k+1] and an even
                    // one to point k. A difference above 1 means the other bridge does not fit
                    // between two consecutive attachments. Example with attachments 0 and 2: the
                    // other bridge at positions 1 and 3 gives 2−0=2, a conflict.
                    if ((((highest + 1) / 2) - (lowest / 2)) > 1)
                    {
                        // A bridge touching the first attachment and reaching the last one or
                        // beyond can still fit in the wrap-around arc. It conflicts only if it
                        // also touches the inside of the span; for example, positions 0 and 3 with
                        // between false do not conflict.
                        if ((lowest == 0) && (highest >= (attachments * 2)))
                        {
                            if (between)
                            {
                                conflict = true;
                            }
                        }
                        else
                        {
                            conflict = true;
                        }
                    }
                    if (conflict)
                    {
                        // The bridge's root slot holds its node in the conflict graph, created on
                        // first use so each bridge gets only one node.
                        patchNode = patch.GetRoot();
                        if (patchNode == null)
                        {
                            patchNode = conflictGraph.CreateNode();
                            patch.SetRoot(patchNode);
                        }
                        otherNode = other.GetRoot();
                        if (otherNode == null)
                        {
                            otherNode = conflictGraph.CreateNode();
                            other.SetRoot(otherNode);
                        }
                        conflictGraph.CreateEdge(patchNode, otherNode);
                    }
                }
            }
            this.graph.RegisterNodeMap(positions);
            this.graph.RegisterEdgeMap(edgePatches);
            // Each bridge must go inside or outside the cycle, so the embedding fails exactly when
            // the conflict graph cannot be two-coloured.
            conflicting = !BipartiteColoring.IsBipartite(conflictGraph);
            this.TraceGraph(conflictGraph);
            return conflicting;
        }

        /// <summary>
        /// Splits the edges off the cycle into bridges: each chord forms a single-edge bridge, and
        /// each connected group of vertices off the cycle forms a bridge together with all its
        /// incident edges.
        /// </summary>
        internal virtual ObjectLinkedList FindBridges(EdgeList2 cycle)
        {
            ObjectLinkedList bridges = new ObjectLinkedList();
            IMutableStore onCycle = this.graph.CreateNodeMap();
            GraphMutator mutator = new GraphMutator(this.graph);
            IEdgeCursor cycleCursor = cycle.GetCursor2();
            while (cycleCursor.IsValid)
            {
                Edge edge = cycleCursor.Edge;
                // Edge sources cover every cycle vertex because the cycle's edges are oriented
                // consecutively.
                onCycle.SetBool(edge.Source, true);
                // Edges handed to the mutator are set aside until ProcessPending, so the edge scan
                // below does not report cycle edges as chords.
                mutator.AddEdge(edge);
                cycleCursor.Advance();
            }
            IEdgeCursor edgeCursor = this.graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                if (onCycle.GetBoolValue(edge.Source) && onCycle.GetBoolValue(edge.Target))
                {
                    GraphPatch chord = new GraphPatch();
                    chord.AddEdge(edge);
                    mutator.AddEdge(edge);
                    bridges.PushFirst(chord);
                }
                edgeCursor.Advance();
            }
            // Breadth-first search from each unvisited vertex off the cycle. Cycle vertices are
            // never queued, so each search stops at its attachments.
            IMutableStore visited = this.graph.CreateNodeMap();
            INodeCursor nodeCursor = this.graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex start = nodeCursor.Node;
                if (!onCycle.GetBoolValue(start) && !visited.GetBoolValue(start))
                {
                    visited.SetBool(start, true);
                    NodeList queue = new NodeList();
                    queue.AddLast(start);
                    GraphPatch patch = new GraphPatch();
                    while (!queue.Empty)
                    {
                        Vertex node = queue.PopNode();
                        patch.AddNode(node);
                        IEdgeCursor incident = node.EnumerateIncidentEdges();
                        while (incident.IsValid)
                        {
                            Edge edge = incident.Edge;
                            Vertex opposite = edge.GetOpposite(node);
                            patch.AddEdge(edge);
                            mutator.AddEdge(edge);
                            if (!onCycle.GetBoolValue(opposite) && !visited.GetBoolValue(opposite))
                            {
                                visited.SetBool(opposite, true);
                                queue.AddLast(opposite);
                            }
                            incident.Advance();
                        }
                    }
                    bridges.PushFirst(patch);
                }
                nodeCursor.Advance();
            }
            mutator.ProcessPending();
            this.graph.RegisterNodeMap(visited);
            this.graph.RegisterNodeMap(onCycle);
            return bridges;
        }

        internal virtual IMutableStore CollectNodeSet(EdgeList2 path)
        {
            // Marks the source of each path edge, which on an oriented cycle is every vertex once.
            IMutableStore nodeSet = this.graph.CreateNodeMap();
            IEdgeCursor cursor = path.GetCursor2();
            while (cursor.IsValid)
            {
                nodeSet.SetBool(cursor.Edge.Source, true);
                cursor.Advance();
            }
            return nodeSet;
        }

        public virtual EdgeList2 NextPath()
        {
            // An empty list means there is nothing to test, and CheckNextComponent then reports
            // the component as planar.
            EdgeList2 path = EdgeAlgorithms.BuildSearchTree(this.graph, false);
            if (path.Empty)
            {
                return path;
            }
            this.OrientPath(path);

            ObjectLinkedList bridges = this.FindBridges(path);
            // With no bridges there is nothing more to embed, so an empty list is returned. With
            // exactly one bridge, the path is replaced by a cycle rerouted through it.
            if (bridges.Count == 0)
                return new EdgeList2();
            if (bridges.Count == 1)
                return this.BuildCycle(path);

            return path;
        }

        /// <summary>
        /// Picks the end of the path where the walk starts, so that ReorientEdges can chain each
        /// edge's target to the next edge's source.
        /// </summary>
        internal virtual void OrientPath(EdgeList2 path)
        {
            if ((path.Count > 1))
            {
                Edge firstEdge = (Edge)path.GetAt(0);
                Edge secondEdge = (Edge)path.GetAt(1);
                // If the first edge's target is not shared with the second edge, its source is the
                // shared end, so the walk must start at its target.
                if (firstEdge.Target != secondEdge.Target)
                {
                    if (firstEdge.Target != secondEdge.Source)
                    {
                        this.ReorientEdges(path, firstEdge.Target);
                        return;
                    }
                }
                this.ReorientEdges(path, firstEdge.Source);
                return;
            }
            if ((path.Count == 1))
            {
                this.ReorientEdges(path, path.FirstEdge().Source);
            }
            return;
        }

        /// <summary>
        /// Reverses the first edge when needed so it leaves start, then reverses each later edge
        /// whose source is not the previous target. Example: (a,b),(c,b) from a becomes
        /// (a,b),(b,c). The path must not be empty.
        /// </summary>
        internal virtual void ReorientEdges(EdgeList2 path, Vertex start)
        {
            IEdgeCursor cursor = path.GetCursor2();
            Edge edge = cursor.Edge;
            if (edge.Source != start)
            {
                this.graph.ReverseEdge(edge);
            }
            cursor.Advance();
            while (cursor.IsValid)
            {
                Edge next = cursor.Edge;
                if (next.Source != edge.Target)
                {
                    this.graph.ReverseEdge(next);
                }
                edge = next;
                cursor.Advance();
            }
        }

        /// <summary>
        /// Replaces the part of the path between its first two branch vertices with a route through
        /// the rest of the graph, keeping the edges before and after that part.
        /// </summary>
        internal virtual EdgeList2 BuildCycle(EdgeList2 path)
        {
            ChainLink firstBranch = null;
            ChainLink secondBranch = null;
            for (ChainLink cell = path.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Edge info = (Edge)cell.Info;
                Vertex source = info.Source;
                // A vertex of degree above 2 has an edge that is not part of the path. The code
                // expects at least two such sources on the path.
                if (source.Degree > 2)
                {
                    if (firstBranch == null)
                    {
                        firstBranch = cell;
                    }
                    else if (secondBranch == null)
                    {
                        secondBranch = cell;
                    }
                }
            }
            Vertex start = ((Edge)firstBranch.Info).Source;
            Vertex end = ((Edge)secondBranch.Info).Source;
            GraphMutator mutator = new GraphMutator(this.graph);
            IEdgeCursor cursor = path.GetCursor2();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                // Path edges and inner path vertices are set aside, so FindPath from start to end
                // cannot reuse the old section.
                if (this.graph.Contains(edge))
                {
                    mutator.AddEdge(edge);
                }
                if ((firstBranch.Info != (object)edge) && (secondBranch.Info != (object)edge))
                {
                    mutator.AddVertex(edge.Source);
                }
                cursor.Advance();
            }

            EdgeList2 cycle = GraphAnalysis.FindPath(this.graph, start, end, false);
            this.ReorientEdges(cycle, start);
            // The walk goes backwards from the edge before firstBranch. Pushing each edge to the
            // front keeps the prefix that ends at start in its original order.
            firstBranch = firstBranch.GetNext();
            while (firstBranch != null)
            {
                cycle.PushFirst(firstBranch.Info);
                firstBranch = firstBranch.GetNext();
            }
            // Appends the edges from secondBranch, which leaves end, to the path's last edge.
            while (secondBranch != null)
            {
                cycle.AddLast(secondBranch.Info);
                secondBranch = secondBranch.GetPrevious();
            }
            // Puts back the edges and vertices that were set aside.
            mutator.ProcessPending();
            return cycle;
        }

        /// <summary>
        /// Does nothing; because it is virtual, a subclass can override it to trace the recursion.
        /// The same holds for TraceBegin and TraceGraph below.
        /// </summary>
        internal virtual void Trace(string message)
        {
        }

        internal virtual void TraceBegin(EdgeList2 path)
        {
        }

        internal virtual void TraceGraph(Graph2 conflictGraph)
        {
        }
    }
}
