/*
 * Provides static geometry helpers for a layout graph. They measure edge lengths and bounds, move
 * nodes and edge bends, reset or round routes, clip edge routes to their end nodes' boxes, route
 * parallel edges and self-loops, and pack rectangles into rows or a grid. Every method reads and
 * writes geometry through the LayoutGraph, IPathLayout and IRectangle objects it is given, and the
 * class keeps no state of its own except two read-only constants. Cursor arguments are consumed as
 * they are walked, so a caller that needs the same cursor again must re-initialize it, as
 * GetLabelsBounds does. The private helpers are ContainsPoint, ComputeBorderIntersection, the
 * rounding functions, the row measurements and two comparers; they serve the clipping, rounding,
 * packing and aligning methods.
 */
using System;
using System.Collections;
using System.Text;
using App.Geometry;
using Collections;
using Geometry;
using GraphAlgorithms;
using GraphLayout;

namespace App.Maps
{
    /// <summary>
    /// Static helpers for measuring, moving, clipping, routing and packing the geometry of a layout graph.
    /// </summary>
    internal class LayoutUtilities
    {
        /// <summary>
        /// A single empty path instance that every reset passes to SetPoints to clear an edge's
        /// bends.
        /// </summary>
        private static readonly PointPath EmptyPath = new PointPath();
        private static readonly Point2 OriginPoint = Point2.Origin;

        /// <summary>
        /// Returns the straight-line distance between the centers of two nodes; for example,
        /// centers (0,0) and (3,4) give 5.
        /// </summary>
        public static double NodeCenterDistance(LayoutGraph graph, Vertex first, Vertex second)
        {
            double firstX = graph.GetCenterX(first);
            double firstY = graph.GetCenterY(first);
            double secondX = graph.GetCenterX(second);
            double secondY = graph.GetCenterY(second);
            return Point2.Distance(firstX, firstY, secondX, secondY);
        }

        /// <summary>
        /// Sums the segment lengths along source point, bends in order, target point. For example,
        /// source (0,0), one bend (3,4) and target (3,10) give 5 + 6 = 11. With no bends it is the
        /// direct distance between the two end points.
        /// </summary>
        public static double EdgeLength(LayoutGraph graph, Edge edge)
        {
            Point2 source = graph.GetSourcePointAbs(edge);
            double lastX = source.XCoord;
            double lastY = source.YCoord;
            IPathLayout path = graph.GetEdgeLayout(edge);
            double x, y;
            double length = 0d;
            for (int i = 0; i < path.GetPointCount(); i++)
            {
                Point2 point = path.GetPoint(i);
                x = point.XCoord;
                y = point.YCoord;
                length += Point2.Distance(lastX, lastY, x, y);
                lastX = x;
                lastY = y;
            }
            Point2 target = graph.GetTargetPointAbs(edge);
            x = target.XCoord;
            y = target.YCoord;
            length += Point2.Distance(lastX, lastY, x, y);
            return length;
        }

        /// <summary>
        /// Reverses the bend order in place and swaps the source and target points, so the same
        /// polyline is described from the other end.
        /// </summary>
        public static void ReverseEdgePath(IPathLayout path)
        {
            if (path.GetPointCount() > 0)
            {
                // The bends are copied in reverse order before ClearPoints runs, because clearing
                // first would lose them.
                IObjectList points = new ObjectList(path.GetPointCount());
                for (int i = path.GetPointCount() - 1; i >= 0; i--)
                    points.Add(path.GetPoint(i));
                path.ClearPoints();
                for (int i = 0; i < points.Count; i++)
                {
                    Point2 point = (Point2)points.GetElementAt(i);
                    path.AddPoint(point.X, point.Y);
                }
            }
            // The swap runs even when there are no bends, so a straight edge still has its end
            // points exchanged.
            Point2 source = path.SourcePoint;
            path.SourcePoint = path.TargetPoint;
            path.TargetPoint = source;
        }

        public static void ResetAllEdgeRoutes(LayoutGraph graph)
        {
            ResetEdgeRoutes(graph, true);
        }

        /// <summary>
        /// With resetEndPoints true, both relative port offsets go to the origin and all bends are
        /// cleared. With false, only the bends are cleared and the ports keep their current
        /// offsets.
        /// </summary>
        public static void ResetEdgeRoutes(LayoutGraph graph, bool resetEndPoints)
        {
            if (resetEndPoints)
            {
                for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
                {
                    Edge edge = cursor.Edge;
                    graph.SetSourcePointRel(edge, OriginPoint);
                    graph.SetTargetPointRel(edge, OriginPoint);
                    graph.SetPoints(edge, EmptyPath);
                }
                return;
            }
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
                graph.SetPoints(cursor.Edge, EmptyPath);
        }

        /// <summary>
        /// Single-edge form of ResetEdgeRoutes with end points reset: zero port offsets and no
        /// bends.
        /// </summary>
        public static void ResetEdgeRoute(LayoutGraph graph, Edge edge)
        {
            graph.SetSourcePointRel(edge, OriginPoint);
            graph.SetTargetPointRel(edge, OriginPoint);
            graph.SetPoints(edge, EmptyPath);
        }

        /// <summary>
        /// Runs RemoveRedundantBends on every edge of the graph.
        /// </summary>
        public static void CleanAllEdgeBends(LayoutGraph graph)
        {
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
                RemoveRedundantBends(graph, cursor.Edge);
        }

        /// <summary>
        /// First scans cheaply for any bend that equals its predecessor, starting from the source
        /// point, or a last bend that equals the target point. The path is rebuilt and written back
        /// only when such a repeat exists. An edge without bends is left alone.
        /// </summary>
        public static void RemoveRedundantBends(LayoutGraph graph, Edge edge)
        {
            IPathLayout path = graph.GetEdgeLayout(edge);
            bool duplicate = false;
            Point2 last = graph.GetSourcePointAbs(edge);
            if (path.GetPointCount() > 0)
            {
                for (int i = 0; i < path.GetPointCount(); i++)
                {
                    Point2 point = path.GetPoint(i);
                    if (last.Equals(point))
                    {
                        duplicate = true;
                        break;
                    }
                    last = point;
                }
                // If the scan broke early on a duplicate, last is that duplicate. Otherwise it is
                // the final bend, which is compared with the target point here.
                if (duplicate || last.Equals(graph.GetTargetPointAbs(edge)))
                {
                    // The path list is walked from its first cell, dropping each point equal to
                    // the one kept before it, so runs of equal points collapse to one. The result
                    // is then stored with SetPath.
                    ObjectLinkedList points = graph.GetPathList(edge);
                    Point2 previous = (Point2)points.FirstCell.Info;
                    for (ChainLink cell = points.FirstCell.GetPrevious(); cell != null; cell = cell.GetPrevious())
                    {
                        if (cell.Info.Equals(previous))
                            points.RemoveCell(cell);
                        previous = (Point2)cell.Info;
                    }
                    graph.SetPath(edge, points);
                }
            }
        }

        /// <summary>
        /// Shifts only the bends of one edge by (dx, dy); source and target points are not touched.
        /// </summary>
        public static void TranslateEdgeBends(LayoutGraph graph, Edge edge, double dx, double dy)
        {
            IPathLayout path = graph.GetEdgeLayout(edge);
            for (int i = path.GetPointCount() - 1; i >= 0; i--)
            {
                Point2 point = path.GetPoint(i);
                path.SetPoint(i, point.XCoord + dx, point.YCoord + dy);
            }
        }

        /// <summary>
        /// Same shift as TranslateEdgeBends, applied to each edge left on the cursor. The cursor is
        /// advanced to its end.
        /// </summary>
        public static void TranslateEdgesBends(LayoutGraph graph, IEdgeCursor edges, double dx, double dy)
        {
            while (edges.IsValid)
            {
                IPathLayout path = graph.GetEdgeLayout(edges.Edge);
                for (int i = path.GetPointCount() - 1; i >= 0; i--)
                {
                    Point2 point = path.GetPoint(i);
                    path.SetPoint(i, point.XCoord + dx, point.YCoord + dy);
                }
                edges.Advance();
            }
        }

