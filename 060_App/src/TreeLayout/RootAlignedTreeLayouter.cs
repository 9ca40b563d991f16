/*
 * Lays out one vertex's subtree in a single pass. The vertex's own wrapper is shifted up by its
 * MaxY, and each vertex at the Target end of an edge from its in-edge list is placed against a
 * level border and a running side border. The parent is then positioned by the configured
 * Alignment, and the connecting edges are built from one shared parent anchor. CreateBus changes
 * both the extra shift of the parent and the height of that anchor. The inherited nodeLayouts list
 * is what Alignment and AbsorbChildShapes receive, and ConfigureInEdgePorts finally sets the
 * anchors of the edge arriving at the vertex from direction and GetIncomingSide.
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
    internal class RootAlignedTreeLayouter : TreeLayoutBase
    {
        /// <summary>
        /// Strategy whose Align call positions the parent relative to its children; Right when the
        /// constructors chain without one.
        /// </summary>
        private TreeLayoutBase.Alignment alignment;

        /// <summary>
        /// When true, the parent is shifted a further spacing and the shared edge anchor sits on
        /// the level border's MaxValue rather than half the parent's height above it.
        /// </summary>
        private bool createBus;

        /// <summary>
        /// Chains to the identity matrix and then to Alignment.Right.
        /// </summary>
        public RootAlignedTreeLayouter()
            : this(TreeLayoutBase.OrientationMatrix.Identity)
        {
        }

        public RootAlignedTreeLayouter(TreeLayoutBase.OrientationMatrix modificationMatrix)
            : this(modificationMatrix, TreeLayoutBase.Alignment.Right)
        {
        }

        public RootAlignedTreeLayouter(TreeLayoutBase.OrientationMatrix modificationMatrix, TreeLayoutBase.Alignment rootAlignment)
            : base(modificationMatrix)
        {
            alignment = rootAlignment;
        }

        public virtual TreeLayoutBase.Alignment RootAlignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }

        /// <summary>
        /// Returns 0 for every vertex; in ConfigureInEdgePorts the value 0 selects the branch that
        /// ends with ExtendNorth.
        /// </summary>
        protected override sbyte ComputeDirection(Vertex node)
        {
            return 0;
        }

        public virtual bool CreateBus
        {
            get
            {
                return createBus;
            }
            set
            {
                createBus = value;
            }
        }

        protected override LayoutNodeWrapper LayoutSubtree(Vertex node, sbyte direction)
        {
            LayoutNodeWrapper nodeLayout = CreateNodeLayout(node);
            // A vertex without outgoing edges has no children to place, so only its in-edge ports
            // are set.
            if (node.OutDegree == 0)
            {
                ConfigureInEdgePorts(node, direction, nodeLayout);
                return nodeLayout;
            }
            // With a bus the parent rises by spacing more than its MaxY, e.g. MaxY 20 and spacing
            // 10 shift it by -30 instead of -20.
            if (createBus)
            {
                nodeLayout.ShiftY(-nodeLayout.GetMaxY() - spacing);
            }
            else
            {
                nodeLayout.ShiftY(-nodeLayout.GetMaxY());
            }
            // Both borders start as the constant 0 over the whole double range, so the first child
            // is measured against a flat line at 0.
            PiecewiseFunction sideBorder = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
            PiecewiseFunction levelBorder = new PiecewiseFunction(double.MinValue, double.MaxValue, 0.0);
            LayoutNodeWrapper firstChild = null;
            LayoutNodeWrapper lastChild = null;
            IEdgeCursor cursor = node.EnumerateInEdgeList();
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                Vertex target = edge.Target;
                LayoutNodeWrapper childLayout = CreateAndRegisterNodeLayout(target);
                if (firstChild == null)
                {
                    firstChild = childLayout;
                }
                lastChild = childLayout;
                // Order matters: the child is placed against the level border, then against the
                // side border, then its East side is merged into the side border so the next child
                // is placed past it. Commit and Apply make the stored shape reflect the placement
                // before alignment runs.
                childLayout.PlaceAtPort0Gap(levelBorder, spacing);
                childLayout.PlaceAtPort3Gap(sideBorder, spacing);
                childLayout.ExpandToSide1(sideBorder);
                childLayout.Commit();
                childLayout.Apply();
                cursor.Advance();
            }
            alignment.Align(nodeLayout, nodeLayouts, spacing);
            nodeLayout.Apply();
            // The anchor x is 0; with a bus its y is the level border's MaxValue, otherwise half
            // the parent's height less, e.g. MaxValue 40 and height 20 give 30.
            EdgeRouting.ParentAnchor anchor = ((!createBus) ? new EdgeRouting.ParentAnchor(new Point2(0.0, levelBorder.MaxValue - nodeLayout.GetHeight() / 2.0)) : new EdgeRouting.ParentAnchor(new Point2(0.0, levelBorder.MaxValue)));
            IEdgeCursor edgeCursor = node.EnumerateInEdgeList();
            while (edgeCursor.IsValid)
            {
                Edge childEdge = edgeCursor.Edge;
                Vertex childNode = childEdge.Target;
                LayoutNodeWrapper childShape = CreateAndRegisterNodeLayout(childNode);
                EdgeRouting.EdgeLayoutPath edgePath = CreateEdgeLayout(childEdge, childShape);
                edgePath.SetAnchor(anchor);
                // Each child edge uses the same anchor, is extended North with 1 and West with 0,
                // and is finished before the next edge.
                edgePath.ExtendNorth(1);
                edgePath.ExtendWest(0);
                edgePath.Finish();
                edgeCursor.Advance();
            }
            nodeLayout.AbsorbChildShapes(nodeLayouts);
            // The connector line spans from the smaller of the parent's MinX and the first child's
            // ConnectorX to the larger of the parent's MaxX and the last child's ConnectorX, at
            // the first child's ConnectorY; parent 0..40 with connectors 10 and 90 gives 0..90.
            if (firstChild != null)
            {
                PiecewiseFunction connectorLine = new PiecewiseFunction(Math.Min(nodeLayout.GetMinX(), firstChild.GetConnectorX()), Math.Max(nodeLayout.GetMaxX(), lastChild.GetConnectorX()), firstChild.GetConnectorY());
                nodeLayout.ShrinkToSide0(connectorLine);
            }
            // In-edge ports are set only after the children have been folded into the parent
            // shape.
            ConfigureInEdgePorts(node, direction, nodeLayout);
            return nodeLayout;
        }

        /// <summary>
        /// A vertex without an in-edge gets no endpoints and no Commit. Otherwise direction picks
        /// the final extension (0 North, 1 East, 2 South, 3 West) and side.Side picks the anchors.
        /// Side values not listed in cases 0 and 3 set no anchor, and a direction outside 0 to 3
        /// leaves the endpoints only created before Commit.
        /// </summary>
        private void ConfigureInEdgePorts(Vertex node, sbyte direction, LayoutNodeWrapper nodeLayout)
        {
            if (node.FirstInEdge == null)
            {
                return;
            }
            App.Maps.PortSide side = GetIncomingSide(node);
            EdgeRouting.EdgeEndpointPair endpoints = CreateEdgeEndpoints(node, nodeLayout);
            switch (direction)
            {
                case 0:
                    switch ((sbyte)side.Side)
                    {
                        case 8:
                            endpoints.AnchorAtBorder(0, true);
                            break;
                        case 2:
                            endpoints.AnchorAtCorner(0, true);
                            endpoints.AnchorAtBorder(0, true);
                            break;
                        case 4:
                            endpoints.AnchorAtCenter(0, true);
                            break;
                    }
                    endpoints.ExtendNorth(1);
                    break;
                case 1:
                    switch ((sbyte)side.Side)
                    {
                        case 8:
                            endpoints.AnchorAtBorder(0, true);
                            endpoints.AnchorAtConnector(1, true);
                            break;
                        case 2:
                            endpoints.AnchorAtCorner(0, true);
                            endpoints.AnchorAtBorder(0, true);
                            endpoints.AnchorAtConnector(1, true);
                            break;
                        case 4:
                            endpoints.AnchorAtCenter(0, true);
                            endpoints.AnchorAtConnector(1, true);
                            break;
                        default:
                            endpoints.AnchorAtConnector(1, true);
                            break;
                    }
                    endpoints.ExtendEast(1);
                    break;
                case 2:
                    switch ((sbyte)side.Side)
                    {
                        case 1:
                            endpoints.AnchorAtConnector(0, true);
                            endpoints.AnchorAtBorder(1, true);
                            break;
                        case 2:
                            endpoints.AnchorAtCorner(0, true);
                            endpoints.AnchorAtBorder(1, true);
                            break;
                        case 4:
                            endpoints.AnchorAtCenter(0, true);
                            endpoints.AnchorAtConnector(0, true);
                            endpoints.AnchorAtBorder(1, true);
                            break;
                        default:
                            endpoints.AnchorAtBorder(1, true);
                            break;
                    }
                    endpoints.ExtendSouth(1);
                    break;
                case 3:
                    switch ((sbyte)side.Side)
                    {
                        case 1:
                            endpoints.AnchorAtConnector(0, true);
                            break;
                        case 2:
                            endpoints.AnchorAtCorner(0, true);
                            break;
                        case 4:
                            endpoints.AnchorAtCenter(0, true);
                            endpoints.AnchorAtConnector(1, true);
                            break;
                    }
                    endpoints.ExtendWest(1);
                    break;
            }
            nodeLayout.Commit();
        }
    }
}
