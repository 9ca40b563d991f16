/*
 * Builds a planar embedding of the graph held by the EdgeRecoverer given to SetOwner. It uses the
 * EdgeOrientation given to SetLimit for edge labels and for each node's first incoming and first
 * outgoing edge. Expand drives the whole pass: it strips self loops and merges parallel edges,
 * runs an UpwardPlanarizer that splits off edges to insert and hidden edges, routes the
 * insertions, repairs first-edge pointers, routes the hidden edges by cost, optionally reroutes,
 * and restores the planarizer's root edges. SetOwner, SetLimit and the edge-set setters are
 * expected before Expand, and the timing and count properties hold values only after it.
 */
using System;
using GraphAlgorithms;
using FlowSupport;

namespace GraphLayout;

internal class PlanarEmbedder : IRangeBoundary
{
    /// <summary>
    /// Graph and embedding being changed in place; Expand throws at its start if SetOwner was never
    /// called.
    /// </summary>
    private EdgeRecoverer planarMap;

    private EdgeOrientation orientation;

    private IMutablePropertyStore dummyEdges;

    private IMutablePropertyStore edgeSetOne;

    private IMutablePropertyStore edgeSetTwo;

    private IMutablePropertyStore edgeSetThree;

    private IMutableStore nodeEdges;

    private IMutablePropertyStore edgeSetFour;

    private bool allowRandomization;

    private bool reroutingEnabled;

    /// <summary>
    /// The value -1 is logged as no bound by LogSettings, and the value is passed unchanged to
    /// EdgeRerouter3.RerouteEdges when rerouting is on.
    /// </summary>
    private int rerouteIterations = -1;

    /// <summary>
    /// Handed to the UpwardPlanarizer as its MaxIterations.
    /// </summary>
    private int randomizationBound = 50;

    /// <summary>
    /// Reset before each timed phase; Elapsed is then stored into planarizeTime, embedTime or
    /// rerouteTime.
    /// </summary>
    private PausableTimer timer;

    private int planarizeTime;

    private int embedTime;

    private int rerouteTime;

    private int insertedCount;

    private int hiddenCount;

    /// <summary>
    /// Gates every check in CheckPreconditions; while false those checks return at once.
    /// </summary>
    private bool checkConsistency;

    public PlanarEmbedder()
    {
        orientation = null;
        dummyEdges = null;
        edgeSetOne = null;
        edgeSetTwo = null;
        edgeSetThree = null;
        nodeEdges = null;
        edgeSetFour = null;
        timer = new PausableTimer();
    }

    public virtual void SetOwner(EdgeRecoverer recoverer)
    {
        planarMap = recoverer;
    }

    public virtual bool ReroutingEnabled
    {
        set
        {
            reroutingEnabled = value;
        }
    }

    public virtual int RerouteIterations
    {
        get
        {
            return rerouteIterations;
        }
        set
        {
            rerouteIterations = value;
        }
    }

    public virtual bool AllowRandomization
    {
        get
        {
            return allowRandomization;
        }
        set
        {
            allowRandomization = value;
        }
    }

    public virtual int RandomizationBound
    {
        get
        {
            return randomizationBound;
        }
        set
        {
            randomizationBound = value;
        }
    }

    public virtual void SetLimit(EdgeOrientation edgeOrientation)
    {
        orientation = edgeOrientation;
    }

    public virtual IMutablePropertyStore EdgeSetOne
    {
        set
        {
            edgeSetOne = value;
        }
    }

    public virtual IMutableStore NodeEdges
    {
        set
        {
            nodeEdges = value;
        }
    }

    public virtual IMutablePropertyStore DummyEdges
    {
        set
        {
            dummyEdges = value;
        }
    }

    public virtual IMutablePropertyStore EdgeSetThree
    {
        set
        {
            edgeSetThree = value;
        }
    }

    public virtual IMutablePropertyStore EdgeSetTwo
    {
        set
        {
            edgeSetTwo = value;
        }
    }

    public virtual IMutablePropertyStore EdgeSetFour
    {
        set
        {
            edgeSetFour = value;
        }
    }

