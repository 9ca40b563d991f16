/*
 * Groups the nodes of an orthogonal representation's graph into segments, which are chains of
 * nodes linked in one direction. It then builds a separate graph with one node per segment, whose
 * edges carry minimum distances between segments in the crossing direction. The constructor
 * collects the segments, then Initialize adds distance edges from ranked base edges and from
 * connections, and records MinDistEdge objects per segment. Distances first live in the minDists
 * edge map; ComputeAllPairLongestPaths switches to a LengthMatrix of longest paths, after which
 * the matrix-only methods (AreSeparated, SeparateSegments, GetMinDistValue) work and
 * ComputeTransitiveReduction can drop implied edges. RebuildEdges returns the object to edge-map
 * mode.
 */
#region Using directives

using System;
using System.Collections;
using System.Text;
using Collections;
using GraphAlgorithms;
using Algorithms;

#endregion

namespace GraphLayout
{
    /// <summary>
    ///     A constraint graph over the segments of an orthogonal representation,
    ///     with minimum distances stored on its edges.
    /// </summary>
    internal class ConstraintGraph
    {
        /// <summary>
        /// Segment type whose segments follow Down edges and whose distance edges come from Right
        /// and Left base edges.
        /// </summary>
        public const short Forward = 0;

        /// <summary>
        /// Segment type whose segments follow Right edges and whose distance edges come from Down
        /// and Up base edges.
        /// </summary>
        public const short Backward = 1;

        /// <summary>
        /// Marks a segment pair with no known distance in the longest-path matrices;
        /// GetMinDistBetween also returns it when no edge joins the two nodes.
        /// </summary>
        private const int unknown = int.MaxValue;

        /// <summary>
        /// Forward or Backward; GetMinDistValue and AddMinDistEdge throw unless both segments
        /// passed to them have this direction.
        /// </summary>
        private int type;

        private OrthogonalRepresentation representation;

        /// <summary>
        /// Graph with one node per segment; its edges are the distance constraints between
        /// segments.
        /// </summary>
        private Graph2 graph;

        /// <summary>
        /// Edge distances read while useMatrix is false; AddMinDistEdge sets a value on creation
        /// and afterwards only raises it.
        /// </summary>
        private IMutablePropertyStore minDists;

        /// <summary>
        /// Integer mark per edge: 0 when an edge is created, raised by BuildEdges to the largest
        /// weight among the base edges mapped onto it.
        /// </summary>
        private IMutablePropertyStore edgeMarks;

        /// <summary>
        /// Maps each node of graph back to the segment it stands for.
        /// </summary>
        private IMutableStore nodeToSegment;

        /// <summary>
        /// Node map of graph from a segment's start node to the MinDistEdge last recorded for it by
        /// BuildMinDistEdges.
        /// </summary>
        private IMutableStore minDistEdges;

        /// <summary>
        /// Maps nodes of the representation's graph to the segment that contains them; filled in
        /// BuildSegments.
        /// </summary>
        private IMutableStore baseNodeToSegment;

        /// <summary>
        /// All-pair longest-path lengths indexed by segment Id; only built by
        /// ComputeAllPairLongestPaths.
        /// </summary>
        private LengthMatrix longestPath;

        private int nSegments;

        /// <summary>
        /// Segments in creation order; their Ids run from 0 to nSegments-1 in that order.
        /// </summary>
        private ObjectLinkedList segments;

        /// <summary>
        /// The same segments indexed by Id, used to turn a matrix row back into a segment node.
        /// </summary>
        private Segment[] segmentsById;

        /// <summary>
        /// Chooses where distances live: false reads minDists, true reads longestPath. BuildEdges
        /// clears it and ComputeAllPairLongestPaths sets it.
        /// </summary>
        private bool useMatrix;

        /// <summary>
        ///     Constructor.
        ///     Builds the graph from the segments of the given representation.
        /// </summary>
        public ConstraintGraph(int type, OrthogonalRepresentation representation)
        {
            this.type = type;
            this.representation = representation;
            // Segments must exist before Initialize, because both edge builders look segments up
            // through baseNodeToSegment.
            BuildSegments(type, representation);
            Initialize();
        }

