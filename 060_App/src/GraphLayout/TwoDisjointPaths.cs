/*
 * Groups helpers for graph work: a hash-backed map with typed defaults, an integer-cost Dijkstra
 * search, a pass that strips parallel edges, a routine that splits a graph's edges into two
 * label-ordered paths plus cut edges, a validator over a planar embedder, an abstract solver base,
 * and the vertex and link types of a planar structure. ShortestPathFinder and EdgeCollector take
 * node or edge maps from the graph and hand them back through RegisterNodeMap or RegisterEdgeMap
 * in their Release methods, so Release belongs after use. TwoDisjointPaths works in place on the
 * graph it was built with, removing and restoring edges silently. After Solve, that graph holds
 * only the edges of the two paths. PlanarVertex and PlanarLink refer to each other: a vertex keeps
 * its links in a ring whose two ends matter, and a link knows both end vertices and may carry a
 * circular list of graph edges.
 */
using System;
using System.Collections;

namespace GraphLayout
{
    /// <summary>
    /// Stores values per key in a HashMap; writes are keyed by Face while reads take any object,
    /// and each typed getter returns a default (false, 0.0 or 0) when nothing is stored.
    /// </summary>
    internal class TypedMap : IPropertyWriter
    {
        private HashMap map;

        public virtual void SetValue(Face face, object value)
        {
            map.Put(face, value);
        }

        public virtual object GetValue(object key) { 
            return map.Get(key);
        }
        public virtual void SetBool(Face face, bool value)
        {
            map.Put(face, value);
        }

        public virtual bool GetBoolValue(object key)
        {
            object stored = map.Get(key);
            if (stored == null)
            {
                return false;
            }
            // The unboxing cast to bool? only succeeds when the stored value is a boxed bool, so
            // keys written through SetInt or SetDouble can't be read here.
            return UtilityHelpers.ConvertToBoolean((IConvertible)(bool?)stored);
        }
        
        public virtual void SetDouble(Face face, double value)
        {
            map.Put(face, value);
        }

        public virtual double GetDoubleValue(object key)
        {
            object stored = map.Get(key);
            if (stored == null)
                return 0.0;
            // As in GetBoolValue, the value must have been stored as a double for this cast to
            // succeed.
            return UtilityHelpers.ConvertToDouble((IConvertible)(double?)stored);
        }
        
        public virtual void SetInt(Face face, int value)
        {
            map.Put(face, value);
        }

        public virtual int GetIntValue(object key)
        {
            object stored = map.Get(key);
            if (stored == null)
                return 0;
            // The value must have been stored as an int for this cast to succeed.
            return UtilityHelpers.ConvertToInt32((IConvertible)(int?)stored);
        }

        public virtual void Clear()
        {
            map.Clear();
        }
        