    public virtual int PlanarizeTime
    {
        get
        {
            return planarizeTime;
        }
    }

    public virtual int EmbedTime
    {
        get
        {
            return embedTime;
        }
    }

    public virtual int RerouteTime
    {
        get
        {
            return rerouteTime;
        }
    }

    public virtual int InsertedCount
    {
        get
        {
            return insertedCount;
        }
    }

    public virtual int HiddenCount
    {
        get
        {
            return hiddenCount;
        }
    }

    public virtual void Expand()
    {
        LogSettings();
        if (planarMap == null)
        {
            throw new Exception("Forgot to set PlanarInformation!");
        }

        // Binds the orientation to this map before any label is read; orientation must already be
        // set through SetLimit, or this call throws a NullReferenceException.
        orientation.PlanarMap(planarMap);
        IMutablePropertyStore inserted = planarMap.Graph().CreateEdgeMap();
        ITypedAccessor labels = orientation.LabelComparer();
        // Self loops leave the graph before anything else and come back through ReinsertEdges,
        // both on the early return and after routing.
        SelfLoopPlanarizer selfLoops = new SelfLoopPlanarizer(planarMap);
        selfLoops.RemoveSelfLoops();
        // Edges labeled 0 before planarization are kept aside; only this list is passed to the
        // optional rerouting step.
        EdgeList2 undirected = new EdgeList2();
        IEdgeCursor edgeCursor = planarMap.Graph().GetEdgeCursor();
        while (edgeCursor.IsValid)
        {
            Edge edge = edgeCursor.Edge;
            if (orientation.GetEdgeLabel(edge) == 0)
            {
                undirected.Add(edge);
            }

            edgeCursor.Advance();
        }

        // Tested after self loops are gone, so a graph made only of self loops also takes this
        // path: the loops go back and the first enumerated face becomes the outer face.
        if (planarMap.Graph().EdgeCount == 0)
        {
            selfLoops.ReinsertEdges();
            planarMap.SetOuterFace(planarMap.EnumerateFaces().GetEntry());
            return;
        }

        // Parallel edges are merged here and brought back by SplitEdges and RestoreGraph once the
        // planarizer's edge lists exist.
        ParallelEdgeMerger merger = new ParallelEdgeMerger(planarMap.Graph(), labels, edgeSetOne);
        merger.MergeParallelEdges();
        // planarizeTime covers building and running the planarizer, because the timer is reset
        // just before it.
        timer.Reset();
        IEditableContainer planarizer = new UpwardPlanarizer();
        ((UpwardPlanarizer)planarizer).RandomizeOrder = allowRandomization;
        ((UpwardPlanarizer)planarizer).MaxIterations = randomizationBound;
        planarizer.SetModel(orientation);
        planarizer.SetStyle(edgeSetOne);
        planarizer.AddChild(planarMap);
        planarizeTime = (int)timer.Elapsed();
        // Does nothing unless checkConsistency is set; otherwise it needs a valid embedding, an
        // outer face, a label on every edge and the st-graph property.
        CheckPreconditions(true, true);
        EdgeList2 hidden = new EdgeList2();
        EdgeList2 toInsert = new EdgeList2();
        // Edges the planarizer left out are sorted by their label value: 0 goes to hidden, which
        // is routed later by cost, and any other value goes to toInsert, which is routed one edge
        // at a time between source and sink.
        IEdgeCursor contentCursor = planarizer.GetContent().GetCursor2();
        while (contentCursor.IsValid)
        {
            Edge contentEdge = contentCursor.Edge;
            if (labels.GetIntValue(contentEdge) == 0)
            {
                hidden.Add(contentEdge);
            }
            else
            {
                toInsert.Add(contentEdge);
            }

            contentCursor.Advance();
        }

        merger.SplitEdges(planarMap, hidden, toInsert);
        merger.RestoreGraph();
        SwapFinder swapFinder = new SwapFinder(nodeEdges, orientation, dummyEdges);
        swapFinder.FindSwaps(planarMap);
        EdgeList2 rootEdges = planarizer.GetRoot();
        // Root edges and their twins are flagged as inserted. CostFilter then charges 1 for them,
        // RerouteEdges keeps first pointers off them, and their labels are cleared there.
        IEdgeCursor rootCursor = rootEdges.GetCursor2();
        while (rootCursor.IsValid)
        {
            inserted.SetBool(rootCursor.Edge, true);
            inserted.SetBool(planarMap.GetTwin(rootCursor.Edge), true);
            rootCursor.Advance();
        }

        // The rule listens to the map from here until the last line of Expand, so it sees every
        // change made by routing, rerouting and restoring.
        IArrayMutator conflictRule = new ConflictRuleTwo(planarMap, edgeSetOne, edgeSetThree, inserted, dummyEdges, edgeSetFour);
        planarMap.AddListener(conflictRule);
        Vertex sink = planarizer.GetSinkNode();
        Vertex source = planarizer.GetSourceNode();
        timer.Reset();
        RoutingBuilder2 routingBuilder = new RoutingBuilder2(planarMap, orientation, source, sink);
        routingBuilder.HighCostFilter(edgeSetOne);
        routingBuilder.LowCostFilter(edgeSetTwo);
        // Recorded before the loop, because the loop pops toInsert until it is empty.
        insertedCount = toInsert.Count;
        while (!toInsert.Empty)
        {
            Edge edge = (Edge)toInsert.PopFirst();
            routingBuilder.CreateRoute(edge, toInsert, rootEdges);
            // Checked after every single route, so a consistency failure is raised right after the
            // edge that caused it.
            CheckPreconditions(true, true);
        }

        RerouteEdges(orientation, inserted, source, sink);
        selfLoops.ReinsertEdges();
        // Model edges from the planarizer and all their segments lose their labels here, and each
        // node's first pointers move to the next edge that still carries the right label.
        UpdateFirstEdges(planarizer.GetModel());
        swapFinder.ApplySwaps(planarMap);
        EdgeRouter3 edgeRouter = new EdgeRouter3(planarMap);
        // Inserted edges cost 1 and every other edge costs 10, so the router sees inserted edges
        // as ten times cheaper.
        IMutablePropertyStore costs = new CostFilter(this, inserted);
        edgeRouter.SetCostProvider(costs);
        edgeRouter.RouteAll(hidden);
        // From here on only planarity and the outer face are checked; edge directions and the st
        // property are no longer required.
        CheckPreconditions(false, false);
        hiddenCount = hidden.Count;
        // embedTime spans route building, first-edge repair, self-loop reinsertion, swaps and
        // hidden-edge routing.
        embedTime = (int)timer.Elapsed();
        timer.Reset();
        // When rerouting is off, rerouteTime only measures the gap between these two timer calls.
        if (reroutingEnabled)
        {
            edgeRouter.RerouteEdges(rerouteIterations, undirected);
        }

        rerouteTime = (int)timer.Elapsed();
        // The embedding is rebuilt after routing; RestoreHiddenEdges rebuilds it once more, but
        // only when root edges exist.
        planarMap.RunEmbedding();
        RestoreHiddenEdges(rootEdges, inserted);
        planarMap.Graph().RegisterEdgeMap(inserted);
        planarMap.RemoveListener(conflictRule);
    }

