/*
 * Chooses a port candidate for each incoming edge and then each outgoing edge of every node whose
 * info type is 0. It records the chosen side through the editor and, for fixed candidates, sets
 * the relative end point on the graph. Finish builds the two edge orders, gets an optional
 * selector per node from the candidate-set data provider and calls AssignPorts once per end.
 * AssignPorts applies forced choices directly; otherwise it builds a bipartite graph of candidates
 * and edges, which OptimizeAssignment improves by simulated annealing against ComputeCost.
 * GetSideIndex and the four nested comparers turn candidates into side indices and orders that
 * both the cost and the applied side rely on.
 */
using System;
using System.Collections;
using zaldaNia.yFiles.Util;
using GraphLayout;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;

namespace App.Grid.Layout
{
    /// <summary>
    /// Holds the tuning values read by ComputeCost, the comparers and the offset lookups; the
    /// assignment itself runs in Finish.
    /// </summary>
    internal class PortAssigner : IRouteStep
    {
        /// <summary>
        /// Weight added by ComputeCost for each pair of edges whose candidate order disagrees with
        /// their edge order; with the default 10, two such pairs add 20.
        /// </summary>
        private double crossingPenalty = 10.0;

        /// <summary>
        /// Weight added for each use of a selector entry beyond its Connections value; bare
        /// candidates are never checked, so sharing them costs nothing extra.
        /// </summary>
        private double overUsagePenalty = 100.0;

        /// <summary>
        /// When true, OptimizeAssignment seeds its sampler with a fixed value, so the same input
        /// gives the same ports on every run.
        /// </summary>
        private bool deterministic = true;

        /// <summary>
        /// Passed as group flags to the flagged offset lookups in the four comparers.
        /// </summary>
        private int mirrorMask = 4;

        /// <summary>
        /// Cast to a direction for rotating candidate directions in GetSideIndex and for the
        /// offsets read in the comparers and ApplyPortCandidate.
        /// </summary>
        private sbyte layoutOrientation;

        public virtual bool Deterministic
        {
            get
            {
                return deterministic;
            }
            set
            {
                deterministic = value;
            }
        }

        public virtual double CrossingPenalty
        {
            get
            {
                return crossingPenalty;
            }
            set
            {
                crossingPenalty = value;
            }
        }

        public virtual double OverUsagePenalty
        {
            get
            {
                return overUsagePenalty;
            }
            set
            {
                overUsagePenalty = value;
            }
        }

        /// <summary>
        /// Stored as an int and cast back, so any flag combination round-trips unchanged.
        /// </summary>
        public virtual GroupFlags MirrorMask
        {
            get
            {
                return (GroupFlags)mirrorMask;
            }
            set
            {
                mirrorMask = (int)value;
            }
        }

        public virtual sbyte LayoutOrientation
        {
            get
            {
                return layoutOrientation;
            }
            set
            {
                layoutOrientation = value;
            }
        }

        public virtual void Execute(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup, IGraphEditor editor)
        {
        }

        /// <summary>
        /// Reads the node-keyed candidate sets registered under PortCandidateSet.DpKey; Finish
        /// works without selectors when this returns null.
        /// </summary>
        protected virtual ITypedAccessor GetEdgeSet(LayoutGraph graph)
        {
            return (ITypedAccessor)graph.GetDataProvider(PortCandidateSet.DpKey);
        }

        public virtual void Finish(LayoutGraph graph, ILayerCollection layers, INodeLookup lookup, IGraphEditor editor)
        {
            // These per-node and per-edge arrays go to EdgeComparers.CreateFromGraph together with
            // the layers and lookup; the source orders built from them are the edge orders that
            // ports are matched against.
            int[] nodeValues = new int[graph.NodeTally];
            int[] nodeValues2 = new int[graph.NodeTally];
            sbyte[] edgeSides = new sbyte[graph.EdgeTally];
            int[] edgeValues = new int[graph.EdgeTally];
            sbyte[] edgeSides2 = new sbyte[graph.EdgeTally];
            int[] edgeValues2 = new int[graph.EdgeTally];
            EdgeComparers edgeComparers = EdgeComparers.CreateFromGraph(graph, layers, lookup, nodeValues,
                nodeValues2, edgeSides, edgeValues, edgeSides2, edgeValues2, 1, 0);
            // The order created with true serves outgoing edges and the one created with false
            // serves incoming edges, as the two AssignPorts calls below show.
            var comparer = edgeComparers.CreateSourceOrder(true);
            var comparer2 = edgeComparers.CreateSourceOrder(false);
            ITypedAccessor candidateSets = GetEdgeSet(graph);
            for (var i = 0; i < layers.GetLayerCount(); i++)
            {
                ILayerList layer = layers.GetLayer(i);
                for (ChainLink cell = layer.List.FirstCell;
                    cell != null;
                    cell = cell.GetPrevious())
                {
                    Vertex node = (Vertex)cell.Info;
                    // Only nodes whose info type is 0 get ports; every other node in the layer is
                    // passed over.
                    if (lookup.GetNodeInfo(node).Type == 0)
                    {
                        // A selector is created per node from that node's candidate set, and the
                        // same selector serves both passes for the node.
                        PortCandidateSet.ICandidateSelector selector = null;
                        if (candidateSets != null)
                        {
                            PortCandidateSet candidateSet = (PortCandidateSet)candidateSets.GetValue(node);
                            selector = candidateSet?.CreateSelector();
                        }

                        // Incoming edges are handled before outgoing ones, so on the incoming pass
                        // the selector is asked for candidates first.
                        AssignPorts(graph, node, true, comparer2, lookup, selector, editor);
                        AssignPorts(graph, node, false, comparer, lookup, selector,
                            editor);
                    }
                }
            }
        }

