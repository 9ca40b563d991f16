/*
 * Computes the repulsion on one vertex from every other unselected node in the diagram, based on
 * the gap left between their radii.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using System;

    internal class NodeRepulsionForce2 : IFunctionEvaluator
    {
        private int mode;

        public NodeRepulsionForce2()
        {
            // Default mode is 2; per pair, the added vector has magnitude (viewWidth / gap)^mode.
            this.mode = 2;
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
            IDiagram layout = context.Layout;
            // GetMaxY serves as the radius of a vertex when computing the gap.
            double radius = vertex.GetMaxY();
            INodeCursor cursor = layout.GetBox().GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex other = cursor.Node;
                if (other != node)
                {
                    IVertex otherVertex = layout.GetVertex(other);
                    // Selected vertices are not used as sources of repulsion.
                    if (!otherVertex.IsSelected())
                    {
                        IVector otherPosition = otherVertex.GetVector();
                        double dx = position.GetX() - otherPosition.GetX();
                        double dy = position.GetY() - otherPosition.GetY();
                        double dz = position.GetZ() - otherPosition.GetZ();
                        double distance = Math.Sqrt(((dx * dx) + (dy * dy)) + (dz * dz));
                        // Coincident nodes are skipped, since their direction is undefined and the
                        // factor would divide by zero.
                        if (distance != 0.0)
                        {
                            double otherRadius = otherVertex.GetMaxY();
                            // Overlapping nodes get the minimum gap of 0.001, which gives a very
                            // large push.
                            double gap = Math.Max(distance - (radius + otherRadius), 0.001);
                            double width = context.ViewWidth;
                            double factor;
                            switch (this.mode)
                            {
                                case 1:
                                    factor = width / (gap * distance);
                                    break;
                                case 2:
                                    // Example: view width 100, gap 50 and distance 70 give factor
                                    // 10000 / (2500 · 70) ≈ 0.057, a vector of magnitude (100 /
                                    // 50)^2 = 4.
                                    factor = (width * width) / ((gap * gap) * distance);
                                    break;
                                default:
                                    factor = PowerMath.Pow(width / gap, this.mode) / distance;
                                    break;
                            }
                            // On Point3F this adds to result, so contributions accumulate over all
                            // nodes; result is not cleared here.
                            result.SetCoordinates(dx * factor, dy * factor, dz * factor);
                        }
                    }
                }
                cursor.Advance();
            }
            return result;
        }
    }
}