    /// <summary>
    /// First, for every node except source and sink, it recomputes first incoming and first
    /// outgoing from the cyclic edge order. Then it moves each node's first pointers off edges
    /// flagged as inserted. Last, it clears the labels of all inserted edges; this comes at the end
    /// because both earlier scans read those labels.
    /// </summary>
    public virtual void RerouteEdges(EdgeOrientation edgeOrientation, IMutablePropertyStore inserted, Vertex source, Vertex sink)
    {
        Graph2 graph = planarMap.Graph();
        INodeCursor nodeCursor = graph.GetNodeCursor();
        while (nodeCursor.IsValid)
        {
            Vertex node = nodeCursor.Node;
            // Skips label-0 edges to reach the first labeled edge, walks on to the first edge of
            // the opposite label, then back round to the first edge of the starting label. Each of
            // those run starts becomes first incoming (label 2) or first outgoing (any other
            // label). Example: labels 1,1,2,2 around a node give first incoming at the first 2 and
            // first outgoing at the first 1.
            if (!source.Equals((object)node) && !sink.Equals((object)node))
            {
                IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
                while (edgeCursor.IsValid && edgeOrientation.GetEdgeLabel(edgeCursor.Edge) == 0)
                {
                    edgeCursor.MoveForwardWrap();
                }

                int firstLabel = edgeOrientation.GetEdgeLabel(edgeCursor.Edge);
                int oppositeLabel = ((firstLabel == 2) ? 1 : 2);
                while (edgeCursor.IsValid && edgeOrientation.GetEdgeLabel(edgeCursor.Edge) != oppositeLabel)
                {
                    edgeCursor.MoveForwardWrap();
                }

                if (edgeOrientation.GetEdgeLabel(edgeCursor.Edge) == 2)
                {
                    edgeOrientation.SetFirstIncoming(nodeCursor.Node, edgeCursor.Edge);
                }
                else
                {
                    edgeOrientation.SetFirstOutgoing(nodeCursor.Node, edgeCursor.Edge);
                }

                while (edgeCursor.IsValid && edgeOrientation.GetEdgeLabel(edgeCursor.Edge) != firstLabel)
                {
                    edgeCursor.MoveForwardWrap();
                }

                if (edgeOrientation.GetEdgeLabel(edgeCursor.Edge) == 2)
                {
                    edgeOrientation.SetFirstIncoming(nodeCursor.Node, edgeCursor.Edge);
                }
                else
                {
                    edgeOrientation.SetFirstOutgoing(nodeCursor.Node, edgeCursor.Edge);
                }
            }

            // Applies to every node, source and sink included. It walks forward from the current
            // first outgoing through the label-1 run and keeps the first edge not flagged
            // inserted. The pointer stays null if the run ends or wraps round before such an edge
            // is found.
            Edge firstOut = orientation.GetFirstOutgoing(node);
            if (firstOut != null)
            {
                orientation.SetFirstOutgoing(node, null);
                IEdgeCursor outCursor = node.EnumerateInEdgeListFrom(firstOut);
                while (true)
                {
                    Edge edge = outCursor.Edge;
                    if (orientation.GetEdgeLabel(edge) != 1)
                    {
                        break;
                    }

                    if (!inserted.GetBoolValue(edge))
                    {
                        orientation.SetFirstOutgoing(node, edge);
                        break;
                    }

                    outCursor.MoveForwardWrap();
                    if (outCursor.Edge == firstOut)
                    {
                        break;
                    }
                }
            }

            // Same scan over the label-2 run that starts at the first incoming edge.
            Edge firstIn = orientation.GetFirstIncoming(node);
            if (firstIn != null)
            {
                orientation.SetFirstIncoming(node, null);
                IEdgeCursor inCursor = node.EnumerateInEdgeListFrom(firstIn);
                while (true)
                {
                    Edge edge = inCursor.Edge;
                    if (orientation.GetEdgeLabel(edge) != 2)
                    {
                        break;
                    }

                    if (!inserted.GetBoolValue(edge))
                    {
                        orientation.SetFirstIncoming(node, edge);
                        break;
                    }

                    inCursor.MoveForwardWrap();
                    if (inCursor.Edge == firstIn)
                    {
                        break;
                    }
                }
            }

            nodeCursor.Advance();
        }

        // Inserted edges lose their direction only after all pointers are set.
        IEdgeCursor resetCursor = graph.GetEdgeCursor();
        while (resetCursor.IsValid)
        {
            Edge edge = resetCursor.Edge;
            if (inserted.GetBoolValue(edge))
            {
                orientation.SetEdgeLabel(edge, 0);
            }

            resetCursor.Advance();
        }
    }