        /// <summary>
        /// Moves the node's rectangle by (dx, dy) without changing its size.
        /// </summary>
        public static void TranslateNode(LayoutGraph graph, Vertex node, double dx, double dy)
        {
            IRectangle rect = graph.GetNodeLayout(node);
            rect.SetLocation(rect.X + dx, rect.Y + dy);
        }

        /// <summary>
        /// Moves each node left on the cursor by (dx, dy), consuming the cursor.
        /// </summary>
        public static void TranslateNodes(LayoutGraph graph, INodeCursor nodes, double dx, double dy)
        {
            for (; nodes.IsValid; nodes.Advance())
            {
                IRectangle rect = graph.GetNodeLayout(nodes.Node);
                rect.SetLocation(rect.X + dx, rect.Y + dy);
            }
        }

        /// <summary>
        /// Moves the bends of each edge on the cursor and every node at either end of those edges.
        /// </summary>
        public static void TranslateEdgesAndNodes(LayoutGraph graph, IEdgeCursor edges, double dx, double dy)
        {
            // The set collects end nodes so that a node shared by several edges, or an edge's
            // shared source and target, is moved only once.
            IObjectSet vertices = new HashSet();
            for (; edges.IsValid; edges.Advance())
            {
                Edge edge = edges.Edge;
                vertices.Add(edge.Source);
                vertices.Add(edge.Target);
                TranslateEdgeBends(graph, edge, dx, dy);
            }
            IObjectIterator iterator = vertices.GetIterator();
            while (iterator.HasNext)
            {
                Vertex node = (Vertex)iterator.Next();
                TranslateNode(graph, node, dx, dy);
            }
        }

        /// <summary>
        /// Moves every node on the cursor. Then it moves bends only for edges whose source and
        /// target were both moved, so edges leading out of the moved group keep their bends where
        /// they were.
        /// </summary>
        public static void TranslateNodesAndInnerEdges(LayoutGraph graph, INodeCursor nodes, double dx, double dy)
        {
            IObjectSet moved = new HashSet();
            for (; nodes.IsValid; nodes.Advance())
            {
                TranslateNode(graph, nodes.Node, dx, dy);
                moved.Add(nodes.Node);
            }
            // Membership is tested against the set built above. Every edge in the graph is
            // checked, not just those from the nodes' cursor.
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
            {
                Edge edge = cursor.Edge;
                if (moved.Contains(edge.Source) && moved.Contains(edge.Target))
                    TranslateEdgeBends(graph, edge, dx, dy);
            }
        }

        /// <summary>
        /// Combines node and edge bounds. A width below zero marks an empty input, so when one side
        /// is empty the other is returned as is. When both are empty the result is the empty marker
        /// (0, 0, -1, -1).
        /// </summary>
        public static RectangleBase GetGraphBounds(LayoutGraph graph, INodeCursor nodes, IEdgeCursor edges)
        {
            RectangleBase nodeBounds = GetNodesBounds(graph, nodes);
            RectangleBase edgeBounds = GetEdgesBounds(graph, edges);
            if (nodeBounds.Width < 0d)
                return edgeBounds;
            if (edgeBounds.Width < 0d)
                return nodeBounds;
            // Add grows nodeBounds in place to cover edgeBounds, and that same object is returned.
            nodeBounds.Add(edgeBounds);
            return nodeBounds;
        }