        /// <summary>
        ///     Initialize the graph.
        /// </summary>
        public virtual void Initialize()
        {
            // Also puts the object into edge-map mode, since BuildEdges clears useMatrix.
            BuildEdges(type, representation);
            BuildMinDistEdges(type, representation);
        }

        /// <summary>
        ///     Rebuild the edges of the graph.
        /// </summary>
        public virtual void RebuildEdges()
        {
            // Removes all current edges and rebuilds them from the representation; reads switch
            // back to minDists and the old longestPath is no longer consulted.
            BuildEdges(type, representation);
        }

        /// <summary>
        ///     Release the graph resources.
        /// </summary>
        public virtual void Release()
        {
            // Hands baseNodeToSegment, created on the base graph in BuildSegments, back through
            // RegisterNodeMap, then drops the graph, matrix and segment lists.
            representation.Graph().RegisterNodeMap(baseNodeToSegment);
            graph = null;
            longestPath = null;
            segments = null;
            segmentsById = null;
        }

        public virtual IObjectIterator EnumerateSegments()
        {
            return segments.GetIterator();
        }

        public virtual GraphAlgorithms.ICursor GetEdgeEnumerator()
        {
            // Returns a cursor over the segment list, not over graph edges.
            return segments.GetCursor();
        }

        public virtual int SegmentCount => nSegments;

        /// <summary>
        ///     Get the segment that holds the given node of the representation's graph.
        /// </summary>
        public virtual Segment GetSegment(Vertex node)
        {
            // Looks the base-graph node up in baseNodeToSegment as filled by BuildSegments.
            return (Segment)baseNodeToSegment.GetValue(node);
        }

        public virtual Segment GetSourceSegment(Edge edge)
        {
            return GetSegment(edge.Source);
        }

        public virtual IEdgeCursor EnumerateEdges()
        {
            return graph.GetEdgeCursor();
        }

        public virtual double GetMinDist(Edge edge)
        {
            // In matrix mode AddMinDistEdge writes only to longestPath, so the value is read there
            // through the segments of the edge's endpoints.
            if (useMatrix)
            {
                return GetMinDistBetween(edge.Source, edge.Target);
            }

            return minDists.GetDoubleValue(edge);
        }

        public virtual double GetMinDistBetween(Vertex source, Vertex target)
        {
            if (useMatrix)
            {
                return longestPath.Get(GetSegmentOf(source).Id(), GetSegmentOf(target).Id());
            }

            // In edge-map mode only a direct edge gives a distance; paths through other segments
            // are not summed.
            var edge = source.FindOutEdgeTo(target);
            if (edge == null)
            {
                return unknown;
            }

            return minDists.GetDoubleValue(edge);
        }

        public virtual int GetMinDistValue(Segment seg1, Segment seg2)
        {
            // Both segments must have this graph's direction, and the matrix must already exist.
            if (seg1.Direction() != type || seg2.Direction() != type)
            {
                throw new Exception("Invalid call to get min-dist !");
            }

            if (!useMatrix)
            {
                throw new Exception("getMinDist not permitted in nonmatrix mode");
            }

            return longestPath.Get(seg1.Id(), seg2.Id());
        }

        /// <summary>
        ///     Get the segment that a node of this graph stands for.
        /// </summary>
        public virtual Segment GetSegmentOf(Vertex node)
        {
            return (Segment)nodeToSegment.GetValue(node);
        }

