/*
 * Handles edges whose two ends lie in the same layer. Such edges are taken out of the graph and
 * the editor and kept in a list. For each layer the code then picks a fallback side for each edge,
 * fixes East and West ports for edges that can run straight across, and registers each edge as an
 * interval with an IntervalCompactor, bounded by minimum end-segment lengths. ApplyEdgeRoutes then
 * writes bend points from the positions in a compactor that ApplyEdgeBounds filled. Each edge is
 * put back into the graph only while its route is written, and ReinsertAllEdges returns the
 * collected edges. Spacing comes from per-edge routing settings or, without them, from
 * MinimumEdgeDistance and the thickness that ApplySettings reads.
 */
using System;

namespace GraphLayout;

internal class SameLayerEdgeRouter
{
    /// <summary>
    /// Length of the segment at an edge's last end when the edge has no routing settings;
    /// GetMinimumSegmentLength returns this same value, 15, for that case.
    /// </summary>
    private const double DefaultMinimumLastSegmentLength = 15.0;

    /// <summary>
    /// Length of the segment at an edge's first end when the edge has no routing settings;
    /// GetMinimumSegmentLength returns 10 for that case.
    /// </summary>
    private const double DefaultMinimumFirstSegmentLength = 10.0;

    /// <summary>
    /// Edges taken out of the graph by RegisterSameLayerEdge, in the order they were registered.
    /// </summary>
    private GraphAlgorithms.EdgeList2 sameLayerEdges;

    private App.Grid.Layout.INodeLookup nodeLookup;

    private App.Grid.Layout.IGraphEditor graphEditor;

    /// <summary>
    /// Spacing for edges without routing settings, and the margin on each side of the frame that
    /// LayoutSameLayerEdges returns; ApplySettings may replace it.
    /// </summary>
    private double minimumEdgeDistance = 10.0;

    /// <summary>
    /// Thickness given to every interval added to a compactor; it stays 0 unless ApplySettings
    /// finds a convertible value.
    /// </summary>
    private double defaultThickness;

    public virtual GraphAlgorithms.EdgeList2 SameLayerEdges
    {
        get { return sameLayerEdges; }
    }

    public virtual double MinimumEdgeDistance
    {
        get { return minimumEdgeDistance; }
        set { minimumEdgeDistance = value; }
    }

