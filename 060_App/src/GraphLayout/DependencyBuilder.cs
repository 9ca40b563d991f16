/*
 * Finds pairs of segments, one from each of two constraint graphs, that touch a common face but
 * are not yet kept apart by either graph, and records them as edges of a dependency graph. The
 * constructor links each segment to segments of the other graph, and SetConstraintSystem must
 * supply the representation. BuildDependencies then adds one node per segment, switches both
 * constraint graphs to matrix mode with ComputeAllPairLongestPaths, and fills the graph. Pairs
 * that some graph already separates are dropped, pairs with exactly one possible ordering are
 * separated at once, and the edges that remain are what DependencyPairs reports. SumEdgeLengths
 * separately measures a layout by summing position differences along Right and Down edges.
 */
using System;
using System.Text;
using Collections;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
    /// <summary>
    /// Builds the dependency graph between segments of two constraint graphs and contains auxiliary functions.
    /// </summary>
    internal class DependencyBuilder
    {
        /// <summary>
        /// Must be set through SetConstraintSystem before BuildDependencies, which reads its faces
        /// and its graph.
        /// </summary>
        protected OrthogonalRepresentation constraintSystem;

        protected ConstraintGraph forward;

        protected ConstraintGraph backward;

        /// <summary>
        /// Dependency graph with one node per segment of both constraint graphs; its edges go from
        /// a forward segment to a backward segment.
        /// </summary>
        protected Graph2 graph;

        /// <summary>
        /// Maps dependency-graph nodes back to their segments.
        /// </summary>
        protected IMutableStore nodeToSegment;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="forward">The constraint graph for the first direction.</param>
        /// <param name="backward">The constraint graph for the second direction.</param>
        public DependencyBuilder(ConstraintGraph forward, ConstraintGraph backward)
        {
            this.forward = forward;
            this.backward = backward;
            // Neighbour links are set up at construction, so both constraint graphs must already
            // hold their segments.
            LinkAllNeighbors();
        }

        public virtual void SetConstraintSystem(OrthogonalRepresentation value)
        {
            constraintSystem = value;
        }

        public virtual ObjectLinkedList DependencyPairs
        {
            get
            {
                // Builds a new list on each call; each item is a two-element array holding the
                // source and target segment of one dependency edge.
                var pairs = new ObjectLinkedList();
                for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
                {
                    var edge = edges.Edge;
                    pairs.Add(new Segment[2]
                    {
                        GetSegment(edge.Source), GetSegment(edge.Target)
                    });
                }

                return pairs;
            }
        }

        public virtual void BuildDependencies()
        {
            graph = new Graph2();
            nodeToSegment = graph.CreateNodeMap();
            // Each segment's EndNode is pointed at its node in this new graph, which is how
            // dependency edges are later tied to segments.
            AddSegmentNodes(forward);
            AddSegmentNodes(backward);
            Logger.TraceLineAtLevel(this, 3, "-->> All Pair longest path");
            // Matrix mode is required here: AreSeparated, used by every separation check, throws
            // without it.
            forward.ComputeAllPairLongestPaths();
            backward.ComputeAllPairLongestPaths();
            Logger.TraceLineAtLevel(this, 3, "-->> Init Dependency Graph");
            BuildDependencyGraph();
            Logger.TraceLineAtLevel(this, 5, DescribeDependencies);
        }

        protected virtual Segment GetSegment(Vertex node)
        {
            return (Segment)nodeToSegment.GetValue(node);
        }

        protected virtual bool CanSeparate(Segment seg1, Segment seg2)
        {
            // True when either graph already keeps the pair apart in one of four ways: against
            // seg2's Previous or Next in forward, or seg1's Previous or Next in backward.
            if (!forward.AreSeparated(seg1, seg2.Previous()) && !forward.AreSeparated(seg2.Next(), seg1) && !backward.AreSeparated(seg2, seg1.Previous()) && !backward.AreSeparated(seg1.Next(), seg2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Get the orderings that would separate the given segments.
        /// </summary>
        /// <param name="seg1"> the first segment</param>
        /// <param name="seg2"> the second segment</param>
        /// <returns> the list of orderings that separate the given segments.</returns>
        public virtual IObjectList GetSeparations(Segment seg1, Segment seg2)
        {
            // Each of the four orderings is offered only when its pair is not yet separated in
            // that graph, so the list holds from 0 to 4 entries.
            var list = new ObjectList(4);
            if (!forward.AreSeparated(seg2.Previous(), seg1))
            {
                list.Add(new SegmentOrdering(seg1, seg2.Previous(), forward));
            }

            if (!forward.AreSeparated(seg1, seg2.Next()))
            {
                list.Add(new SegmentOrdering(seg2.Next(), seg1, forward));
            }

            if (!backward.AreSeparated(seg1.Previous(), seg2))
            {
                list.Add(new SegmentOrdering(seg2, seg1.Previous(), backward));
            }

            if (!backward.AreSeparated(seg2, seg1.Next()))
            {
                list.Add(new SegmentOrdering(seg1.Next(), seg2, backward));
            }

            return list;
        }

        /// <summary>
        /// Separate the given segments if exactly one ordering can do it.
        /// </summary>
        /// <param name="seg1">The first segment.</param>
        /// <param name="seg2">The second segment.</param>
        /// <returns>True if the segments were separated, otherwise false.</returns>
        protected virtual bool TrySeparate(Segment seg1, Segment seg2)
        {
            var separations = GetSeparations(seg1, seg2);
            // With no option an error goes to standard error; with exactly one it is applied at
            // once; with two or more the choice is left open and false is returned.
            switch (separations.Count)
            {
                case 0:
                    Console.Error.WriteLine("ERROR: No Possibilities to separate Segments: " + seg1 + " " + seg2);
                    break;
                case 1:
                {
                    var ordering = (SegmentOrdering)separations.GetElementAt(0);
                    ordering.Apply();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Make the dependency graph.
        /// </summary>
        private void BuildDependencyGraph()
        {
            // A cell (forward Id, backward Id) becomes 1 when both segments touch a common face.
            var matrix = new LengthMatrix(forward.SegmentCount, backward.SegmentCount);
            Logger.TraceLineAtLevel(this, 3, "Init Dependency Matrix");
            var forwardSegments = new ObjectLinkedList();
            var backwardSegments = new ObjectLinkedList();
            // The seen flags keep each segment once per face and are cleared before every face.
            var seenBackward = new bool[backward.SegmentCount];
            var seenForward = new bool[forward.SegmentCount];
            var faces = constraintSystem.Faces();
            while (faces.IsValid)
            {
                var face = faces.GetEntry();
                forwardSegments.Clear();
                backwardSegments.Clear();
                for (var i = 0; i < seenBackward.Length; i++)
                {
                    seenBackward[i] = false;
                }

                for (var j = 0; j < seenForward.Length; j++)
                {
                    seenForward[j] = false;
                }

                var faceEdges = face.GetCursor();
                while (faceEdges.IsValid)
                {
                    // Each face edge contributes the segments of its source node in both graphs.
                    var source = faceEdges.Edge.Source;
                    var segment = backward.GetSegment(source);
                    if (!seenBackward[segment.Id()])
                    {
                        backwardSegments.Add(segment);
                        seenBackward[segment.Id()] = true;
                    }

                    segment = forward.GetSegment(source);
                    if (!seenForward[segment.Id()])
                    {
                        forwardSegments.Add(segment);
                        seenForward[segment.Id()] = true;
                    }

                    faceEdges.Advance();
                }

                for (var firsts = forwardSegments.GetIterator(); firsts.HasNext;)
                {
                    var first = (Segment)firsts.Next();
                    for (var seconds = backwardSegments.GetIterator(); seconds.HasNext;)
                    {
                        var second = (Segment)seconds.Next();
                        matrix.Set(first.Id(), second.Id(), 1);
                    }
                }

                faces.Advance();
            }

            // Pairs that share a node are reset to 0, so segments meeting at a node never become
            // dependencies.
            for (var nodes = constraintSystem.Graph().GetNodeCursor(); nodes.IsValid; nodes.Advance())
            {
                var node = nodes.Node;
                matrix.Set(forward.GetSegment(node).Id(), backward.GetSegment(node).Id(), 0);
            }

            // Clears any edges left in the dependency graph before new ones are added.
            var oldEdges = graph.GetEdgeCursor();
            oldEdges.Reset();
            while (oldEdges.IsValid)
            {
                graph.RemoveEdge(oldEdges.Edge);
                oldEdges.Remove2();
            }

            for (var firsts = forward.EnumerateSegments(); firsts.HasNext;)
            {
                var first = (Segment)firsts.Next();
                for (var seconds = backward.EnumerateSegments(); seconds.HasNext;)
                {
                    var second = (Segment)seconds.Next();
                    if (matrix.Get(first.Id(), second.Id()) == 1)
                    {
                        // Edges run from the forward segment to the backward segment through their
                        // EndNode nodes.
                        graph.CreateEdge(first.EndNode(), second.EndNode());
                    }
                }
            }

            for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
            {
                var edge = edges.Edge;
                var from = GetSegment(edge.Source);
                var to = GetSegment(edge.Target);
                // Pairs that some graph already separates need no decision and are dropped.
                if (CanSeparate(from, to))
                {
                    graph.RemoveEdge(edge);
                }
            }

            Logger.TraceLineAtLevel(this, 3, "Check for simple Extensions");
            // Repeats whole passes until one separates nothing; on each remaining edge TrySeparate
            // applies the ordering when it is the only one, and that edge is removed.
            var changed = true;
            while (changed)
            {
                changed = false;
                for (var edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
                {
                    var edge = edges.Edge;
                    var from = GetSegment(edge.Source);
                    var to = GetSegment(edge.Target);
                    if (TrySeparate(from, to))
                    {
                        changed = true;
                        graph.RemoveEdge(edge);
                    }
                }
            }
        }

        private void AddSegmentNodes(ConstraintGraph constraintGraph)
        {
            for (var segments = constraintGraph.EnumerateSegments(); segments.HasNext;)
            {
                var segment = (Segment)segments.Next();
                var node = graph.CreateNode();
                segment.EndNode(node);
                nodeToSegment.SetObject(node, segment);
            }
        }

        public virtual string DescribeDependencies
        {
            get
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append("Dependencies: ");
                for (var cursor = DependencyPairs.GetCursor(); cursor.IsValid; cursor.Advance())
                {
                    var pair = (Segment[])cursor.Current;
                    stringBuilder.Append(pair[0] + " -> " + pair[1] + "\n");
                }

                return stringBuilder.ToString();
            }
        }

        private void LinkAllNeighbors()
        {
            LinkNeighbors(forward, backward);
            LinkNeighbors(backward, forward);
        }

        private void LinkNeighbors(ConstraintGraph source, ConstraintGraph other)
        {
            for (var segments = source.EnumerateSegments(); segments.HasNext;)
            {
                var segment = (Segment)segments.Next();
                // Takes the cursor's current node before and after Reset, and links the segment to
                // the segments of the other graph that hold those two nodes.
                var nodes = segment.Nodes().GetCursor();
                var firstNode = (Vertex)nodes.Current;
                nodes.Reset();
                var lastNode = (Vertex)nodes.Current;
                segment.SetNeighbors(other.GetSegment(firstNode), other.GetSegment(lastNode));
            }
        }

        /// <summary>
        /// Adds target minus source position for each Right edge using horizontal segments and for
        /// each Down edge using vertical ones; segments at positions 2 and 7 add 5. Edges in other
        /// directions add nothing.
        /// </summary>
        public static int SumEdgeLengths(OrthogonalRepresentation representation, ConstraintGraph horizontal, ConstraintGraph vertical)
        {
            var sum = 0;
            var edges = representation.Graph().GetEdgeCursor();
            while (edges.IsValid)
            {
                var edge = edges.Edge;
                if (representation.GetDirectionOf(edge).IsSameAs(Direction.Right))
                {
                    var from = horizontal.GetSegment(edge.Source);
                    var to = horizontal.GetSegment(edge.Target);
                    sum = sum + to.Position() - from.Position();
                }

                if (representation.GetDirectionOf(edge).IsSameAs(Direction.Down))
                {
                    var from = vertical.GetSegment(edge.Source);
                    var to = vertical.GetSegment(edge.Target);
                    sum = sum + to.Position() - from.Position();
                }

                edges.Advance();
            }

            return sum;
        }
    }
}