        public virtual Edge AddMinDistEdge(Segment seg1, Segment seg2, int length)
        {
            if (seg1.Direction() != type || seg2.Direction() != type)
            {
                throw new Exception("Invalid call to set min-dist !");
            }

            var source = seg1.StartNode();
            var target = seg2.StartNode();
            // Turns the requested gap into a distance between segment positions by adding the
            // first segment's extent and the second's offset; a gap of 3 with extent 2 and offset
            // 1 stores 6.
            length += seg1.Extent() + seg2.Offset();
            if (!useMatrix)
            {
                var edge = source.FindOutEdgeTo(target);
                if (edge == null)
                {
                    edge = graph.CreateEdge(source, target);
                    minDists.SetDouble(edge, length);
                    SetEdgeMark(edge, 0);
                }
                else if (minDists.GetDoubleValue(edge) < length)
                {
                    minDists.SetDouble(edge, length);
                }

                return edge;
            }

            // Matrix mode: the first distance for a pair gets a new edge, returned with mark 0;
            // later calls only raise the matrix value and return null, so callers in this mode
            // must handle a null result.
            if (longestPath.Get(seg1.Id(), seg2.Id()) == unknown)
            {
                longestPath.Set(seg1.Id(), seg2.Id(), length);
                var edge = graph.CreateEdge(source, target);
                SetEdgeMark(edge, 0);
                return edge;
            }

            if (longestPath.Get(seg1.Id(), seg2.Id()) < length)
            {
                longestPath.Set(seg1.Id(), seg2.Id(), length);
            }

            return null;
        }

        public virtual MinDistEdge FindMinDistEdge(Segment segment)
        {
            // Looks up by start node, because BuildMinDistEdges stores each MinDistEdge under the
            // start nodes of both of its segments.
            var node = segment.StartNode();
            return (MinDistEdge)minDistEdges.GetValue(node);
        }

        public virtual void SetEdgeMark(Edge edge, int mark)
        {
            edgeMarks.SetInt(edge, mark);
        }

        public virtual int GetEdgeMark(Edge edge)
        {
            // An edge with no stored mark reads as 0.
            if (edgeMarks.GetValue(edge) == null)
            {
                return 0;
            }

            return edgeMarks.GetIntValue(edge);
        }

        /// <summary>
        ///     Return whether two segments are separated.
        /// </summary>
        public virtual bool AreSeparated(Segment seg1, Segment seg2)
        {
            if (!useMatrix)
            {
                throw new Exception("areSeparated in non-matrix mode");
            }

            // A pair counts as separated once any distance is known; the diagonal holds 0, so a
            // segment counts as separated from itself.
            return longestPath.Get(seg1.Id(), seg2.Id()) != unknown;
        }

        /// <summary>
        ///     Separate the given segments and update the longest paths of their neighbours.
        /// </summary>
        public virtual void SeparateSegments(Segment seg1, Segment seg2)
        {
            if (!useMatrix)
            {
                throw new Exception("separate in non-matrix mode");
            }

            // Treats seg1 and then the sources of the edges listed for seg1's start node as
            // predecessors, and seg2 and then the targets of the edges listed for seg2's start
            // node as successors; each pair is handled before its cursor is tested, so (seg1,
            // seg2) always comes first.
            var predecessor = seg1;
            var predecessors = seg1.StartNode().EnumerateOutEdgeList();
            while (true)
            {
                // The successor cursor is created again for every predecessor, while the
                // predecessor cursor runs through once.
                var successors = seg2.StartNode().EnumerateInEdgeList();
                var successor = seg2;
                while (true)
                {
                    var current = longestPath.Get(predecessor.Id(), successor.Id());
                    if (current != unknown)
                    {
                        // A known pair is raised to the path into seg1, plus the path out of seg2,
                        // plus 1 for the new gap; for example 3 + 2 + 1 = 6 replaces a current 5
                        // but not a 7.
                        var getWeight = longestPath.Get(predecessor.Id(), seg1.Id()) + longestPath.Get(seg2.Id(), successor.Id()) + 1;
                        if (getWeight > current)
                        {
                            longestPath.Set(predecessor.Id(), successor.Id(), getWeight);
                        }
                    }
                    else
                    {
                        // An unknown pair becomes separated through a new edge with distance 1.
                        var edge = graph.CreateEdge(predecessor.StartNode(), successor.StartNode());
                        longestPath.Set(predecessor.Id(), successor.Id(), 1);
                        SetEdgeMark(edge, 0);
                    }

                    if (!successors.IsValid)
                    {
                        break;
                    }

                    successor = GetSegmentOf(successors.Edge.Target);
                    successors.Advance();
                }

                if (!predecessors.IsValid)
                {
                    return;
                }

                predecessor = GetSegmentOf(predecessors.Edge.Source);
                predecessors.Advance();
            }
        }

