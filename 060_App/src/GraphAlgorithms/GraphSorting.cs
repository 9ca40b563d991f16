/*
 * Computes node orders for a Graph2. ComputeKahnOrder writes each node's position into an int
 * array indexed by node Index and reports whether every node was placed. TopologicalSort turns
 * those positions into a NodeList and throws ArgumentException when a cycle leaves nodes unplaced.
 * DepthFirstSorter is an iterative depth-first alternative that numbers or lists nodes in
 * post-order. The remaining methods copy positions from a Biconnectivity node list into an array,
 * or write values or list positions into an IMutableStore.
 */
using System;
using GraphLayout;

namespace GraphAlgorithms
{
    internal class GraphSorting
    {
        internal static bool IsAcyclic(Graph2 graph, int[] order)
        {
            return ComputeKahnOrder(graph, order);
        }

        internal static NodeList TopologicalSort(Graph2 graph)
        {
            int[] order = new int[graph.NodeTally];
            if (!GraphSorting.IsAcyclic(graph, order))
            {
                throw new ArgumentException("Graph is not acyclic");
            }
            return GraphSorting.BuildOrderFromIndices(graph, order);
        }

        internal static void ComputeTopologicalIndices(Graph2 graph, int[] order)
        {
            new GraphSorting.DepthFirstSorter().FillPostOrder(graph, order);
        }

        internal static NodeList TopologicalSortDfs(Graph2 graph)
        {
            return new GraphSorting.DepthFirstSorter().SortNodes(graph);
        }

        /// <summary>
        /// Positions follow the node list from Biconnectivity.FirstComponent; entries for nodes not
        /// in that list keep whatever order already held.
        /// </summary>
        internal static void FillOrderIndices(Graph2 graph, int[] order)
        {
            Biconnectivity biconnectivity = new Biconnectivity(graph);
            GraphSorting.AssignPositions(biconnectivity.FirstComponent(), order);
        }

        internal static void FillOrderIndicesFiltered(Graph2 graph, int[] order, Edge edge)
        {
            Biconnectivity biconnectivity = new Biconnectivity(graph);
            GraphSorting.AssignPositions(biconnectivity.ComputeComponent(edge), order);
        }

        internal static NodeList GetTopologicalOrder(Graph2 graph)
        {
            return new Biconnectivity(graph).FirstComponent();
        }

        /// <summary>
        /// order must map the nodes onto 0..NodeCount-1 without repeats. A -1 left by a cycle
        /// throws IndexOutOfRangeException, and a repeated position lets a later node overwrite an
        /// earlier one.
        /// </summary>
        internal static NodeList BuildOrderFromIndices(Graph2 graph, int[] order)
        {
            Vertex[] nodes = new Vertex[graph.NodeCount];
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                nodes[order[node.Index]] = node;
                cursor.Advance();
            }
            return new NodeList(nodes);
        }