        /// <summary>
        /// Picks one candidate per edge at one end of the node. It takes one of three paths:
        /// pairing by rank when only the selector offers candidates, applying the single match when
        /// every edge has exactly one, or optimizing a choice graph otherwise. A node with no edges
        /// at this end returns at once.
        /// </summary>
        private void AssignPorts(LayoutGraph graph, Vertex node, bool incoming,
            IComparer edgeOrder, INodeLookup lookup, PortCandidateSet.ICandidateSelector selector,
            IGraphEditor editor)
        {
            Edge[] edges;
            IComparer crossingOrder;
            IComparer portOrder;
            int edgeCount;
            int directionMask;
            // The edges are copied in list order. The comparers and the direction mask differ
            // between the target end (incoming) and the source end (outgoing).
            if (incoming)
            {
                var inDegree = node.InDegree;
                if (inDegree == 0)
                {
                    return;
                }

                edges = new Edge[inDegree];
                edgeCount = 0;
                for (var edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
                {
                    edges[edgeCount++] = edge;
                }

                // crossingOrder compares candidates when crossings are counted; portOrder sorts
                // candidates on the selector-only path.
                crossingOrder = new TargetEdgeComparer(this);
                portOrder = new TargetPortComparer(this);
                directionMask = GetDirectionMask(true);
            }
            else
            {
                var outDegree = node.OutDegree;
                if (outDegree == 0)
                {
                    return;
                }

                edges = new Edge[outDegree];
                edgeCount = 0;
                for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    edges[edgeCount++] = edge;
                }

                crossingOrder = new SourceEdgeComparer(this);
                portOrder = new SourcePortComparer(this);
                directionMask = GetDirectionMask(false);
            }

            // Counts, per edge, the candidates whose direction shares a bit with the mask.
            // Example: edges with 1, 0 and 3 matches give matchingCount 4 and ambiguousCount 2.
            var matchingCount = 0;
            var ambiguousCount = 0;
            for (var i = 0; i < edgeCount; i++)
            {
                IEdgeDescriptor descriptor = lookup.GetEdgeInfo(edges[i]);
                // Incoming edges use their target candidates and outgoing edges their source
                // candidates, since the node is the target or the source respectively.
                IObjectCollection candidates = incoming ? descriptor.TargetCandidates : descriptor.SourceCandidates;
                if (candidates != null)
                {
                    var matches = 0;
                    IObjectIterator iterator = candidates.GetIterator();
                    while (iterator.HasNext)
                    {
                        var candidate = (PortCandidate)iterator.Next();
                        if (((int)candidate.Direction & directionMask) != 0)
                        {
                            matches++;
                        }
                    }

                    matchingCount += matches;
                    if (matches > 1)
                    {
                        ambiguousCount += matches - 1;
                    }
                }
            }

            // No edge has a usable candidate of its own. One candidate per edge is taken from the
            // selector, then ports and edges are sorted separately and paired by rank, so the i-th
            // edge in edge order gets the i-th port in port order.
            if (matchingCount == 0 && selector != null)
            {
                var ports = new PortCandidate[edgeCount];
                for (var i = 0; i < edges.Length; i++)
                {
                    // The second argument is true at the source end, the opposite of incoming.
                    ports[i] = selector.TakeForDirection(edges[i], !incoming, directionMask).PortCandidate;
                }

                ArraySorter.Sort(ports, portOrder);
                ArraySorter.Sort(edges, edgeOrder);
                for (var i = 0; i < edges.Length; i++)
                {
                    ApplyPortCandidate(graph, edges[i], ports[i], !incoming, editor);
                }

                return;
            }

            // An ambiguousCount of 0 means no edge has more than one match, so matchingCount equal
            // to edgeCount means every edge has exactly one. That match is applied without
            // optimizing. With no matches and no selector, this test fails and every edge gets a
            // dummy in the graph below.
            if (ambiguousCount == 0 && matchingCount == edgeCount)
            {
                for (var i = 0; i < edgeCount; i++)
                {
                    var edge = edges[i];
                    IEdgeDescriptor descriptor = lookup.GetEdgeInfo(edge);
                    IObjectCollection candidates = incoming ? descriptor.TargetCandidates : descriptor.SourceCandidates;
                    if (candidates != null)
                    {
                        IObjectIterator iterator = candidates.GetIterator();
                        while (iterator.HasNext)
                        {
                            var candidate = (PortCandidate)iterator.Next();
                            if (((int)candidate.Direction & directionMask) != 0)
                            {
                                // Stops at the first match, which is the only one.
                                ApplyPortCandidate(graph, edge, candidate, !incoming, editor);
                                break;
                            }
                        }
                    }
                }

                return;
            }

            // Builds a bipartite graph. Candidate nodes are sources and edge nodes are targets,
            // and each edge between them is one possible choice whose cost is stored in costMap.
            // candidateMap holds either a selector entry or a bare PortCandidate, which is why
            // every reader checks the type.
            var candidateGraph = new Graph2();
            IMutableStore candidateMap = candidateGraph.CreateNodeMap();
            IMutablePropertyStore costMap = candidateGraph.CreateEdgeMap();
            // Index i in edgeNodes, assignment and choices always refers to edges[i].
            var edgeNodes = new Vertex[edges.Length];
            var assignment = new Edge[edges.Length];
            // Maps each candidate to its node, so a candidate allowed for several edges, or taken
            // for several edges from the selector, gets one node and one usage counter.
            IMap nodeByCandidate = new HashMap();
            Vertex[] candidateNodes;
            // Collects the distinct selector entries; later, edges without matches of their own
            // may choose among all of them.
            IObjectList entries = new ObjectList();
            IObjectList candidateNodeList = new ObjectList();
            if (selector != null)
            {
                for (var i = 0; i < edgeCount; i++)
                {
                    // Each edge takes one entry. Entries whose candidate is already mapped reuse
                    // the first entry's node, so only the first entry's Connections value counts.
                    PortCandidateSet.IEntry entry = selector.TakeForDirection(edges[i], !incoming, directionMask);
                    var candidateNode = (Vertex)nodeByCandidate.Get(entry.PortCandidate);
                    if (candidateNode == null)
                    {
                        candidateNode = candidateGraph.CreateNode();
                        nodeByCandidate.Put(entry.PortCandidate, candidateNode);
                        candidateMap.SetObject(candidateNode, entry);
                        candidateNodeList.Add(candidateNode);
                        entries.Add(entry);
                    }
                }
            }

            // Adds a node for each direction-matching candidate not yet mapped. These nodes store
            // the bare candidate, so ComputeCost applies no over-usage penalty to them.
            for (var i = 0; i < edgeCount; i++)
            {
                IEdgeDescriptor descriptor = lookup.GetEdgeInfo(edges[i]);
                IObjectCollection candidates = incoming ? descriptor.TargetCandidates : descriptor.SourceCandidates;
                var matches = 0;
                if (candidates != null && candidates.Count > 0)
                {
                    IObjectIterator iterator = candidates.GetIterator();
                    while (iterator.HasNext)
                    {
                        var candidate = (PortCandidate)iterator.Next();
                        if (((int)candidate.Direction & directionMask) != 0)
                        {
                            matches++;
                            var candidateNode = (Vertex)nodeByCandidate.Get(candidate);
                            if (candidateNode == null)
                            {
                                candidateNode = candidateGraph.CreateNode();
                                nodeByCandidate.Put(candidate, candidateNode);
                                candidateMap.SetObject(candidateNode, candidate);
                                candidateNodeList.Add(candidateNode);
                            }
                        }
                    }
                }

                // An edge without matches, when there are no selector entries, gets its own dummy
                // candidate open to all directions and a zero-cost self-loop as a placeholder
                // choice; the loop is moved onto the edge node further down.
                if (matches == 0 && entries.Empty)
                {
                    var dummyNode = candidateGraph.CreateNode();
                    var dummyCandidate = PortCandidate.ForDirection(PortFlags.All);
                    nodeByCandidate.Put(dummyCandidate, dummyNode);
                    candidateMap.SetObject(dummyNode, dummyCandidate);
                    candidateNodeList.Add(dummyNode);
                    var dummyEdge = candidateGraph.CreateEdge(dummyNode, dummyNode);
                    costMap.SetDouble(dummyEdge, 0.0);
                    assignment[i] = dummyEdge;
                }
            }

            // Only candidate and dummy nodes exist at this point, so usage is sized to them. Edge
            // nodes created below get higher indices, and usage is read only through a choice's
            // source, which is never an edge node.
            candidateNodes = new Vertex[candidateNodeList.Count];
            candidateNodeList.CopyToTypedArray(candidateNodes);
            var usage = new int[candidateGraph.NodeTally];
            var lowerBound = 0.0;
            var choices = new Edge[edges.Length][];
            // For each edge, creates its edge node and one choice edge per allowed candidate,
            // starts from the cheapest choice and adds that cost to lowerBound.
            for (var i = 0; i < edgeCount; i++)
            {
                var edge = edges[i];
                var edgeNode = candidateGraph.CreateNode();
                edgeNodes[i] = edgeNode;
                var bestCost = double.MaxValue;
                IEdgeDescriptor descriptor = lookup.GetEdgeInfo(edge);
                IObjectCollection candidates = incoming ? descriptor.TargetCandidates : descriptor.SourceCandidates;
                var found = false;
                if (candidates != null && candidates.Count > 0)
                {
                    IObjectIterator iterator = candidates.GetIterator();
                    while (iterator.HasNext)
                    {
                        var candidate = (PortCandidate)iterator.Next();
                        if (((int)candidate.Direction & directionMask) != 0)
                        {
                            found = true;
                            var candidateNode = (Vertex)nodeByCandidate.Get(candidate);
                            var choice = candidateGraph.CreateEdge(candidateNode, edgeNode);
                            var cost = candidate.Cost;
                            costMap.SetDouble(choice, cost);
                            // Only a strictly lower cost replaces the current pick, moving its
                            // usage count along; on ties the earlier candidate stays. Example:
                            // costs 3, 1, 1 keep the second candidate, with usage 1 on its node.
                            if (cost < bestCost)
                            {
                                if (assignment[i] != null)
                                {
                                    usage[assignment[i].Source.Index]--;
                                }

                                assignment[i] = choice;
                                bestCost = cost;
                                usage[candidateNode.Index]++;
                            }
                        }
                    }
                }

                if (!found)
                {
                    // With no selector entries, assignment[i] still holds the dummy self-loop from
                    // above. It is redirected to end at this edge node, and a second zero-cost
                    // choice from the same dummy is added.
                    if (entries.Count == 0)
                    {
                        var dummyNode = assignment[i].Source;
                        candidateGraph.SetEdgeEnds(assignment[i], dummyNode, edgeNode);
                        var choice = candidateGraph.CreateEdge(dummyNode, edgeNode);
                        var cost = 0.0;
                        costMap.SetDouble(choice, cost);
                        bestCost = cost;
                        // Set rather than incremented, because this dummy node was created for
                        // this edge alone.
                        usage[dummyNode.Index] = 1;
                    }
                    else
                    {
                        // Otherwise the edge may use any collected selector entry, each at its
                        // candidate's cost, starting from the cheapest.
                        for (var j = 0; j < entries.Count; j++)
                        {
                            var entry = (PortCandidateSet.IEntry)entries.GetElementAt(j);
                            var candidateNode = (Vertex)nodeByCandidate.Get(entry.PortCandidate);
                            var choice = candidateGraph.CreateEdge(candidateNode, edgeNode);
                            var cost = entry.PortCandidate.Cost;
                            costMap.SetDouble(choice, cost);
                            if (cost < bestCost)
                            {
                                if (assignment[i] != null)
                                {
                                    usage[assignment[i].Source.Index]--;
                                }

                                assignment[i] = choice;
                                bestCost = cost;
                                usage[candidateNode.Index]++;
                            }
                        }
                    }
                }

                // choices[i] lists every in-edge of the edge node, which is every choice built for
                // edges[i]; PerturbAssignment draws from it.
                choices[i] = new Edge[edgeNode.InDegree];
                var inEdge = edgeNode.FirstInEdge;
                for (var j = 0; j < choices[i].Length; j++, inEdge = inEdge.NextInEdge)
                {
                    choices[i][j] = inEdge;
                }

                // lowerBound sums each edge's cheapest choice, which is the cost before any
                // crossing or over-usage term; the optimizer stops once its cost is at or below
                // it.
                lowerBound += bestCost;
            }

            // crossingOrder fills OptimizeAssignment's portOrder parameter and is what ComputeCost
            // compares candidates with.
            OptimizeAssignment(edgeNodes, candidateNodes, edges, assignment, costMap, candidateMap, usage,
                crossingOrder, edgeOrder, incoming, node, lowerBound, candidateGraph, choices);
            // assignment now holds the best choice found, and each edge gets the candidate stored
            // on its choice's source node.
            ApplyAssignment(edges, assignment, candidateMap, graph, incoming, editor);
        }