        private void BuildSegments(int segmentType, OrthogonalRepresentation constraintSystem)
        {
            var baseGraph = constraintSystem.Graph();
            Direction along;
            Direction against;
            short segmentDirection;
            // along is the direction a segment grows in, and against is the direction that leads
            // back to an earlier node of it; an unknown type is logged and returns before the
            // graph and maps are created.
            switch (segmentType)
            {
                default:
                    Logger.ErrorLine("Constraint Graph Constructor: Unknown type:" + segmentType);
                    return;
                case Forward:
                    along = Direction.Down;
                    against = Direction.Up;
                    segmentDirection = Forward;
                    break;
                case Backward:
                    along = Direction.Right;
                    against = Direction.Left;
                    segmentDirection = Backward;
                    break;
            }

            graph = new Graph2();
            nodeToSegment = graph.CreateNodeMap();
            baseNodeToSegment = baseGraph.CreateNodeMap();
            segments = new ObjectLinkedList();
            nSegments = 0;
            var nodes = baseGraph.GetNodeCursor();
            while (nodes.IsValid)
            {
                var node = nodes.Node;
                // A node with no edge pointing against the segment direction starts a new segment;
                // nodes that have one are only added while a chain is followed from a start node.
                var edge = FindEdgeInDirection(node, against, constraintSystem);
                if (edge == null)
                {
                    var segmentNode = graph.CreateNode();
                    // Ids are handed out consecutively from 0, which segmentsById and the matrices
                    // rely on.
                    var segment = new Segment(segmentNode, nSegments, segmentDirection);
                    segments.Add(segment);
                    nSegments++;
                    nodeToSegment.SetObject(segmentNode, segment);
                    baseNodeToSegment.SetObject(node, segment);
                    segment.AddNode(node);
                    // Follows edges in the along direction one node at a time until
                    // FindEdgeInDirection finds none.
                    edge = FindEdgeInDirection(node, along, constraintSystem);
                    while (edge != null)
                    {
                        node = edge.Target;
                        segment.AddNode(node);
                        baseNodeToSegment.SetObject(node, segment);
                        // Offset and extent keep the largest min and max levels over the chain's
                        // edges; AddMinDistEdge later adds them to each requested gap.
                        segment.Offset(Math.Max(constraintSystem.GetMinLevel(edge), segment.Offset()));
                        segment.Extent(Math.Max(constraintSystem.GetMaxLevel(edge), segment.Extent()));
                        edge = FindEdgeInDirection(node, along, constraintSystem);
                    }
                }

                nodes.Advance();
            }

            // Filled only after all segments exist, so the array can be sized by the final count.
            segmentsById = new Segment[nSegments];
            for (var iterator = segments.GetIterator(); iterator.HasNext;)
            {
                var segment = (Segment)iterator.Next();
                segmentsById[segment.Id()] = segment;
            }

            // These edge maps belong to graph, so they are created after it.
            minDists = graph.CreateEdgeMap();
            edgeMarks = graph.CreateEdgeMap();
        }