        /// <summary>
        /// values is read by cursor position, not by node Index: the k-th node the graph cursor
        /// yields gets values[k].
        /// </summary>
        internal static void SetValuesByIndex(Graph2 graph, int[] values, IMutableStore store)
        {
            int position = 0;
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                store.SetInt(cursor.Node, values[position]);
                cursor.Advance();
                position++;
            }
        }

        /// <summary>
        /// Each node's stored value becomes its position in nodes, counting from 0.
        /// </summary>
        internal static void SetValuesByPosition(NodeList nodes, IMutableStore store)
        {
            int position = 0;
            INodeCursor cursor = nodes.GetNodeCursor();
            while (cursor.IsValid)
            {
                store.SetInt(cursor.Node, position);
                cursor.Advance();
                position++;
            }
        }

        private static void AssignPositions(NodeList nodes, int[] order)
        {
            int position = 0;
            INodeCursor cursor = nodes.GetNodeCursor();
            while (cursor.IsValid)
            {
                order[cursor.Node.Index] = position;
                cursor.Advance();
                position++;
            }
        }

        /// <summary>
        /// Nodes with no incoming edges are queued; each dequeued node takes the next position, and
        /// a Target whose remaining in-degree drops to 0 is queued. Example: for a→b, a→c, b→c the
        /// positions are a 0, b 1, c 2. For a→b, b→a no node is ever queued, so both stay -1 and
        /// the result is false.
        /// </summary>
        private static bool ComputeKahnOrder(Graph2 graph, int[] order)
        {
            int[] remainingInDegree = new int[graph.NodeCount];
            RingQueue queue = new RingQueue(graph.NodeCount);
            int position = 0;
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                int index = node.Index;
                if ((remainingInDegree[index] = node.InDegree) == 0)
                {
                    queue.Offer(node);
                }
                // -1 marks nodes not yet positioned; on a cycle, those entries keep it.
                order[index] = -1;
                cursor.Advance();
            }
            while (!queue.IsEmpty())
            {
                Vertex current = (Vertex)queue.Receive();
                int currentIndex = current.Index;
                order[currentIndex] = position;
                position++;
                for (Edge edge = current.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    int targetIndex = edge.Target.Index;
                    if (--remainingInDegree[targetIndex] == 0)
                    {
                        queue.Offer(edge.Target);
                    }
                }
            }
            return position == graph.NodeCount;
        }

        /// <summary>
        /// Iterative depth-first post-order with an explicit stack that holds one out-edge per
        /// depth, so long paths need no recursion. A node finishes when its current edge has no
        /// NextOutEdge; a node with no outgoing edges finishes as soon as it is reached.
        /// </summary>
        private class DepthFirstSorter
        {
            protected internal void FillPostOrder(Graph2 graph, int[] order)
            {
                // order uses -1 for unvisited, -2 for a node on the current stack, and 0 upward
                // for finished nodes.
                int index = graph.NodeTally - 1;
                while (index >= 0)
                {
                    order[index] = -1;
                    index--;
                }
                Edge[] stack = new Edge[graph.NodeTally];
                this.nextIndex = 0;
                INodeCursor cursor = graph.GetNodeCursor();
                Vertex node = null;
                // The search starts from the first node with no incoming edges, if any, then
                // restarts from every node still at -1, so each node ends with a number.
                while (cursor.IsValid)
                {
                    node = cursor.Node;
                    if (node.InDegree == 0)
                    {
                        break;
                    }
                    cursor.Advance();
                }
                if (cursor.IsValid)
                {
                    this.Visit(node, stack, order);
                }
                cursor = graph.GetNodeCursor();
                while (cursor.IsValid)
                {
                    Vertex other = cursor.Node;
                    if (order[other.Index] == -1)
                    {
                        this.Visit(other, stack, order);
                    }
                    cursor.Advance();
                }
            }

            protected internal NodeList SortNodes(Graph2 graph)
            {
                NodeList result = new NodeList();
                sbyte[] states = new sbyte[graph.NodeTally];
                Edge[] stack = new Edge[graph.NodeTally];
                INodeCursor cursor = graph.GetNodeCursor();
                Vertex node = null;
                while (cursor.IsValid)
                {
                    node = cursor.Node;
                    if (node.InDegree == 0)
                    {
                        break;
                    }
                    cursor.Advance();
                }
                if (cursor.IsValid)
                {
                    this.Collect(node, stack, states, result);
                }
                cursor = graph.GetNodeCursor();
                while (cursor.IsValid)
                {
                    Vertex other = cursor.Node;
                    if (states[other.Index] == 0)
                    {
                        this.Collect(other, stack, states, result);
                    }
                    cursor.Advance();
                }
                return result;
            }

            /// <summary>
            /// Example: for a→b→c from a, c is numbered 0 when reached. Then the edge bc is seen
            /// again with c done and no next edge, so b gets 1, and likewise a gets 2.
            /// </summary>
            private void Visit(Vertex start, Edge[] stack, int[] order)
            {
                if (start.OutDegree == 0)
                {
                    order[start.Index] = this.nextIndex++;
                    return;
                }
                int depth = 0;
                order[start.Index] = -2;
                stack[0] = start.FirstOutEdge;
                while (depth >= 0)
                {
                    Edge edge = stack[depth];
                    Vertex target = edge.Target;
                    int targetIndex = target.Index;
                    // A Target at -2 is on the stack, so the edge closes a cycle; it falls to the
                    // else branch like a finished node, which keeps cyclic input from looping
                    // forever.
                    if (order[targetIndex] == -1)
                    {
                        if (target.OutDegree == 0)
                        {
                            order[targetIndex] = this.nextIndex++;
                        }
                        else
                        {
                            order[targetIndex] = -2;
                            stack[++depth] = target.FirstOutEdge;
                        }
                    }
                    else
                    {
                        // After a Target is numbered, the same stack slot is examined again and
                        // lands here, which moves to the next edge or finishes edge.Source.
                        Edge nextOutEdge = edge.NextOutEdge;
                        if (nextOutEdge == null)
                        {
                            order[edge.Source.Index] = this.nextIndex++;
                            depth--;
                        }
                        else
                        {
                            stack[depth] = nextOutEdge;
                        }
                    }
                }
            }

            /// <summary>
            /// Same walk as Visit, with states 0 for unvisited, -1 for on the stack and -2 for
            /// finished. Each node is appended when it finishes, so nodes without outgoing edges
            /// come first, and on an acyclic graph every node follows all nodes it points to.
            /// </summary>
            private void Collect(Vertex start, Edge[] stack, sbyte[] states, NodeList result)
            {
                if (start.OutDegree == 0)
                {
                    states[start.Index] = -2;
                    result.Add(start);
                    return;
                }
                int depth = 0;
                states[start.Index] = -1;
                stack[0] = start.FirstOutEdge;
                while (depth >= 0)
                {
                    Edge edge = stack[depth];
                    Vertex target = edge.Target;
                    int targetIndex = target.Index;
                    if (states[targetIndex] == 0)
                    {
                        if (target.OutDegree == 0)
                        {
                            states[targetIndex] = -2;
                            result.Add(target);
                        }
                        else
                        {
                            states[targetIndex] = -1;
                            stack[++depth] = target.FirstOutEdge;
                        }
                    }
                    else
                    {
                        Edge nextOutEdge = edge.NextOutEdge;
                        if (nextOutEdge == null)
                        {
                            states[edge.Source.Index] = -2;
                            result.Add(edge.Source);
                            depth--;
                        }
                        else
                        {
                            stack[depth] = nextOutEdge;
                        }
                    }
                }
            }

            /// <summary>
            /// Next post-order number; FillPostOrder resets it to 0 at each call.
            /// </summary>
            private int nextIndex;
        }
    }
}
