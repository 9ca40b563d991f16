/*
 * Path, reachability and chain queries on a Graph2. Depth-first variants use DepthFirstVisitor
 * subclasses whose OnEdgeRetreated hook records per-node data: a parent edge in ParentRecorder, or
 * the two longest branches in LongestPathRelaxer. The caller then walks that data to build an
 * EdgeList2. Longest-path and reachability routines instead visit nodes in
 * GraphSorting.TopologicalSort order or in an order the caller supplies, relaxing edges one node
 * at a time. Temporary maps go to RegisterNodeMap or RegisterEdgeMap after their last read.
 * LongestPath adds and later removes two helper nodes, so the graph changes during that call.
 */
using System;
using Algorithms;
using GraphLayout;

namespace GraphAlgorithms
{
    internal class GraphAnalysis
    {
        /// <summary>
        /// Returns the edges from source to target in order, built only from the edges recorded
        /// during one depth-first search, so the path is not chosen for shortness; an empty list
        /// means no linked chain was found.
        /// </summary>
        internal static EdgeList2 FindPath(Graph2 graph, Vertex source, Vertex target, bool directed)
        {
            EdgeList2 path = new EdgeList2();
            IMutableStore parentEdges = graph.CreateNodeMap();
            DepthFirstVisitor visitor = new GraphAnalysis.ParentRecorder(parentEdges);
            visitor.DirectedMode = directed;
            visitor.LookFurtherMode = false;
            visitor.RunFrom(graph, source);
            // A null entry means no edge was recorded for target, so the empty list is returned.
            Edge edge = (Edge)parentEdges.GetValue(target);
            if (edge != null)
            {
                path.PushFirst(edge);
                // GetOpposite lets the walk follow a recorded edge with or against its direction,
                // which searches with DirectedMode false need.
                Vertex current = edge.GetOpposite(target);
                while (parentEdges.GetValue(current) != null)
                {
                    edge = (Edge)parentEdges.GetValue(current);
                    if (edge == null)
                    {
                        break;
                    }
                    current = edge.GetOpposite(current);
                    path.PushFirst(edge);
                }
                // The chain can stop at a node other than source that has no recorded edge; the
                // recorded edges then hold no source-to-target path, so the partial list is
                // discarded.
                if (current != source)
                {
                    path.Clear();
                }
            }
            graph.RegisterNodeMap(parentEdges);
            return path;
        }

        /// <summary>
        /// Finds a longest path, counting edges, among the edges the search retreats over. Each
        /// node keeps its two longest downward branches; the node with the largest sum of the two
        /// is the bend point. The path is its longest branch reversed, followed by its second
        /// branch. Example: for a chain a-b-c searched from a, b gets 1 via bc and a gets 2 via ab,
        /// so a wins and the result is bc, ab.
        /// </summary>
        internal static EdgeList2 CriticalPath(Graph2 graph)
        {
            GraphAnalysis.NodeDistance[] distances = new GraphAnalysis.NodeDistance[graph.NodeCount];
            for (int i = 0; i < distances.Length; i++)
            {
                distances[i] = new GraphAnalysis.NodeDistance();
            }
            DepthFirstVisitor visitor = new GraphAnalysis.LongestPathRelaxer(distances);
            visitor.DirectedMode = false;
            visitor.Run(graph);
            // Starting below 0 means the first node always wins, so center is set whenever the
            // graph has a node; with no nodes it stays null and the index below throws.
            int longest = -1;
            Vertex center = null;
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                GraphAnalysis.NodeDistance distance = distances[node.Index];
                if (distance.LongestLength + distance.SecondLongestLength > longest)
                {
                    longest = distance.LongestLength + distance.SecondLongestLength;
                    center = node;
                }
                cursor.Advance();
            }
            EdgeList2 path = new EdgeList2();
            Vertex current = center;
            Edge edge = distances[current.Index].LongestIn;
            while (edge != null)
            {
                path.AddFirst(edge);
                current = edge.GetOpposite(current);
                edge = distances[current.Index].LongestIn;
            }
            // The second half starts with SecondLongestIn and then follows LongestIn, because past
            // the center each node continues along its own longest branch.
            current = center;
            edge = distances[current.Index].SecondLongestIn;
            while (edge != null)
            {
                path.AddLast(edge);
                current = edge.GetOpposite(current);
                edge = distances[current.Index].LongestIn;
            }
            return path;
        }