        private void BuildEdges(int segmentType, OrthogonalRepresentation constraintSystem)
        {
            // Edge-map mode must be set before the loop below, because AddMinDistEdge only returns
            // a non-null edge in this mode and the mark update uses that edge.
            useMatrix = false;
            var baseGraph = constraintSystem.Graph();
            // Clears every old edge, so a rebuild never keeps a distance from an earlier run.
            for (var oldEdges = graph.GetEdgeCursor(); oldEdges.IsValid; oldEdges.Advance())
            {
                graph.RemoveEdge(oldEdges.Edge);
            }

            Direction positive;
            Direction negative;
            // Distance edges run across segments: Forward segments follow Down edges, so their
            // constraints come from Right and Left edges, and Backward segments take theirs from
            // Down and Up.
            switch (segmentType)
            {
                default:
                    Logger.TraceLineAtLevel(this, 1, "Constraint Graph Constructor: Unknown type:" + segmentType);
                    return;
                case Forward:
                    positive = Direction.Right;
                    negative = Direction.Left;
                    break;
                case Backward:
                    positive = Direction.Down;
                    negative = Direction.Up;
                    break;
            }

            var edges = baseGraph.GetEdgeCursor();
            while (edges.IsValid)
            {
                var edge = edges.Edge;
                // Only ranked base edges give constraints; an edge in the negative direction is
                // read backwards, so a Left edge from A to B yields a distance from B's segment to
                // A's.
                if (constraintSystem.HasRank(edge))
                {
                    Segment from = null;
                    Segment to = null;
                    if (constraintSystem.GetDirectionOf(edge).IsSameAs(positive))
                    {
                        from = GetSegment(edge.Source);
                        to = GetSegment(edge.Target);
                    }

                    if (constraintSystem.GetDirectionOf(edge).IsSameAs(negative))
                    {
                        from = GetSegment(edge.Target);
                        to = GetSegment(edge.Source);
                    }

                    // Edges in neither direction leave both ends null and add nothing.
                    if (from != null && to != null)
                    {
                        var minDistEdge = AddMinDistEdge(from, to, constraintSystem.GetRank(edge));
                        // The mark keeps the largest weight among all base edges mapped onto this
                        // segment pair; the weight is truncated to int.
                        var weight = (int)constraintSystem.GetWeight(edge);
                        if (GetEdgeMark(minDistEdge) < weight)
                        {
                            SetEdgeMark(minDistEdge, weight);
                        }
                    }
                }

                edges.Advance();
            }

            var connections = constraintSystem.Components();
            while (connections.IsValid)
            {
                var connection = (Connection)connections.Current;
                // Connections of Length 2 are skipped here; every other one adds its source offset
                // as a gap between the segments of its ends, oriented as above.
                if (connection.Length() != 2)
                {
                    Segment from = null;
                    Segment to = null;
                    if (connection.Direction().IsSameAs(positive))
                    {
                        from = GetSegment(connection.Source());
                        to = GetSegment(connection.Target());
                    }

                    if (connection.Direction().IsSameAs(negative))
                    {
                        from = GetSegment(connection.Target());
                        to = GetSegment(connection.Source());
                    }

                    if (from != null && to != null)
                    {
                        AddMinDistEdge(from, to, connection.SourceOffset());
                    }
                }

                connections.Advance();
            }
        }

        /// <summary>
        ///     Calculate the longest path between all pairs of segments.
        /// </summary>
        public virtual void ComputeAllPairLongestPaths()
        {
            Logger.TraceLineAtLevel(this, 3, "-----> All Pair Longest Path:");
            // From here on distances are read from the matrix, and AddMinDistEdge writes there.
            useMatrix = true;
            longestPath = new LengthMatrix(nSegments);
            // Off-diagonal pairs start unknown and each segment is 0 from itself.
            for (var i = 0; i < nSegments; i++)
            {
                for (var j = 0; j < nSegments; j++)
                {
                    if (i != j)
                    {
                        longestPath.Set(i, j, unknown);
                    }
                    else
                    {
                        longestPath.Set(i, j, 0);
                    }
                }
            }

            // Direct edges seed the matrix with their distances, truncated to int.
            for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
            {
                var edge = edges.Edge;
                longestPath.Set(GetSegmentOf(edge.Source).Id(), GetSegmentOf(edge.Target).Id(), (int)minDists.GetDoubleValue(edge));
            }

            // Nodes are taken in TopologicalSort order; for node u and each listed edge to v with
            // weight w, every k with a known path(k,u) gets path(k,v) = max(path(k,v), path(k,u) +
            // w). For example path(k,u) = 4 and w = 3 raise path(k,v) from unknown or 5 to 7.
            var nodes = GraphSorting.TopologicalSort(graph).GetNodeCursor();
            while (nodes.IsValid)
            {
                var node = nodes.Node;
                var getId = GetSegmentOf(node).Id();
                var neighbours = node.EnumerateInEdgeList();
                while (neighbours.IsValid)
                {
                    var target = neighbours.Edge.Target;
                    var getId2 = GetSegmentOf(target).Id();
                    var getWeight = longestPath.Get(getId, getId2);
                    for (var k = 0; k < nSegments; k++)
                    {
                        // Unknown rows are skipped, which also keeps int.MaxValue out of the
                        // addition.
                        if (longestPath.Get(k, getId) >= unknown)
                        {
                            continue;
                        }

                        var length = longestPath.Get(k, getId) + getWeight;
                        if (length <= longestPath.Get(k, getId2) && longestPath.Get(k, getId2) != unknown)
                        {
                            continue;
                        }

                        // A newly reached pair also gets a graph edge from k's segment node to v,
                        // so every pair that becomes known here gains an edge in the graph.
                        if (longestPath.Get(k, getId2) == unknown)
                        {
                            graph.CreateEdge(segmentsById[k].StartNode(), target);
                        }

                        longestPath.Set(k, getId2, length);
                    }

                    neighbours.Advance();
                }

                nodes.Advance();
            }
        }