        /// <summary>
        /// Returns the mask that a candidate direction must share a bit with to be used, picked by
        /// end and by layoutOrientation. Orientations other than 1, 2 and 3 use the default value.
        /// </summary>
        private int GetDirectionMask(bool incoming)
        {
            int result;
            if (incoming)
            {
                switch (layoutOrientation)
                {
                    case 1:
                        result = 235;
                        break;
                    case 2:
                        result = 238;
                        break;
                    case 3:
                        result = 231;
                        break;
                    default:
                        result = 237;
                        break;
                }
            }
            else
            {
                switch (layoutOrientation)
                {
                    case 1:
                        result = 215;
                        break;
                    case 2:
                        result = 221;
                        break;
                    case 3:
                        result = 219;
                        break;
                    default:
                        result = 222;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Improves assignment and usage in place by simulated annealing. Random moves come from
        /// PerturbAssignment, ComputeCost scores each state, and the best state seen is restored at
        /// the end.
        /// </summary>
        private void OptimizeAssignment(Vertex[] edgeNodes, Vertex[] candidateNodes, Edge[] edges,
            Edge[] assignment, IMutablePropertyStore costMap, IMutableStore candidateMap, int[] usage,
            IComparer portOrder, IComparer edgeOrder, bool incoming, Vertex node,
            double lowerBound, Graph2 candidateGraph, Edge[][] choices)
        {
            var cost = ComputeCost(edgeNodes, candidateNodes, edges, assignment, costMap, candidateMap,
                usage, portOrder, edgeOrder);
            // Best copies are kept so that a worse move accepted later never loses the best state
            // found.
            var bestCost = cost;
            var bestUsage = new int[usage.Length];
            Array.Copy(usage, 0, bestUsage, 0, usage.Length);
            var bestAssignment = new Edge[assignment.Length];
            Array.Copy(assignment, 0, bestAssignment, 0, assignment.Length);
            // Buffers for undoing a single rejected move.
            var previousUsage = new int[usage.Length];
            var previousAssignment = new Edge[assignment.Length];
            // With Deterministic set, the fixed seed makes the sequence of moves, and so the
            // result, repeatable.
            var random = deterministic ? new RandomSampler(4242L) : new RandomSampler();
            // The start temperature equals the number of choice edges, so larger problems accept
            // larger cost rises at first.
            double temperature = candidateGraph.EdgeTally;
            // Runs up to 20 rounds of up to 20 times the choice-edge count moves each, cooling by
            // 0.85 after every round. Example: 10 choice edges give 200 moves per round and
            // temperatures from 10 down to about 10 × 0.85^19 ≈ 0.46 in the last round.
            for (var i = 0; i < 20; i++)
            {
                if (cost <= lowerBound)
                {
                    break;
                }

                var steps = 20 * candidateGraph.EdgeTally;
                while (cost > lowerBound && --steps >= 0)
                {
                    var previousCost = cost;
                    Array.Copy(usage, 0, previousUsage, 0, usage.Length);
                    Array.Copy(assignment, 0, previousAssignment, 0, assignment.Length);
                    // A move that changed nothing leaves the cost as it is and uses up only a
                    // step.
                    if (PerturbAssignment(edgeNodes, assignment, choices, usage, random))
                    {
                        cost = ComputeCost(edgeNodes, candidateNodes, edges, assignment, costMap,
                            candidateMap, usage, portOrder, edgeOrder);
                        var delta = cost - previousCost;
                        // Improvements and equal moves are always kept. A worse move is undone
                        // with probability 1 - exp(-delta / temperature); for example, delta 10 is
                        // undone with probability about 0.63 at temperature 10 and about 0.99 at
                        // temperature 2.
                        if (delta > 0.0)
                        {
                            var rejectProbability = 1.0 - Math.Exp(-delta / temperature);
                            if (random.NextDouble() < rejectProbability)
                            {
                                Array.Copy(previousUsage, 0, usage, 0, usage.Length);
                                Array.Copy(previousAssignment, 0, assignment, 0, assignment.Length);
                                cost = previousCost;
                            }
                        }

                        // Checked after a possible undo, so only a kept state can become the new
                        // best.
                        if (cost < bestCost)
                        {
                            bestCost = cost;
                            Array.Copy(usage, 0, bestUsage, 0, usage.Length);
                            Array.Copy(assignment, 0, bestAssignment, 0, assignment.Length);
                        }
                    }
                }

                temperature *= 0.85;
            }

            // The final state may be worse than the best seen, so the best assignment and usage
            // are copied back into the caller's arrays, which ApplyAssignment reads.
            if (cost > bestCost)
            {
                cost = bestCost;
                Array.Copy(bestUsage, 0, usage, 0, usage.Length);
                Array.Copy(bestAssignment, 0, assignment, 0, assignment.Length);
            }
        }

        /// <summary>
        /// Applies each edge's chosen candidate at the end being processed: the target end for
        /// incoming edges and the source end otherwise.
        /// </summary>
        private void ApplyAssignment(Edge[] edges, Edge[] assignment, IMutableStore candidateMap,
            LayoutGraph graph, bool incoming, IGraphEditor editor)
        {
            for (var i = 0; i < edges.Length; i++)
            {
                var edge = edges[i];
                var choice = assignment[i];
                PortCandidate candidate;
                // The source node may hold a selector entry or a bare candidate. Both lead to the
                // PortCandidate that gets applied.
                if (candidateMap.GetValue(choice.Source) is PortCandidateSet.IEntry entry)
                {
                    candidate = entry.PortCandidate;
                }
                else
                {
                    candidate = (PortCandidate)candidateMap.GetValue(choice.Source);
                }

                ApplyPortCandidate(graph, edge, candidate, incoming ? false : true, editor);
            }
        }

        /// <summary>
        /// Records the side for this end through the editor. A fixed candidate also sets the edge's
        /// end point relative to the node, using its offsets for layoutOrientation; other
        /// candidates leave the point as it is.
        /// </summary>
        private void ApplyPortCandidate(LayoutGraph graph, Edge edge, PortCandidate candidate, bool atSource,
            IGraphEditor editor)
        {
            editor.CreatePortEdgeDescriptor(edge, atSource, CreatePortSide(candidate, atSource));
            if (candidate.Fixed)
            {
                if (atSource)
                {
                    graph.SetSourcePointRel(edge, new Point2(candidate.GetXOffsetAt((App.Maps.Direction)layoutOrientation),
                        candidate.GetYOffsetAt((App.Maps.Direction)layoutOrientation)));
                }
                else
                {
                    graph.SetTargetPointRel(edge, new Point2(candidate.GetXOffsetAt((App.Maps.Direction)layoutOrientation),
                        candidate.GetYOffsetAt((App.Maps.Direction)layoutOrientation)));
                }
            }
        }

        /// <summary>
        /// Turns the side index into a side kind: 0 is North, 1 East, 2 South and 3 West, with
        /// strength following candidate.Fixed. Example: a candidate rotating to direction 16 maps
        /// through side16, which is 2 at the source end (index 2, South) but 1 at the target end
        /// (index 0, North).
        /// </summary>
        private PortSide CreatePortSide(PortCandidate candidate, bool atSource)
        {
            int sideIndex;
            if (atSource)
            {
                sideIndex = GetSideIndex(1, 2, 1, 8, 4, 2, candidate);
            }
            else
            {
                sideIndex = GetSideIndex(1, 1, 2, 8, 4, 1, candidate);
            }

            switch (sideIndex)
            {
                case 3:
                    return PortSide.ForSideStrength(SideKind.West, candidate.Fixed);
                case 1:
                    return PortSide.ForSideStrength(SideKind.East, candidate.Fixed);
                case 2:
                    return PortSide.ForSideStrength(SideKind.South, candidate.Fixed);
                default:
                    return PortSide.ForSideStrength(SideKind.North, candidate.Fixed);
            }
        }

        /// <summary>
        /// Draws a new random choice for every edge that has more than one, so a single move can
        /// change several edges at once. usage is kept in step with assignment. Returns whether any
        /// choice actually changed; a draw that lands on the current choice changes nothing.
        /// </summary>
        private bool PerturbAssignment(Vertex[] edgeNodes, Edge[] assignment, Edge[][] choices,
            int[] usage, RandomSampler random)
        {
            var result = false;
            for (var i = 0; i < edgeNodes.Length; i++)
            {
                var choiceCount = choices[i].Length;
                if (choiceCount > 1)
                {
                    var index = random.NextInt(choiceCount);
                    var newChoice = choices[i][index];
                    var oldChoice = assignment[i];
                    if (oldChoice != newChoice)
                    {
                        result = true;
                        usage[oldChoice.Source.Index]--;
                        assignment[i] = newChoice;
                        usage[newChoice.Source.Index]++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sums the chosen choice costs, adds CrossingPenalty per disagreeing pair and adds
        /// OverUsagePenalty per use of an entry node beyond its Connections value. Example: choice
        /// costs 1, 2 and 0, one disagreeing pair and an entry with Connections 1 used twice give 3
        /// + 10 + 100 = 113 with the default weights.
        /// </summary>
        private double ComputeCost(Vertex[] edgeNodes, Vertex[] candidateNodes, Edge[] edges,
            Edge[] assignment, IMutablePropertyStore costMap, IMutableStore candidateMap, int[] usage,
            IComparer portOrder, IComparer edgeOrder)
        {
            double cost = 0.0;
            var crossingWeight = crossingPenalty;
            var overUsageWeight = overUsagePenalty;
            for (var i = 0; i < edgeNodes.Length; i++)
            {
                Edge edge = edges[i];
                var choice = assignment[i];
                cost += costMap.GetDoubleValue(choice);
                PortCandidate candidate;
                if (candidateMap.GetValue(choice.Source) is PortCandidateSet.IEntry entry)
                {
                    candidate = entry.PortCandidate;
                }
                else
                {
                    candidate = (PortCandidate)candidateMap.GetValue(choice.Source);
                }

                var crossings = 0;
                // Each unordered pair is counted once because j starts after i. A tie in either
                // comparer never counts as a crossing.
                for (var j = i + 1; j < edgeNodes.Length; j++)
                {
                    PortCandidate otherCandidate;
                    if (candidateMap.GetValue(assignment[j].Source) is PortCandidateSet.IEntry otherEntry)
                    {
                        otherCandidate = otherEntry.PortCandidate;
                    }
                    else
                    {
                        otherCandidate = (PortCandidate)candidateMap.GetValue(assignment[j].Source);
                    }

                    var otherEdge = edges[j];
                    var portComparison = portOrder.Compare(candidate, otherCandidate);
                    if (portComparison < 0)
                    {
                        if (edgeOrder.Compare(edge, otherEdge) > 0)
                        {
                            crossings++;
                        }
                    }
                    else if (portComparison > 0 && edgeOrder.Compare(edge, otherEdge) < 0)
                    {
                        crossings++;
                    }
                }

                cost += crossingWeight * crossings;
            }

            // Only nodes that store a selector entry have a capacity; bare candidates and dummies
            // are never penalized for being shared.
            for (var k = 0; k < candidateNodes.Length; k++)
            {
                var candidateNode = candidateNodes[k];
                var value = candidateMap.GetValue(candidateNode);
                if (value is PortCandidateSet.IEntry entry)
                {
                    var used = usage[candidateNode.Index];
                    var overUsage = used - entry.Connections;
                    if (overUsage > 0)
                    {
                        cost += overUsage * overUsageWeight;
                    }
                }
            }

            return cost;
        }

        /// <summary>
        /// Rotates the candidate's direction by layoutOrientation. The values 16, 32, 64 and 128 go
        /// through the matching parameters, 255 goes to sideAll, and other values are kept. Values
        /// 1, 2, 4 and 8 then become indices 0, 2, 1 and 3, and anything else becomes 0. The
        /// reference side is mapped the same way, and the result is the candidate index minus the
        /// reference index, wrapped into 0 to 3.
        /// </summary>
        internal int GetSideIndex(int referenceSide, int side16, int side32, int side128, int side64, int sideAll,
            PortCandidate candidate)
        {
            var direction = (int)candidate.RotateDirection((App.Maps.Direction)layoutOrientation);
            int side;
            switch (direction)
            {
                case 32:
                    side = side32;
                    break;
                case 16:
                    side = side16;
                    break;
                default:
                    switch (direction)
                    {
                        case 128:
                            side = side128;
                            break;
                        case 64:
                            side = side64;
                            break;
                        default:
                            if (direction != 255)
                            {
                                side = direction;
                            }
                            else
                            {
                                side = sideAll;
                            }

                            break;
                    }

                    break;
            }

            // Example: side 4 with reference 2 gives indices 1 and 2; since 1 < 2, the result is 1
            // + 4 - 2 = 3.
            var sideIndex = 0;
            switch (side)
            {
                case 1:
                    sideIndex = 0;
                    break;
                case 2:
                    sideIndex = 2;
                    break;
                case 4:
                    sideIndex = 1;
                    break;
                case 8:
                    sideIndex = 3;
                    break;
            }

            var referenceIndex = 0;
            var reference = referenceSide;
            switch (reference)
            {
                case 32:
                    reference = side32;
                    break;
                case 16:
                    reference = side16;
                    break;
                default:
                    switch (reference)
                    {
                        case 128:
                            reference = side128;
                            break;
                        case 64:
                            reference = side64;
                            break;
                        default:
                            if (reference != 255)
                            {
                                reference = referenceSide;
                            }
                            else
                            {
                                reference = sideAll;
                            }

                            break;
                    }

                    break;
            }

            switch (reference)
            {
                case 1:
                    referenceIndex = 0;
                    break;
                case 2:
                    referenceIndex = 2;
                    break;
                case 4:
                    referenceIndex = 1;
                    break;
                case 8:
                    referenceIndex = 3;
                    break;
            }

            // Adding 4 keeps the result in 0 to 3 instead of going negative.
            if (sideIndex < referenceIndex)
            {
                sideIndex += 4;
            }

            return sideIndex - referenceIndex;
        }

        /// <summary>
        /// Orders source-end candidates by descending side index. On one side, fixed candidates
        /// come before free ones, and two fixed candidates are ordered with the larger offset first
        /// on indices 0 and 1 and the smaller offset first on 2 and 3. Two free candidates on one
        /// side compare equal.
        /// </summary>
        internal sealed class SourcePortComparer : IComparer
        {
            private readonly PortAssigner owner;

            int IComparer.Compare(object x, object y)
            {
                var first = (PortCandidate)x;
                var second = (PortCandidate)y;
                // The same object compares equal without side indices being computed.
                if (first == second)
                {
                    return 0;
                }

                // Uses the same parameters as CreatePortSide at the source end, so these indices
                // are the sides that get applied.
                var firstSide = owner.GetSideIndex(1, 2, 1, 8, 4, 2, first);
                var secondSide = owner.GetSideIndex(1, 2, 1, 8, 4, 2, second);
                if (firstSide == secondSide)
                {
                    if (first.Fixed && second.Fixed)
                    {
                        double difference;
                        switch (firstSide)
                        {
                            case 0:
                                difference = first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 2:
                                difference = second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 1:
                                difference = first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            default:
                                difference = second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                        }

                        if (difference > 0.0)
                        {
                            return -1;
                        }

                        return difference < 0.0 ? 1 : 0;
                    }

                    if (first.Fixed)
                    {
                        return -1;
                    }

                    return second.Fixed ? 1 : 0;
                }

                // On different sides, the larger index sorts first; for example, indices 3 and 1
                // give 1 - 3 = -2, so the side-3 candidate comes first.
                return secondSide - firstSide;
            }

            internal SourcePortComparer(PortAssigner owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Built like SourcePortComparer, but sides ascend and are measured from reference 2.
        /// Offset order within a side follows the same index rule: larger offset first on 0 and 1,
        /// smaller first on 2 and 3.
        /// </summary>
        internal sealed class TargetPortComparer : IComparer
        {
            private readonly PortAssigner owner;

            int IComparer.Compare(object x, object y)
            {
                var first = (PortCandidate)x;
                var second = (PortCandidate)y;
                if (first == second)
                {
                    return 0;
                }

                // Same mapping as the target end of CreatePortSide but from reference 2, so index
                // 0 here is index 2 there.
                var firstSide = owner.GetSideIndex(2, 1, 2, 8, 4, 1, first);
                var secondSide = owner.GetSideIndex(2, 1, 2, 8, 4, 1, second);
                if (firstSide == secondSide)
                {
                    if (first.Fixed && second.Fixed)
                    {
                        double difference;
                        switch (firstSide)
                        {
                            case 0:
                                difference = second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 2:
                                difference = first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 1:
                                difference = second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            default:
                                difference = first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                        }

                        if (difference > 0.0)
                        {
                            return 1;
                        }

                        return difference < 0.0 ? -1 : 0;
                    }

                    // With only one fixed candidate, that one sorts first; two free candidates
                    // compare equal.
                    if (first.Fixed)
                    {
                        return -1;
                    }

                    return second.Fixed ? 1 : 0;
                }

                return firstSide - secondSide;
            }

            internal TargetPortComparer(PortAssigner owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Serves as crossingOrder for outgoing edges. Side indices are compared, ascending, only
        /// when the raw directions differ; otherwise only two fixed candidates are ordered by
        /// offset, using the same per-index rule as the port comparers. Every other pair is equal,
        /// so free candidates never count as crossing.
        /// </summary>
        internal sealed class SourceEdgeComparer : IComparer
        {
            private readonly PortAssigner owner;

            int IComparer.Compare(object x, object y)
            {
                var first = (PortCandidate)x;
                var second = (PortCandidate)y;
                if (first == second)
                {
                    return 0;
                }

                var result = 0;
                var firstSide = owner.GetSideIndex(1, 2, 1, 8, 4, 2, first);
                var secondSide = owner.GetSideIndex(1, 2, 1, 8, 4, 2, second);
                // Different directions can still map to the same index, in which case result stays
                // 0 and offsets decide.
                if (first.Direction != second.Direction)
                {
                    result = firstSide - secondSide;
                }

                if (result != 0)
                {
                    return result;
                }

                // A free first candidate compares equal to anything, and so does a fixed one
                // against a free one.
                if (first.Fixed)
                {
                    if (second.Fixed)
                    {
                        double difference;
                        switch (firstSide)
                        {
                            case 0:
                                difference = second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 2:
                                difference = first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 1:
                                difference = second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            default:
                                difference = first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                        }

                        if (difference > 0.0)
                        {
                            return 1;
                        }

                        return difference < 0.0 ? -1 : 0;
                    }

                    return 0;
                }

                return 0;
            }

            internal SourceEdgeComparer(PortAssigner owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Same rules as SourceEdgeComparer with the target-end side parameters from reference 2;
        /// serves as crossingOrder for incoming edges.
        /// </summary>
        internal sealed class TargetEdgeComparer : IComparer
        {
            private readonly PortAssigner owner;

            int IComparer.Compare(object x, object y)
            {
                var first = (PortCandidate)x;
                var second = (PortCandidate)y;
                if (first == second)
                {
                    return 0;
                }

                var result = 0;
                var firstSide = owner.GetSideIndex(2, 1, 2, 8, 4, 1, first);
                var secondSide = owner.GetSideIndex(2, 1, 2, 8, 4, 1, second);
                if (first.Direction != second.Direction)
                {
                    result = firstSide - secondSide;
                }

                if (result != 0)
                {
                    return result;
                }

                if (first.Fixed)
                {
                    if (second.Fixed)
                    {
                        double difference;
                        switch (firstSide)
                        {
                            case 0:
                                difference = second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 2:
                                difference = first.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetXOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            case 1:
                                difference = second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                            default:
                                difference = first.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask) -
                                       second.GetYOffsetFlagged((App.Maps.Direction)owner.layoutOrientation, (GroupFlags)owner.mirrorMask);
                                break;
                        }

                        if (difference > 0.0)
                        {
                            return 1;
                        }

                        return difference < 0.0 ? -1 : 0;
                    }

                    return 0;
                }

                return 0;
            }

            internal TargetEdgeComparer(PortAssigner owner)
            {
                this.owner = owner;
            }
        }
    }
}