    public SameLayerEdgeRouter(App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
    {
        sameLayerEdges = new GraphAlgorithms.EdgeList2();
        nodeLookup = lookup;
        graphEditor = editor;
    }

    internal virtual void ApplySettings(zaldaNia.yFiles.Util.IMap settings)
    {
        // A missing key or a null value is not IConvertible, so the current value is kept; for
        // example, with no setting the distance stays 10.
        object distanceValue = settings.Get("SameLayerEdgeSupport.minimumEdgeDistance");
        if (distanceValue is IConvertible)
        {
            MinimumEdgeDistance = UtilityHelpers.ConvertToDouble((IConvertible)distanceValue);
        }
        object thicknessValue = settings.Get("SameLayerEdgeSupport.defaultThickness");
        if (thicknessValue is IConvertible)
        {
            defaultThickness = UtilityHelpers.ConvertToDouble((IConvertible)thicknessValue);
        }
    }

    public virtual void CollectSameLayerEdges(App.Maps.LayoutGraph graph)
    {
        // Visits every edge of the graph and moves those whose source and target have the same
        // layer number into sameLayerEdges.
        GraphAlgorithms.IEdgeCursor cursor = graph.GetEdgeCursor();
        while (cursor.IsValid)
        {
            GraphAlgorithms.Edge edge = cursor.Edge;
            int layer = nodeLookup.GetNodeInfo(edge.Source).Layer;
            int layer2 = nodeLookup.GetNodeInfo(edge.Target).Layer;
            if (layer == layer2)
            {
                RegisterSameLayerEdge(graph, edge);
            }
            cursor.Advance();
        }
    }

    public virtual void RegisterSameLayerEdge(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge)
    {
        // The silent removal runs only while the edge is still in the graph. The editor removal
        // and the append run in every case, so registering the same edge twice lists it twice.
        if (graph.Contains(edge))
        {
            graph.RemoveEdgeSilently(edge);
        }
        graphEditor.RemoveEdge(edge);
        sameLayerEdges.Add(edge);
    }

    public virtual void ReinsertEdge(App.Maps.LayoutGraph graph, GraphAlgorithms.Edge edge)
    {
        // Adding only when the edge is absent keeps it from appearing twice in the graph if it was
        // already put back.
        if (!graph.Contains(edge))
        {
            graph.AddEdgeSilently(edge);
        }
    }

    public virtual void ReinsertAllEdges(App.Maps.LayoutGraph graph)
    {
        // Takes each cell off the collected list and hands its edge to ReinsertEdge.
        for (GraphAlgorithms.ChainLink cell = sameLayerEdges.FirstCell; cell != null; cell = cell.GetPrevious())
        {
            sameLayerEdges.RemoveCell(cell);
            ReinsertEdge(graph, (GraphAlgorithms.Edge)cell.Info);
        }
    }

    public virtual void ClearNodeState(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, App.Geometry.PiecewiseFunction boundary, GraphAlgorithms.Vertex node, App.Maps.IRectangle nodeLayout, App.Grid.Layout.INodeDescriptor nodeInfo, double spacing, bool upper)
    {
        nodeInfo.CountSameLayerEdges();
    }

    /// <summary>
    /// Chooses a fallback side for same-layer edges whose earlier end is of kind DontCare,
    /// FixedCenter, FixedLeft or Fixed, by counting what each side would cross. The choice is
    /// stored in FallbackUpperSameLayerEdge. Layers of type NodeLabel and edges of type TwoEdges
    /// are skipped.
    /// </summary>
    public virtual void ComputeFallbackUpperFlags(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
    {
        // Holds the cells of the current layer already passed, in order, so its Count is the index
        // of the cell being visited. GetElementAt(position) finds an earlier node's cell only if
        // each node's Position matches its index in the layer list.
        Collections.IObjectList visitedCells = new ObjectList(120);
        for (int i = 0; i < layers.GetLayerCount(); i++)
        {
            App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
            if (layer.Type == App.Grid.Layout.Level.NodeLabel)
            {
                continue;
            }
            // Cleared for each layer because positions restart in every layer.
            visitedCells.Clear();
            for (GraphAlgorithms.ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
                App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
                if (nodeInfo.CountSameLayerEdges() > 0)
                {
                    for (GraphAlgorithms.ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
                    {
                        GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeCell.Info;
                        App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
                        if (edgeInfo.Type == App.Grid.Layout.EdgeKind.TwoEdges)
                        {
                            continue;
                        }
                        GraphAlgorithms.Vertex opposite = edge.GetOpposite(node);
                        App.Grid.Layout.INodeDescriptor oppositeInfo = lookup.GetNodeInfo(opposite);
                        // Only edges whose other end was already visited (Position below Count)
                        // pass, so each edge is handled once, from its later end. Both port
                        // constraints must be absent or allow any side, East or West.
                        if ((oppositeInfo.Type == App.Grid.Layout.NodeKind.DontCare || oppositeInfo.Type == App.Grid.Layout.NodeKind.FixedCenter || oppositeInfo.Type == App.Grid.Layout.NodeKind.FixedLeft || oppositeInfo.Type == App.Grid.Layout.NodeKind.Fixed) && lookup.GetNodeInfo(opposite).Position < visitedCells.Count && (edgeInfo.SourcePortConstraint == null || edgeInfo.SourcePortConstraint.AtAnySide || edgeInfo.SourcePortConstraint.AtEast || edgeInfo.SourcePortConstraint.AtWest) && (edgeInfo.TargetPortConstraint == null || edgeInfo.TargetPortConstraint.AtAnySide || edgeInfo.TargetPortConstraint.AtEast || edgeInfo.TargetPortConstraint.AtWest))
                        {
                            int position = lookup.GetNodeInfo(opposite).Position;
                            GraphAlgorithms.ChainLink oppositeCell = (GraphAlgorithms.ChainLink)visitedCells.GetElementAt(position);
                            GraphAlgorithms.ChainLink current = oppositeCell;
                            GraphAlgorithms.ChainLink end = cell;
                            // The range runs from the earlier node to the current one, with both
                            // excluded by default. A port not fixed West at the earlier end starts
                            // counting after that node, and an East port at the current end moves
                            // the end one cell on so the current node is counted too. Example: for
                            // cells A, B, C and an edge A–C with no port constraints, only B is
                            // counted.
                            if (edge.Source == opposite)
                            {
                                if (edgeInfo.SourcePortConstraint == null || !edgeInfo.SourcePortConstraint.AtWest)
                                {
                                    current = oppositeCell.GetPrevious();
                                }
                                if (edgeInfo.TargetPortConstraint != null && edgeInfo.TargetPortConstraint.AtEast)
                                {
                                    end = end.GetPrevious();
                                }
                            }
                            else
                            {
                                if (edgeInfo.TargetPortConstraint == null || !edgeInfo.TargetPortConstraint.AtWest)
                                {
                                    current = oppositeCell.GetPrevious();
                                }
                                if (edgeInfo.SourcePortConstraint != null && edgeInfo.SourcePortConstraint.AtEast)
                                {
                                    end = end.GetPrevious();
                                }
                            }
                            // aboveCount is the cost of the upper side and belowCount the cost of
                            // the lower side. They start from the in-degrees and out-degrees of
                            // the nodes in between.
                            int aboveCount = 0;
                            int belowCount = 0;
                            for (; (object)current != end; current = current.GetPrevious())
                            {
                                GraphAlgorithms.Vertex between = (GraphAlgorithms.Vertex)current.Info;
                                aboveCount += between.InDegree;
                                belowCount += between.OutDegree;
                                App.Grid.Layout.INodeDescriptor betweenInfo = lookup.GetNodeInfo(between);
                                if (betweenInfo.CountSameLayerEdges() <= 0)
                                {
                                    continue;
                                }
                                for (GraphAlgorithms.ChainLink otherCell = betweenInfo.FirstSameLayerEdgeCell; otherCell != null; otherCell = otherCell.GetPrevious())
                                {
                                    GraphAlgorithms.Edge otherEdge = (GraphAlgorithms.Edge)otherCell.Info;
                                    GraphAlgorithms.Vertex otherEnd = otherEdge.GetOpposite(between);
                                    int otherPosition = lookup.GetNodeInfo(otherEnd).Position;
                                    // A same-layer edge of a node in between whose other end lies
                                    // before the earlier end or beyond the current index leaves
                                    // the range. It adds one to the side that edge already runs
                                    // on.
                                    if (otherPosition < position || otherPosition > visitedCells.Count)
                                    {
                                        if (lookup.GetEdgeInfo(otherEdge).UpperSameLayerEdge)
                                        {
                                            aboveCount++;
                                        }
                                        else
                                        {
                                            belowCount++;
                                        }
                                    }
                                }
                            }
                            // A tie leaves the flag untouched. Example: aboveCount 1 and
                            // belowCount 3 set the flag to true, which chooses the upper side.
                            if (aboveCount != belowCount)
                            {
                                edgeInfo.FallbackUpperSameLayerEdge = aboveCount < belowCount;
                            }
                        }
                    }
                }
                // The cell is added after its edges are handled, so an edge between two nodes is
                // processed only when the later node is reached.
                visitedCells.Add(cell);
            }
        }
    }

    /// <summary>
    /// Adds one compactor interval for each same-layer edge of this layer whose side matches upper,
    /// spanning the x coordinates of its two ends; edges of type TwoEdges are left out. Upper
    /// intervals get a MaxPosition and lower ones a MinPosition. These stay unbounded unless an end
    /// needs a minimum segment.
    /// </summary>
    public virtual void ApplyEdgeBounds(App.Maps.LayoutGraph graph, IntervalCompactor compactor, App.Grid.Layout.ILayerList layer, App.Grid.Layout.INodeLookup lookup, bool upper, double offset)
    {
        for (GraphAlgorithms.ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
        {
            GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
            App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
            if (nodeInfo.CountSameLayerEdges() <= 0)
            {
                continue;
            }
            for (GraphAlgorithms.ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
            {
                GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeCell.Info;
                // Requiring the node to be the source handles each edge once, even though both of
                // its ends list it.
                if (!((object)edge.Source != node) && upper == IsUpperSameLayerEdge(graph, lookup, edge))
                {
                    double maxPosition = double.MaxValue;
                    double minPosition = double.MinValue;
                    App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
                    if (edgeInfo.Type != App.Grid.Layout.EdgeKind.TwoEdges)
                    {
                        App.Maps.PortSide sourceSide = edgeInfo.SourcePortConstraint;
                        App.Geometry.Point2 sourcePoint;
                        // Ports fixed to side East or West already have a path whose
                        // end points are used as they are. Other ends start at the item's port and
                        // keep a minimum first or last segment, which bounds how close the link
                        // may run to the row.
                        if (sourceSide == null || (sourceSide.Side != App.Maps.SideKind.East && sourceSide.Side != App.Maps.SideKind.West))
                        {
                            sourcePoint = graph.GetSourcePointAbs(edge);
                            if (upper)
                            {
                                if (HasMinimumSegmentLength(lookup.GetNodeInfo(edge.Source)))
                                {
                                    // Example: a source at y 100, offset 0 and a first segment of
                                    // 10 limit the position to at most 90.
                                    maxPosition = sourcePoint.YCoord + offset - GetMinimumSegmentLength(lookup, edge, atSource: true);
                                }
                            }
                            else if (HasMinimumSegmentLength(lookup.GetNodeInfo(edge.Source)))
                            {
                                // Example: a source at y 100 and a segment of 10 keep the position
                                // at 110 or more.
                                minPosition = sourcePoint.YCoord + GetMinimumSegmentLength(lookup, edge, atSource: true);
                            }
                        }
                        else
                        {
                            // For an East or West source port, the first point of the existing
                            // path is used and this end adds no bound.
                            App.Maps.IPathLayout sourcePath = graph.GetEdgeLayout(edge);
                            sourcePoint = sourcePath.GetPoint(0);
                        }
                        App.Maps.PortSide targetSide = edgeInfo.TargetPortConstraint;
                        App.Geometry.Point2 targetPoint;
                        if (targetSide == null || (targetSide.Side != App.Maps.SideKind.East && targetSide.Side != App.Maps.SideKind.West))
                        {
                            targetPoint = graph.GetTargetPointAbs(edge);
                            if (upper)
                            {
                                if (HasMinimumSegmentLength(lookup.GetNodeInfo(edge.Target)))
                                {
                                    // The tighter of the source and target limits wins: Math.Min
                                    // here and Math.Max in the lower case.
                                    maxPosition = Math.Min(maxPosition, targetPoint.YCoord + offset - GetMinimumSegmentLength(lookup, edge, atSource: false));
                                }
                            }
                            else if (HasMinimumSegmentLength(lookup.GetNodeInfo(edge.Target)))
                            {
                                minPosition = Math.Max(minPosition, targetPoint.YCoord + GetMinimumSegmentLength(lookup, edge, atSource: false));
                            }
                        }
                        else
                        {
                            App.Maps.IPathLayout targetPath = graph.GetEdgeLayout(edge);
                            targetPoint = targetPath.GetPoint(targetPath.GetPointCount() - 1);
                        }
                        // The edge's own MinimumDistance if it has routing settings, otherwise
                        // minimumEdgeDistance.
                        double distance = GetEdgeDistance(graph, lookup, edge);
                        IntervalCompactor.Interval interval = compactor.AddInterval(edge, defaultThickness, distance, sourcePoint.XCoord, !upper, targetPoint.XCoord, !upper);
                        if (upper)
                        {
                            interval.MaxPosition = maxPosition;
                        }
                        else
                        {
                            interval.MinPosition = minPosition;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only for node kinds DontCare and FreeBottomLeft.
    /// </summary>
    private static bool HasMinimumSegmentLength(App.Grid.Layout.INodeDescriptor nodeInfo)
    {
        if (nodeInfo.Type != App.Grid.Layout.NodeKind.DontCare)
        {
            return nodeInfo.Type == App.Grid.Layout.NodeKind.FreeBottomLeft;
        }
        return true;
    }

    /// <summary>
    /// A reversed edge swaps which stored length applies, so its source end uses the last-segment
    /// length. Example: with no routing settings, atSource true and Reversed true return 15.
    /// </summary>
    private double GetMinimumSegmentLength(App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge, bool atSource)
    {
        App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
        App.Grid.Layout.OrthogonalRoutingSettings edgeLayoutDescriptor = edgeInfo.EdgeLayoutDescriptor;
        if (edgeLayoutDescriptor != null)
        {
            if (atSource)
            {
                if (!edgeInfo.Reversed)
                {
                    return edgeLayoutDescriptor.MinimumFirstSegmentLength;
                }
                return edgeLayoutDescriptor.MinimumLastSegmentLength;
            }
            if (!edgeInfo.Reversed)
            {
                return edgeLayoutDescriptor.MinimumLastSegmentLength;
            }
            return edgeLayoutDescriptor.MinimumFirstSegmentLength;
        }
        // Without routing settings the fallback values equal the two constants: 10 for a first
        // segment and 15 for a last segment.
        if (atSource)
        {
            if (!edgeInfo.Reversed)
            {
                return 10.0;
            }
            return 15.0;
        }
        if (!edgeInfo.Reversed)
        {
            return 15.0;
        }
        return 10.0;
    }

    /// <summary>
    /// Virtual so a subclass can change the spacing; the edge's own MinimumDistance takes
    /// precedence over minimumEdgeDistance.
    /// </summary>
    protected virtual double GetEdgeDistance(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge)
    {
        App.Grid.Layout.OrthogonalRoutingSettings edgeLayoutDescriptor = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
        if (edgeLayoutDescriptor == null)
        {
            return minimumEdgeDistance;
        }
        return edgeLayoutDescriptor.MinimumDistance;
    }

    /// <summary>
    /// Routes the edges between firstNode and secondNode as straight runs at compacted coordinates
    /// and returns the rectangle they occupy, or null for an empty list. Each edge becomes an
    /// interval from the y of its end at firstNode to the y of its end at secondNode. The compactor
    /// assigns each interval a coordinate, and two points are written at that coordinate.
    /// </summary>
    public virtual Geometry.RectangleBase.FrameRectangle LayoutSameLayerEdges(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Vertex firstNode, GraphAlgorithms.Vertex secondNode, Collections.IObjectList edges)
    {
        if (edges.Count > 0)
        {
            App.Maps.IRectangle firstLayout = graph.GetNodeLayout(firstNode);
            App.Maps.IRectangle secondLayout = graph.GetNodeLayout(secondNode);
            IntervalCompactor compactor = new IntervalCompactor();
            double extraWidth = 0.0;
            compactor.SetMinimumPosition(0.0);
            compactor.SetCullShortIntervals(true);
            compactor.SetBaseOffset(double.NaN);
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            for (int i = 0; i < edges.Count; i++)
            {
                GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edges.GetElementAt(i);
                App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
                // Old bend points are cleared first. The port offsets are then read from
                // path.SourcePoint and path.TargetPoint and added to each node's center y.
                path.ClearPoints();
                double sameLayerSegmentLength = GetEdgeDistance(graph, lookup, edge);
                double thickness = defaultThickness;
                // firstY is always the y at firstNode's end and secondY the y at secondNode's end,
                // whichever node is the source, so every interval is added in the same direction.
                if (edge.Source == firstNode)
                {
                    double firstY = firstLayout.Y + firstLayout.Height * 0.5 + path.SourcePoint.YCoord;
                    double secondY = secondLayout.Y + secondLayout.Height * 0.5 + path.TargetPoint.YCoord;
                    minY = Math.Min(minY, Math.Min(firstY, secondY));
                    maxY = Math.Max(maxY, Math.Max(firstY, secondY));
                    compactor.AddInterval(edge, thickness, sameLayerSegmentLength, firstY, true, secondY, false);
                    App.Grid.Layout.OrthogonalRoutingSettings edgeLayoutDescriptor = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
                    if (edgeLayoutDescriptor != null)
                    {
                        // extraWidth grows by the amount the minimum edge length exceeds the
                        // vertical span. Example: MinimumLength 30 with ends 10 apart gives 20; a
                        // span already longer gives a negative value and leaves extraWidth
                        // unchanged.
                        extraWidth = Math.Max(extraWidth, edgeLayoutDescriptor.MinimumLength - Math.Abs(firstY - secondY));
                    }
                }
                else
                {
                    double firstY = firstLayout.Y + firstLayout.Height * 0.5 + path.TargetPoint.YCoord;
                    double secondY = secondLayout.Y + secondLayout.Height * 0.5 + path.SourcePoint.YCoord;
                    minY = Math.Min(minY, Math.Min(secondY, firstY));
                    maxY = Math.Max(maxY, Math.Max(secondY, firstY));
                    compactor.AddInterval(edge, thickness, sameLayerSegmentLength, firstY, true, secondY, false);
                    App.Grid.Layout.OrthogonalRoutingSettings edgeLayoutDescriptor2 = lookup.GetEdgeInfo(edge).EdgeLayoutDescriptor;
                    if (edgeLayoutDescriptor2 != null)
                    {
                        extraWidth = Math.Max(extraWidth, edgeLayoutDescriptor2.MinimumLength - Math.Abs(secondY - firstY));
                    }
                }
            }
            compactor.Compact();
            double minPosition = double.MaxValue;
            double maxPosition = double.MinValue;
            for (int j = 0; j < edges.Count; j++)
            {
                GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edges.GetElementAt(j);
                App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
                double position = compactor.GetPosition(edge);
                // An edge whose position comes back NaN gets no points and does not count toward
                // the bounds.
                if (!double.IsNaN(position))
                {
                    minPosition = Math.Min(minPosition, position);
                    maxPosition = Math.Max(maxPosition, position);
                    // The recorded bounds use the raw position, while the written points are
                    // shifted by half of extraWidth.
                    position += extraWidth * 0.5;
                    if (edge.Source == firstNode)
                    {
                        // Points run from the source end to the target end, so their order depends
                        // on which node is the source.
                        path.AddPoint(position, firstLayout.Y + firstLayout.Height * 0.5 + path.SourcePoint.YCoord);
                        path.AddPoint(position, secondLayout.Y + secondLayout.Height * 0.5 + path.TargetPoint.YCoord);
                    }
                    else
                    {
                        path.AddPoint(position, secondLayout.Y + secondLayout.Height * 0.5 + path.SourcePoint.YCoord);
                        path.AddPoint(position, firstLayout.Y + firstLayout.Height * 0.5 + path.TargetPoint.YCoord);
                    }
                }
            }
            // True when no edge got a position, since both bounds keep their starting values; the
            // frame then starts at x 0 with width extraWidth.
            if (minPosition > maxPosition)
            {
                return new Geometry.RectangleBase.FrameRectangle(0.0, minY, extraWidth, maxY - minY);
            }
            // Example: positions 5 and 25 with minimumEdgeDistance 10 give a frame from x -5 with
            // width max(extraWidth, 40). The height is the y span of all ends.
            return new Geometry.RectangleBase.FrameRectangle(minPosition - minimumEdgeDistance, minY, Math.Max(extraWidth, minimumEdgeDistance + minimumEdgeDistance + maxPosition - minPosition), maxY - minY);
        }
        return null;
    }

    /// <summary>
    /// For a link from an earlier item that has no plain item (kind DontCare) between its ends,
    /// fixes its ports so it runs straight across: east on the earlier end and west on the later
    /// one.
    /// </summary>
    public virtual void RouteBlockedEdges(App.Maps.LayoutGraph graph, App.Grid.Layout.ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor)
    {
        for (int i = 0; i < layers.GetLayerCount(); i++)
        {
            App.Grid.Layout.ILayerList layer = layers.GetLayer(i);
            if (layer.Type == App.Grid.Layout.Level.NodeLabel)
            {
                continue;
            }
            // position counts every node of the layer in list order. lastPlainPosition holds the
            // position of the latest DontCare node seen, or -1 before any.
            int position = 0;
            GraphAlgorithms.ObjectLinkedList list = layer.List;
            int lastPlainPosition = -1;
            for (GraphAlgorithms.ChainLink cell = list.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
                App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
                App.Grid.Layout.NodeKind kind = nodeInfo.Type;
                if (kind == App.Grid.Layout.NodeKind.DontCare || kind == App.Grid.Layout.NodeKind.FixedCenter || kind == App.Grid.Layout.NodeKind.FixedLeft || kind == App.Grid.Layout.NodeKind.Fixed)
                {
                    for (GraphAlgorithms.ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
                    {
                        GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeCell.Info;
                        GraphAlgorithms.Vertex opposite = edge.GetOpposite(node);
                        App.Grid.Layout.INodeDescriptor oppositeInfo = lookup.GetNodeInfo(opposite);
                        // Only edges to an earlier node at or after the latest DontCare node are
                        // rewritten. Example: with kinds DontCare, Fixed, Fixed at 0, 1, 2, both
                        // edges from node 2 to 0 and to 1 pass. If node 1 were DontCare, an edge
                        // from node 2 to node 0 would be skipped.
                        if (oppositeInfo.Position >= position || !(lastPlainPosition <= oppositeInfo.Position))
                        {
                            continue;
                        }
                        App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
                        bool isSource;
                        App.Maps.PortSide nearSide;
                        App.Maps.PortSide farSide;
                        if (isSource = edge.Source == node)
                        {
                            nearSide = edgeInfo.SourcePortConstraint;
                            farSide = edgeInfo.TargetPortConstraint;
                        }
                        else
                        {
                            nearSide = edgeInfo.TargetPortConstraint;
                            farSide = edgeInfo.SourcePortConstraint;
                        }
                        // Existing constraints must already allow the new sides, West at this
                        // later node and East at the earlier one, or the edge is left as it is.
                        if ((nearSide != null && !nearSide.AtAnySide && !nearSide.AtWest) || (farSide != null && !farSide.AtAnySide && !farSide.AtEast))
                        {
                            continue;
                        }
                        // The old descriptor is replaced by new port descriptors for both ends
                        // that keep each end's Strong flag. Whether this node is the source
                        // decides which end gets West and which gets East.
                        editor.RemoveEdgeDescriptor(edge);
                        if (isSource)
                        {
                            editor.CreatePortEdgeDescriptor(edge, true, App.Maps.PortSide.ForSideStrength(App.Maps.SideKind.West, nearSide != null && nearSide.Strong));
                            editor.CreatePortEdgeDescriptor(edge, false, App.Maps.PortSide.ForSideStrength(App.Maps.SideKind.East, farSide != null && farSide.Strong));
                        }
                        else
                        {
                            editor.CreatePortEdgeDescriptor(edge, false, App.Maps.PortSide.ForSideStrength(App.Maps.SideKind.West, nearSide != null && nearSide.Strong));
                            editor.CreatePortEdgeDescriptor(edge, true, App.Maps.PortSide.ForSideStrength(App.Maps.SideKind.East, farSide != null && farSide.Strong));
                        }
                    }
                }
                // Updated after the node's edges are handled, so a DontCare node does not block
                // its own edges.
                if (kind == App.Grid.Layout.NodeKind.DontCare)
                {
                    lastPlainPosition = position;
                }
                position++;
            }
        }
    }

    /// <summary>
    /// Writes bend points for the same-layer edges of this layer on the given side, at the
    /// positions the compactor holds for them. Port y values are shifted by offset.
    /// </summary>
    public virtual void ApplyEdgeRoutes(App.Maps.LayoutGraph graph, IntervalCompactor compactor, App.Grid.Layout.ILayerList layer, App.Grid.Layout.INodeLookup lookup, bool upper, double offset)
    {
        for (GraphAlgorithms.ChainLink cell = layer.List.FirstCell; cell != null; cell = cell.GetPrevious())
        {
            GraphAlgorithms.Vertex node = (GraphAlgorithms.Vertex)cell.Info;
            App.Grid.Layout.INodeDescriptor nodeInfo = lookup.GetNodeInfo(node);
            if (nodeInfo.CountSameLayerEdges() <= 0)
            {
                continue;
            }
            for (GraphAlgorithms.ChainLink edgeCell = nodeInfo.FirstSameLayerEdgeCell; edgeCell != null; edgeCell = edgeCell.GetPrevious())
            {
                GraphAlgorithms.Edge edge = (GraphAlgorithms.Edge)edgeCell.Info;
                if ((object)edge.Source != node || upper != IsUpperSameLayerEdge(graph, lookup, edge))
                {
                    continue;
                }
                // The edge is in the graph only while its path is written and is removed again
                // afterwards, TwoEdges edges included, so the graph ends the call without it.
                graph.AddEdgeSilently(edge);
                App.Maps.IPathLayout path = graph.GetEdgeLayout(edge);
                App.Grid.Layout.IEdgeDescriptor edgeInfo = lookup.GetEdgeInfo(edge);
                if (edgeInfo.Type == App.Grid.Layout.EdgeKind.TwoEdges)
                {
                    graph.RemoveEdgeSilently(edge);
                    continue;
                }
                App.Maps.PortSide sourceSide = edgeInfo.SourcePortConstraint;
                App.Geometry.Point2 sourcePoint;
                if (sourceSide == null || (sourceSide.Side != App.Maps.SideKind.East && sourceSide.Side != App.Maps.SideKind.West))
                {
                    sourcePoint = graph.GetSourcePointAbs(edge);
                }
                else
                {
                    // For an East or West source port, the existing first point keeps its x and
                    // its y moves to the source port's y plus offset.
                    sourcePoint = path.GetPoint(0);
                    path.SetPoint(0, sourcePoint.XCoord, graph.GetSourcePointAbs(edge).YCoord + offset);
                }
                App.Maps.PortSide targetSide = edgeInfo.TargetPortConstraint;
                App.Geometry.Point2 targetPoint;
                if (targetSide == null || (targetSide.Side != App.Maps.SideKind.East && targetSide.Side != App.Maps.SideKind.West))
                {
                    targetPoint = graph.GetTargetPointAbs(edge);
                    // Two points at the compacted position, one at each end's x, join the two
                    // ports.
                    path.AddPoint(sourcePoint.XCoord, compactor.GetPosition(edge));
                    path.AddPoint(targetPoint.XCoord, compactor.GetPosition(edge));
                }
                else
                {
                    // For an East or West target port, the existing last point is replaced by a
                    // point at the source x. Points at the target x on the compacted position and
                    // at the target port's y plus offset then follow.
                    targetPoint = path.GetPoint(path.GetPointCount() - 1);
                    path.SetPoint(path.GetPointCount() - 1, sourcePoint.XCoord, compactor.GetPosition(edge));
                    path.AddPoint(targetPoint.XCoord, compactor.GetPosition(edge));
                    path.AddPoint(targetPoint.XCoord, graph.GetTargetPointAbs(edge).YCoord + offset);
                }
                graph.RemoveEdgeSilently(edge);
            }
        }
    }

    /// <summary>
    /// Virtual hook that decides the side, used by both ApplyEdgeBounds and ApplyEdgeRoutes so the
    /// two stay in step; here it reads only UpperSameLayerEdge.
    /// </summary>
    public virtual bool IsUpperSameLayerEdge(App.Maps.LayoutGraph graph, App.Grid.Layout.INodeLookup lookup, GraphAlgorithms.Edge edge)
    {
        return lookup.GetEdgeInfo(edge).UpperSameLayerEdge;
    }
}