        public TypedMap()
        {
            map = new HashMap();
        }
    }
}
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;
    using Algorithms;

    /// <summary>
    /// Dijkstra's search with integer edge costs over a Graph2; usage is Initialize, any number of
    /// FindPath calls, then Release, and the initialized flag makes each of these throw when called
    /// out of order.
    /// </summary>
    internal class ShortestPathFinder
    {

        private Graph2 graph;

        private IIntPriorityQueue queue;

        private IMutableStore queuePriorities;

        private bool initialized;

        private IMutableStore distances;

        private IMutableStore predecessors;

        public ShortestPathFinder()
        {
            initialized = false;
        }

        /// <summary>
        /// The queue reads its priorities from queuePriorities, so that map is created before the
        /// queue.
        /// </summary>
        public virtual void Initialize(Graph2 inputGraph)
        {
            if (initialized)
            {
                throw new Exception("IntDSP.init(): already initialized !");
            }
            graph = inputGraph;
            queuePriorities = graph.CreateNodeMap();
            queue = (IIntPriorityQueue)new NodePriorityQueue(graph, (ITypedAccessor)queuePriorities);
            distances = graph.CreateNodeMap();
            predecessors = graph.CreateNodeMap();
            initialized = true;
        }

        /// <summary>
        /// After the maps are handed back, Initialize may be called again on this instance.
        /// </summary>
        public virtual void Release()
        {
            if (!initialized)
            {
                throw new Exception("IntDSP.dispose(): not initialized !");
            }
            queue.Dispose();
            graph.RegisterNodeMap((IMutableStore)queuePriorities);
            graph.RegisterNodeMap((IMutableStore)distances);
            graph.RegisterNodeMap((IMutableStore)predecessors);
            initialized = false;
        }

        /// <summary>
        /// Returns the edges of a cheapest source-to-target path in order from the source, or null
        /// when the target can't be reached. Example: with costs s-a 2, s-b 5 and a-b 1, b is first
        /// queued at 5, then lowered to 3 through a, and its predecessor becomes edge a-b, giving
        /// the path [s-a, a-b].
        /// </summary>
        public virtual EdgeList2 FindPath(GraphAlgorithms.Vertex source, GraphAlgorithms.Vertex target, ITypedAccessor edgeCosts)
        {
            if (!initialized)
            {
                throw new Exception("IntDSP.start(): not initialized !");
            }
            INodeCursor nodeCursor = graph.GetNodeCursor();
            // Int32.MaxValue marks a node not yet reached; every node is reset so distances from a
            // previous call don't carry over.
            for (; nodeCursor.IsValid; distances.SetInt(nodeCursor.Node, 2147483647), nodeCursor.Advance())
            {
            }
            int distance = 0;
            distances.SetInt(source, distance);
            queue.Clear();
            queue.Add(source, distance);
            while (!queue.Empty)
            {
                GraphAlgorithms.Vertex current = queue.RemoveMin();
                distance = distances.GetIntValue(current);
                // If the cheapest queued node is still marked unreached, no path exists.
                if (distance == 2147483647)
                {
                    return null;
                }
                // With non-negative costs the target's distance is final once it leaves the queue,
                // so the search can stop here.
                if (current == target)
                {
                    break;
                }
                for (Edge outEdge = current.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
                {
                    GraphAlgorithms.Vertex neighbor = outEdge.GetOpposite(current);
                    int newDistance = distance + edgeCosts.GetIntValue(outEdge);
                    // Only a strict improvement changes the queue, distance and predecessor
                    // together, so on equal costs the first path found is kept.
                    if (newDistance < distances.GetIntValue(neighbor))
                    {
                        if (queue.Contains(neighbor))
                        {
                            queue.Update(neighbor, newDistance);
                        }
                        else
                        {
                            queue.Add(neighbor, newDistance);
                        }
                        distances.SetInt(neighbor, newDistance);
                        // The predecessor is stored as the edge, not the node, so the path can be
                        // rebuilt directly as an edge list.
                        predecessors.SetObject(neighbor, (object)outEdge);
                    }
                }
            }
            if (distances.GetIntValue(target) == 2147483647)
            {
                return null;
            }
            EdgeList2 path = new EdgeList2();
            // Walks predecessor edges back from the target, prepending each, until an edge's other
            // end is the source.
            GraphAlgorithms.Vertex node = target;
            Edge pathEdge = (Edge)predecessors.GetValue(node);
            path.Add((object)pathEdge);
            while (pathEdge.GetOpposite(node) != source)
            {
                node = pathEdge.GetOpposite(node);
                pathEdge = (Edge)predecessors.GetValue(node);
                path.AddFirst(pathEdge);
            }
            return path;
        }
    }
}
namespace GraphLayout
{
    using GraphAlgorithms;

    /// <summary>
    /// Removes parallel edges so one edge remains per pair of neighbours; each removed edge is kept
    /// in duplicates and also listed under the kept edge in parallelEdges.
    /// </summary>
    internal class EdgeCollector
    {
        private EdgeList2 duplicates;

        private IMutablePropertyStore parallelEdges;

        private Graph2 graph;

        public EdgeCollector()
        {
            duplicates = new EdgeList2();
        }

        /// <summary>
        /// For each node, firstEdges maps a neighbour to the first edge seen to it, and any later
        /// edge to the same neighbour is removed silently. Example: edges e1, e2 and e3 all between
        /// u and v, scanned at u: e1 is recorded, e2 and e3 go to the list under e1 and to
        /// duplicates, and when v is scanned later only e1 remains.
        /// </summary>
        public virtual void Collect(Graph2 inputGraph)
        {
            graph = inputGraph;
            parallelEdges = graph.CreateEdgeMap();
            IMutableStore firstEdges = graph.CreateNodeMap();
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                GraphAlgorithms.Vertex node = nodeCursor.Node;
                IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    GraphAlgorithms.Vertex neighbor = edge.GetOpposite(node);
                    Edge firstEdge = (Edge)firstEdges.GetValue(neighbor);
                    // An edge met again under the same neighbour finds itself as the first edge
                    // and is left alone.
                    if (firstEdge != edge)
                    {
                        if (firstEdge == null)
                        {
                            firstEdges.SetObject(neighbor, edge);
                        }
                        else
                        {
                            if (parallelEdges.GetValue(firstEdge) == null)
                            {
                                parallelEdges.SetObject(firstEdge, new EdgeList2());
                            }
                            EdgeList2 parallel = (EdgeList2)parallelEdges.GetValue(firstEdge);
                            parallel.Add((object)edge);
                            duplicates.AddLast(edge);
                            graph.RemoveEdgeSilently(edge);
                        }
                    }
                    edgeCursor.Advance();
                }
                // Clears the entries this node set, so the shared map starts empty for the next
                // node; every neighbour set above still has its first edge incident, so this pass
                // reaches them all.
                IEdgeCursor resetCursor = node.EnumerateIncidentEdges();
                while (resetCursor.IsValid)
                {
                    Edge edge = resetCursor.Edge;
                    GraphAlgorithms.Vertex neighbor = edge.GetOpposite(node);
                    firstEdges.SetObject(neighbor, null);
                    resetCursor.Advance();
                }
                nodeCursor.Advance();
            }
            graph.RegisterNodeMap(firstEdges);
        }

        /// <summary>
        /// Appends every removed parallel edge to target, in the order they were removed.
        /// </summary>
        public virtual void AppendEdges(EdgeRecoverer embedding, EdgeList2 target)
        {
            IEdgeCursor edgeCursor = duplicates.GetCursor2();
            while (edgeCursor.IsValid)
            {
                target.Add((object)edgeCursor.Edge);
                edgeCursor.Advance();
            }
        }

        public virtual void Release()
        {
            graph.RegisterEdgeMap(parallelEdges);
        }
    }
}
namespace GraphLayout
{
    using System;
    using Collections;
    using GraphAlgorithms;