    /// <summary>
    /// When the planarizer returned root edges, restores their segments, clears every inserted flag
    /// and rebuilds the embedding; when rootEdges is empty it does nothing.
    /// </summary>
    private void RestoreHiddenEdges(EdgeList2 rootEdges, IMutablePropertyStore inserted)
    {
        if (!rootEdges.Empty)
        {
            planarMap.RestoreSegments(rootEdges);
            IEdgeCursor edgeCursor = planarMap.Graph().GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                inserted.SetBool(edgeCursor.Edge, false);
                edgeCursor.Advance();
            }

            planarMap.RunEmbedding();
        }
    }

    /// <summary>
    /// First clears the labels on each model edge, on its segments and on their twins. Then, for
    /// each node, it searches cyclically from the old first incoming for a label-2 edge and from
    /// the old first outgoing for a label-1 edge. The start edge itself is tested first. The
    /// pointer becomes null after a full cycle with no match, and also when there was no start
    /// edge.
    /// </summary>
    private void UpdateFirstEdges(IEdgeCursor modelCursor)
    {
        while (modelCursor.IsValid)
        {
            Edge edge = modelCursor.Edge;
            orientation.SetEdgeLabel(edge, 0);
            IEdgeCursor edgeCursor = planarMap.GetSegments(edge);
            while (edgeCursor.IsValid)
            {
                orientation.SetEdgeLabel(edgeCursor.Edge, 0);
                orientation.SetEdgeLabel(planarMap.GetTwin(edgeCursor.Edge), 0);
                edgeCursor.Advance();
            }

            modelCursor.Advance();
        }

        INodeCursor nodeCursor = planarMap.Graph().GetNodeCursor();
        while (nodeCursor.IsValid)
        {
            Vertex node = nodeCursor.Node;
            Edge startIn = orientation.GetFirstIncoming(node);
            Edge firstIn = null;
            if (startIn != null)
            {
                IEdgeCursor inCursor = node.EnumerateInEdgeListFrom(startIn);
                while (true)
                {
                    Edge candidate = inCursor.Edge;
                    if (orientation.GetEdgeLabel(candidate) == 2)
                    {
                        firstIn = candidate;
                    }

                    inCursor.MoveForwardWrap();
                    // Stops on the first match or on returning to the start edge, so each node's
                    // rotation is scanned at most once.
                    if (inCursor.Edge == startIn || firstIn != null)
                    {
                        break;
                    }
                }
            }

            orientation.SetFirstIncoming(node, firstIn);
            Edge startOut = orientation.GetFirstOutgoing(node);
            Edge firstOut = null;
            if (startOut != null)
            {
                IEdgeCursor outCursor = node.EnumerateInEdgeListFrom(startOut);
                while (true)
                {
                    Edge candidate2 = outCursor.Edge;
                    if (orientation.GetEdgeLabel(candidate2) == 1)
                    {
                        firstOut = candidate2;
                    }

                    outCursor.MoveForwardWrap();
                    if (outCursor.Edge == startOut || firstOut != null)
                    {
                        break;
                    }
                }
            }

            orientation.SetFirstOutgoing(node, firstOut);
            nodeCursor.Advance();
        }
    }

    /// <summary>
    /// Finishes recovery on the map and then removes the edges it has marked, in that order.
    /// </summary>
    public virtual void Collapse()
    {
        planarMap.FinishRecovery();
        planarMap.RemoveMarkedEdges();
    }

    /// <summary>
    /// Each failed check throws a plain Exception with a short message; the checks run in the order
    /// embedding, outer face, directions, st-graph.
    /// </summary>
    protected virtual void CheckPreconditions(bool checkDirections, bool checkStGraph)
    {
        if (!checkConsistency)
        {
            return;
        }

        if (!planarMap.IsEmbeddingValid())
        {
            throw new Exception("Not Planar!");
        }

        if (!planarMap.HasOuterFace())
        {
            throw new Exception("Outer Face not set !");
        }

        if (checkDirections)
        {
            CheckEdgeDirections();
        }

        if (checkStGraph && !orientation.IsStGraph())
        {
            throw new Exception("Not an st graph !");
        }
    }

    /// <summary>
    /// Throws on the first edge whose label is 0; labels 1 and 2 both count as directed.
    /// </summary>
    protected virtual void CheckEdgeDirections()
    {
        for (IEdgeCursor edgeCursor = planarMap.Graph().GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
        {
            Edge edge = edgeCursor.Edge;
            if (orientation.GetEdgeLabel(edge) != 0)
            {
                continue;
            }

            throw new Exception("Edge has no direction (" + edge + ") !");
        }
    }

    private void LogSettings()
    {
        Algorithms.Logger.TraceLineAtLevel(this, 0, "***************************************");
        Algorithms.Logger.TraceLineAtLevel(this, 0, "********   PLANAR EMBEDDING    ********");
        Algorithms.Logger.TraceLineAtLevel(this, 0, "***************************************");
        Algorithms.Logger.TraceLineAtLevel(this, 3, "\nSETTINGS:");
        Algorithms.Logger.TraceLineAtLevel(this, 3, "  edge rerouting enabled    : " + reroutingEnabled);
        if (rerouteIterations == -1)
        {
            Algorithms.Logger.TraceLineAtLevel(this, 3, "  no reroute iterations bound");
        }
        else
        {
            Algorithms.Logger.TraceLineAtLevel(this, 3, "  reroute iterations        : " + rerouteIterations);
        }

        Algorithms.Logger.TraceLineAtLevel(this, 3, "  allow randomization       : " + allowRandomization + "\n");
    }

    private void LogEdgeDirections()
    {
        Algorithms.Logger.WriteIfLevel(0, "*** SHOWING EDGE DIRECTIONS ***");
        for (IEdgeCursor edgeCursor = planarMap.Graph().GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
        {
            Algorithms.Logger.WriteIfLevel(0, " Edge: " + edgeCursor.Edge + " direction: " + orientation.GetEdgeLabel(edgeCursor.Edge));
        }
    }

    /// <summary>
    /// Logs the faces, the outer face, each node's cyclic edge order with its first in and first
    /// out, and all edge labels, all at level 0.
    /// </summary>
    protected virtual void LogDebugInfo()
    {
        Algorithms.Logger.WriteIfLevel(0, "\n******************* DEBUG INFORMATION *******************");
        Algorithms.Logger.WriteIfLevel(0, "SHOWING FACES");
        IDescriptor faces = planarMap.EnumerateFaces();
        while (faces.IsValid)
        {
            Algorithms.Logger.WriteIfLevel(0, "  Face: " + faces.GetEntry());
            faces.Advance();
        }

        Algorithms.Logger.WriteIfLevel(0, "  outer face: " + planarMap.OuterFace());
        Algorithms.Logger.WriteIfLevel(0, "\nSHOWING CIRCULAR EDGE ORDER / FIRST IN AND FIRST OUT");
        INodeCursor nodeCursor = planarMap.Graph().GetNodeCursor();
        while (nodeCursor.IsValid)
        {
            Vertex node = nodeCursor.Node;
            Algorithms.Logger.WriteIfLevel(0, "  currentNode: " + node);
            IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
            while (edgeCursor.IsValid)
            {
                Algorithms.Logger.WriteIfLevel(0, "    outedge: " + edgeCursor.Edge);
                edgeCursor.Advance();
            }

            Algorithms.Logger.WriteIfLevel(0, "  first in : " + orientation.GetFirstIncoming(node));
            Algorithms.Logger.WriteIfLevel(0, "  first out: " + orientation.GetFirstOutgoing(node));
            nodeCursor.Advance();
        }

        Algorithms.Logger.WriteIfLevel(0, "EDGE DIRECTIONS");
        LogEdgeDirections();
        Algorithms.Logger.WriteIfLevel(0, "**********************************************************");
    }

    /// <summary>
    /// Edge cost map used by EdgeRouter3: 1 for keys flagged in the inserted map and 10 for every
    /// other key.
    /// </summary>
    internal class CostFilter : Algorithms.DefaultGraphMap
    {
        private IMutablePropertyStore inserted;

        private readonly PlanarEmbedder owner;

        public CostFilter(PlanarEmbedder embedder, IMutablePropertyStore insertedEdges)
        {
            owner = embedder;
            inserted = insertedEdges;
        }

        public override int GetIntValue(object key)
        {
            if (inserted.GetBoolValue(key))
            {
                return 1;
            }

            return 10;
        }
    }
}
