/*
 * Moves all node positions toward the center of an ellipse so that each corner of every node's box
 * lands inside it. Process first passes the nodes whose state has GetMaxX equal to 1 to
 * GraphMutator.AddVertices, then shrinks, then calls ProcessPending. ShrinkIntoBounds takes the
 * smallest factor over the four corners of every node and scales all positions about the center by
 * that factor.
 */
using System;
using Algorithms;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
    internal class NodeOverlapRemover : IWorkItem
    {
        private double centerX;
        private double centerY;
        private double radiusX;
        private double radiusY;

        public NodeOverlapRemover(double centerX, double centerY, double radiusX, double radiusY)
        {
            this.centerX = centerX;
            this.centerY = centerY;
            this.radiusX = radiusX;
            this.radiusY = radiusY;
        }

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            LayoutGraph graph = model.GetBox();
            GraphMutator mutator = new GraphMutator(graph);
            NodeList fixedNodes = new NodeList();
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                if (model.GetNodeState(node).GetMaxX() == 1d)
                {
                    fixedNodes.Add(node);
                }
                cursor.Advance();
            }
            mutator.AddVertices(fixedNodes);
            ShrinkIntoBounds(context, model);
            mutator.ProcessPending();
        }

        private void ShrinkIntoBounds(SimulationContext context, EnergyModel model)
        {
            // Starts at 1, so when every corner is already inside the ellipse no node is moved.
            double factor = 1d;
            LayoutGraph graph = model.GetBox();
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                IVertex vertex = model.GetVertex(cursor.Node);
                // The half width comes from GetMinX, while the half height comes from GetHeight.
                double halfWidth = vertex.GetMinX() * 0.5;
                double x = vertex.GetX();
                double halfHeight = vertex.GetHeight() * 0.5;
                double y = vertex.GetY();
                factor = Math.Min(factor, ComputeOverlapFactor(centerX, centerY, radiusX, radiusY, x, y, halfWidth, halfHeight));
                factor = Math.Min(factor, ComputeOverlapFactor(centerX, centerY, radiusX, radiusY, x, y, -halfWidth, halfHeight));
                factor = Math.Min(factor, ComputeOverlapFactor(centerX, centerY, radiusX, radiusY, x, y, halfWidth, -halfHeight));
                factor = Math.Min(factor, ComputeOverlapFactor(centerX, centerY, radiusX, radiusY, x, y, -halfWidth, -halfHeight));
                // A factor of 0 cannot get any smaller, so the scan stops early.
                if (factor == 0d)
                {
                    break;
                }
                cursor.Advance();
            }
            // Every node is scaled, including those collected in Process. Example: center (0, 0)
            // and factor 0.5 move a node at (100, 40) to (50, 20).
            if (factor < 1d)
            {
                INodeCursor nodes = graph.GetNodeCursor();
                while (nodes.IsValid)
                {
                    EnergyModel.NodeEnergy energy = model.GetNodeState(nodes.Node);
                    double x = energy.GetX();
                    double y = energy.GetY();
                    energy.SetX(centerX + (x - centerX) * factor);
                    energy.SetY(centerY + (y - centerY) * factor);
                    nodes.Advance();
                }
            }
        }

        /// <summary>
        /// Works in coordinates scaled so the ellipse becomes the unit circle. A corner already
        /// inside gives 1; otherwise the factor is chosen so that scaling the node center would
        /// bring that corner to the circle. Below, start equals the node center and end equals the
        /// corner.
        /// </summary>
        internal static double ComputeOverlapFactor(double centerX, double centerY, double radiusX, double radiusY, double x, double y, double offsetX, double offsetY)
        {
            double cornerX = (x + offsetX - centerX) / radiusX;
            double cornerY = (y + offsetY - centerY) / radiusY;
            double cornerDistanceSquared = cornerX * cornerX + cornerY * cornerY;
            if (cornerDistanceSquared <= 1d)
            {
                return 1d;
            }
            double nodeX = (x - centerX) / radiusX;
            double nodeY = (y - centerY) / radiusY;
            double nodeDistance = Math.Sqrt(nodeX * nodeX + nodeY * nodeY);
            double deltaX = cornerX - nodeX;
            double deltaY = cornerY - nodeY;
            double startX = cornerX - deltaX;
            double startY = cornerY - deltaY;
            double endX = deltaX + startX;
            double endY = deltaY + startY;
            double startLengthSquared = startX * startX + startY * startY;
            double cross = deltaX * endY - endX * deltaY;
            double discriminant = startLengthSquared - cross * cross;
            // Example: node (1, 0), corner (1.5, 0): cross 0, discriminant 1, hit (1, 0), gap 0.5,
            // factor (1 - 0.5) / 1 = 0.5, which puts the center at 0.5 and the corner at 1. A gap
            // at least as large as the center's distance, or no real root, gives 0.
            if (discriminant >= 0d)
            {
                double root = Math.Sqrt(discriminant);
                double hitX = (cross * startY + startX * root) / startLengthSquared;
                double hitY = (-cross * startX + startY * root) / startLengthSquared;
                double gapX = hitX - cornerX;
                double gapY = hitY - cornerY;
                double gap = Math.Sqrt(gapX * gapX + gapY * gapY);
                if (gap < nodeDistance)
                {
                    return (nodeDistance - gap) / nodeDistance;
                }
                return 0d;
            }
            return 0d;
        }
    }
}