        /// <summary>
        /// Computes the smallest rectangle that covers every node rectangle on the cursor,
        /// consuming the cursor.
        /// </summary>
        public static RectangleBase GetNodesBounds(LayoutGraph graph, INodeCursor nodes)
        {
            // An empty cursor yields the marker rectangle of width and height -1, which
            // GetGraphBounds checks for.
            if (!nodes.IsValid)
                return new RectangleBase.FrameRectangle(0d, 0d, -1d, -1d);
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            for (; nodes.IsValid; nodes.Advance())
            {
                IRectangle rect = graph.GetNodeLayout(nodes.Node);
                minX = Math.Min(minX, rect.X);
                minY = Math.Min(minY, rect.Y);
                maxX = Math.Max(maxX, rect.X + rect.Width);
                maxY = Math.Max(maxY, rect.Y + rect.Height);
            }
            return new RectangleBase.FrameRectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Computes the smallest rectangle that covers every bend and both absolute end points of
        /// each edge on the cursor, consuming the cursor.
        /// </summary>
        public static RectangleBase GetEdgesBounds(LayoutGraph graph, IEdgeCursor edges)
        {
            if (!edges.IsValid)
                return new RectangleBase.FrameRectangle(0d, 0d, -1d, -1d);
            // The extremes are seeded from the first edge's source point rather than with
            // infinities. The cursor is known to be valid here, so that point is always part of
            // the result.
            Point2 point = graph.GetSourcePointAbs(edges.Edge);
            double minX = point.XCoord;
            double maxX = point.XCoord;
            double minY = point.YCoord;
            double maxY = point.YCoord;
            while (edges.IsValid)
            {
                Edge edge = edges.Edge;
                IPathLayout path = graph.GetEdgeLayout(edge);
                for (int i = path.GetPointCount() - 1; i >= 0; i--)
                {
                    point = path.GetPoint(i);
                    minX = Math.Min(minX, point.XCoord);
                    maxX = Math.Max(maxX, point.XCoord);
                    minY = Math.Min(minY, point.YCoord);
                    maxY = Math.Max(maxY, point.YCoord);
                }
                point = graph.GetSourcePointAbs(edge);
                minX = Math.Min(minX, point.XCoord);
                maxX = Math.Max(maxX, point.XCoord);
                minY = Math.Min(minY, point.YCoord);
                maxY = Math.Max(maxY, point.YCoord);
                point = graph.GetTargetPointAbs(edge);
                minX = Math.Min(minX, point.XCoord);
                maxX = Math.Max(maxX, point.XCoord);
                minY = Math.Min(minY, point.YCoord);
                maxY = Math.Max(maxY, point.YCoord);
                edges.Advance();
            }
            return new RectangleBase.FrameRectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Starts from the node and edge bounds and, if asked, grows them to hold each node and
        /// edge label box. Each label's corner comes from its label model and its stored model
        /// parameter.
        /// </summary>
        public static RectangleBase GetLabelsBounds(LayoutGraph graph, INodeCursor nodes, IEdgeCursor edges, bool includeLabels)
        {
            RectangleBase bounds = GetGraphBounds(graph, nodes, edges);
            if (includeLabels)
            {
                // GetGraphBounds has already walked both cursors to their end, so they are
                // re-initialized before the label pass.
                nodes.Initialize();
                while (nodes.IsValid)
                {
                    ILabelHolder[] labels = graph.GetNodeLabels(nodes.Node);
                    IRectangle nodeRect = graph.GetNodeLayout(nodes.Node);
                    if (labels != null && labels.Length > 0)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            IEdgeLabelModel model = labels[i].LabelModel;
                            Rectangle2 box = labels[i].Box;
                            Point2 position = model.GetPosition(box, nodeRect, labels[i].ModelParameter);
                            bounds.Add(position.XCoord, position.YCoord);
                            bounds.Add(position.XCoord + box.widthValue, position.YCoord + box.heightValue);
                        }
                    }
                    nodes.Advance();
                }
                edges.Initialize();
                while (edges.IsValid)
                {
                    IEdgeLabelHolder[] labels = graph.GetEdgeLabels(edges.Edge);
                    IPathLayout path = graph.GetEdgeLayout(edges.Edge);
                    IRectangle sourceRect = graph.GetNodeLayout(edges.Edge.Source);
                    IRectangle targetRect = graph.GetNodeLayout(edges.Edge.Target);
                    if (labels != null && labels.Length > 0)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            INodeLabelModel model = labels[i].LabelModel;
                            Rectangle2 box = labels[i].Box;
                            Point2 position = model.ComputePosition(box, path, sourceRect, targetRect, labels[i].ModelParameter);
                            bounds.Add(position.XCoord, position.YCoord);
                            bounds.Add(position.XCoord + box.widthValue, position.YCoord + box.heightValue);
                        }
                    }
                    edges.Advance();
                }
            }
            return bounds;
        }

        /// <summary>
        /// Sets both relative port offsets of every edge to the origin but, unlike ResetEdgeRoutes,
        /// leaves the bends in place.
        /// </summary>
        public static void CollapseEdgesToOrigin(LayoutGraph graph)
        {
            Point2 origin = Point2.Origin;
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
            {
                Edge edge = cursor.Edge;
                graph.SetSourcePointRel(edge, origin);
                graph.SetTargetPointRel(edge, origin);
            }
        }

        /// <summary>
        /// Builds the edge's polyline trimmed to the border of its end node rectangles, with no
        /// inset.
        /// </summary>
        public static PointPath CreateEdgeRoute(IPathLayout path, IRectangle sourceRect, IRectangle targetRect)
        {
            return ClipRouteToNodes(path, sourceRect, targetRect, 0d);
        }

        public static PointPath CreateEdgeRouteFor(LayoutGraph graph, Edge edge)
        {
            return CreateEdgeRoute(graph.GetEdgeLayout(edge), graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target));
        }

        /// <summary>
        /// Builds the full polyline and cuts away the parts inside the source and target boxes;
        /// inset grows each box by that much on every side. The first and last points of the result
        /// sit on the box borders wherever a cut was made. If every point lies in the source box,
        /// an empty path comes back.
        /// </summary>
        public static PointPath ClipRouteToNodes(IPathLayout path, IRectangle sourceRect, IRectangle targetRect, double inset)
        {
            Point2 sourceLocation = new Point2(sourceRect.X - inset, sourceRect.Y - inset);
            Extent sourceSize = new Extent(sourceRect.Width + 2d * inset, sourceRect.Height + 2d * inset);
            Point2 targetLocation = new Point2(targetRect.X - inset, targetRect.Y - inset);
            Extent targetSize = new Extent(targetRect.Width + 2d * inset, targetRect.Height + 2d * inset);
            IObjectList points = new ObjectList(path.GetPointCount() + 2);
            // The path's source and target points are read as offsets from the center of their
            // box. The inflated box keeps the same center, so location + size/2 is the node's
            // center.
            Point2 start = new Point2(path.SourcePoint.X + sourceLocation.X + sourceSize.Width / 2d, path.SourcePoint.Y + sourceLocation.Y + sourceSize.Height / 2d);
            points.Add(start);
            for (int i = 0; i < path.GetPointCount(); i++)
                points.Add(path.GetPoint(i));
            Point2 end = new Point2(path.TargetPoint.X + targetLocation.X + targetSize.Width / 2d, path.TargetPoint.Y + targetLocation.Y + targetSize.Height / 2d);
            points.Add(end);
            IObjectList result = new ObjectList();
            int first = 0;
            // Skips leading points that lie inside the source box. first ends at the first point
            // outside it.
            while (ContainsPoint(sourceLocation, sourceSize, (Point2)points.GetElementAt(first)))
            {
                first++;
                if (first == points.Count)
                    return new PointPath();
            }
            // When points were skipped, the segment from the last inside point to the first
            // outside point is cut at the source box border, and the crossing becomes the route's
            // start.
            if (first > 0)
                result.Add(ClipToBox(sourceLocation, sourceSize, (Point2)points.GetElementAt(first - 1), (Point2)points.GetElementAt(first)));
            // Scans back from the end for the last point outside the target box; the points
            // between first and last are kept unchanged.
            int last = points.Count - 1;
            for (; last >= first; last--)
            {
                if (!ContainsPoint(targetLocation, targetSize, (Point2)points.GetElementAt(last)))
                    break;
            }
            for (int i = first; i <= last; i++)
                result.Add(points.GetElementAt(i));
            // If the final point is already outside the target box, no target-side cut is needed.
            if (last == points.Count - 1)
                return new PointPath(result);
            // The target-side cut runs from the first point inside the target box back toward the
            // last kept point. If nothing was collected, the whole unclipped point list is
            // returned instead.
            if (!result.Empty)
                result.Add(ClipToBox(targetLocation, targetSize, (Point2)points.GetElementAt(last + 1), (Point2)result.GetElementAt(result.Count - 1)));
            else
                result = points;
            return new PointPath(result);
        }

        /// <summary>
        /// Passes the edge's path and both end node rectangles to HasPathOutsideNodes with no inset
        /// and returns its answer.
        /// </summary>
        public static bool IsEdgeInsideNodes(LayoutGraph graph, Edge edge)
        {
            return HasPathOutsideNodes(graph.GetEdgeLayout(edge), graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target), 0d);
        }

        /// <summary>
        /// Builds the same absolute point list as ClipRouteToNodes. It returns true only when at
        /// least one point lies outside the source box and at least one lies outside the target
        /// box; a box border counts as inside.
        /// </summary>
        public static bool HasPathOutsideNodes(IPathLayout path, IRectangle sourceRect, IRectangle targetRect, double inset)
        {
            Point2 sourceLocation = new Point2(sourceRect.X - inset, sourceRect.Y - inset);
            Extent sourceSize = new Extent(sourceRect.Width + 2d * inset, sourceRect.Height + 2d * inset);
            Point2 targetLocation = new Point2(targetRect.X - inset, targetRect.Y - inset);
            Extent targetSize = new Extent(targetRect.Width + 2d * inset, targetRect.Height + 2d * inset);
            ObjectList points = new ObjectList(path.GetPointCount() + 2);
            Point2 start = new Point2(path.SourcePoint.X + sourceLocation.X + sourceSize.Width / 2d, path.SourcePoint.Y + sourceLocation.Y + sourceSize.Height / 2d);
            points.Add(start);
            for (int i = 0; i < path.GetPointCount(); i++)
                points.Add(path.GetPoint(i));
            Point2 end = new Point2(path.TargetPoint.X + targetLocation.X + targetSize.Width / 2d, path.TargetPoint.Y + targetLocation.Y + targetSize.Height / 2d);
            points.Add(end);
            Point2 firstPoint = (Point2)points.GetElementAt(0);
            Point2 lastPoint = (Point2)points.GetElementAt(points.Count - 1);
            // If an end point is not inside its own box, that box's center is added at that end,
            // so each box contributes at least one point inside it.
            if (!ContainsPoint(sourceLocation, sourceSize, firstPoint))
                points.Add(0, new Point2(sourceLocation.X + sourceSize.Width / 2d, sourceLocation.Y + sourceSize.Height / 2d));
            if (!ContainsPoint(targetLocation, targetSize, lastPoint))
                points.Add(new Point2(targetLocation.X + targetSize.Width / 2d, targetLocation.Y + targetSize.Height / 2d));
            bool outsideSource = false;
            bool outsideTarget = false;
            for (int i = 0; i < points.Count; i++)
            {
                Point2 point = (Point2)points.GetElementAt(i);
                if (!ContainsPoint(sourceLocation, sourceSize, point))
                    outsideSource = true;
                if (!ContainsPoint(targetLocation, targetSize, point))
                    outsideTarget = true;
            }
            // Equivalent to outsideSource && outsideTarget: a path that never leaves either box
            // yields false.
            if (outsideTarget)
                return outsideSource;
            return false;
        }

        /// <summary>
        /// Applies ClipEdge to every edge of the graph.
        /// </summary>
        public static void ClipAllEdges(LayoutGraph graph)
        {
            for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
            {
                Edge edge = cursor.Edge;
                ClipEdge(graph, edge);
            }
        }

        /// <summary>
        /// Replaces the edge's route with its clipped form: the first clipped point becomes the
        /// absolute source, the last becomes the absolute target, and the points in between become
        /// the bends. An empty clipped route leaves the edge unchanged.
        /// </summary>
        public static void ClipEdge(LayoutGraph graph, Edge edge)
        {
            PointPath route = CreateEdgeRouteFor(graph, edge);
            IObjectList points = route.ToList();
            if (!points.Empty)
            {
                graph.SetSourcePointAbs(edge, (Point2)points.GetElementAt(0));
                graph.SetTargetPointAbs(edge, (Point2)points.GetElementAt(points.Count - 1));
                points.Remove(points.Count - 1);
                points.Remove(0);
                graph.SetPoints(edge, new PointPath(points));
            }
        }

        /// <summary>
        /// Lists the edge's points, one "X: … Y: …" line each, in the order GetPoints yields them.
        /// </summary>
        public static string DescribeEdgePoints(LayoutGraph graph, Edge edge)
        {
            StringBuilder builder = new StringBuilder();
            for (GraphAlgorithms.ICursor cursor = graph.GetPoints(edge).GetCursor(); cursor.IsValid; cursor.Advance())
            {
                Point2 point = (Point2)cursor.Current;
                builder.Append("X: " + point.X + " Y: " + point.Y + "\n");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Rounds a node's size and location to whole units with Round.
        /// </summary>
        public static void RoundNodeGeometry(LayoutGraph graph, Vertex node)
        {
            Extent size = graph.GetSize(node);
            graph.SetSize(node, RoundExtent(size));
            Point2 location = graph.GetLocation(node);
            graph.SetLocation(node, RoundPoint(location));
        }

        /// <summary>
        /// Rounds every bend and both relative port offsets of the edge. The bends are rebuilt into
        /// a new path.
        /// </summary>
        public static void RoundEdgeGeometry(LayoutGraph graph, Edge edge)
        {
            IObjectList points = graph.GetPoints(edge).ToList();
            IObjectList rounded = new ObjectList(points.Count);
            for (int i = 0; i < points.Count; i++)
                rounded.Add(RoundPoint((Point2)points.GetElementAt(i)));
            graph.SetPoints(edge, new PointPath(rounded));
            graph.SetSourcePointRel(edge, RoundPoint(graph.GetSourcePointRel(edge)));
            graph.SetTargetPointRel(edge, RoundPoint(graph.GetTargetPointRel(edge)));
        }

        /// <summary>
        /// Rounds all edges first, then all nodes.
        /// </summary>
        public static void RoundAllGeometry(LayoutGraph graph)
        {
            for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
                RoundEdgeGeometry(graph, edges.Edge);
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
                RoundNodeGeometry(graph, nodes.Node);
        }

        /// <summary>
        /// Routes edge parallel to reference at the given perpendicular distance, with no end
        /// adjustment.
        /// </summary>
        public static void RouteParallelEdge(LayoutGraph graph, Edge reference, Edge edge, double distance)
        {
            RouteParallelEdgeWithOffset(graph, reference, edge, distance, false, 0d, 0d);
        }

        /// <summary>
        /// Simplifies the reference path, then offsets each segment sideways by distance and joins
        /// the offset lines at their crossings to form the new bends. With adjustEnds, the new
        /// route starts and ends on the reference's own end points. It jogs out to the offset line
        /// at a point some way along the first and last segments: endRatio times the segment length
        /// plus endOffset. Paths that simplify to fewer than two points are left untouched.
        /// </summary>
        public static void RouteParallelEdgeWithOffset(LayoutGraph graph, Edge reference, Edge edge, double distance, bool adjustEnds, double endOffset, double endRatio)
        {
            int count = graph.GetPath(reference).PointCount();
            Point2[] points = new Point2[count];
            Point2 start, end;
            int size = 0;
            // Consecutive equal points are dropped. When three points are collinear, the middle
            // one is overwritten by the newest, so straight runs collapse to their two ends and
            // each remaining segment changes direction.
            for (GraphAlgorithms.ICursor cursor = graph.GetPath(reference).GetCursor(); cursor.IsValid; cursor.Advance())
            {
                Point2 point = (Point2)cursor.Current;
                if (size <= 0 || !point.Equals(points[size - 1]))
                {
                    if (size > 1 && GeometryUtils.AreCollinear(points[size - 2], points[size - 1], point))
                    {
                        points[size - 1] = new Point2(point.X, point.Y);
                    }
                    else
                    {
                        points[size] = new Point2(point.X, point.Y);
                        size++;
                    }
                }
            }
            count = size;
            // The array may have unused slots at the end; count now holds the number of simplified
            // points.
            if (count < 2)
                return;
            ObjectLinkedList bends = new ObjectLinkedList();
            // firstOffset is the perpendicular of the first segment scaled to distance. The sign
            // of distance picks the side.
            Vector firstDirection = new Vector(points[1], points[0]);
            Vector firstOffset = Vector.Perpendicular(firstDirection);
            firstOffset.Scale(distance);
            Point2 firstEnd = Vector.Add(points[1], firstOffset);
            // The start shift runs along the first segment by ratio of its length, plus the
            // sideways offset. For example, length 100, endRatio 0.1 and endOffset 5 give ratio
            // 0.15, so the bend sits 15 units along and distance units aside.
            if (adjustEnds)
            {
                Vector startShift = new Vector(firstDirection);
                bool addStart = true;
                double length = startShift.Length();
                double ratio = (endRatio * length + endOffset) / length;
                // On a single segment the start shift is capped at the midpoint so it cannot pass
                // the matching end shift.
                if (count == 2 && ratio > 0.5)
                    ratio = 0.5;
                startShift.Scale(ratio);
                startShift.Add(firstOffset);
                if (count > 2)
                {
                    Line2 firstLine = new Line2(Vector.Add(points[1], firstOffset), Vector.Add(points[0], firstOffset));
                    Vector secondOffset = Vector.Perpendicular(new Vector(points[2], points[1]));
                    secondOffset.Scale(distance);
                    Line2 secondLine = new Line2(Vector.Add(points[2], secondOffset), Vector.Add(points[1], secondOffset));
                    // If the shifted start bend would lie beyond the corner where the first two
                    // offset lines meet, that bend is dropped and the corner replaces the end of
                    // the first line, so the route does not double back.
                    Point2 crossing = Line2.Intersect(firstLine, secondLine);
                    if (crossing != null)
                    {
                        Vector toCrossing = new Vector(crossing, points[0]);
                        if (startShift.Length() > toCrossing.Length())
                        {
                            addStart = false;
                            firstEnd = crossing;
                        }
                    }
                }
                if (addStart)
                    bends.Add(Vector.Add(points[0], startShift));
                start = points[0];
            }
            else
            {
                start = Vector.Add(points[0], firstOffset);
            }
            // line tracks the current offset segment. Each inner bend is the crossing of the
            // previous offset line with the next one; parallel lines give no crossing and add no
            // bend.
            Line2 line = new Line2(start, firstEnd);
            for (int i = 1; i < count - 1; i++)
            {
                Line2 previousLine = line;
                Vector offset = Vector.Perpendicular(new Vector(points[i + 1], points[i]));
                offset.Scale(distance);
                Point2 from = Vector.Add(points[i], offset);
                Point2 to = Vector.Add(points[i + 1], offset);
                line = new Line2(from, to);
                Point2 crossing = Line2.Intersect(previousLine, line);
                if (crossing != null)
                    bends.Add(crossing);
            }
            Vector lastDirection = new Vector(points[count - 1], points[count - 2]);
            Vector lastOffset = Vector.Perpendicular(lastDirection);
            lastOffset.Scale(distance);
            // Mirror of the start adjustment, measured backward from the last reference point
            // along the last segment.
            if (adjustEnds)
            {
                Vector endShift = new Vector(lastDirection);
                bool addEnd = true;
                double length = endShift.Length();
                double ratio = (endRatio * length + endOffset) / length;
                // On a single segment with ratio above one half, the start side already placed its
                // bend at the midpoint, so the end bend is skipped to avoid a duplicate.
                if (count == 2 && ratio > 0.5)
                {
                    ratio = 0.5;
                    addEnd = false;
                }
                endShift.Scale(-ratio);
                endShift.Add(lastOffset);
                if (count > 2)
                {
                    Vector previousOffset = Vector.Perpendicular(new Vector(points[count - 2], points[count - 3]));
                    previousOffset.Scale(distance);
                    Line2 previousLine = new Line2(Vector.Add(points[count - 2], previousOffset), Vector.Add(points[count - 3], previousOffset));
                    Line2 lastLine = new Line2(Vector.Add(points[count - 1], lastOffset), Vector.Add(points[count - 2], lastOffset));
                    Point2 crossing = Line2.Intersect(previousLine, lastLine);
                    if (crossing != null)
                    {
                        Vector toCrossing = new Vector(crossing, points[count - 1]);
                        // A shifted end bend that would lie beyond the last corner of the offset
                        // lines is dropped.
                        if (endShift.Length() > toCrossing.Length())
                            addEnd = false;
                    }
                }
                if (addEnd)
                    bends.Add(Vector.Add(points[count - 1], endShift));
                end = points[count - 1];
            }
            else
            {
                end = Vector.Add(points[count - 1], lastOffset);
            }
            // The bends were built in the reference's direction. An edge that does not share the
            // reference's source gets them reversed and its end points swapped.
            if (reference.Source.Equals(edge.Source))
            {
                graph.SetPoints(edge, bends);
                graph.SetSourcePointAbs(edge, start);
                graph.SetTargetPointAbs(edge, end);
                return;
            }
            bends.Reverse();
            graph.SetPoints(edge, bends);
            graph.SetSourcePointAbs(edge, end);
            graph.SetTargetPointAbs(edge, start);
        }

        /// <summary>
        /// Routes each edge of the bundle alongside reference with alternating offsets, with no
        /// centering and no end adjustment.
        /// </summary>
        public static void RouteEdgeBundle(LayoutGraph graph, Edge reference, EdgeList2 edges, double distance)
        {
            RouteEdgeBundleWithOptions(graph, reference, edges, distance, false, false, 0d, 0d);
        }

        /// <summary>
        /// Gives each edge in turn an offset of d, -d, 2d, -2d, 3d, … from the reference, where d
        /// is distance, so the edges fan out alternately on both sides.
        /// </summary>
        public static void RouteEdgeBundleWithOptions(LayoutGraph graph, Edge reference, EdgeList2 edges, double distance, bool centered, bool adjustEnds, double endOffset, double endRatio)
        {
            double offset = distance;
            double shift = 0d;
            // With centering and an odd number of edges, every offset shifts by -d/2. For example,
            // the offsets become d/2, -3d/2, 3d/2, …
            if (centered && edges.Count % 2 == 1)
                shift -= distance * 0.5;
            for (IEdgeCursor cursor = edges.GetCursor2(); cursor.IsValid; cursor.Advance())
            {
                Edge edge = cursor.Edge;
                RouteParallelEdgeWithOffset(graph, reference, edge, offset + shift, adjustEnds, endOffset, endRatio);
                // Offset update: a negative offset grows by one step in size before the sign flip,
                // so d becomes -d, -d becomes 2d, and 2d becomes -2d.
                if (offset < 0d)
                    offset -= distance;
                offset = -offset;
            }
            // With centering, the reference itself moves to -d/2 so the group is balanced around
            // the old line. This runs last because the other edges read the reference's path.
            if (centered && edges.Count % 2 == 1)
                RouteParallelEdgeWithOffset(graph, reference, reference, -distance * 0.5, adjustEnds, endOffset, endRatio);
        }

        /// <summary>
        /// Draws a fixed loop on the source node. Both ends share one port a quarter of the way in
        /// from the node's top-left corner, and the loop leaves upward to 20 units above the node,
        /// goes left to 20 units outside the left side, and returns at the port's height.
        /// </summary>
        public static void RouteSelfLoop(LayoutGraph graph, Edge edge)
        {
            IObjectList bends = new ObjectList();
            Point2 location = graph.GetLocation(edge.Source);
            Extent size = graph.GetSize(edge.Source);
            Point2 port = new Point2(location.X + size.Width / 4d, location.Y + size.Height / 4d);
            bends.Add(new Point2(location.X + size.Width / 4d, location.Y - 20d));
            bends.Add(new Point2(location.X - 20d, location.Y - 20d));
            bends.Add(new Point2(location.X - 20d, location.Y + size.Height / 4d));
            graph.SetPoints(edge, new PointPath(bends));
            graph.SetSourcePointAbs(edge, port);
            graph.SetTargetPointAbs(edge, port);
        }

        /// <summary>
        /// Gives edge the template's route traversed backward: the template's target becomes the
        /// source, its source becomes the target, and the bend order is reversed.
        /// </summary>
        public static void CopyEdgeRoute(LayoutGraph graph, Edge edge, Edge template)
        {
            graph.SetSourcePointAbs(edge, graph.GetTargetPointAbs(template));
            graph.SetTargetPointAbs(edge, graph.GetSourcePointAbs(template));
            graph.SetPoints(edge, graph.GetPoints(template).Reversed());
        }

        /// <summary>
        /// Lists each node with its location, one per line, after a heading line.
        /// </summary>
        public static string DescribeNodePositions(LayoutGraph graph)
        {
            StringBuilder builder = new StringBuilder("Node Positions:\n");
            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                builder.Append(cursor.Node + " " + graph.GetLocation(cursor.Node) + "\n");
            return builder.ToString();
        }

        /// <summary>
        /// Moves every node's location to (0, 0), then clears all edge routes and port offsets.
        /// </summary>
        public static void ResetNodePositions(LayoutGraph graph)
        {
            for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                graph.SetLocation(cursor.Node, new Point2(0d, 0d));
            ResetAllEdgeRoutes(graph);
        }

        /// <summary>
        /// Inclusive test: a point on the box border counts as inside.
        /// </summary>
        private static bool ContainsPoint(Point2 location, Extent size, Point2 point)
        {
            if (point.XCoord >= location.XCoord && point.YCoord >= location.YCoord && point.XCoord <= location.XCoord + size.Width)
                return point.YCoord <= location.YCoord + size.Height;
            return false;
        }

        /// <summary>
        /// Returns where the ray from the from point toward the to point leaves the box; from is
        /// expected to lie inside the box.
        /// </summary>
        private static Point2 ClipToBox(Point2 location, Extent size, Point2 from, Point2 to)
        {
            PointBase.MutablePoint result = ComputeBorderIntersection(location.XCoord, location.YCoord, size.Width, size.Height, from.XCoord, from.YCoord, to.XCoord, to.YCoord, null);
            return new Point2(result.pointX, result.pointY);
        }

        /// <summary>
        /// Finds where the ray from the from point in the direction of the to point leaves the
        /// given box, and writes the crossing into result, allocating it if null. Vertical and
        /// horizontal directions are handled directly. Other directions use the slope to pick which
        /// side is hit first.
        /// </summary>
        private static PointBase.MutablePoint ComputeBorderIntersection(double x, double y, double width, double height, double fromX, double fromY, double toX, double toY, PointBase.MutablePoint result)
        {
            if (result == null)
                result = new PointBase.MutablePoint();
            // A start point outside the box is returned unchanged, not projected.
            if (fromX >= x && fromY >= y && fromX <= x + width && fromY <= y + height)
            {
                double dx = toX - fromX;
                double dy = toY - fromY;
                if (dx == 0d)
                {
                    if (dy < 0d)
                    {
                        result.pointX = fromX;
                        result.pointY = y;
                        return result;
                    }
                    result.pointX = fromX;
                    result.pointY = y + height;
                    return result;
                }
                if (dy == 0d)
                {
                    if (dx < 0d)
                    {
                        result.pointX = x;
                        result.pointY = fromY;
                        return result;
                    }
                    result.pointX = x + width;
                    result.pointY = fromY;
                    return result;
                }
                // For example, box (0,0,10,10), from (5,5), to (20,8): dx 15, dy 3, slope 0.2.
                // rightY = 5 + 0.2·5 = 6 lies within [0,10], so the exit is (10,6).
                double slope = dy / dx;
                if (dx > 0d)
                {
                    // Moving right: if the ray is above the top at the right side it leaves
                    // through the top, if within the box it leaves through the right side,
                    // otherwise through the bottom.
                    double rightY = fromY + slope * (x + width - fromX);
                    if (rightY < y)
                    {
                        result.pointX = fromX + (y - fromY) / slope;
                        result.pointY = y;
                        return result;
                    }
                    if (rightY <= y + height)
                    {
                        result.pointX = x + width;
                        result.pointY = rightY;
                        return result;
                    }
                    result.pointX = fromX + (y + height - fromY) / slope;
                    result.pointY = y + height;
                    return result;
                }
                // Moving left: the same three-way choice using the height of the ray at the left
                // side.
                double leftY = fromY + slope * (x - fromX);
                if (leftY < y)
                {
                    result.pointX = fromX + (y - fromY) / slope;
                    result.pointY = y;
                    return result;
                }
                if (leftY <= y + height)
                {
                    result.pointX = x;
                    result.pointY = leftY;
                    return result;
                }
                result.pointX = fromX + (y + height - fromY) / slope;
                result.pointY = y + height;
                return result;
            }
            result.pointX = fromX;
            result.pointY = fromY;
            return result;
        }

        /// <summary>
        /// Rounds both coordinates with Round.
        /// </summary>
        private static Point2 RoundPoint(Point2 point)
        {
            return new Point2(Round(point.X), Round(point.Y));
        }

        private static Extent RoundExtent(Extent size)
        {
            return new Extent(Round(size.Width), Round(size.Height));
        }

        /// <summary>
        /// Rounds half upward: 2.5 gives 3, -2.5 gives -2, 2.4 gives 2.
        /// </summary>
        private static double Round(double value)
        {
            return Math.Floor(value + 0.5);
        }

        /// <summary>
        /// Packs rectangles into left-aligned rows and returns the number of rows.
        /// </summary>
        public static int PackRectangles(RectangleBase[] rectangles, RectangleBase bounds, double ratio)
        {
            return PackRows(rectangles, bounds, ratio, Corner.Left);
        }

        /// <summary>
        /// Places all rectangles on a uniform grid whose cells have the largest width and largest
        /// height found. The grid's shape aims at the width-to-height ratio given. Rows go into
        /// dimensions[0] and columns into dimensions[1], and bounds, if given, receives the covered
        /// area from the origin.
        /// </summary>
        internal static void ArrangeGrid(RectangleBase[] rectangles, RectangleBase bounds, double ratio, int[] dimensions)
        {
            // Empty or null input clears bounds and reports a 0 × 0 grid.
            if (rectangles == null || rectangles.Length < 1)
            {
                if (bounds != null)
                    bounds.SetBounds(0d, 0d, 0d, 0d);
                dimensions[1] = 0;
                dimensions[0] = 0;
                return;
            }
            double maxWidth = 0d;
            double maxHeight = 0d;
            for (int i = 0; i < rectangles.Length; i++)
            {
                RectangleBase rect = rectangles[i];
                maxWidth = Math.Max(maxWidth, rect.Width);
                maxHeight = Math.Max(maxHeight, rect.Height);
            }
            // The target box has the total cell area with width/height equal to ratio, so height =
            // √(area/ratio) and width = area/height.
            double area = maxWidth * maxHeight * rectangles.Length;
            double height = Math.Sqrt(area / ratio);
            double width = area / height;
            // The two column counts around the ideal are compared, and the one wasting fewer cells
            // wins; a tie goes to more columns. For example, 10 cells of 20×10 with ratio 1: width
            // ≈ 44.7, giving 2 columns × 5 rows = 10 cells against 3 × 4 = 12, so 2 columns are
            // used.
            int fewerColumns = Math.Max(1, (int)Math.Floor(width / maxWidth));
            int moreColumns = (int)Math.Ceiling(width / maxWidth);
            int rowsForFewer = (int)Math.Ceiling((double)rectangles.Length / (double)fewerColumns);
            int rowsForMore = (int)Math.Ceiling((double)rectangles.Length / (double)moreColumns);
            int columns, rows;
            if (fewerColumns * rowsForFewer < moreColumns * rowsForMore)
            {
                columns = fewerColumns;
                rows = rowsForFewer;
            }
            else
            {
                columns = moreColumns;
                rows = rowsForMore;
            }
            int row = 0;
            int column = 0;
            double maxX = 0d;
            double maxY = 0d;
            // Wide cells are filled row by row and the rest column by column. Each rectangle keeps
            // its own size inside its cell's top-left corner.
            if (maxWidth > maxHeight)
            {
                for (int i = 0; i < rectangles.Length; i++)
                {
                    rectangles[i].SetBounds(column * maxWidth, row * maxHeight, rectangles[i].Width, rectangles[i].Height);
                    maxX = Math.Max(maxX, rectangles[i].MaxX);
                    maxY = Math.Max(maxY, rectangles[i].MaxY);
                    column++;
                    if (column >= columns)
                    {
                        row++;
                        column = 0;
                    }
                }
            }
            else
            {
                for (int i = 0; i < rectangles.Length; i++)
                {
                    rectangles[i].SetBounds(column * maxWidth, row * maxHeight, rectangles[i].Width, rectangles[i].Height);
                    maxX = Math.Max(maxX, rectangles[i].MaxX);
                    maxY = Math.Max(maxY, rectangles[i].MaxY);
                    row++;
                    if (row >= rows)
                    {
                        column++;
                        row = 0;
                    }
                }
            }
            if (bounds != null)
                bounds.SetBounds(0d, 0d, maxX, maxY);
            // dimensions[0] gets the row count, which PackRows returns.
            dimensions[0] = rows;
            dimensions[1] = columns;
        }

        /// <summary>
        /// Runs ArrangeGrid and returns its counts as an Extent whose width holds the rows and
        /// whose height holds the columns.
        /// </summary>
        public static Extent ArrangeGridSize(RectangleBase[] rectangles, RectangleBase bounds, double ratio)
        {
            int[] dimensions = new int[2];
            ArrangeGrid(rectangles, bounds, ratio, dimensions);
            return new Extent(dimensions[0], dimensions[1]);
        }

        /// <summary>
        /// Packs rectangles into rows from the origin and returns the number of rows; bounds, if
        /// given, receives the total size. Rectangles within 5% of one size are gridded by
        /// ArrangeGrid. Otherwise they are sorted tallest first and poured greedily into rows under
        /// a width limit, and the limit is widened until the layout is no longer too tall for
        /// ratio. The row set whose aspect is closest to ratio is kept.
        /// </summary>
        public static int PackRows(RectangleBase[] rectangles, RectangleBase bounds, double ratio, Corner alignment)
        {
            if (rectangles != null && rectangles.Length >= 1)
            {
                double minWidth, maxWidth, minHeight, maxHeight;
                minWidth = maxWidth = rectangles[0].Width;
                minHeight = maxHeight = rectangles[0].Height;
                for (int i = 1; i < rectangles.Length; i++)
                {
                    double width = rectangles[i].Width;
                    minWidth = Math.Min(minWidth, width);
                    maxWidth = Math.Max(maxWidth, width);
                    double height = rectangles[i].Height;
                    minHeight = Math.Min(minHeight, height);
                    maxHeight = Math.Max(maxHeight, height);
                }
                // Both min/max ratios above 0.95 means every rectangle is nearly the same size, so
                // the grid path is used.
                if (minHeight / maxHeight > 0.95 && minWidth / maxWidth > 0.95)
                {
                    int[] dimensions = new int[2];
                    ArrangeGrid(rectangles, bounds, ratio, dimensions);
                    return dimensions[0];
                }
                ObjectLinkedList sorted = new ObjectLinkedList();
                double area = 0d;
                for (int i = 0; i < rectangles.Length; i++)
                {
                    RectangleBase rect = rectangles[i];
                    sorted.Add(rectangles[i]);
                    area += rect.Width * rect.Height;
                }
                // Sorted by height descending, then width descending, so the first rectangle of
                // each row is its tallest.
                sorted.SortWith(new NodeHeightComparer());
                double totalWidth = 0d;
                double totalHeight = 0d;
                // The starting row width is 0.9·√(area·ratio), since ratio·√(area/ratio) equals
                // that, but never below the narrowest rectangle. For example, total area 400 with
                // ratio 1 gives 18.
                double rowLimit = Math.Max(minWidth, 0.9 * (ratio * Math.Sqrt(area / ratio)));
                double packedHeight = 0d;
                double packedWidth = 0d;
                double rowWidth = 0d;
                double bestDeviation = double.MaxValue;
                ObjectLinkedList bestRows = null;
                ObjectLinkedList rows = new ObjectLinkedList();
                bool done = false;
                int attempts = 0;
                int rowCount = 0;
                do
                {
                    attempts++;
                    // nextLimit records the smallest row width that overflowed, the least widening
                    // that would let one more rectangle fit in some row.
                    double nextLimit = double.MaxValue;
                    ObjectLinkedList row = new ObjectLinkedList();
                    rows.Add(row);
                    packedWidth = 0d;
                    packedHeight = 0d;
                    rowWidth = 0d;
                    for (ChainLink cell = sorted.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        RectangleBase rect = (RectangleBase)cell.Info;
                        // A rectangle that would push the row past the limit starts a new row,
                        // unless the row is empty, so a rectangle wider than the limit still gets
                        // a row of its own.
                        if (rowWidth + rect.Width > rowLimit && row.Count > 0)
                        {
                            nextLimit = Math.Min(rowWidth + rect.Width, nextLimit);
                            packedWidth = Math.Max(packedWidth, rowWidth);
                            row = new ObjectLinkedList();
                            row.Add(rect);
                            rows.Add(row);
                            rowWidth = rect.Width;
                        }
                        else
                        {
                            row.Add(rect);
                            rowWidth += rect.Width;
                        }
                        // A row's height is counted once, from its first rectangle, the tallest
                        // because of the sort.
                        if (row.Count == 1)
                            packedHeight += ((RectangleBase)row.First).Height;
                        packedWidth = Math.Max(packedWidth, rowWidth);
                    }
                    rowCount = rows.Count;
                    double aspect = packedWidth / packedHeight;
                    if (aspect > 0d)
                    {
                        // deviation is at least 1 and is symmetric: an aspect of 2 or 0.5 against
                        // ratio 1 both give 2.
                        double deviation = Math.Max(aspect, ratio) / Math.Min(aspect, ratio);
                        if (deviation < bestDeviation)
                        {
                            bestDeviation = deviation;
                            bestRows = rows;
                            rows = new ObjectLinkedList();
                        }
                    }
                    done = true;
                    // The layout is too tall when ratio·height exceeds its width. The limit then
                    // grows by at least 10%, or up to nextLimit if that is larger, and the pass
                    // repeats; a single row stops the loop.
                    if (ratio * packedHeight > packedWidth && rowCount > 1)
                    {
                        done = false;
                        rows.Clear();
                        if (nextLimit < double.MaxValue)
                            rowLimit = Math.Max(1.1 * rowLimit, nextLimit);
                        else
                            rowLimit *= 1.1;
                    }
                    // After at most 51 attempts the search stops with the best layout found so
                    // far.
                    if (attempts > 50)
                        done = true;
                }
                while (!done);
                // If no attempt had a positive aspect, the last attempt's rows are used.
                if (bestRows != null)
                    rows = bestRows;
                double y = 0d;
                for (GraphAlgorithms.ICursor rowCursor = rows.GetCursor(); rowCursor.IsValid; rowCursor.Advance())
                {
                    double x = 0d;
                    ObjectLinkedList row = (ObjectLinkedList)rowCursor.Current;
                    for (GraphAlgorithms.ICursor cursor = row.GetCursor(); cursor.IsValid; cursor.Advance())
                    {
                        RectangleBase rect = (RectangleBase)cursor.Current;
                        rect.SetBounds(x, y, rect.Width, rect.Height);
                        x += rect.Width;
                    }
                    totalWidth = Math.Max(totalWidth, x);
                    // Rows stack top to bottom, each as tall as its tallest member.
                    y += GetRowHeight(row);
                    totalHeight = Math.Max(totalHeight, y);
                }
                // Right shifts each row by its spare width and Center by half of it. Justify
                // spreads the spare width evenly between the members of rows with more than one
                // rectangle. Any other value leaves the rows left-aligned.
                switch (alignment)
                {
                    case Corner.Right:
                        for (GraphAlgorithms.ICursor rowCursor = rows.GetCursor(); rowCursor.IsValid; rowCursor.Advance())
                        {
                            ObjectLinkedList row = (ObjectLinkedList)rowCursor.Current;
                            double shift = totalWidth - GetRowWidth(row);
                            for (ChainLink cell = row.FirstCell; cell != null; cell = cell.GetPrevious())
                            {
                                RectangleBase rect = (RectangleBase)cell.Info;
                                rect.SetBounds(rect.X + shift, rect.Y, rect.Width, rect.Height);
                            }
                        }
                        break;
                    case Corner.Justify:
                        for (GraphAlgorithms.ICursor rowCursor = rows.GetCursor(); rowCursor.IsValid; rowCursor.Advance())
                        {
                            double x = 0d;
                            ObjectLinkedList row = (ObjectLinkedList)rowCursor.Current;
                            if (row.Count > 1)
                            {
                                // For example, a total width of 100 and a row of three rectangles
                                // 70 wide in all give gaps of 15.
                                double gap = (totalWidth - GetRowWidth(row)) / (row.Count - 1);
                                for (ChainLink cell = row.FirstCell; cell != null; cell = cell.GetPrevious())
                                {
                                    RectangleBase rect = (RectangleBase)cell.Info;
                                    rect.SetBounds(x, rect.Y, rect.Width, rect.Height);
                                    x += rect.Width + gap;
                                }
                            }
                        }
                        break;
                    case Corner.Center:
                        for (GraphAlgorithms.ICursor rowCursor = rows.GetCursor(); rowCursor.IsValid; rowCursor.Advance())
                        {
                            ObjectLinkedList row = (ObjectLinkedList)rowCursor.Current;
                            double shift = (totalWidth - GetRowWidth(row)) / 2d;
                            for (ChainLink cell = row.FirstCell; cell != null; cell = cell.GetPrevious())
                            {
                                RectangleBase rect = (RectangleBase)cell.Info;
                                rect.SetBounds(rect.X + shift, rect.Y, rect.Width, rect.Height);
                            }
                        }
                        break;
                }
                // The reported bounds cover the widest row and the full stacked height, measured
                // before alignment.
                if (bounds != null)
                    bounds.SetBounds(0d, 0d, totalWidth, totalHeight);
                return rows.Count;
            }
            if (bounds != null)
                bounds.SetBounds(0d, 0d, 0d, 0d);
            return 0;
        }

        /// <summary>
        /// Height of the tallest rectangle in the row, or 0 for an empty row.
        /// </summary>
        private static double GetRowHeight(ObjectLinkedList row)
        {
            double height = 0d;
            for (ChainLink cell = row.FirstCell; cell != null; cell = cell.GetPrevious())
                height = Math.Max(((RectangleBase)cell.Info).Height, height);
            return height;
        }

        /// <summary>
        /// Sum of the rectangle widths in the row, without gaps.
        /// </summary>
        private static double GetRowWidth(ObjectLinkedList row)
        {
            double width = 0d;
            for (ChainLink cell = row.FirstCell; cell != null; cell = cell.GetPrevious())
                width += ((RectangleBase)cell.Info).Width;
            return width;
        }

        /// <summary>
        /// Walks consecutive points of the edge's path list and returns true on the first segment
        /// that meets the box, or false if none does.
        /// </summary>
        public static bool IsEdgeCrossingBox(LayoutGraph graph, Edge edge, RectangleBase box)
        {
            ObjectLinkedList points = graph.GetPathList(edge);
            Point2 previous = (Point2)points.PopFirst();
            while (!points.Empty)
            {
                Point2 current = (Point2)points.PopFirst();
                if (box.IntersectsSegment(previous.XCoord, previous.YCoord, current.XCoord, current.YCoord))
                    return true;
                previous = current;
            }
            return false;
        }

        /// <summary>
        /// Copies geometry from host into graph. Node rectangles and edge end points and bends are
        /// copied wherever host provides them, and label model parameters are copied index by
        /// index.
        /// </summary>
        public static void ApplyLayout(LayoutGraph graph, ILabelLayoutHost host)
        {
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
            {
                Vertex node = nodes.Node;
                IRectangle rect = host.GetNodeLayout(node);
                if (rect != null)
                {
                    graph.GetNodeLayout(node);
                    graph.SetSize(node, rect.Width, rect.Height);
                    graph.SetLocation(node, rect.X, rect.Y);
                }
                ILabelHolder[] sourceLabels = host.GetNodeLabels(node);
                ILabelHolder[] targetLabels = graph.GetNodeLabels(node);
                // Label parameters are copied only for indices present in both arrays, so extra
                // labels on either side are left alone.
                if (sourceLabels != null && targetLabels != null)
                {
                    for (int i = 0; i < sourceLabels.Length; i++)
                    {
                        if (i >= targetLabels.Length)
                            break;
                        targetLabels[i].ModelParameter = sourceLabels[i].ModelParameter;
                    }
                }
            }
            for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.IsValid; edges.Advance())
            {
                Edge edge = edges.Edge;
                IPathLayout sourcePath = host.GetEdgeLayout(edge);
                if (sourcePath != null)
                {
                    IPathLayout targetPath = graph.GetEdgeLayout(edge);
                    targetPath.SourcePoint = sourcePath.SourcePoint;
                    targetPath.TargetPoint = sourcePath.TargetPoint;
                    // With equal bend counts the bends are overwritten in place. Otherwise the
                    // target's bends are cleared and rebuilt from the host's.
                    if (targetPath.GetPointCount() != sourcePath.GetPointCount())
                    {
                        targetPath.ClearPoints();
                        for (int i = 0; i < sourcePath.GetPointCount(); i++)
                        {
                            Point2 point = sourcePath.GetPoint(i);
                            targetPath.AddPoint(point.X, point.Y);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < sourcePath.GetPointCount(); i++)
                        {
                            Point2 point = sourcePath.GetPoint(i);
                            targetPath.SetPoint(i, point.X, point.Y);
                        }
                    }
                }
                IEdgeLabelHolder[] sourceLabels = host.GetEdgeLabels(edge);
                IEdgeLabelHolder[] targetLabels = graph.GetEdgeLabels(edge);
                if (sourceLabels != null && targetLabels != null)
                {
                    for (int i = 0; i < sourceLabels.Length; i++)
                    {
                        if (i >= targetLabels.Length)
                            break;
                        targetLabels[i].ModelParameter = sourceLabels[i].ModelParameter;
                    }
                }
            }
        }

        /// <summary>
        /// Aligns two or more nodes along the chosen axis, vertical for Y and horizontal for X.
        /// Mode -1 aligns their top or left sides, 0 their centers and 1 their bottom or right
        /// sides, to reference if given or else to the group's own extent. Mode 2 spreads them
        /// evenly, and any other mode does nothing.
        /// </summary>
        public static void AlignNodes(LayoutGraph graph, NodeList nodes, Vertex reference, bool vertical, sbyte mode)
        {
            if (nodes.Count > 1)
            {
                double min = double.MaxValue;
                double max = double.MinValue;
                double total = 0d;
                for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    IRectangle rect = graph.GetNodeLayout(cursor.Node);
                    if (vertical)
                    {
                        total += rect.Height;
                        min = Math.Min(min, rect.Y);
                        max = Math.Max(max, rect.Y + rect.Height);
                    }
                    else
                    {
                        total += rect.Width;
                        min = Math.Min(min, rect.X);
                        max = Math.Max(max, rect.X + rect.Width);
                    }
                }
                IRectangle referenceRect = reference != null ? graph.GetNodeLayout(reference) : null;
                // min, max and total were gathered above: the group's outer extent and the summed
                // sizes along the axis.
                switch (mode)
                {
                    case -1:
                    {
                        if (vertical)
                        {
                            double top = referenceRect != null ? referenceRect.Y : min;
                            for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                            {
                                IRectangle rect = graph.GetNodeLayout(cursor.Node);
                                rect.SetLocation(rect.X, top);
                            }
                            return;
                        }
                        double left = referenceRect != null ? referenceRect.X : min;
                        for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                        {
                            IRectangle rect = graph.GetNodeLayout(cursor.Node);
                            rect.SetLocation(left, rect.Y);
                        }
                        return;
                    }
                    case 0:
                    {
                        if (vertical)
                        {
                            double centerY = referenceRect != null ? referenceRect.Y + referenceRect.Height * 0.5 : (min + max) * 0.5;
                            for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                            {
                                IRectangle rect = graph.GetNodeLayout(cursor.Node);
                                rect.SetLocation(rect.X, centerY - rect.Height * 0.5);
                            }
                            return;
                        }
                        double centerX = referenceRect != null ? referenceRect.X + referenceRect.Width * 0.5 : (min + max) * 0.5;
                        for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                        {
                            IRectangle rect = graph.GetNodeLayout(cursor.Node);
                            rect.SetLocation(centerX - rect.Width * 0.5, rect.Y);
                        }
                        return;
                    }
                    case 1:
                    {
                        if (vertical)
                        {
                            double bottom = referenceRect != null ? referenceRect.Y + referenceRect.Height : max;
                            for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                            {
                                IRectangle rect = graph.GetNodeLayout(cursor.Node);
                                rect.SetLocation(rect.X, bottom - rect.Height);
                            }
                            return;
                        }
                        double right = referenceRect != null ? referenceRect.X + referenceRect.Width : max;
                        for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                        {
                            IRectangle rect = graph.GetNodeLayout(cursor.Node);
                            rect.SetLocation(right - rect.Width, rect.Y);
                        }
                        return;
                    }
                    // Mode 2 falls through the switch to the distribution code below.
                    case 2:
                        break;
                    default:
                        return;
                }
                // Nodes are put in order of their centers, so the spacing keeps their current
                // order.
                nodes.SortWith(new NodeCenterComparer(graph, vertical));
                // The free space between nodes is shared equally. For example, three nodes of
                // height 10 spanning 0 to 50 leave 20 free, so the gap is 10 and the nodes start
                // at 0, 20 and 40. Overlapping nodes give a gap of 0.
                double free = max - min - total;
                double gap;
                if (free <= 0d)
                    gap = 0d;
                else
                    gap = free / (nodes.Count - 1);
                if (vertical)
                {
                    // Placement starts at the position of the first node after sorting.
                    double y = graph.GetNodeLayout(nodes.GetFirstNode()).Y;
                    for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                    {
                        IRectangle rect = graph.GetNodeLayout(cursor.Node);
                        rect.SetLocation(rect.X, y);
                        y += rect.Height + gap;
                    }
                    return;
                }
                double x = graph.GetNodeLayout(nodes.GetFirstNode()).X;
                for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
                {
                    IRectangle rect = graph.GetNodeLayout(cursor.Node);
                    rect.SetLocation(x, rect.Y);
                    x += rect.Width + gap;
                }
            }
        }

        /// <summary>
        /// Orders rectangles by height, tallest first, then by width, widest first. Sizes are cut
        /// to whole numbers before they are compared.
        /// </summary>
        private sealed class NodeHeightComparer : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                RectangleBase first = (RectangleBase)x;
                RectangleBase second = (RectangleBase)y;
                // Second minus first gives descending order. Fractions are truncated, so heights
                // 10.2 and 10.9 compare as equal.
                int result = (int)second.Height - (int)first.Height;
                if (result == 0)
                    return (int)second.Width - (int)first.Width;
                return result;
            }
        }

        /// <summary>
        /// Orders nodes by the position of their center along the Y axis when vertical, otherwise
        /// along the X axis.
        /// </summary>
        private sealed class NodeCenterComparer : IComparer
        {
            private readonly LayoutGraph graph;
            private readonly bool vertical;

            public NodeCenterComparer(LayoutGraph graph, bool vertical)
            {
                this.graph = graph;
                this.vertical = vertical;
            }

            /// <summary>
            /// Returns -1, 0 or 1 by the sign of the difference between the centers, so no
            /// truncation is involved.
            /// </summary>
            int IComparer.Compare(object x, object y)
            {
                IRectangle first = graph.GetNodeLayout((GraphAlgorithms.Vertex)x);
                IRectangle second = graph.GetNodeLayout((GraphAlgorithms.Vertex)y);
                if (vertical)
                {
                    double deltaY = first.Y + first.Height * 0.5 - (second.Y + second.Height * 0.5);
                    if (deltaY > 0d)
                        return 1;
                    if (deltaY < 0d)
                        return -1;
                    return 0;
                }
                double deltaX = first.X + first.Width * 0.5 - (second.X + second.Width * 0.5);
                if (deltaX > 0d)
                    return 1;
                if (deltaX < 0d)
                    return -1;
                return 0;
            }
        }
    }
}
