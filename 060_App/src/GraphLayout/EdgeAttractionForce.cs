/*
 * Computes an edge-spring pull on one vertex by summing, over its incident edges, a vector toward
 * each neighbor. Each vector's strength depends on the current distance, the edge's preferred
 * length and the mode.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using System;

    internal class EdgeAttractionForce : IFunctionEvaluator
    {
        /// <summary>
        /// Exponent of the pull: for any mode, the vector added per edge has magnitude (distance /
        /// length)^mode, with modes 1 and 2 computed without the power call.
        /// </summary>
        private int mode;

        public EdgeAttractionForce()
        {
            this.mode = 1;
        }

        public virtual int Mode() => 
            this.mode;

        public virtual void Mode(int mode)
        {
            this.mode = mode;
        }

        public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
        {
            Vertex node = vertex.GetNode();
            IVector position = vertex.GetVector();
            // result is cleared first, since Normalize zeroes the components on Point3F and
            // Point3F's SetCoordinates adds to the existing values.
            result.Normalize();
            IEdgeCursor cursor = node.EnumerateIncidentEdges();
            double sumX = 0.0;
            double sumY = 0.0;
            double sumZ = 0.0;
            while (cursor.IsValid)
            {
                Edge edge = cursor.Edge;
                Vertex other = edge.GetOpposite(node);
                // Self-loops return the node itself as opposite and are skipped.
                if (other != node)
                {
                    IDiagram layout = context.Layout;
                    IVertex otherVertex = layout.GetVertex(other);
                    // The preferred length is taken from the Y offset of the edge's point in the
                    // diagram.
                    double edgeLength = layout.GetPoint(edge).GetOffsetY();
                    IVector otherPosition = otherVertex.GetVector();
                    double dx = otherPosition.GetX() - position.GetX();
                    double dy = otherPosition.GetY() - position.GetY();
                    double dz = otherPosition.GetZ() - position.GetZ();
                    double distance = Math.Sqrt(((dx * dx) + (dy * dy)) + (dz * dz));
                    // Neighbors closer than 0.001 are skipped, which also keeps the default-mode
                    // division by distance away from zero.
                    if (distance >= 0.001)
                    {
                        if (edgeLength == 0.0)
                        {
                            edgeLength = 0.001;
                        }
                        double factor;
                        switch (this.mode)
                        {
                            case 1:
                                factor = 1.0 / edgeLength;
                                break;
                            case 2:
                                // Example: distance 200 and length 100 give factor 0.02, so (dx,
                                // dy, dz) scaled by it has magnitude 4, which is (200 / 100)^2.
                                factor = distance / (edgeLength * edgeLength);
                                break;
                            default:
                                factor = PowerMath.Pow(distance / edgeLength, this.mode) / distance;
                                break;
                        }
                        sumX += dx * factor;
                        sumY += dy * factor;
                        sumZ += dz * factor;
                    }
                }
                cursor.Advance();
            }
            result.SetCoordinates(sumX, sumY, sumZ);
            return result;
        }
    }
}
