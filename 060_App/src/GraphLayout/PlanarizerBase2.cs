/*
 * Planarizes a graph one biconnected component at a time and stitches the results into one
 * embedding. AddChild detaches every edge, re-adds one component, runs the inner planarizer on it,
 * and saves each node's slice of the resulting cyclic order into per-node lists. Along the way it
 * collects hidden, root and model edges. After the last component it puts the edges back, removes
 * the hidden ones, rebuilds every node's order from the saved lists and recomputes faces. SetModel
 * has to be called before AddChild, and GetContent works only after it.
 */
using System;
using System.Collections;
using GraphAlgorithms;

namespace GraphLayout;

internal class PlanarizerBase2 : IEditableContainer
{
    /// <summary>
    /// Inner planarizer, run once per component on the shared planarMap and graph.
    /// </summary>
    private IEditableContainer planarizer;

    private EdgeOrientation orientation;

    private EdgeRecoverer planarMap;

    private Graph2 graph;

    /// <summary>
    /// Edges the inner planarizer left out, gathered over all components and removed from the graph
    /// at the end of AddChild.
    /// </summary>
    private EdgeList2 hiddenEdges;

    /// <summary>
    /// Root edges of every component; they are also re-added to the graph after the component loop.
    /// </summary>
    private EdgeList2 rootEdges;

    private EdgeList2 modelEdges;

    /// <summary>
    /// Set only on the last steps of AddChild; GetContent throws until then.
    /// </summary>
    private bool planarized;

    /// <summary>
    /// Per-node saved slices; RestoreEdgeOrder joins the four lists in the order incoming, second
    /// unoriented, outgoing, first unoriented.
    /// </summary>
    private IMutableStore incomingOrders;

    private IMutableStore outgoingOrders;

    private IMutableStore unorientedOrdersFirst;

    private IMutableStore unorientedOrdersSecond;

    private IMutablePropertyStore style;

    private IMutablePropertyStore componentMap;

    /// <summary>
    /// Flags edges whose label was 0 when AddChild began, before the inner planarizer changed
    /// anything.
    /// </summary>
    private IMutablePropertyStore undirectedEdges;

    public PlanarizerBase2(IEditableContainer innerPlanarizer)
    {
        planarizer = null;
        orientation = null;
        incomingOrders = null;
        outgoingOrders = null;
        unorientedOrdersFirst = null;
        unorientedOrdersSecond = null;
        planarizer = innerPlanarizer;
        hiddenEdges = new EdgeList2();
        rootEdges = new EdgeList2();
        modelEdges = new EdgeList2();
        planarized = false;
    }

