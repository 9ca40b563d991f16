/*
 * Adjusts an initial ranking of a Graph2's nodes so that edges become tight. An edge's slack is
 * its target's rank minus its source's rank minus its minimum length, and a tight edge has slack
 * 0. GrowTightTree spreads breadth-first from the first node along zero-slack edges. When nodes
 * remain outside, ShiftTree moves the active tree's ranks by the smallest positive slack to an
 * outside node, so that edge becomes tight and the node can join. Nodes with no outside neighbour
 * left are dropped from the active list and logged in shiftLog among later shift amounts.
 * SolveWithLimit replays that log to give them the shifts they missed, then makes the lowest rank
 * 0.
 */
namespace GraphLayout
{
    using System;

    using GraphAlgorithms;
    using Collections;

    /// <summary>
    /// Tight tree layout implementation of network simplex technique.
    /// </summary>
    internal class LayoutRanker
    {
        /// <summary>
        /// Active tree nodes: reached nodes that still have an outside neighbour. Only these are
        /// shifted directly.
        /// </summary>
        private NodeList treeNodes;
        /// <summary>
        /// Each node's cell in treeNodes, by node index. Non-null means the node has been reached,
        /// and it stays set after the node is finished and its cell removed.
        /// </summary>
        private ChainLink[] treeCells;
        /// <summary>
        /// Events in order: a Vertex when that node is finished, or a boxed int for each shift
        /// applied to the active nodes.
        /// </summary>
        private IObjectList shiftLog;
        /// <summary>
        /// treeNodes.Count plus this is the number of nodes reached so far.
        /// </summary>
        private int finishedCount;
        /// <summary>
        /// Same array as the caller's nodeRanks, indexed by Vertex.Index and changed in place.
        /// </summary>
        private int[] ranks;
        /// <summary>
        /// Minimum length per edge, indexed by Edge.Index.
        /// </summary>
        private int[] minLengths;
        /// <summary>
        /// The markStamp at which ShiftTree last queued each node. Comparing against the current
        /// stamp prevents queuing a node twice for one minimum, without clearing the array.
        /// </summary>
        private int[] marks;
        private int markStamp;

        private RingQueue queue;

        public LayoutRanker()
        {
        }

        /// <summary>
        /// Writes the tightened ranks into nodeRanks with the smallest rank at 0 and returns the
        /// number of layers. maxDuration is compared with elapsed GetUnixTimeMilliseconds readings
        /// between rounds. On timeout the loop stops, and nodes not yet reached keep their input
        /// ranks, normalized with the rest.
        /// </summary>
        public virtual int SolveWithLimit(Graph2 graph, int[] nodeRanks, int[] edgeLengths, long maxDuration)
        {
            long startTime = UtilityHelpers.GetUnixTimeMilliseconds();
            this.treeCells = new ChainLink[graph.NodeTally];
            this.treeNodes = new NodeList();
            this.ranks = nodeRanks;
            this.minLengths = edgeLengths;
            this.marks = new int[graph.NodeTally];
            this.markStamp = 0;
            // A node is queued only while it has not yet joined the tree, and the queue holds
            // distinct nodes, so the node count is enough.
            this.queue = new RingQueue(this.treeCells.Length);
            this.shiftLog = new ObjectList(graph.NodeTally * 2);

            this.finishedCount = 0;

            Vertex firstNode = graph.FirstNode;
            int firstIndex = firstNode.Index;
            this.queue.Offer(firstNode);
            this.treeCells[firstIndex] = this.treeNodes.AddFirst(firstNode);
            
            while (!(this.queue.IsEmpty()))
            {
                // Checked once per round; a running GrowTightTree or ShiftTree call is not
                // interrupted.
                if ((UtilityHelpers.GetUnixTimeMilliseconds() - startTime) >= maxDuration)
                {
                    break;
                }
                this.GrowTightTree();
                // Shifts only while some node is unreached. Once all are reached, the queue stays
                // empty and the loop ends.
                if ((this.treeNodes.Count + this.finishedCount) < graph.NodeTally)
                {
                    this.ShiftTree();
                }
            }
            int shift = 0;
            // Walks the log backward, summing the shifts recorded after each finished node and
            // adding that sum to its rank. Example: log [A, +2, B, -1] gives B -1 and A +2-1 = +1.
            for (int i = this.shiftLog.Count - 1; i >= 0; i--)
            {
                object entry = this.shiftLog.GetElementAt(i);
                if (entry is int)
                {
                    shift += (int) entry;
                }
                else
                {
                    this.ranks[((Vertex) entry).Index] += shift;
                }
            }
            // maxRank starts at the lowest int so the layer count follows the actual ranks;
            // after normalization ranks are zero-based anyway.
            int minRank = 0x7fffffff;
            int maxRank = int.MinValue;
            // Scans every rank, including those of nodes never reached.
            for (int j = this.ranks.Length - 1; j >= 0; j--)
            {
                minRank = Math.Min(minRank, this.ranks[j]);
                maxRank = Math.Max(maxRank, this.ranks[j]);
            }
            for (int k = nodeRanks.Length - 1; k >= 0; k--)
            {
                nodeRanks[k] -= minRank;
            }
            this.treeCells = null;
            this.treeNodes = null;
            this.shiftLog = null;
            this.minLengths = null;
            this.queue = null;
            this.ranks = null;
            // Example: ranks {3, 5, 4} become {0, 2, 1}, and the result is 3.
            return (maxRank - minRank) + 1;
        }