    /// <summary>
    /// Splits the graph's edges into two paths between the first and last node of a given order and
    /// a set of cut edges, choosing each path by the largest summed edge weight during a sweep over
    /// node labels. The paths share no edge because the first path's edges are removed before the
    /// second is sought.
    /// </summary>
    internal class TwoDisjointPaths
    {
        private ForwardComparer forwardComparer;

        private BackwardComparer backwardComparer;

        private LabelComparer labelComparer;

        private Graph2 graph;

        /// <summary>
        /// Indexed by edge index: the path recorded for an edge and its summed weight; Solve reads
        /// the entry of the edge joining the end nodes.
        /// </summary>
        private ObjectList[] edgePaths;

        private double[] edgePathWeights;

        /// <summary>
        /// Scratch for one PropagatePaths call, cleared at its start: for a higher edge, the
        /// running best path followed by that edge's recorded path, with the combined weight.
        /// </summary>
        private ObjectList[] candidatePaths;

        private double[] candidateWeights;
        
        /// <summary>
        /// Filled from position 1, so positions match the labels that PropagatePaths uses as
        /// indices.
        /// </summary>
        private GraphAlgorithms.Vertex[] orderedNodes;

        /// <summary>
        /// Per node index, incident edges to neighbours whose label is at most the node's own,
        /// nearest first; higherEdges holds those with strictly higher labels, also nearest first.
        /// </summary>
        private ObjectList[] lowerEdges;

        private ObjectList[] higherEdges;

        private ObjectList firstPath;

        private ObjectList secondPath;

        private EdgeList2 cutEdges;

        private IMutablePropertyStore edgeWeights;