    public virtual void AddChild(EdgeRecoverer recoverer)
    {
        EdgeList2 detachedEdges = null;
        EdgeList2 component = null;
        NodeList isolatedNodes = new NodeList();
        planarMap = recoverer;
        graph = recoverer.Graph();
        incomingOrders = graph.CreateNodeMap();
        outgoingOrders = graph.CreateNodeMap();
        unorientedOrdersFirst = graph.CreateNodeMap();
        unorientedOrdersSecond = graph.CreateNodeMap();
        undirectedEdges = graph.CreateEdgeMap();
        IEdgeCursor edgeCursor = graph.GetEdgeCursor();
        // orientation must be set through SetModel, since labels are read here before the graph is
        // touched.
        while (edgeCursor.IsValid)
        {
            if (orientation.GetEdgeLabel(edgeCursor.Edge) == 0)
            {
                undirectedEdges.SetBool(edgeCursor.Edge, true);
            }

            edgeCursor.Advance();
        }

        Edge outerEdge = null;
        componentMap = graph.CreateEdgeMap();
        // Components are computed on the full graph, then every edge is detached so that each pass
        // sees a single component.
        EdgeList2[] components = SplitIntoComponents(recoverer, componentMap);
        detachedEdges = DetachAllEdges(graph);
        int componentIndex = 0;
        INodeCursor nodeCursor;
        while (componentIndex < components.Length)
        {
            component = components[componentIndex];
            IEdgeCursor componentCursor = component.GetCursor2();
            while (componentCursor.IsValid)
            {
                graph.AddEdgeSilently(componentCursor.Edge);
                componentCursor.Advance();
            }

            // Degree-0 nodes are taken out so the inner planarizer sees only the current
            // component's nodes; they go back after its results are saved.
            isolatedNodes.Clear();
            nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                if (node.Degree == 0)
                {
                    isolatedNodes.Add(node);
                    graph.RemoveNodeSilently(nodeCursor.Node);
                }

                nodeCursor.Advance();
            }

            Algorithms.Logger.TraceLineAtLevel(this, 0, "Compute Planar Subgraph for biconnected component...");
            planarizer.AddChild(planarMap);
            object[] array = new object[4]
            {
                "BCC ",
                componentIndex,
                ":",
                graph
            };
            Algorithms.Logger.ErrorLine(string.Concat(array));
            // Overwritten on every pass, so the final outer face is the one holding the last
            // component's outer edge; with zero components it stays null.
            outerEdge = planarMap.OuterFace().GetCursor().Edge;
            Algorithms.Logger.TraceLineAtLevel(this, 0, "Save planarization...");
            // Runs while only this component's edges are present, so each node's saved slice holds
            // just those edges.
            SavePlanarization(incomingOrders, outgoingOrders, unorientedOrdersFirst, unorientedOrdersSecond, undirectedEdges);
            Algorithms.Logger.TraceLineAtLevel(this, 0, "Store hidden edges...");
            EdgeList2 content = planarizer.GetContent();
            IEdgeCursor hiddenCursor = content.GetCursor2();
            while (hiddenCursor.IsValid)
            {
                hiddenEdges.Add(hiddenCursor.Edge);
                hiddenCursor.Advance();
            }

            if (planarizer.GetRoot() != null)
            {
                hiddenCursor = planarizer.GetRoot().GetCursor2();
                while (hiddenCursor.IsValid)
                {
                    rootEdges.Add(hiddenCursor.Edge);
                    // Root edges are added to detachedEdges so that they are present again after
                    // the loop.
                    detachedEdges.Add(hiddenCursor.Edge);
                    hiddenCursor.Advance();
                }
            }

            if (planarizer.GetModel() != null)
            {
                modelEdges.AddFromCursor(planarizer.GetModel());
            }

            nodeCursor = isolatedNodes.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                graph.AddNodeSilently(nodeCursor.Node);
                nodeCursor.Advance();
            }

            // Every edge of the pass is removed. Edges the map marks are first added to
            // detachedEdges, so they survive into the final graph.
            hiddenCursor = graph.GetEdgeCursor();
            while (hiddenCursor.IsValid)
            {
                if (planarMap.IsEdgeMarked(hiddenCursor.Edge))
                {
                    detachedEdges.Add(hiddenCursor.Edge);
                }

                graph.RemoveEdgeSilently(hiddenCursor.Edge);
                hiddenCursor.Advance();
            }