        /// <summary>
        ///     Remove the edges that are implied by longer paths.
        /// </summary>
        public virtual void ComputeTransitiveReduction()
        {
            Logger.TraceLineAtLevel(this, 3, "-----> Transitive Reduction:");
            // Needs ComputeAllPairLongestPaths first, since it reads longestPath. IsAcyclic writes
            // a number per node index into array, and each edge takes its target's number as its
            // rank.
            var array = new int[graph.NodeTally];
            GraphSorting.IsAcyclic(graph, array);
            Logger.TraceLineAtLevel(this, 4, "Number edges:");
            var ranks = graph.CreateEdgeMap();
            for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
            {
                var edge = edges.Edge;
                var rank = array[edge.Target.Index];
                ranks.SetInt(edge, rank);
            }

            Logger.TraceLineAtLevel(this, 4, "Sort edges around nodes:");
            // Each node's out-edges are sorted with DistanceComparer by target rank, lowest first.
            IComparer comperator = new DistanceComparer(ranks);
            for (var nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance())
            {
                var node = nodeCursor.Node;
                Logger.TraceLineAtLevel(this, 5, "Sort: " + GetSegmentOf(node));
                if (node.OutDegree > 0)
                {
                    node.SortOutEdges(comperator);
                }
            }

            // Passes the temporary rank map to RegisterEdgeMap once sorting no longer needs it.
            graph.RegisterEdgeMap(ranks);
            // longestPath2 holds, for each processed node, the longest distances reachable through
            // the edges kept so far.
            var longestPath2 = new LengthMatrix(nSegments);
            var neighbours = GraphSorting.TopologicalSort(graph).GetNodeCursor();
            neighbours.Reset();
            while (neighbours.IsValid)
            {
                var node = neighbours.Node;
                Logger.TraceLineAtLevel(this, 4, "Examing node: " + GetSegmentOf(node));
                var getId = GetSegmentOf(node).Id();
                for (var i = 0; i < nSegments; i++)
                {
                    // The node's row is reset to unknown, with 0 on the diagonal, before its edges
                    // are examined.
                    longestPath2.Set(getId, i, unknown);
                }

                longestPath2.Set(getId, getId, 0);
                var edges = node.EnumerateInEdgeList();
                while (edges.IsValid)
                {
                    var edge = edges.Edge;
                    var id = GetSegmentOf(edge.Target).Id();
                    var weight = longestPath.Get(getId, id);
                    Logger.TraceLineAtLevel(this, 4, "Examing edge: " + GetSegmentOf(edge.Target) + " W: " + weight);
                    // An edge is removed when kept edges already give a distance to its target at
                    // least as large as its own; a kept path of 7 removes an edge of weight 6 or 7
                    // but not one of 8.
                    if (longestPath2.Get(getId, id) != unknown && longestPath2.Get(getId, id) >= weight)
                    {
                        graph.RemoveEdge(edge);
                        Logger.TraceLineAtLevel(this, 4, "Remove Edge ! ");
                    }
                    else
                    {
                        // A kept edge extends the row: for every j known from the target, weight
                        // plus longestPath(target, j) is stored if it is larger.
                        for (var j = 0; j < nSegments; j++)
                        {
                            if (longestPath2.Get(id, j) == unknown)
                            {
                                continue;
                            }

                            var length = longestPath.Get(id, j) + weight;
                            if (longestPath2.Get(getId, j) == unknown || longestPath2.Get(getId, j) < length)
                            {
                                longestPath2.Set(getId, j, length);
                            }
                        }
                    }

                    edges.Advance();
                }

                // Remove2 is the only call in this loop that moves the node cursor, so the loop
                // depends on it to end.
                neighbours.Remove2();
            }
        }

