/*
 * Lays out a graph by giving tree-shaped parts to a tree layouter and the structure between them
 * to a core layouter. Apply first tests whether a single chain decomposition covers every node,
 * either as given or with all edges temporarily reversed; if so, the tree layouter runs on the
 * whole graph, wrapped in SelfLoopLayouter when the graph has loops. A graph without multi-edges
 * also goes straight to the tree layouter. Otherwise each component of more than two nodes is laid
 * out alone, measured, and stood in for by a dummy node of the same size joined to the component's
 * first node, and the core layouter runs with a ComponentNodeSet registered under DummyNodeKey.
 * Each component is then moved to its dummy's position, mirrored on any axis where the dummy edge
 * runs toward smaller coordinates, and its dummy is removed; with orientation optimization on, the
 * whole drawing can finally be flipped.
 */
using System;
using Collections;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Geometry;
using GraphLayout;

namespace TreeLayout
{
    internal class TreeComponentLayouter : ICoreLayouterHolder
    {
        /// <summary>
        /// One record per component replaced by a dummy: the dummy node and edge, the box measured
        /// after the tree layout, and the component's nodes and edges, used to move the component
        /// after the core layout.
        /// </summary>
        internal sealed class ComponentEdgeInfo
        {
            public Vertex Node;
            public Edge Edge;
            public RectangleBase Bounds;
            public NodeList ComponentNodes;
            public EdgeList2 ComponentEdges;
        }

        /// <summary>
        /// Answers only boolean queries, true for members of the wrapped set; every other getter
        /// throws NotSupportedException.
        /// </summary>
        internal sealed class ComponentNodeSet : ITypedAccessor
        {
            private IObjectSet members;

            internal ComponentNodeSet(IObjectSet set)
            {
                members = set;
            }

            public object GetValue(object item)
            {
                throw new NotSupportedException("Objects not supported!");
            }

            public bool GetBoolValue(object item)
            {
                return members.Contains(item);
            }

            public double GetDoubleValue(object item)
            {
                throw new NotSupportedException("doubles not supported!");
            }

            public int GetIntValue(object item)
            {
                throw new NotSupportedException("ints not supported!");
            }
        }

        /// <summary>
        /// Key under which LayoutCore registers the dummy-node accessor for the core layouter's run
        /// and removes it afterwards.
        /// </summary>
        public static readonly object DummyNodeKey = "y.layout.tree.TreeComponentLayouter.DUMMY_NODE_DPKEY";

        private ILayoutStep coreLayouter;

        private ILayoutStep treeComponentCoreLayouter;

        private bool orientationOptimizationActive;

        /// <summary>
        /// The core layouter stays null until assigned through CoreLayouter.
        /// </summary>
        public TreeComponentLayouter(ILayoutStep treeCoreLayouter)
        {
            treeComponentCoreLayouter = treeCoreLayouter;
        }

        /// <summary>
        /// True only when both layouters are set; the graph itself is not examined.
        /// </summary>
        public virtual bool TryApply(LayoutGraph graph)
        {
            ILayoutStep layouter = coreLayouter;
            if (layouter != null)
            {
                return treeComponentCoreLayouter != null;
            }
            return false;
        }