        /// <summary>
        /// Per-edge arrays get one slot past the edge count, leaving room for the edge Solve may
        /// create between the end nodes. Per-node lists are sized by node count. None of these
        /// arrays is resized later, so indices past these sizes fall outside them.
        /// </summary>
        public TwoDisjointPaths(Graph2 inputGraph, IMutablePropertyStore weights)
        {
            graph = inputGraph;
            edgeWeights = weights;
            int n = inputGraph.NodeTally;
            int n2 = inputGraph.EdgeTally + 1;
            edgePaths = new ObjectList[n2];
            edgePathWeights = new double[n2];
            candidatePaths = new ObjectList[n2];
            candidateWeights = new double[n2];
            for (int i = 0; i < n2; i++)
            {
                edgePaths[i] = new ObjectList(n);
                candidatePaths[i] = new ObjectList(n);
            }
            higherEdges = new ObjectList[n];
            lowerEdges = new ObjectList[n];
            for (int i = 0; i < inputGraph.NodeTally; i++)
            {
                higherEdges[i] = new ObjectList(n);
                lowerEdges[i] = new ObjectList(n);
            }
            cutEdges = new EdgeList2();
            // NodeCount + 1 because Solve fills positions starting at 1.
            orderedNodes = new GraphAlgorithms.Vertex[inputGraph.NodeCount + 1];
            forwardComparer = new ForwardComparer(this);
            backwardComparer = new BackwardComparer(this);
            labelComparer = new LabelComparer(this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual IObjectList FirstPath()
        {
            return firstPath;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual IObjectList SecondPath()
        {
            return secondPath;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual EdgeList2 CutEdges()
        {
            return cutEdges;
        }

        /// <summary>
        /// nodes gives the order, and labels gives each node index its position in that order,
        /// since PropagatePaths indexes orderedNodes by label. Afterwards the graph keeps only the
        /// edges of FirstPath and SecondPath; every other edge is in CutEdges and stays removed.
        /// </summary>
        public virtual void Solve(NodeList nodes, int[] labels)
        {
            int nodeCount = nodes.Count;
            EdgeList2 removedEdges = new EdgeList2();
            int position = 0;
            INodeCursor nodeCursor = nodes.GetNodeCursor();
            for (; nodeCursor.IsValid; nodeCursor.Advance())
            {
                orderedNodes[++position] = nodeCursor.Node;
            }
            cutEdges.Clear();
            GraphAlgorithms.Vertex first = nodes.GetFirstNode();
            GraphAlgorithms.Vertex last = nodes.GetLastNode();
            bool addedEdge = false;
            // Looks for an edge between the first and last node in either direction; if none
            // exists, a temporary one is created so both sweeps have a target edge, and addedEdge
            // records that it must go at the end.
            Edge connecting = first.FindInEdgeFrom(last);
            if (connecting == null)
            {
                connecting = last.FindInEdgeFrom(first);
            }

            if (connecting == null)
            {
                addedEdge = true;
                connecting = graph.CreateEdge(first, last);
            }

            int i;
            // Clears results of any earlier call before the first sweep.
            for (i = 0; i < graph.EdgeTally; i++)
            {
                edgePaths[i].Clear();
                edgePathWeights[i] = 0;
            }

            SortIncidentEdges(labels);
            // Sweeps positions from nodeCount - 1 down to 1; a node's sweep reads paths recorded
            // for edges at higher positions, so this order is needed.
            for (int j = nodeCount - 1; j > 0; j--)
            {
                GraphAlgorithms.Vertex node = orderedNodes[j];
                if (!higherEdges[node.Index].Empty)
                {
                    PropagatePaths(node, orderedNodes, edgePaths, edgePathWeights, labels);
                }
            }
            // The first path is the one recorded for the connecting edge, minus that edge itself,
            // which therefore stays in the graph for the second sweep.
            firstPath = new ObjectList((IObjectCollection)edgePaths[connecting.Index]);
            int connectingIndex = firstPath.IndexOf(connecting);
            if (connectingIndex >= 0)
            {
                firstPath.Remove(connectingIndex);
            }

            // Removing the first path's edges before the second sweep keeps the second path
            // edge-disjoint from it; removedEdges keeps them for restoring.
            for (i = 0; i < firstPath.Count; i++)
            {
                Edge edge = (Edge)firstPath.GetElementAt(i);
                removedEdges.Add((object)edge);
                graph.RemoveEdgeSilently(edge);
            }

            for (i = 0; i < graph.EdgeTally; i++)
            {
                edgePaths[i].Clear();
                edgePathWeights[i] = 0;
            }

            // Sorted again because the removals changed the incident edges of the nodes.
            SortIncidentEdges(labels);
            for (int j = nodeCount - 1; j > 0; j--)
            {
                GraphAlgorithms.Vertex node = orderedNodes[j];
                if (!higherEdges[node.Index].Empty)
                {
                    PropagatePaths(node, orderedNodes, edgePaths, edgePathWeights, labels);
                }
            }
            secondPath = new ObjectList((IObjectCollection)edgePaths[connecting.Index]);
            // A connecting edge that existed before stays in the second path; only a created one
            // is dropped.
            if (addedEdge)
            {
                connectingIndex = secondPath.IndexOf(connecting);
                if (connectingIndex >= 0)
                {
                    secondPath.Remove(connectingIndex);
                }
            }
            
            for (i = 0; i < secondPath.Count; i++)
            {
                Edge edge = (Edge)secondPath.GetElementAt(i);
                removedEdges.Add((object)edge);
                graph.RemoveEdgeSilently(edge);
            }

            // The created edge is removed with RemoveEdge rather than silently, and it is not
            // among the restored edges.
            if (addedEdge)
            {
                graph.RemoveEdge(connecting);
            }
            // Whatever is left belongs to neither path; it becomes a cut edge and leaves the
            // graph.
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                cutEdges.Add((object)edge);
                graph.RemoveEdgeSilently(edge);
                edgeCursor.Advance();
            }

            // Puts back the edges of both paths.
            IEdgeCursor removedCursor = removedEdges.GetCursor2();
            for(; removedCursor.IsValid; removedCursor.Advance())
            {
                graph.AddEdgeSilently(removedCursor.Edge);
            }
        }
        
        /// <summary>
        /// For start at label lower, sweeps the nodes with labels from lower up to upper, the label
        /// of start's farthest higher neighbour. The sweep carries the heaviest path found so far,
        /// and for each edge back down to label lower it records that path plus the edge in paths
        /// and weights. Example: start labelled 2 with higher neighbours labelled 3 and 5 gives
        /// lower 2 and upper 5.
        /// </summary>
        private void PropagatePaths(GraphAlgorithms.Vertex start, GraphAlgorithms.Vertex[] order, ObjectList[] paths, double[] weights, int[] labels)
        {
            int index = start.Index;
            ObjectList startHigher = higherEdges[index];
            // higherEdges is sorted nearest first, so its last edge reaches the highest label;
            // Solve only calls this when the list isn't empty, which this read needs.
            Edge lastEdge = (Edge)startHigher.GetElementAt(startHigher.Count - 1);
            int upper = labels[lastEdge.GetOpposite(start).Index];
            int lower = labels[index];
            ObjectList bestPath = new ObjectList();
            double bestWeight = 0;
            NodeList range = new NodeList();
            // Resets candidates for all current edges so entries from the previous start don't
            // carry over.
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                int edgeIndex = edge.Index;
                candidatePaths[edgeIndex].Clear();
                candidateWeights[edgeIndex] = 0.0;
                edgeCursor.Advance();
            }
            // Gathers, without repeats, every neighbour of positions lower to upper whose own
            // label lies in that range.
            for (int i = lower; i <= upper; i++)
            {
                GraphAlgorithms.Vertex node = order[i];
                IEdgeCursor incident = node.EnumerateIncidentEdges();
                while (incident.IsValid)
                {
                    Edge edge = incident.Edge;
                    GraphAlgorithms.Vertex neighbor = edge.GetOpposite(node);
                    int label = labels[neighbor.Index];
                    if (label <= upper && label >= lower && range.FindCell(neighbor) == null)
                    {
                        range.Add((object)neighbor);
                    }
                    incident.Advance();
                }
            }
            labelComparer.Labels(labels);
            // Sorting by label makes the sweep run upward from lower.
            range.SortWith(labelComparer);
            INodeCursor rangeCursor = range.GetNodeCursor();
            while (rangeCursor.IsValid)
            {
                GraphAlgorithms.Vertex node = rangeCursor.Node;
                ObjectList localBest = null;
                double localWeight = 0.0;
                ObjectList lowerList = lowerEdges[node.Index];
                int i = 0;
                // lowerList is nearest first, so the scan stops at the first neighbour at or below
                // lower; among edges to nodes inside the range it keeps the heaviest candidate.
                while (i < lowerList.Count)
                {
                    Edge edge = (Edge)lowerList.GetElementAt(i);
                    if (labels[edge.GetOpposite(node).Index] <= lower)
                    {
                        break;
                    }
                    int edgeIndex = edge.Index;
                    if (localWeight < candidateWeights[edgeIndex])
                    {
                        localBest = candidatePaths[edgeIndex];
                        localWeight = candidateWeights[edgeIndex];
                    }
                    i++;
                }
                // The running best only gets heavier across the sweep; on a tie the earlier path
                // is kept.
                if (localWeight > bestWeight)
                {
                    bestPath = localBest;
                    bestWeight = localWeight;
                }
                // The edge where the scan stopped, if its neighbour has label exactly lower, joins
                // this node to the bottom of the range; the best path plus that edge is recorded
                // for it, with the edge's own weight added.
                if (i < lowerList.Count)
                {
                    Edge edge = (Edge)lowerList.GetElementAt(i);
                    if (labels[edge.GetOpposite(node).Index] == lower)
                    {
                        int edgeIndex = edge.Index;
                        bestPath.Add(edge);
                        ObjectList path = paths[edgeIndex];
                        path.Clear();
                        path.AddAll(bestPath);
                        bestWeight += edgeWeights.GetIntValue(edge);
                        weights[edgeIndex] = bestWeight;
                    }
                }
                ObjectList higherList = higherEdges[node.Index];
                int j = 0;
                // Higher edges are nearest first, so the loop stops at the first one leaving the
                // range above upper.
                while (j < higherList.Count)
                {
                    Edge edge = (Edge)higherList.GetElementAt(j);
                    if (labels[edge.GetOpposite(node).Index] > upper)
                    {
                        break;
                    }
                    // The lowest-labelled node of the range writes no candidates.
                    if (node != range.GetFirstNode())
                    {
                        int edgeIndex = edge.Index;
                        // Copies bestPath so later changes to the running best leave this
                        // candidate as it was.
                        ObjectList extended = new ObjectList((IObjectCollection)bestPath);
                        extended.AddAll(paths[edgeIndex]);
                        candidatePaths[edgeIndex] = extended;
                        candidateWeights[edgeIndex] = bestWeight + weights[edgeIndex];
                    }
                    j++;
                }
                rangeCursor.Advance();
            }
        }

        /// <summary>
        /// Rebuilds the lower and higher edge lists of every node from its current incident edges;
        /// an edge to a neighbour with an equal label goes to the lower list.
        /// </summary>
        private void SortIncidentEdges(int[] labels)
        {
            forwardComparer.Order(labels);
            backwardComparer.Order(labels);
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while(nodeCursor.IsValid)
            {
                GraphAlgorithms.Vertex node = nodeCursor.Node;
                int index = node.Index;
                ObjectList lowerList = lowerEdges[index];
                lowerList.Clear();
                ObjectList higherList = higherEdges[index];
                higherList.Clear();
                IEdgeCursor edgeCursor = node.EnumerateIncidentEdges();
                Edge edge;
                while (edgeCursor.IsValid)
                {
                    edge = edgeCursor.Edge;
                    int label = labels[node.Index];
                    int neighborLabel = labels[edge.GetOpposite(node).Index];
                    if (label < neighborLabel)
                    {
                        higherList.Add(edge);
                    }
                    else
                    {
                        lowerList.Add(edge);
                    }
                    edgeCursor.Advance();
                }
                forwardComparer.Pivot(node);
                // Example with pivot label 7 and lower neighbours 6 and 3: the forward steps are 1
                // and 4, so the edge to 6 comes first; the backward comparer likewise puts the
                // nearest higher neighbour first.
                CollectionUtils.SortListWith(lowerList, forwardComparer);
                backwardComparer.Pivot(node);
                CollectionUtils.SortListWith(higherList, backwardComparer);
                nodeCursor.Advance();
            }
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Orders edges around the pivot by how far the other end's label lies below the pivot's,
        /// smallest first; Pivot and Order must be set before sorting.
        /// </summary>
        internal class ForwardComparer : IComparer
        {
            private GraphAlgorithms.Vertex pivot;

            private int[] order;

            private readonly TwoDisjointPaths owner;

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void Pivot(GraphAlgorithms.Vertex node)
            {
                pivot = node;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void Order(int[] labels)
            {
                order = labels;
            }

            int IComparer.Compare(object x, object y)
            {
                int pivotLabel, firstStep, neighborLabel, secondStep;
                Edge first = (Edge)x;
                Edge second = (Edge)y;
                pivotLabel = order[pivot.Index];
                neighborLabel = order[first.GetOpposite(pivot).Index];
                firstStep = pivotLabel - neighborLabel;
                neighborLabel = order[second.GetOpposite(pivot).Index];
                secondStep = pivotLabel - neighborLabel;
                if (firstStep < secondStep)
                {
                    return -1;
                }
                if (firstStep > secondStep)
                {
                    return 1;
                }
                return 0;
            }

            internal ForwardComparer(TwoDisjointPaths paths)
            {
                owner = paths;
            }
        }
        
        /// <summary>
        /// Like ForwardComparer with the difference reversed, so edges to higher labels sort by how
        /// far above the pivot they lie, smallest first.
        /// </summary>
        internal class BackwardComparer : IComparer
        {
            private GraphAlgorithms.Vertex pivot;

            private int[] order;

            private readonly TwoDisjointPaths owner;

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void Pivot(GraphAlgorithms.Vertex node)
            {
                pivot = node;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void Order(int[] labels)
            {
                order = labels;
            }

            int IComparer.Compare(object x, object y)
            {
                int pivotLabel, firstStep, neighborLabel, secondStep;
                Edge first = (Edge)x;
                Edge second = (Edge)y;
                pivotLabel = order[pivot.Index];
                neighborLabel = order[first.GetOpposite(pivot).Index];
                firstStep = neighborLabel - pivotLabel;
                neighborLabel = order[second.GetOpposite(pivot).Index];
                secondStep = neighborLabel - pivotLabel;
                if (firstStep < secondStep)
                {
                    return -1;
                }
                if (firstStep > secondStep)
                {
                    return 1;
                }
                return 0;
            }

            internal BackwardComparer(TwoDisjointPaths paths)
            {
                owner = paths;
            }
        }

        /// <summary>
        /// Orders nodes by ascending label from the array set through Labels.
        /// </summary>
        internal class LabelComparer : IComparer
        {
            private int[] labels;

            private readonly TwoDisjointPaths owner;

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void Labels(int[] values)
            {
                labels = values;
            }

            int IComparer.Compare(object x, object y)
            {
                int firstLabel = labels[((GraphAlgorithms.Vertex)x).Index];
                int secondLabel = labels[((GraphAlgorithms.Vertex)y).Index];
                return firstLabel - secondLabel;
            }

            internal LabelComparer(TwoDisjointPaths paths)
            {
                owner = paths;
            }
        }
    }
}
namespace GraphLayout
{
    using GraphAlgorithms;

    /// <summary>
    /// Each method forwards to the same PlanarEmbedder3 instance created in the constructor.
    /// </summary>
    internal class PathValidator
    {
        internal PlanarEmbedder3 checker;

        public PathValidator()
        {
            checker = new PlanarEmbedder3();
        }

        public virtual bool CheckGraph(Graph2 graph)
        {
            return checker.Accepts(graph);
        }

        public virtual bool CheckRoute(EdgeRecoverer embedding)
        {
            return checker.AcceptsNode(embedding);
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public virtual EdgeList2 Edges()
        {
            return checker.RemovedNodes();
        }

        public virtual bool IsOnRoute(EdgeRecoverer embedding)
        {
            return checker.ApplyEmbedding(embedding);
        }
    }
}
namespace GraphLayout
{
    using Collections;
    using GraphAlgorithms;

    /// <summary>
    /// Base for solvers bound to a Graph2; Initialize stores the graph and then calls OnInitialize,
    /// where subclasses set up their state.
    /// </summary>
    internal abstract class GraphSolverBase
    {
        internal Graph2 graph;

        protected abstract void OnInitialize();

        internal abstract IObjectIterator CreateSolverFor(GraphAlgorithms.Vertex node);

        internal abstract IObjectIterator CreateSolution();

        internal GraphSolverBase()
        {
        }

        /// <summary>
        /// Calling Initialize here means a subclass's OnInitialize runs before that subclass's
        /// constructor body, so it sees the graph but nothing the body would set.
        /// </summary>
        internal GraphSolverBase(Graph2 inputGraph)
        {
            Initialize(inputGraph);
        }

        internal virtual void Initialize(Graph2 inputGraph)
        {
            graph = inputGraph;
            OnInitialize();
        }
    }
}
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;

    /// <summary>
    /// A vertex whose links sit in a LinkRing; the ring's first and last elements act as its two
    /// sides, numbered 0 and 1.
    /// </summary>
    internal abstract class PlanarVertex
    {
        internal LinkRing links;

        internal abstract string Name();

        internal abstract int Rank();

        internal abstract Vertex2 Kind();
        
        internal PlanarVertex()
        {
            links = new LinkRing();
        }

        internal virtual string Describe()
        {
            return links.ToString();
        }

        internal virtual LinkRing Links()
        {
            return links;
        }

        internal virtual PlanarLink AttachLink(PlanarLink link)
        {
            return links.OppositeEnd(link);
        }

        internal virtual PlanarLink FirstLink()
        {
            return links.FirstElement();
        }

        internal virtual PlanarLink SecondLink()
        {
            return links.LastElement();
        }

        /// <summary>
        /// Side 0 is the first link; any other value picks the last.
        /// </summary>
        internal virtual PlanarLink GetLink(int side)
        {
            if (side != 0)
            {
                return links.LastElement();
            }
            return links.FirstElement();
        }

        /// <summary>
        /// Without distinct ends the given side is returned unchanged; otherwise the link must sit
        /// at one end, or this throws.
        /// </summary>
        internal virtual int SideOf(PlanarLink link, int side)
        {
            if (!links.HasDistinctEnds())
            {
                return side;
            }
            if (links.FirstElement() == link)
            {
                return 0;
            }
            if (links.LastElement() != link)
            {
                throw new Exception("Edge " + link.ToString() + " not adjacent to the node" + ToString() + "!");
            }
            return 1;
        }

        /// <summary>
        /// Detaches and returns an open link, trying the first end before the last; null when
        /// neither end is open.
        /// </summary>
        internal virtual PlanarLink FindShortcut()
        {
            if (links.FirstElement().IsOpen())
            {
                return links.FirstLink().Detach().GetElement();
            }
            if (links.LastElement().IsOpen())
            {
                return links.LastLink().Detach().GetElement();
            }
            return null;
        }

        internal virtual bool IsSaturated()
        {
            return links.HasDistinctEnds();
        }

        /// <summary>
        /// Appends link at the last end of the ring.
        /// </summary>
        internal virtual LinkNode Connect(PlanarLink link)
        {
            return links.AppendElement(link);
        }

        /// <summary>
        /// Prepends link at the first end of the ring.
        /// </summary>
        internal virtual LinkNode Disconnect(PlanarLink link)
        {
            return links.PrependElement(link);
        }

        /// <summary>
        /// Removes the plain link at the given side from this vertex and, when it sits at an end of
        /// the other vertex's ring, from there too; throws if that side has no plain link.
        /// </summary>
        internal virtual void ShortcutThrough(int side)
        {
            PlanarVertex other;
            PlanarLink shortcut;
            if (side == 0 && links.FirstElement().IsPlain())
            {
                other = links.FirstElement().OtherEnd(this);
                shortcut = links.FirstLink().Detach().GetElement();
            }
            else
            {
                if (side != 1 || !links.LastElement().IsPlain())
                {
                    throw new Exception("Couldn't find any Shortcut-Edge!");
                }
                other = links.LastElement().OtherEnd(this);
                shortcut = links.LastLink().Detach().GetElement();
            }
            if (other.FirstLink() == shortcut)
            {
                other.Links().FirstLink().Detach();
            }
            else
            {
                if (other.SecondLink() == shortcut)
                {
                    other.Links().LastLink().Detach();
                }
            }
        }

        /// <summary>
        /// Adds replacement at the end where existing sits, and existing itself stays. When
        /// existing is first, replacement is prepended, except that with no distinct ends and a
        /// side other than 0 it is appended. When existing is last, it is appended, and otherwise
        /// this throws.
        /// </summary>
        internal virtual void Replace(PlanarLink replacement, PlanarLink existing, int side)
        {
            if (links.FirstElement() == existing)
            {
                if (!IsSaturated())
                {
                    if (side == 0)
                    {
                        Disconnect(replacement);
                        return;
                    }
                    Connect(replacement);
                    return;
                }
                Disconnect(replacement);
                return;
            }
            else
            {
                if (links.LastElement() == existing)
                {
                    Connect(replacement);
                    return;
                }
                throw new Exception("Edge was not found!");
            }
        }

        /// <summary>
        /// End links are detached through their end cells; any other link is removed by value.
        /// </summary>
        internal virtual void Detach(PlanarLink link)
        {
            if (links.FirstElement() == link)
            {
                links.FirstLink().Detach();
                return;
            }
            if (links.LastElement() == link)
            {
                links.LastLink().Detach();
                return;
            }
            links.RemoveElement(link);
        }

        /// <summary>
        /// PlanarLink replaces a source for which this returns true with that source's Kind().
        /// </summary>
        internal virtual bool IsPlaceholder()
        {
            return false;
        }
    }
}
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;

    /// <summary>
    /// Connects two PlanarVertex ends and may carry a circular list of graph edges; a link built
    /// without an edge has no list and counts as plain.
    /// </summary>
    internal class PlanarLink
    {
        private CircularLinkedList edges;

        private PlanarVertex source;

        private PlanarVertex target;

        private bool closed;

        /// <summary>
        /// +1 or -1, flipped by Reverse; ToString prefixes a minus sign when it is negative.
        /// </summary>
        private int direction = 1;

        internal PlanarLink(PlanarVertex from, PlanarVertex to, GraphAlgorithms.Edge edge)
        {
            edges = null;
            edges = new CircularLinkedList();
            edges.Add(edge);
            source = from;
            target = to;
        }

        internal PlanarLink(PlanarVertex from, PlanarVertex to)
        {
            edges = null;
            source = from;
            target = to;
        }

        /// <summary>
        /// Example: a reversed plain link not yet closed, with ends named a and b, prints as
        /// -a-&gt;b* (ne).
        /// </summary>
        public override string ToString()
        {
            string label = source.Name() + "->" + target.Name();
            if (direction < 0)
            {
                label = "-" + label;
            }
            if (IsPlain())
            {
                label += "*";
            }
            if (!IsClosed())
            {
                label += " (ne)";
            }
            return label;
        }

        internal virtual CircularLinkedList Edges()
        {
            return edges;
        }

        internal virtual bool IsPlain()
        {
            return edges == null;
        }

        internal virtual bool IsOpen()
        {
            return edges != null && !closed;
        }

        /// <summary>
        /// A placeholder source is first replaced by its Kind(), so later calls see the
        /// replacement; the target is used as stored. Throws if vertex is neither end.
        /// </summary>
        internal virtual PlanarVertex OtherEnd(PlanarVertex vertex)
        {
            if (source.IsPlaceholder())
            {
                source = source.Kind();
            }
            if (source == vertex)
            {
                return target;
            }
            if (target == vertex)
            {
                return source;
            }
            throw new Exception("The edge " + ToString() + " is not connected to the node " + vertex.ToString() + "!");
        }

        internal virtual void From(PlanarVertex vertex)
        {
            source = vertex;
        }

        internal virtual PlanarVertex From()
        {
            if (source.IsPlaceholder())
            {
                source = source.Kind();
            }
            return source;
        }

        internal virtual PlanarVertex To()
        {
            return target;
        }

        internal virtual void Reverse()
        {
            direction *= -1;
        }

        internal virtual int Direction()
        {
            return direction;
        }

        internal virtual void AddEdge(GraphAlgorithms.Edge edge)
        {
            edges.Add(edge);
        }

        /// <summary>
        /// Plain links report 0 rather than reading the absent list.
        /// </summary>
        internal virtual int EdgeCount()
        {
            if (edges == null)
            {
                return 0;
            }
            return edges.Count;
        }

        internal virtual GraphAlgorithms.Edge TakeEdge()
        {
            return (GraphAlgorithms.Edge)edges.PeekFirst();
        }

        internal virtual void Close()
        {
            closed = true;
        }

        internal virtual bool IsClosed()
        {
            return closed;
        }

        /// <summary>
        /// Every link weighs 1.
        /// </summary>
        internal virtual int Weight()
        {
            return 1;
        }
    }
}