        private void BuildMinDistEdges(int segmentType, OrthogonalRepresentation constraintSystem)
        {
            Logger.TraceLineAtLevel(this, 5, "Init max-dist graph: ");
            // A fresh node map on each run, so entries from an earlier Initialize are not kept.
            minDistEdges = graph.CreateNodeMap();
            Direction positive;
            Direction negative;
            switch (segmentType)
            {
                default:
                    Logger.TraceLineAtLevel(this, 5, "Constraint Graph Constructor: Unknown type:" + segmentType);
                    return;
                case Forward:
                    positive = Direction.Right;
                    negative = Direction.Left;
                    break;
                case Backward:
                    positive = Direction.Down;
                    negative = Direction.Up;
                    break;
            }

            var connections = constraintSystem.Components();
            while (connections.IsValid)
            {
                var connection = (Connection)connections.Current;
                // Only connections of Length 1 are skipped here, whereas BuildEdges skips Length
                // 2.
                if (connection.Length() != 1)
                {
                    Segment from = null;
                    Segment to = null;
                    if (connection.Direction().IsSameAs(positive))
                    {
                        from = GetSegment(connection.Source());
                        to = GetSegment(connection.Target());
                    }

                    if (connection.Direction().IsSameAs(negative))
                    {
                        from = GetSegment(connection.Target());
                        to = GetSegment(connection.Source());
                    }

                    if (from != null && to != null)
                    {
                        // The same object is stored under the start nodes of both segments; when a
                        // segment takes part in several connections, the last one processed is
                        // kept.
                        var minDistEdge = new MinDistEdge(from, to, connection.SourceOffset());
                        minDistEdges.SetObject(from.StartNode(), minDistEdge);
                        minDistEdges.SetObject(to.StartNode(), minDistEdge);
                    }
                }

                connections.Advance();
            }
        }

        internal virtual string DescribeSegments()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("Segments of type: " + type + "\n");
            for (var cursor = segments.GetCursor(); cursor.IsValid; cursor.Advance())
            {
                stringBuilder.Append(cursor.Current.ToString() + "\n");
            }

            return stringBuilder.ToString();
        }

        internal virtual string DescribeMinDist()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("Min Dist relations: " + type + "\n");
            for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
            {
                var edge = edges.Edge;
                var from = GetSegmentOf(edge.Source);
                var to = GetSegmentOf(edge.Target);
                // GetMinDistValue throws outside matrix mode, so this text can only be built after
                // ComputeAllPairLongestPaths.
                stringBuilder.Append(edge.ToString() + " " + GetMinDistValue(from, to) + "\n");
            }

            return stringBuilder.ToString();
        }

        private Edge FindEdgeInDirection(Vertex node, Direction direction, OrthogonalRepresentation constraintSystem)
        {
            // Returns the first edge from the node's EnumerateInEdgeList whose direction matches,
            // or null when none does.
            var edges = node.EnumerateInEdgeList();
            while (edges.IsValid)
            {
                var edge = edges.Edge;
                if (constraintSystem.GetDirectionOf(edge).IsSameAs(direction))
                {
                    return edge;
                }

                edges.Advance();
            }

            return null;
        }

        public virtual Graph2 Graph => graph;

        private sealed class DistanceComparer : IComparer
        {
            private readonly IMutablePropertyStore ranks;

            public DistanceComparer(IMutablePropertyStore ranks)
            {
                this.ranks = ranks;
            }

            int IComparer.Compare(object x, object y)
            {
                var edge = (Edge)x;
                var edge2 = (Edge)y;
                // Orders edges by ascending rank by subtracting the stored integer ranks.
                return ranks.GetIntValue(edge) - ranks.GetIntValue(edge2);
            }
        }
    }
}