        public virtual int Solve(Graph2 graph, int[] nodeRanks, int[] edgeLengths)
        {
            return this.SolveWithLimit(graph, nodeRanks, edgeLengths, 0x7fffffffffffffffL);
        }

        /// <summary>
        /// Moves the active tree so more outside nodes become tightly attached. For an in-edge from
        /// an outside source, lowering the tree by its slack makes the edge tight; for an out-edge
        /// to an outside target, raising the tree does. It finds the smallest positive slack and
        /// queues every outside node reaching it in the same direction. It also drops active nodes
        /// with no outside neighbour left.
        /// </summary>
        private void ShiftTree()
        {
            this.markStamp++;

            int minSlack = 0x7fffffff;
            // Whether the current minimum came from an in-edge, which fixes the shift's sign. Ties
            // in the other direction need the opposite shift, so they are not queued.
            bool viaInEdge = true;

            for (ChainLink cell = this.treeNodes.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex node = (Vertex) cell.Info;
                bool finished = true;

                for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
                {
                    Vertex source = inEdge.Source;
                    if (this.treeCells[source.Index] == null)
                    {
                        finished = false;
                        // Example: node rank 5, source rank 1 and minimum length 2 give slack 2.
                        // Lowering the tree by 2 puts node at 3, exactly 2 above source.
                        int slack = (this.ranks[node.Index] - this.ranks[source.Index]) - this.minLengths[inEdge.Index];
                        // Edges with zero or negative slack are not candidates.
                        if (slack > 0)
                        {
                            if (slack < minSlack)
                            {
                                minSlack = slack;
                                // A new minimum discards earlier candidates, and bumping markStamp
                                // makes their marks stale so they can be queued again later.
                                this.queue.Clear();
                                this.markStamp++;
                                this.queue.Enqueue(source);
                                this.marks[source.Index] = this.markStamp;
                                viaInEdge = true;
                            }
                            else if ((viaInEdge && (slack == minSlack)) && (this.marks[source.Index] < this.markStamp))
                            {
                                this.queue.Enqueue(source);
                                this.marks[source.Index] = this.markStamp;
                            }
                        }
                    }
                }

                for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
                {
                    Vertex target = outEdge.Target;
                    if (this.treeCells[target.Index] == null)
                    {
                        finished = false;
                        int slack = (this.ranks[target.Index] - this.ranks[node.Index]) - this.minLengths[outEdge.Index];
                        if (slack > 0)
                        {
                            if (slack < minSlack)
                            {
                                minSlack = slack;
                                this.queue.Clear();
                                this.markStamp++;
                                this.queue.Enqueue(target);
                                this.marks[target.Index] = this.markStamp;
                                viaInEdge = false;
                            }
                            else if ((!viaInEdge && (slack == minSlack)) && (this.marks[target.Index] < this.markStamp))
                            {
                                this.queue.Enqueue(target);
                                this.marks[target.Index] = this.markStamp;
                            }
                        }
                    }
                }

                if (finished)
                {
                    this.shiftLog.Add(node);
                    this.finishedCount++;

                    this.treeNodes.RemoveCell(this.treeCells[node.Index]);
                }
            }

            // Applied only to active nodes; finished nodes get it later through the log replay.
            int delta = viaInEdge ? -minSlack : minSlack;
            this.shiftLog.Add(delta);
            for (ChainLink cell = this.treeNodes.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                this.ranks[((Vertex) cell.Info).Index] += delta;
            }
            // Cycles the queue once. Each candidate is taken out, linked into the tree and put
            // back, so GrowTightTree continues from it.
            for (int i = this.queue.Count(); i > 0; i--)
            {
                Vertex newNode = (Vertex) this.queue.Dequeue();
                this.treeCells[newNode.Index] = this.treeNodes.AddFirst(newNode);
                this.queue.Enqueue(newNode);
            }
        }

        /// <summary>
        /// Breadth-first growth until the queue is empty. Each dequeued node pulls in every
        /// unreached neighbour joined by a zero-slack edge, in either direction, and queues it.
        /// </summary>
        private void GrowTightTree()
        {
            while (!this.queue.IsEmpty())
            {
                // Stays true only if every unreached neighbour joins in this pass, leaving the
                // node with no outside neighbour.
                bool finished = true;
                Vertex node = (Vertex) this.queue.Dequeue();
                int index = node.Index;

                for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
                {
                    Vertex target = outEdge.Target;
                    if (this.treeCells[target.Index] == null)
                    {
                        int slack = (this.ranks[target.Index] - this.ranks[index]) - this.minLengths[outEdge.Index];
                        if (slack == 0)
                        {
                            this.queue.Enqueue(target);
                            // Linked at once, so later edges see the node as reached and don't
                            // queue it twice.
                            this.treeCells[target.Index] = this.treeNodes.AddFirst(target);
                        }
                        else
                        {
                            finished = false;
                        }
                    }
                }
                for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
                {
                    Vertex source = inEdge.Source;
                    if (this.treeCells[source.Index] == null)
                    {
                        int slack = (this.ranks[index] - this.ranks[source.Index]) - this.minLengths[inEdge.Index];
                        if (slack == 0)
                        {
                            this.queue.Enqueue(source);
                            this.treeCells[source.Index] = this.treeNodes.AddFirst(source);
                        }
                        else
                        {
                            finished = false;
                        }
                    }
                }
               
                // The node has no outside neighbour left, so it leaves treeNodes. Its place in
                // shiftLog tells the final replay which shifts it still needs.
                if (finished)
                {
                    this.shiftLog.Add(node);
                    this.finishedCount++;

                    this.treeNodes.RemoveCell(this.treeCells[index]);
                }
            }
        }
    }
}