        public virtual void Apply(LayoutGraph graph)
        {
            // One decomposition holding every node means the graph is handled as a whole by the
            // tree layouter.
            NodeList[] components = TreeAlgorithms.FindChainDecomposition(graph);
            if (components.Length == 1 && components[0].Count == graph.NodeCount)
            {
                if (GraphPredicates.IsLoopFree(graph))
                {
                    ILayoutStep treeLayouter = treeComponentCoreLayouter;
                    treeLayouter.Apply(graph);
                }
                else
                {
                    SelfLoopLayouter selfLoopLayouter = new SelfLoopLayouter(treeComponentCoreLayouter);
                    selfLoopLayouter.Apply(graph);
                }
                return;
            }
            // A graph without multi-edges skips all component handling and goes directly to the
            // tree layouter.
            if (GraphPredicates.HasNoMultiEdges(graph))
            {
                ILayoutStep treeLayouter2 = treeComponentCoreLayouter;
                treeLayouter2.Apply(graph);
                return;
            }
            // Every edge is reversed, the decomposition is computed, and every edge is reversed
            // again, so edge directions match the input; components2 is used only in the
            // whole-graph test below.
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                graph.ReverseEdge(edgeCursor.Edge);
                edgeCursor.Advance();
            }
            NodeList[] components2 = TreeAlgorithms.FindChainDecomposition(graph);
            IEdgeCursor edgeCursor2 = graph.GetEdgeCursor();
            while (edgeCursor2.IsValid)
            {
                graph.ReverseEdge(edgeCursor2.Edge);
                edgeCursor2.Advance();
            }
            if (components2.Length == 1 && components2[0].Count == graph.NodeCount)
            {
                if (GraphPredicates.IsLoopFree(graph))
                {
                    ILayoutStep treeLayouter3 = treeComponentCoreLayouter;
                    treeLayouter3.Apply(graph);
                }
                else
                {
                    SelfLoopLayouter selfLoopLayouter2 = new SelfLoopLayouter(treeComponentCoreLayouter);
                    selfLoopLayouter2.Apply(graph);
                }
            }
            else
            {
                GraphMutator mutator = new GraphMutator(graph);
                IObjectSet dummyNodes = new HashSet();
                EdgeList2[] componentEdges = TreeAlgorithms.GroupEdgesByComponent(graph, components);
                IObjectList infos = new ObjectList();
                mutator.AddAllVertices();
                for (int i = 0; i < components.Length; i++)
                {
                    NodeList nodes = components[i];
                    EdgeList2 edges = componentEdges[i];
                    nodes.GetFirstNode();
                    // Components of at most two nodes get no dummy and no record, so the core
                    // layouter sees their own nodes.
                    if (nodes.Count <= 2)
                    {
                        continue;
                    }
                    GraphMutator.CopyEdges(graph, edges.GetCursor2());
                    // Graph bounds are taken before the tree layout; the dummy is later placed at
                    // their X and Y.
                    GraphBounds graphBounds = graph.GetBounds();
                    ILayoutStep treeLayouter4 = treeComponentCoreLayouter;
                    treeLayouter4.Apply(graph);
                    // The box starts inverted so the first rectangle or point sets it; node
                    // rectangles (0,0,10,10) and (20,5,10,10) give x 0..30 and y 0..15. The cursor
                    // is advanced once first, so the list's first node is left out of the node
                    // part.
                    double minX = double.MaxValue;
                    double minY = double.MaxValue;
                    double maxX = double.MinValue;
                    double maxY = double.MinValue;
                    INodeCursor nodeCursor = nodes.GetNodeCursor();
                    nodeCursor.Advance();
                    while (nodeCursor.IsValid)
                    {
                        IRectangle rect = graph.GetNodeLayout(nodeCursor.Node);
                        minX = Math.Min(minX, rect.X);
                        minY = Math.Min(minY, rect.Y);
                        maxX = Math.Max(maxX, rect.X + rect.Width);
                        maxY = Math.Max(maxY, rect.Y + rect.Height);
                        nodeCursor.Advance();
                    }
                    // Edge points of the component widen the same box, so bends outside the node
                    // rectangles still count.
                    IEdgeCursor componentEdgeCursor = edges.GetCursor2();
                    while (componentEdgeCursor.IsValid)
                    {
                        IPathLayout path = graph.GetEdgeLayout(componentEdgeCursor.Edge);
                        for (int j = 0; j < path.GetPointCount(); j++)
                        {
                            Point2 point = path.GetPoint(j);
                            minX = Math.Min(minX, point.XCoord);
                            minY = Math.Min(minY, point.YCoord);
                            maxX = Math.Max(maxX, point.XCoord);
                            maxY = Math.Max(maxY, point.YCoord);
                        }
                        componentEdgeCursor.Advance();
                    }
                    nodeCursor = nodes.GetNodeCursor();
                    nodeCursor.Advance();
                    Vertex dummyNode = graph.CreateNode();
                    dummyNodes.Add(dummyNode);
                    IRectangle dummyRect = graph.GetNodeLayout(dummyNode);
                    dummyRect.SetSize(maxX - minX, maxY - minY);
                    dummyRect.SetLocation(graphBounds.X, graphBounds.Y);
                    Edge dummyEdge = graph.CreateEdge(nodes.GetFirstNode(), dummyNode);
                    mutator.AddVertices(nodes);
                    mutator.AddAllVertices();
                    ComponentEdgeInfo info = new ComponentEdgeInfo();
                    info.Edge = dummyEdge;
                    info.Node = dummyNode;
                    info.Bounds = new RectangleBase.FrameRectangle(minX, minY, maxX - minX, maxY - minY);
                    info.ComponentNodes = nodes;
                    info.ComponentEdges = componentEdges[i];
                    infos.Add(info);
                }
                mutator.ProcessPending();
                for (int k = 0; k < infos.Count; k++)
                {
                    ComponentEdgeInfo info2 = (ComponentEdgeInfo)infos.GetElementAt(k);
                    INodeCursor componentCursor = info2.ComponentNodes.GetNodeCursor();
                    // The list's first node is skipped before each remaining node is handed to the
                    // mutator.
                    componentCursor.Advance();
                    while (componentCursor.IsValid)
                    {
                        mutator.AddVertex(componentCursor.Node);
                        componentCursor.Advance();
                    }
                }
                // The core layouter runs with the set of dummy nodes readable through
                // DummyNodeKey.
                ITypedAccessor dummyInfo = new ComponentNodeSet(dummyNodes);
                LayoutCore(graph, dummyInfo);
                mutator.ProcessPending();
                int xBalance = 0;
                int yBalance = 0;
                for (int l = 0; l < infos.Count; l++)
                {
                    ComponentEdgeInfo info3 = (ComponentEdgeInfo)infos.GetElementAt(l);
                    // Saved before the dummy edge is removed; it later becomes the source point of
                    // the component edges leaving its first node.
                    Point2 sourcePoint = graph.GetEdgeLayout(info3.Edge).SourcePoint;
                    IPathLayout dummyPath = graph.GetEdgeLayout(info3.Edge);
                    // Horizontal means the dummy edge's first leg, to its first bend or to its
                    // target when there is none, moves more in x than in y; start (0,0) and bend
                    // (50,10) count as horizontal.
                    bool horizontal;
                    if (dummyPath.GetPointCount() > 0)
                    {
                        Point2 start = graph.GetSourcePointAbs(info3.Edge);
                        Point2 firstBend = dummyPath.GetPoint(0);
                        horizontal = Math.Abs(start.XCoord - firstBend.XCoord) > Math.Abs(start.YCoord - firstBend.YCoord);
                    }
                    else
                    {
                        Point2 start2 = graph.GetSourcePointAbs(info3.Edge);
                        Point2 end = graph.GetTargetPointAbs(info3.Edge);
                        horizontal = Math.Abs(start2.XCoord - end.XCoord) > Math.Abs(start2.YCoord - end.YCoord);
                    }
                    IRectangle placedRect = graph.GetNodeLayout(info3.Node);
                    double oldCenterX = info3.Bounds.CenterX;
                    double oldCenterY = info3.Bounds.CenterY;
                    double newCenterX = placedRect.X + placedRect.Width / 2.0;
                    double newCenterY = placedRect.Y + placedRect.Height / 2.0;
                    INodeCursor memberCursor = info3.ComponentNodes.GetNodeCursor();
                    graph.GetNodeLayout(memberCursor.Node);
                    // A component is mirrored on an axis when its dummy edge ends at a smaller
                    // coordinate than it starts.
                    bool mirrorX = graph.GetTargetPointAbs(info3.Edge).XCoord < graph.GetSourcePointAbs(info3.Edge).XCoord;
                    bool mirrorY = graph.GetTargetPointAbs(info3.Edge).YCoord < graph.GetSourcePointAbs(info3.Edge).YCoord;
                    graph.RemoveEdge(info3.Edge);
                    // Balances count component nodes, e.g. a five-node component mirrored in x
                    // subtracts 5 from xBalance and an unmirrored one adds 5.
                    xBalance += ((!mirrorX) ? info3.ComponentNodes.Count : (-info3.ComponentNodes.Count));
                    yBalance += ((!mirrorY) ? info3.ComponentNodes.Count : (-info3.ComponentNodes.Count));
                    memberCursor.Advance();
                    while (memberCursor.IsValid)
                    {
                        IRectangle memberRect = graph.GetNodeLayout(memberCursor.Node);
                        double centerX = memberRect.X + memberRect.Width / 2.0;
                        double centerY = memberRect.Y + memberRect.Height / 2.0;
                        // Offsets from the old box center are kept or negated around the dummy's
                        // center: old center 50, new center 200 and node center 60 give 210, or
                        // 190 when mirrored.
                        centerX = ((!mirrorX) ? (newCenterX + (centerX - oldCenterX)) : (newCenterX - (centerX - oldCenterX)));
                        centerY = ((!mirrorY) ? (newCenterY + (centerY - oldCenterY)) : (newCenterY - (centerY - oldCenterY)));
                        memberRect.SetLocation(centerX - memberRect.Width / 2.0, centerY - memberRect.Height / 2.0);
                        memberCursor.Advance();
                    }
                    // Bends are collected first and written back after ClearPoints, each moved by
                    // the same keep-or-negate rule as the nodes.
                    IObjectList points = new ObjectList(6);
                    IEdgeCursor memberEdgeCursor = info3.ComponentEdges.GetCursor2();
                    while (memberEdgeCursor.IsValid)
                    {
                        points.Clear();
                        IPathLayout edgePath = graph.GetEdgeLayout(memberEdgeCursor.Edge);
                        points.Clear();
                        for (int m = 0; m < edgePath.GetPointCount(); m++)
                        {
                            Point2 bend = edgePath.GetPoint(m);
                            double bendX = bend.XCoord;
                            double bendY = bend.YCoord;
                            bendX = ((!mirrorX) ? (newCenterX + (bendX - oldCenterX)) : (newCenterX - (bendX - oldCenterX)));
                            bendY = ((!mirrorY) ? (newCenterY + (bendY - oldCenterY)) : (newCenterY - (bendY - oldCenterY)));
                            points.Add(new Point2(bendX, bendY));
                        }
                        edgePath.ClearPoints();
                        for (int n = 0; n < points.Count; n++)
                        {
                            Point2 moved = (Point2)points.GetElementAt(n);
                            edgePath.AddPoint(moved.XCoord, moved.YCoord);
                        }
                        // Edges leaving the component's first node get a mirrored target point,
                        // the dummy edge's saved source point, and a new first bend that makes the
                        // first leg axis-parallel: (next x, start y) when horizontal, else (start
                        // x, next y).
                        if (memberEdgeCursor.Edge.Source == info3.ComponentNodes.GetFirstNode())
                        {
                            Point2 targetPoint = edgePath.TargetPoint;
                            edgePath.TargetPoint = new Point2(mirrorX ? (-targetPoint.XCoord) : targetPoint.XCoord, mirrorY ? (-targetPoint.YCoord) : targetPoint.YCoord);
                            edgePath.SourcePoint = sourcePoint;
                            Point2 edgeStart = graph.GetSourcePointAbs(memberEdgeCursor.Edge);
                            Point2 nextPoint;
                            nextPoint = ((edgePath.GetPointCount() <= 0) ? graph.GetTargetPointAbs(memberEdgeCursor.Edge) : edgePath.GetPoint(0));
                            ObjectLinkedList bends = graph.GetPointList(memberEdgeCursor.Edge);
                            if (horizontal)
                            {
                                bends.AddFirst(new Point2(nextPoint.XCoord, edgeStart.YCoord));
                            }
                            else
                            {
                                bends.AddFirst(new Point2(edgeStart.XCoord, nextPoint.YCoord));
                            }
                            graph.SetPoints(memberEdgeCursor.Edge, bends);
                        }
                        else
                        {
                            // Other component edges only get their source point negated on the
                            // mirrored axes.
                            Point2 oldSource = edgePath.SourcePoint;
                            edgePath.SourcePoint = new Point2(mirrorX ? (-oldSource.XCoord) : oldSource.XCoord, mirrorY ? (-oldSource.YCoord) : oldSource.YCoord);
                        }
                        memberEdgeCursor.Advance();
                    }
                    // The dummy node is removed once its component has been moved.
                    graph.RemoveNode(info3.Node);
                }
                // No global flip unless the optimization is active and at least one balance is
                // negative, i.e. mirrored nodes outweigh unmirrored ones on that axis.
                if (!OrientationOptimizationActive || (xBalance >= 0 && yBalance >= 0))
                {
                    infos.Clear();
                    return;
                }
                INodeCursor allNodes = graph.GetNodeCursor();
                while (allNodes.IsValid)
                {
                    Vertex node = allNodes.Node;
                    IRectangle nodeBounds = graph.GetNodeLayout(node);
                    if (xBalance < 0)
                    {
                        // Reflects the rectangle about x = 0 keeping its width, e.g. X 10 and
                        // width 20 become X -30; the y case is the same.
                        nodeBounds.SetLocation(-nodeBounds.X - nodeBounds.Width, nodeBounds.Y);
                    }
                    if (yBalance < 0)
                    {
                        nodeBounds.SetLocation(nodeBounds.X, -nodeBounds.Y - nodeBounds.Height);
                    }
                    // For each in-edge of the node, source and target points and every bend are
                    // negated on the flipped axes.
                    IEdgeCursor nodeEdges = node.EnumerateInEdgeList();
                    while (nodeEdges.IsValid)
                    {
                        Edge edge = nodeEdges.Edge;
                        IPathLayout pathLayout = graph.GetEdgeLayout(edge);
                        pathLayout.SourcePoint = new Point2((xBalance < 0) ? (-pathLayout.SourcePoint.XCoord) : pathLayout.SourcePoint.XCoord, (yBalance < 0) ? (-pathLayout.SourcePoint.YCoord) : pathLayout.SourcePoint.YCoord);
                        pathLayout.TargetPoint = new Point2((xBalance < 0) ? (-pathLayout.TargetPoint.XCoord) : pathLayout.TargetPoint.XCoord, (yBalance < 0) ? (-pathLayout.TargetPoint.YCoord) : pathLayout.TargetPoint.YCoord);
                        ObjectLinkedList bendList = graph.GetPointList(edge);
                        for (ChainLink cell = bendList.FirstCell; cell != null; cell = cell.GetPrevious())
                        {
                            Point2 bendPoint = (Point2)cell.Info;
                            cell.Info = new Point2((xBalance < 0) ? (-bendPoint.XCoord) : bendPoint.XCoord, (yBalance < 0) ? (-bendPoint.YCoord) : bendPoint.YCoord);
                        }
                        graph.SetPoints(edge, bendList);
                        nodeEdges.Advance();
                    }
                    allNodes.Advance();
                }
                infos.Clear();
            }
        }

        /// <summary>
        /// The accessor is registered only for the duration of the core layouter's Apply and
        /// removed right after it.
        /// </summary>
        protected virtual void LayoutCore(LayoutGraph graph, ITypedAccessor dummyNodeAccessor)
        {
            ILayoutStep layouter = CoreLayouter;
            graph.SetDataProvider(DummyNodeKey, dummyNodeAccessor);
            layouter.Apply(graph);
            graph.RemoveDataProvider(DummyNodeKey);
        }

        public virtual ILayoutStep CoreLayouter
        {
            get
            {
                return coreLayouter;
            }
            set
            {
                coreLayouter = value;
            }
        }

        public virtual ILayoutStep TreeComponentCoreLayouter
        {
            get
            {
                return treeComponentCoreLayouter;
            }
            set
            {
                treeComponentCoreLayouter = value;
            }
        }

        /// <summary>
        /// Enables the final flip that favors the orientation shared by most mirrored component
        /// nodes.
        /// </summary>
        public virtual bool OrientationOptimizationActive
        {
            get
            {
                return orientationOptimizationActive;
            }
            set
            {
                orientationOptimizationActive = value;
            }
        }
    }
}
