/*
 * Computes a repulsive force on a vertex from every edge that neither starts nor ends at it. Each
 * edge is treated as a segment from source to target in 3D, and the push from every point of the
 * segment is summed in closed form. The strength of each edge grows with the node spacing, the
 * vertex's GetMaxY and the edge's offset. When RestrictToBounds is set, edges whose 2D segment
 * misses a square around the vertex are skipped. Each call walks all nodes and their outgoing
 * edges.
 */
using System;
using Geometry;
using GraphAlgorithms;

namespace GraphLayout
{
    internal class NodeRepulsion : IFunctionEvaluator
    {
        private bool restrictToBounds;
        private double nodeSpacing = 50d;

        public NodeRepulsion()
        {
        }

        public virtual bool RestrictToBounds
        {
            get => restrictToBounds;
            set => restrictToBounds = value;
        }

        public virtual double NodeSpacing
        {
            get => nodeSpacing;
            set => nodeSpacing = value;
        }

        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            Vertex node = vertex.GetNode();
            IDiagram layout = context.Layout;
            IVector position = vertex.GetVector();
            double x = position.GetX();
            double y = position.GetY();
            double z = position.GetZ();
            // The square has a half side of five node spacings: with the default 50 it is 500 wide
            // and centered on the vertex.
            double range = nodeSpacing * 5d;
            RectangleBase.FrameRectangle bounds = new RectangleBase.FrameRectangle(x - range, y - range, 2d * range, 2d * range);
            double forceX = 0d;
            double forceY = 0d;
            double forceZ = 0d;
            INodeCursor cursor = context.Layout.GetBox().GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex other = cursor.Node;
                // Edges leaving the vertex itself are skipped here, and edges entering it are
                // skipped inside the loop.
                if (other != node && other.FirstOutEdge != null)
                {
                    IVector sourcePosition = layout.GetVertex(other).GetVector();
                    double sourceX = sourcePosition.GetX();
                    double sourceY = sourcePosition.GetY();
                    double sourceZ = sourcePosition.GetZ();
                    double dx = x - sourceX;
                    double dy = y - sourceY;
                    double dz = z - sourceZ;
                    // Kept at 0.001 or more so the inverse below stays finite when the vertex sits
                    // on the source.
                    double distance = Math.Max(Math.Sqrt(dx * dx + dy * dy + dz * dz), 0.001);
                    double inverseDistance = 1d / distance;
                    for (Edge edge = other.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        if (node == edge.Target)
                        {
                            continue;
                        }
                        double edgeOffset = layout.GetPoint(edge).GetOffsetX();
                        double radius = nodeSpacing + vertex.GetMaxY();
                        // The hypotenuse of radius and offset, e.g. spacing 50, GetMaxY 0 and
                        // offset 120 give 130.
                        double strength = Math.Sqrt(radius * radius + edgeOffset * edgeOffset);
                        IVector targetPosition = layout.GetVertex(edge.Target).GetVector();
                        if (restrictToBounds && !bounds.IntersectsSegment(sourceX, sourceY, targetPosition.GetX(), targetPosition.GetY()))
                        {
                            continue;
                        }
                        double edgeX = targetPosition.GetX() - sourceX;
                        double edgeY = targetPosition.GetY() - sourceY;
                        double edgeZ = targetPosition.GetZ() - sourceZ;
                        double edgeLength = Math.Sqrt(edgeX * edgeX + edgeY * edgeY + edgeZ * edgeZ);
                        // Zero-length edges have no direction and are skipped.
                        if (edgeLength < 0.001)
                        {
                            continue;
                        }
                        double inverseEdgeLength = 1d / edgeLength;
                        // Splits vertex-minus-source into a part along the edge and a part across
                        // it. Example: source (0,0,0), target (10,0,0), vertex (3,4,0) gives
                        // projection 3, perpendicular (0,4,0), perpendicularSquared 16.
                        double projection = (dx * edgeX + dy * edgeY + dz * edgeZ) * inverseEdgeLength;
                        double along = -projection * inverseEdgeLength;
                        double perpendicularX = dx + along * edgeX;
                        double perpendicularY = dy + along * edgeY;
                        double perpendicularZ = dz + along * edgeZ;
                        double perpendicularSquared = perpendicularX * perpendicularX + perpendicularY * perpendicularY + perpendicularZ * perpendicularZ;
                        // Clamped so a vertex lying on the edge's line does not cause a division
                        // by zero.
                        if (perpendicularSquared < 0.001)
                        {
                            perpendicularSquared = 0.001;
                        }
                        // Source and target positions along the edge, measured from the foot of
                        // the perpendicular: -3 and 7 in the example, so the two inverse distances
                        // are 1/5 and 1/sqrt(65).
                        double startOffset = -projection;
                        double endOffset = startOffset + edgeLength;
                        double inverseEndDistance = 1d / Math.Sqrt(endOffset * endOffset + perpendicularSquared);
                        // The first line is the along-edge part and the second the across part of
                        // the summed inverse-square field of a uniform segment, both scaled by
                        // strength.
                        double alongForce = (inverseEndDistance - inverseDistance) * inverseEdgeLength * strength;
                        double acrossForce = (endOffset * inverseEndDistance - startOffset * inverseDistance) * strength / perpendicularSquared;
                        forceX += edgeX * alongForce + perpendicularX * acrossForce;
                        forceY += edgeY * alongForce + perpendicularY * acrossForce;
                        forceZ += edgeZ * alongForce + perpendicularZ * acrossForce;
                    }
                }
                cursor.Advance();
            }
            result.Set(forceX, forceY, forceZ);
            return result;
        }
    }
}