            componentIndex++;
        }

        // The whole edge set comes back at once (original, root and marked edges), and hidden
        // edges are removed right after.
        edgeCursor = detachedEdges.GetCursor2();
        while (edgeCursor.IsValid)
        {
            graph.AddEdgeSilently(edgeCursor.Edge);
            edgeCursor.Advance();
        }

        edgeCursor = hiddenEdges.GetCursor2();
        while (edgeCursor.IsValid)
        {
            graph.RemoveEdgeSilently(edgeCursor.Edge);
            edgeCursor.Advance();
        }

        // Restoring order before FindFaces lets the recomputed faces follow the merged rotation.
        RestoreEdgeOrder();
        planarMap.FindFaces();
        planarMap.SetOuterFace(planarMap.GetFace(outerEdge));
        planarized = true;
        RegisterMaps();
    }

    public virtual EdgeList2 GetContent()
    {
        if (planarized)
        {
            return hiddenEdges;
        }

        throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
    }

    /// <summary>
    /// For each node, adds the current component's slice to the saved lists. A node counts as
    /// unoriented when it has neither a first in nor a first out, or when each of its edges or that
    /// edge's twin is flagged undirected; a node with no edges also counts. Its whole rotation then
    /// goes to the shorter of the two unoriented lists, with ties going to the second list.
    /// Example: two passes over one node fill second first, then first.
    /// </summary>
    private void SavePlanarization(IMutableStore incoming, IMutableStore outgoing, IMutableStore unorientedFirst, IMutableStore unorientedSecond, IMutablePropertyStore unoriented)
    {
        INodeCursor nodeCursor = graph.GetNodeCursor();
        while (nodeCursor.IsValid)
        {
            Vertex node = nodeCursor.Node;
            Edge firstIn = orientation.GetFirstIncoming(node);
            Edge firstOut = orientation.GetFirstOutgoing(node);
            EdgeList2 incomingList = (EdgeList2)incoming.GetValue(node);
            if (incomingList == null)
            {
                incomingList = new EdgeList2();
            }

            EdgeList2 outgoingList = (EdgeList2)outgoing.GetValue(node);
            if (outgoingList == null)
            {
                outgoingList = new EdgeList2();
            }

            EdgeList2 firstList = (EdgeList2)unorientedFirst.GetValue(node);
            if (firstList == null)
            {
                firstList = new EdgeList2();
            }

            EdgeList2 secondList = (EdgeList2)unorientedSecond.GetValue(node);
            if (secondList == null)
            {
                secondList = new EdgeList2();
            }

            bool allUndirected = true;
            IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
            while (edgeCursor.IsValid)
            {
                if (!undirectedEdges.GetBoolValue(edgeCursor.Edge) && !undirectedEdges.GetBoolValue(planarMap.GetTwin(edgeCursor.Edge)))
                {
                    allUndirected = false;
                    break;
                }

                edgeCursor.Advance();
            }

            if ((firstIn == null && firstOut == null) || allUndirected)
            {
                if (firstList.Count < secondList.Count)
                {
                    IEdgeCursor firstCursor = node.EnumerateInEdgeList();
                    while (firstCursor.IsValid)
                    {
                        firstList.Add(firstCursor.Edge);
                        firstCursor.Advance();
                    }

                    unorientedFirst.SetObject(node, firstList);
                }
                else
                {
                    IEdgeCursor secondCursor = node.EnumerateInEdgeList();
                    while (secondCursor.IsValid)
                    {
                        secondList.Add(secondCursor.Edge);
                        secondCursor.Advance();
                    }

                    unorientedSecond.SetObject(node, secondList);
                }
            }
            else
            {
                // Walks from firstIn until firstIn or firstOut comes round. Prepending into
                // collected reverses the edges, and prepending again into incomingList restores
                // walk order at the front. Example: with rotation a,b,c, firstIn a and firstOut c,
                // collected is b,a and incomingList starts a,b followed by earlier slices.
                if (firstIn != null)
                {
                    EdgeList2 collected = new EdgeList2();
                    IEdgeCursor incomingCursor = node.EnumerateInEdgeListFrom(firstIn);
                    do
                    {
                        collected.AddFirst(incomingCursor.Edge);
                        incomingCursor.MoveForwardWrap();
                    }
                    while (incomingCursor.Edge != firstIn && incomingCursor.Edge != firstOut);

                    IEdgeCursor collectedCursor = collected.GetCursor2();
                    while (collectedCursor.IsValid)
                    {
                        // Each block is prepended through AddFirst, while outgoing edges use Add.
                        // This changes how the slices from several components are ordered relative
                        // to each other.
                        incomingList.AddFirst(collectedCursor.Edge);
                        collectedCursor.Advance();
                    }

                    incoming.SetObject(node, incomingList);
                }

                // Walks from firstOut until either first edge comes round and appends the edges in
                // walk order, so later components' outgoing slices follow earlier ones.
                if (firstOut != null)
                {
                    IEdgeCursor outgoingCursor = node.EnumerateInEdgeListFrom(firstOut);
                    do
                    {
                        outgoingList.Add(outgoingCursor.Edge);
                        outgoingCursor.MoveForwardWrap();
                    }
                    while (outgoingCursor.Edge != firstIn && outgoingCursor.Edge != firstOut);

                    outgoing.SetObject(node, outgoingList);
                }
            }

            nodeCursor.Advance();
        }
    }

    /// <summary>
    /// Builds each node's target order as saved incoming, second unoriented, saved outgoing, then
    /// first unoriented. It sets first in and first out to the heads of the incoming and outgoing
    /// lists, or to null when those lists are missing or empty. Finally it sorts the node's edges
    /// by their position in the target order.
    /// </summary>
    private void RestoreEdgeOrder()
    {
        EdgeList2 outgoing = null;
        IEdgeCursor edgeCursor = null;
        INodeCursor nodeCursor = graph.GetNodeCursor();
        while (nodeCursor.IsValid)
        {
            Vertex node = nodeCursor.Node;
            EdgeList2 order = new EdgeList2();
            EdgeList2 incoming = (EdgeList2)incomingOrders.GetValue(node);
            if (incoming != null && !incoming.Empty)
            {
                orientation.SetFirstIncoming(node, incoming.FirstEdge());
                edgeCursor = incoming.GetCursor2();
                while (edgeCursor.IsValid)
                {
                    order.Add(edgeCursor.Edge);
                    edgeCursor.Advance();
                }
            }
            else
            {
                orientation.SetFirstIncoming(node, null);
            }

            EdgeList2 l = (EdgeList2)unorientedOrdersSecond.GetValue(node);
            if (l != null)
            {
                order.AddAll(l);
            }

            outgoing = (EdgeList2)outgoingOrders.GetValue(node);
            if (outgoing != null && !outgoing.Empty)
            {
                orientation.SetFirstOutgoing(node, outgoing.FirstEdge());
                edgeCursor = outgoing.GetCursor2();
                while (edgeCursor.IsValid)
                {
                    order.Add(edgeCursor.Edge);
                    edgeCursor.Advance();
                }
            }
            else
            {
                orientation.SetFirstOutgoing(node, null);
            }

            EdgeList2 l2 = (EdgeList2)unorientedOrdersFirst.GetValue(node);
            if (l2 != null)
            {
                order.AddAll(l2);
            }

            node.SortOutEdges(new EdgeIndexComparer(order));
            nodeCursor.Advance();
        }
    }

    /// <summary>
    /// Root edges of all components, filled in by AddChild.
    /// </summary>
    public virtual EdgeList2 GetRoot()
    {
        return rootEdges;
    }

    public virtual IEdgeCursor GetModel()
    {
        return modelEdges.GetCursor2();
    }

    /// <summary>
    /// Counts biconnected components into the edge map and returns one edge list per component; a
    /// subclass can override this to group edges another way.
    /// </summary>
    protected virtual EdgeList2[] SplitIntoComponents(EdgeRecoverer recoverer, IMutablePropertyStore components)
    {
        int number = ComponentAlgorithms.CountBiconnectedComponents(recoverer.Graph(), components);
        return ComponentAlgorithms.GroupEdgesByComponent(recoverer.Graph(), components, number);
    }

    /// <summary>
    /// Removes every edge silently and returns them in cursor order; nodes stay in the graph.
    /// </summary>
    private EdgeList2 DetachAllEdges(Graph2 target)
    {
        Edge o = null;
        EdgeList2 list = new EdgeList2();
        IEdgeCursor edgeCursor = target.GetEdgeCursor();
        edgeCursor.Initialize();
        for (; edgeCursor.IsValid; edgeCursor.Advance())
        {
            o = edgeCursor.Edge;
            list.Add(o);
            target.RemoveEdgeSilently(o);
        }

        return list;
    }

    /// <summary>
    /// Registers with the graph the six maps that AddChild created.
    /// </summary>
    public virtual void RegisterMaps()
    {
        graph.RegisterNodeMap(incomingOrders);
        graph.RegisterNodeMap(outgoingOrders);
        graph.RegisterEdgeMap(componentMap);
        graph.RegisterNodeMap(unorientedOrdersFirst);
        graph.RegisterNodeMap(unorientedOrdersSecond);
        graph.RegisterEdgeMap(undirectedEdges);
    }

    public virtual void SetModel(EdgeOrientation edgeOrientation)
    {
        orientation = edgeOrientation;
    }

    public virtual void SetStyle(IMutablePropertyStore edgeStyle)
    {
        style = edgeStyle;
    }

    /// <summary>
    /// This wrapper supplies no source or sink and returns null for both.
    /// </summary>
    public virtual Vertex GetSinkNode()
    {
        return null;
    }

    public virtual Vertex GetSourceNode()
    {
        return null;
    }

    private sealed class EdgeIndexComparer : IComparer
    {
        private readonly EdgeList2 order;

        public EdgeIndexComparer(EdgeList2 edgeOrder)
        {
            order = edgeOrder;
        }

        /// <summary>
        /// Orders two edges by their position in the target list; the difference of the indices is
        /// negative when x comes first.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            Edge first = (Edge)x;
            Edge second = (Edge)y;
            return order.IndexOf(first) - order.IndexOf(second);
        }
    }
}
