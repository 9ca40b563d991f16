/*
 * Classifies positions around node boxes with sbyte side codes: 1 for smaller y, 2 for larger y, 8
 * for smaller x, 4 for larger x and 0 for none. These match the north, south, west and east of
 * PortSide as GetBestSide reads them. GetPointSide is the base test that GetRelativeSide builds
 * on. GetSideBounds and FilterNodesOnSide use the same codes to measure the gap to a set of nodes
 * on one side or to select the nodes beyond it. GetMajoritySide and GetBestSide vote over edges,
 * with PrefersHorizontal breaking ties for GetBestSide.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Geometry;

namespace GraphLayout {
    internal class SideCalculator
    {
        /// <summary>
        /// x is tested before y, so a point beyond a corner reports its horizontal side: for box
        /// (0,0,10,10) the point (-5,-5) gives 8. Points inside the box or on its border give 0.
        /// </summary>
        public static sbyte GetPointSide(LayoutGraph graph, Vertex node, Point2 point)
        {
            IRectangle box = graph.GetNodeLayout( node );
            double left = box.X;
            double top = box.Y;
            double right = left + box.Width;
            double bottom = top + box.Height;
            if (point.XCoord < left) {
                return 8;
            }
            if (point.XCoord > right) {
                return 4;
            }
            if (point.YCoord < top) {
                return 1;
            }
            if (point.YCoord > bottom) {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Finds the side of the point relative to node, then classifies other's box against the
        /// point, testing first the axis across that side. For sides 1 or 2 it checks whether the
        /// box lies wholly at smaller or larger x, then checks y; for sides 8 or 4 the order is
        /// reversed. Example: node box (0,0,10,10) and point (5,-3) give side 1, and an other box
        /// spanning x 20 to 30 lies wholly at larger x, so the result is 4. A result of 0 means the
        /// box covers the point or the point is not outside node.
        /// </summary>
        public static sbyte GetRelativeSide(LayoutGraph graph, Vertex node, Point2 point, Vertex other)
        {
            IRectangle box = graph.GetNodeLayout( other );
            double left = box.X;
            double top = box.Y;
            double right = left + box.Width;
            double bottom = top + box.Height;
            sbyte result;
            switch (SideCalculator.GetPointSide(graph, node, point)) {
                case 1:
                    if (left < point.XCoord && right < point.XCoord) {
                        return 8;
                    }
                    if (left > point.XCoord && right > point.XCoord) {
                        return 4;
                    }
                    if (bottom < point.YCoord) {
                        return 1;
                    }
                    if (top <= point.YCoord) {
                        if (right < point.XCoord) {
                            return 8;
                        }
                        if (left > point.XCoord) {
                            return 4;
                        }
                        result = 0;
                        break;
                    }
                    // Reached when the box's top is greater than the point's y, so the box lies
                    // wholly at larger y.
                    return 2;
                case 2:
                    if (left < point.XCoord && right < point.XCoord) {
                        return 8;
                    }
                    if (left > point.XCoord && right > point.XCoord) {
                        return 4;
                    }
                    if (bottom < point.YCoord) {
                        return 1;
                    }
                    if (top <= point.YCoord) {
                        if (right < point.XCoord) {
                            return 8;
                        }
                        if (left > point.XCoord) {
                            return 4;
                        }
                        result = 0;
                        break;
                    }
                    return 2;
                case 8:
                    if (top < point.YCoord && bottom < point.YCoord) {
                        return 1;
                    }
                    if (top > point.YCoord && bottom > point.YCoord) {
                        return 2;
                    }
                    if (right < point.XCoord) {
                        return 8;
                    }
                    if (left <= point.XCoord) {
                        result = 0;
                        break;
                    }
                    return 4;
                // Case 4 repeats case 8's tests, just as case 2 repeats case 1's.
                case 4:
                    if (top < point.YCoord && bottom < point.YCoord) {
                        return 1;
                    }
                    if (top > point.YCoord && bottom > point.YCoord) {
                        return 2;
                    }
                    if (right < point.XCoord) {
                        return 8;
                    }
                    if (left <= point.XCoord) {
                        result = 0;
                        break;
                    }
                    return 4;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the rectangle spanning the gap between node and the bounding box of nodes on the
        /// given side, stretched across the other axis to cover both. Example for side 8: node at x
        /// 100 and bounds from 0 to 50 give x 50 and width 50. Extents are not clamped, so if the
        /// nodes overlap node on that side, the width or height is negative. Side 3 or any other
        /// code leaves the frame as constructed.
        /// </summary>
        public static RectangleBase GetSideBounds(LayoutGraph graph, Vertex node, NodeList nodes, sbyte side)
        {
            RectangleBase bounds = LayoutUtilities.GetNodesBounds( graph, nodes.GetNodeCursor() );
            RectangleBase.FrameRectangle frame = new RectangleBase.FrameRectangle();
            switch (side) {
                case 8: {
                    double x = bounds.X + bounds.Width;
                    double y = System.Math.Min(bounds.Y, graph.GetY(node));
                    double width = graph.GetX(node) - (bounds.X + bounds.Width);
                    double height = System.Math.Max(graph.GetY(node) + graph.GetHeight(node), bounds.Y + bounds.Height) - y;
                    frame.SetBounds(x, y, width, height);
                    break;
                }
                case 1: {
                    double x2 = System.Math.Min(graph.GetX(node), bounds.X);
                    double y2 = bounds.Y + bounds.Height;
                    double width2 = System.Math.Max(graph.GetX(node) + graph.GetWidth(node), bounds.X + bounds.Width) - x2;
                    double height2 = graph.GetY(node) - y2;
                    frame.SetBounds(x2, y2, width2, height2);
                    break;
                }
                case 2: {
                    double x3 = System.Math.Min(graph.GetX(node), bounds.X);
                    double y3 = graph.GetY(node) + graph.GetHeight(node);
                    double width3 = System.Math.Max(graph.GetX(node) + graph.GetWidth(node), bounds.X + bounds.Width) - x3;
                    double height3 = bounds.Y - y3;
                    frame.SetBounds(x3, y3, width3, height3);
                    break;
                }
                case 4: {
                    double x4 = graph.GetX(node) + graph.GetWidth(node);
                    double y4 = System.Math.Min(bounds.Y, graph.GetY(node));
                    double width4 = bounds.X - x4;
                    double height4 = System.Math.Max(graph.GetY(node) + graph.GetHeight(node), bounds.Y + bounds.Height) - y4;
                    frame.SetBounds(x4, y4, width4, height4);
                    break;
                }
                case 3:
                    break;
            }
            return frame;
        }

        /// <summary>
        /// Keeps each node whose box lies wholly beyond node's box on the given side, with a gap of
        /// at least distance. Example: with node's left edge at 100 and distance 10, side 8 keeps
        /// boxes whose right edge is at most 90. Other side codes return an empty list.
        /// </summary>
        public static NodeList FilterNodesOnSide(LayoutGraph graph, Vertex node, NodeList nodes, sbyte side, double distance)
        {
            IRectangle box = graph.GetNodeLayout( node );
            double left = box.X;
            double top = box.Y;
            double right = left + box.Width;
            double bottom = top + box.Height;
            NodeList result = new NodeList();
            INodeCursor cursor = nodes.GetNodeCursor();
            while (cursor.IsValid) {
                Vertex candidate = cursor.Node;
                IRectangle candidateBox = graph.GetNodeLayout( candidate );
                switch (side) {
                    case 8:
                        if (left - distance >= candidateBox.X + candidateBox.Width) {
                            result.Add(candidate);
                        }
                        break;
                    case 1:
                        if (top - distance >= candidateBox.Y + candidateBox.Height) {
                            result.Add(candidate);
                        }
                        break;
                    case 2:
                        if (bottom + distance <= candidateBox.Y) {
                            result.Add(candidate);
                        }
                        break;
                    case 4:
                        if (right + distance <= candidateBox.X) {
                            result.Add(candidate);
                        }
                        break;
                    case 3:
                        break;
                }
                cursor.Advance();
            }
            return result;
        }

        /// <summary>
        /// Counts, for each edge, whether the box at its source end (when useSource is true) or
        /// target end lies wholly at smaller y, larger y, smaller x or larger x than node. A
        /// diagonal box counts for two sides. Ties go to the earlier side in the order 1, 2, 8, 4,
        /// so with no counts at all the result is 1.
        /// </summary>
        public static sbyte GetMajoritySide(LayoutGraph graph, Vertex node, EdgeList2 edges, bool useSource)
        {
            IRectangle box = graph.GetNodeLayout( node );
            double left = box.X;
            double top = box.Y;
            double right = left + box.Width;
            double bottom = top + box.Height;
            double[] counts = new double[4];
            IEdgeCursor cursor = edges.GetCursor2();
            while (cursor.IsValid) {
                Vertex other = useSource ? cursor.Edge.Source : cursor.Edge.Target;
                IRectangle otherBox = graph.GetNodeLayout( other );
                if (otherBox.Y + otherBox.Height < top) {
                    counts[0] += 1.0;
                }
                if (otherBox.Y > bottom) {
                    counts[1] += 1.0;
                }
                if (otherBox.X + otherBox.Width < left) {
                    counts[2] += 1.0;
                }
                if (otherBox.X > right) {
                    counts[3] += 1.0;
                }
                cursor.Advance();
            }
            double best = counts[0];
            sbyte side = 1;
            if (counts[1] > best) {
                best = counts[1];
                side = 2;
            }
            if (counts[2] > best) {
                best = counts[2];
                side = 8;
            }
            if (counts[3] > best) {
                best = counts[3];
                side = 4;
            }
            return side;
        }

        /// <summary>
        /// Scores the four sides of node where the edges should meet it, treating each edge's
        /// source as the far end. The first edge's target constraint votes for its own sides, each
        /// edge's source constraint votes for the opposite side here, and each source box votes for
        /// the side where it lies. A 0.5 bonus then goes to both sides of one axis, chosen by
        /// PrefersHorizontal. The highest score wins, with the same tie order as GetMajoritySide.
        /// </summary>
        public static sbyte GetBestSide(LayoutGraph graph, Vertex node, EdgeList2 edges)
        {
            IRectangle box = graph.GetNodeLayout( node );
            double left = box.X;
            double top = box.Y;
            double right = left + box.Width;
            double bottom = top + box.Height;
            double[] counts = new double[4];
            // Only the first edge's target constraint is read, once, whatever the list length.
            PortSide targetConstraint = PortSide.GetTargetConstraint( graph, edges.FirstEdge() );
            if (targetConstraint != null && !targetConstraint.AtAnySide) {
                if (targetConstraint.AtNorth) {
                    counts[0] += 1.0;
                }
                if (targetConstraint.AtSouth) {
                    counts[1] += 1.0;
                }
                if (targetConstraint.AtWest) {
                    counts[2] += 1.0;
                }
                if (targetConstraint.AtEast) {
                    counts[3] += 1.0;
                }
            }
            IEdgeCursor cursor = edges.GetCursor2();
            while (cursor.IsValid) {
                Edge edge = cursor.Edge;
                PortSide sourceConstraint = PortSide.GetSourceConstraint( graph, edge );
                if (sourceConstraint != null && !sourceConstraint.AtAnySide) {
                    // Source constraints are mirrored: a source end constrained to its south side
                    // votes for side 1 here.
                    if (sourceConstraint.AtSouth) {
                        counts[0] += 1.0;
                    }
                    if (sourceConstraint.AtNorth) {
                        counts[1] += 1.0;
                    }
                    if (sourceConstraint.AtEast) {
                        counts[2] += 1.0;
                    }
                    if (sourceConstraint.AtWest) {
                        counts[3] += 1.0;
                    }
                }
                Vertex other = edge.Source;
                IRectangle otherBox = graph.GetNodeLayout( other );
                if (otherBox.Y + otherBox.Height < top) {
                    counts[0] += 1.0;
                }
                if (otherBox.Y > bottom) {
                    counts[1] += 1.0;
                }
                if (otherBox.X + otherBox.Width < left) {
                    counts[2] += 1.0;
                }
                if (otherBox.X > right) {
                    counts[3] += 1.0;
                }
                cursor.Advance();
            }
            // The half point only breaks ties between the two axes and cannot outweigh a full
            // vote. Example: one edge whose source lies wholly at smaller x, with no constraints,
            // gives counts 0, 0, 1, 0. With one source the spreads are equal, so the vertical pair
            // gets 0.5 each, and side 8 still wins with 1.
            if (SideCalculator.PrefersHorizontal( graph, edges )) {
                counts[2] += 0.5;
                counts[3] += 0.5;
            }
            else {
                counts[0] += 0.5;
                counts[1] += 0.5;
            }
            double best = counts[0];
            sbyte side = 1;
            if (counts[1] > best) {
                best = counts[1];
                side = 2;
            }
            if (counts[2] > best) {
                best = counts[2];
                side = 8;
            }
            if (counts[3] > best) {
                best = counts[3];
                side = 4;
            }
            return side;
        }

        /// <summary>
        /// Compares the squared spread of the source centres along y with their spread along x, and
        /// returns true when the y spread is larger. Sources stacked vertically therefore favour
        /// sides 8 and 4. Example: centres (0,0) and (0,10) give mean y 5, y spread 50 and x spread
        /// 0, so the result is true. Equal spreads, including the single-edge case, return false.
        /// </summary>
        internal static bool PrefersHorizontal(LayoutGraph graph, EdgeList2 edges)
        {
            double meanX = 0.0;
            double meanY = 0.0;
            IEdgeCursor cursor = edges.GetCursor2();
            while (cursor.IsValid) {
                Edge edge = cursor.Edge;
                meanX += graph.GetCenterX( edge.Source );
                meanY += graph.GetCenterY( edge.Source );
                cursor.Advance();
            }
            // With no edges the means become NaN, but the spread loop never runs, so the result is
            // false.
            meanX /= edges.Count;
            meanY /= edges.Count;
            double spreadX = 0.0;
            double spreadY = 0.0;
            IEdgeCursor spreadCursor = edges.GetCursor2();
            while (spreadCursor.IsValid) {
                double delta = meanY - graph.GetCenterY( spreadCursor.Edge.Source );
                spreadY += delta * delta;
                delta = meanX - graph.GetCenterX( spreadCursor.Edge.Source );
                spreadX += delta * delta;
                spreadCursor.Advance();
            }
            return spreadY > spreadX;
        }

        /// <summary>
        /// Any code other than 1, 2, 4 or 8, including combined bits, maps to 0.
        /// </summary>
        public static sbyte GetOppositeSide(sbyte side)
        {
            switch (side) {
                case 1:
                    return 2;
                case 2:
                    return 1;
                case 4:
                    return 8;
                case 8:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses exact floating-point equality, with no tolerance.
        /// </summary>
        public static bool HaveSameX(Point2 first, Point2 second)
        {
            return first.XCoord == second.XCoord;
        }

        public static bool HaveSameY(Point2 first, Point2 second)
        {
            return first.YCoord == second.YCoord;
        }

        /// <summary>
        /// Reads entries 0 and 1 of points, so the list needs at least two Point2 entries. Equal x
        /// means a vertical pair, placed at side 1 or 2 by comparing the first point's y with
        /// node's centre; otherwise the pair gets 8 or 4 by the first point's x. Only the first
        /// point's coordinate is compared.
        /// </summary>
        public static sbyte GetSideOfPair(LayoutGraph graph, Vertex node, ObjectLinkedList points)
        {
            Point2 first = (Point2)points.GetAt( 0 );
            Point2 second = (Point2)points.GetAt( 1 );
            if (first.XCoord == second.XCoord) {
                if (first.YCoord < graph.GetCenterY( node )) {
                    return 1;
                }
                return 2;
            }
            else {
                if (first.XCoord < graph.GetCenterX( node )) {
                    return 8;
                }
                return 4;
            }
        }
    }
}