        /// <summary>
        /// Nodes are processed in TopologicalSort order, which throws ArgumentException on a cycle.
        /// Every node starts at -100.0 and source at 0.0. For each edge listed by a node's
        /// EnumerateInEdgeList that includedEdges marks true, the edge's Target is raised to the
        /// node's distance plus the edge length when that is larger.
        /// </summary>
        internal static void RelaxLongestDistances(Graph2 graph, Vertex source, IMutablePropertyStore edgeLengths, IMutableStore distances, IMutablePropertyStore includedEdges)
        {
            NodeList sorted = GraphSorting.TopologicalSort(graph);
            INodeCursor cursor = sorted.GetNodeCursor();
            while (cursor.IsValid)
            {
                distances.SetDouble(cursor.Node, -100.0);
                cursor.Advance();
            }
            distances.SetDouble(source, 0.0);
            INodeCursor sortedCursor = sorted.GetNodeCursor();
            while (sortedCursor.IsValid)
            {
                Vertex node = sortedCursor.Node;
                double nodeDistance = distances.GetDoubleValue(node);
                IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    // Example: a node at 2.0 with an included edge of length 3.0 raises a Target
                    // still at -100.0 to 5.0, while a Target already at 6.0 is left alone.
                    if (includedEdges.GetBoolValue(edge) && nodeDistance + edgeLengths.GetDoubleValue(edge) > distances.GetDoubleValue(edge.Target))
                    {
                        distances.SetDouble(edge.Target, nodeDistance + edgeLengths.GetDoubleValue(edge));
                    }
                    edgeCursor.Advance();
                }
                sortedCursor.Advance();
            }
        }

        /// <summary>
        /// UnitWeights answers 1 for every edge, so the chosen path is the one with the most edges.
        /// </summary>
        internal static EdgeList2 LongestPathUnit(Graph2 graph)
        {
            IMutablePropertyStore weights = new GraphAnalysis.UnitWeights();
            return GraphAnalysis.LongestPath(graph, weights);
        }

        /// <summary>
        /// Finds a longest weighted path from a node with no incoming edges to a node with no
        /// outgoing edges. Every such node is linked to a temporary super source or super sink by a
        /// weight-0 edge. The method then relaxes in topological order and follows parent edges
        /// back from the sink. The graph must be acyclic, or TopologicalSort throws
        /// ArgumentException.
        /// </summary>
        internal static EdgeList2 LongestPath(Graph2 graph, ITypedAccessor edgeWeights)
        {
            Vertex superSource = graph.CreateNode();
            Vertex superSink = graph.CreateNode();
            IMutableStore parentEdges = graph.CreateNodeMap();
            IMutableStore distances = graph.CreateNodeMap();
            IMutablePropertyStore weights = graph.CreateEdgeMap();
            // Weights are copied before any helper edge exists, so edgeWeights is only asked about
            // the graph's own edges, and the zero-weight helper edges can share the same map.
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                weights.SetInt(edgeCursor.Edge, edgeWeights.GetIntValue(edgeCursor.Edge));
                edgeCursor.Advance();
            }
            // Every node except superSource starts at -1, so any relaxation giving 0 or more
            // replaces that value.
            distances.SetInt(superSink, -1);
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                // The check keeps the two helper nodes from being linked to themselves.
                if (node != superSource && node != superSink)
                {
                    distances.SetInt(node, -1);
                    if (node.InDegree == 0)
                    {
                        Edge edge = graph.CreateEdge(superSource, node);
                        weights.SetInt(edge, 0);
                    }
                    if (node.OutDegree == 0)
                    {
                        Edge edge = graph.CreateEdge(node, superSink);
                        weights.SetInt(edge, 0);
                    }
                }
                nodeCursor.Advance();
            }
            NodeList sorted = GraphSorting.TopologicalSort(graph);
            while (!sorted.Empty)
            {
                Vertex node = sorted.PopNode();
                int nodeDistance = distances.GetIntValue(node);
                IEdgeCursor outEdges = node.EnumerateInEdgeList();
                while (outEdges.IsValid)
                {
                    Edge edge = outEdges.Edge;
                    Vertex target = edge.Target;
                    int targetDistance = distances.GetIntValue(target);
                    if (nodeDistance + weights.GetIntValue(edge) > targetDistance)
                    {
                        distances.SetInt(target, nodeDistance + weights.GetIntValue(edge));
                        parentEdges.SetObject(target, edge);
                    }
                    outEdges.Advance();
                }
            }
            EdgeList2 path = new EdgeList2();
            // The sink's parent edge comes from the last real node of the path; the walk stops
            // before the edge from the super source.
            Vertex current = ((Edge)parentEdges.GetValue(superSink)).Source;
            // If the winning route is a single isolated node v, the sink's parent edge comes from
            // v and v's parent edge comes from superSource, so the loop never runs and the path is
            // empty.
            while (((Edge)parentEdges.GetValue(current)).Source != superSource)
            {
                Edge parentEdge = (Edge)parentEdges.GetValue(current);
                path.AddFirst(parentEdge);
                current = parentEdge.Source;
            }
            // The helper nodes are removed only after the path is read, since the walk above goes
            // through their edges.
            graph.RemoveNode(superSource);
            graph.RemoveNode(superSink);
            graph.RegisterNodeMap(distances);
            graph.RegisterNodeMap(parentEdges);
            graph.RegisterEdgeMap(weights);
            return path;
        }

        /// <summary>
        /// Lists the nodes along a path of edges, orienting the first edge by which end it shares
        /// with the second. Example: for b→a then b→c, b is shared, so the output is a, b, c; for
        /// a→b then c→b it is also a, b, c. An empty list gives no nodes, and one edge gives its
        /// Source then Target.
        /// </summary>
        internal static NodeList EdgesToNodes(EdgeList2 edges)
        {
            NodeList nodes = new NodeList();
            if (!edges.Empty)
            {
                ChainLink cell = edges.FirstCell;
                Edge edge = (Edge)cell.Info;
                if (edges.Count > 1)
                {
                    // Cells are read forwards via GetPrevious after the first cell; the list names
                    // its links in reverse, so GetPrevious moves toward the tail.
                    cell = cell.GetPrevious();
                    Edge nextEdge = (Edge)cell.Info;
                    Vertex current = null;
                    if (edge.Source == nextEdge.Source)
                    {
                        nodes.Add(edge.Target);
                        nodes.Add(edge.Source);
                        current = edge.Source;
                    }
                    else if (edge.Source == nextEdge.Target)
                    {
                        nodes.Add(edge.Target);
                        nodes.Add(edge.Source);
                        current = edge.Source;
                    }
                    else
                    {
                        nodes.Add(edge.Source);
                        nodes.Add(edge.Target);
                        current = edge.Target;
                    }
                    // From the second cell on, each edge adds its end opposite the current node,
                    // so edges may point either way along the path.
                    while (cell != null)
                    {
                        edge = (Edge)cell.Info;
                        current = edge.GetOpposite(current);
                        nodes.Add(current);
                        cell = cell.GetPrevious();
                    }
                }
                else
                {
                    nodes.Add(edge.Source);
                    nodes.Add(edge.Target);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Walks the caller's order once and spreads the reached flag from each reached node to the
        /// Targets of its included edges from EnumerateInEdgeList. A node flagged after it has been
        /// passed is never expanded, so order should list each node before the Targets it leads to,
        /// as a topological order does. The walk stops at target.
        /// </summary>
        internal static bool IsReachable(Graph2 graph, NodeList order, Vertex source, Vertex target, IMutablePropertyStore includedEdges)
        {
            IMutableStore reached = graph.CreateNodeMap();
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                reached.SetBool(nodeCursor.Node, false);
                nodeCursor.Advance();
            }
            reached.SetBool(source, true);
            INodeCursor orderCursor = order.GetNodeCursor();
            while (orderCursor.IsValid)
            {
                Vertex node = orderCursor.Node;
                if (node.Equals(target))
                {
                    break;
                }
                if (reached.GetBoolValue(node))
                {
                    IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
                    while (edgeCursor.IsValid)
                    {
                        if (includedEdges.GetBoolValue(edgeCursor.Edge))
                        {
                            reached.SetBool(edgeCursor.Edge.Target, true);
                        }
                        edgeCursor.Advance();
                    }
                }
                orderCursor.Advance();
            }
            bool result = reached.GetBoolValue(target);
            graph.RegisterNodeMap(reached);
            return result;
        }

        /// <summary>
        /// Sets an edge to true exactly when its Source is reachable from source and its Target can
        /// reach target along directed edges, that is, when it lies on some directed walk from
        /// source to target; all other edges get false.
        /// </summary>
        internal static void MarkRelevantEdges(Graph2 graph, Vertex source, Vertex target, IMutablePropertyStore relevantEdges)
        {
            bool[] fromSource = new bool[graph.NodeTally];
            GraphAnalysis.MarkReachableForward(source, fromSource);
            bool[] toTarget = new bool[graph.NodeTally];
            GraphAnalysis.MarkReachableBackward(target, toTarget);
            IEdgeCursor cursor = graph.GetEdgeCursor();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                relevantEdges.SetBool(edge, fromSource[edge.Source.Index] && toTarget[edge.Target.Index]);
                cursor.Advance();
            }
        }

        /// <summary>
        /// Splits the graph into maximal chains: runs of chain nodes (in- and out-degree 1 when
        /// directed, degree 2 otherwise), together with the edges at both ends. Each chain starts
        /// from an unvisited chain node and extends both ways until it meets a non-chain or already
        /// visited node.
        /// </summary>
        internal static EdgeList2[] DecomposeIntoChains(Graph2 graph, bool directed)
        {
            ObjectLinkedList chains = new ObjectLinkedList();
            IMutableStore visited = Algorithms.MapFactory.NodeMapFromBools(new bool[graph.NodeTally]);
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                if (!visited.GetBoolValue(node))
                {
                    EdgeList2 chain = new EdgeList2();
                    if (GraphAnalysis.IsChainNode(node, directed))
                    {
                        visited.SetBool(node, true);
                        // With null excluded, GetOtherEdge yields one edge of the node, and the
                        // second call yields the other.
                        Edge forward = GraphAnalysis.GetOtherEdge(node, null);
                        if (forward.SelfLoop)
                        {
                            // continue skips cursor.Advance, but node is already marked visited,
                            // so the next pass falls through to Advance instead of looping.
                            continue;
                        }
                        Edge backward = GraphAnalysis.GetOtherEdge(node, forward);
                        Vertex current = forward.GetOpposite(node);
                        // Forward edges go to the front and backward edges to the back, so the
                        // list reads from the far forward end, through node, to the far backward
                        // end.
                        chain.AddFirst(forward);
                        while (GraphAnalysis.IsChainNode(current, directed))
                        {
                            if (visited.GetBoolValue(current))
                            {
                                break;
                            }
                            visited.SetBool(current, true);
                            forward = GraphAnalysis.GetOtherEdge(current, forward);
                            chain.AddFirst(forward);
                            current = forward.GetOpposite(current);
                        }
                        chain.AddLast(backward);
                        current = backward.GetOpposite(node);
                        while (GraphAnalysis.IsChainNode(current, directed))
                        {
                            if (visited.GetBoolValue(current))
                            {
                                break;
                            }
                            visited.SetBool(current, true);
                            backward = GraphAnalysis.GetOtherEdge(current, backward);
                            chain.AddLast(backward);
                            current = backward.GetOpposite(current);
                        }
                    }
                    if (chain.Count > 0)
                    {
                        chains.Add(chain);
                    }
                }
                cursor.Advance();
            }
            return (EdgeList2[])chains.CopyToTypedArray(new EdgeList2[chains.Count]);
        }

        internal static bool IsChainNode(Vertex node, bool directed)
        {
            if (directed)
            {
                return node.InDegree == 1 && node.OutDegree == 1;
            }
            return node.Degree == 2;
        }

        /// <summary>
        /// Checks only the first and last edge of each incidence list, which covers every edge of a
        /// node with at most two edges per list; throws InvalidOperationException when every
        /// candidate is null or excluded.
        /// </summary>
        internal static Edge GetOtherEdge(Vertex node, Edge excluded)
        {
            Edge edge = node.FirstInEdge;
            if (edge != null && edge != excluded)
            {
                return edge;
            }
            edge = node.FirstOutEdge;
            if (edge != null && edge != excluded)
            {
                return edge;
            }
            edge = node.LastOutEdge;
            if (edge != null && edge != excluded)
            {
                return edge;
            }
            edge = node.LastInEdge;
            if (edge != null && edge != excluded)
            {
                return edge;
            }
            throw new InvalidOperationException("otherEdge failed");
        }

        /// <summary>
        /// Recursive marking; the recursion is as deep as the longest run of newly reached nodes.
        /// </summary>
        private static void MarkReachableForward(Vertex node, bool[] reached)
        {
            reached[node.Index] = true;
            for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
            {
                Vertex target = edge.Target;
                int index = target.Index;
                if (!reached[index])
                {
                    GraphAnalysis.MarkReachableForward(target, reached);
                }
            }
        }

        private static void MarkReachableBackward(Vertex node, bool[] reached)
        {
            reached[node.Index] = true;
            for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
            {
                Vertex source = edge.Source;
                int index = source.Index;
                if (!reached[index])
                {
                    GraphAnalysis.MarkReachableBackward(source, reached);
                }
            }
        }

        internal static EdgeList2[] FindAllPaths(Graph2 graph, Vertex source, Vertex target, bool directed)
        {
            return PathSearch.CollectPaths(graph, source, target, directed, null);
        }

        internal static ICursor EnumeratePaths(Graph2 graph, Vertex source, Vertex target, bool directed)
        {
            return PathSearch.EnumeratePaths(graph, source, target, directed);
        }

        /// <summary>
        /// PredicateWrapper adapts the typed predicate to IFilter, casting each item to EdgeList2
        /// before calling it.
        /// </summary>
        internal static EdgeList2[] FindAllPathsFiltered(Graph2 graph, Vertex source, Vertex target, bool directed, Predicate<EdgeList2> filter)
        {
            return PathSearch.CollectPaths(graph, source, target, directed, new GraphAnalysis.PredicateWrapper<EdgeList2>(filter));
        }

        /// <summary>
        /// Stores the edge from each OnEdgeRetreated call under the node passed with it,
        /// overwriting any earlier entry for that node.
        /// </summary>
        private sealed class ParentRecorder : DepthFirstVisitor
        {
            public ParentRecorder(IMutableStore parentEdges)
            {
                this.parentEdges = parentEdges;
            }

            protected override void OnEdgeRetreated(Edge edge, Vertex node)
            {
                this.parentEdges.SetObject(node, edge);
            }

            private readonly IMutableStore parentEdges;
        }

        /// <summary>
        /// On each retreat, offers the child's longest branch plus one to the parent. Example: a
        /// parent holding 2 via e1 and a child holding 2 via e2 give 3, so 2 and e1 move to second
        /// place and 3 and e2 become longest. A later child holding 1 gives 2, which beats neither,
        /// so nothing changes.
        /// </summary>
        private sealed class LongestPathRelaxer : DepthFirstVisitor
        {
            public LongestPathRelaxer(GraphAnalysis.NodeDistance[] distances)
            {
                this.distances = distances;
            }

            protected override void OnEdgeRetreated(Edge edge, Vertex node)
            {
                Vertex parent = edge.GetOpposite(node);
                GraphAnalysis.NodeDistance parentDistance = this.distances[parent.Index];
                GraphAnalysis.NodeDistance childDistance = this.distances[node.Index];
                if (childDistance.LongestLength + 1 > parentDistance.LongestLength)
                {
                    parentDistance.SecondLongestLength = parentDistance.LongestLength;
                    parentDistance.SecondLongestIn = parentDistance.LongestIn;
                    parentDistance.LongestLength = childDistance.LongestLength + 1;
                    parentDistance.LongestIn = edge;
                    return;
                }
                if (childDistance.LongestLength + 1 > parentDistance.SecondLongestLength)
                {
                    parentDistance.SecondLongestLength = childDistance.LongestLength + 1;
                    parentDistance.SecondLongestIn = edge;
                }
            }

            private readonly GraphAnalysis.NodeDistance[] distances;
        }

        /// <summary>
        /// Lengths count edges and start at 0; a null In edge ends the walks in CriticalPath.
        /// </summary>
        private class NodeDistance
        {
            internal Edge LongestIn;

            internal Edge SecondLongestIn;

            internal int LongestLength;

            internal int SecondLongestLength;
        }

        private sealed class UnitWeights : DefaultGraphMap
        {
            public override int GetIntValue(object item)
            {
                return 1;
            }
        }

        private sealed class PredicateWrapper<T> : IFilter where T : class
        {
            public PredicateWrapper(Predicate<T> predicate)
            {
                this.predicate = predicate;
            }

            public bool Matches(object item)
            {
                return this.predicate((T)item);
            }

            private readonly Predicate<T> predicate;
        }
    }
}
