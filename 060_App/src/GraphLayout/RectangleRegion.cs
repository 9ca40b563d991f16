/*
 * Work item that moves the nodes of an energy model into a fixed frame rectangle. Process first
 * registers with a GraphMutator every node whose state reports GetMaxX() of exactly 1.0, then
 * fits, then lets the mutator process its pending work. The fit leaves everything unchanged if any
 * node is wider or taller than the frame. Otherwise, it shrinks node positions about the center of
 * their bounding box until each node fits. It then moves the box center onto the frame center if
 * the frame does not contain the box.
 */
namespace GraphLayout
{
    using GraphAlgorithms;
    using App.Maps;
    using Algorithms;
    using Geometry;
    using System;

    internal class RectangleRegion : IWorkItem
    {
        private RectangleBase.FrameRectangle bounds;

        public RectangleRegion(RectangleBase.FrameRectangle bounds)
        {
            this.bounds = bounds;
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
                if (model.GetNodeState(node).GetMaxX() == 1.0)
                {
                    fixedNodes.Add(node);
                }
                cursor.Advance();
            }
            mutator.AddVertices(fixedNodes);
            this.FitIntoBounds(context, model);
            mutator.ProcessPending();
        }

        internal virtual void FitIntoBounds(SimulationContext context, EnergyModel model)
        {
            LayoutGraph graph = model.GetBox();
            if (graph.NodeCount == 0)
            {
                return;
            }
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                EnergyModel.NodeEnergy energy = model.GetNodeState(cursor.Node);
                // GetMinX is compared with the frame width and GetHeight with the frame height;
                // one node too large for the frame cancels the whole fit.
                if ((energy.GetMinX() > this.bounds.Width) || !(energy.GetHeight() <= this.bounds.Height))
                {
                    return;
                }
                cursor.Advance();
            }
            RectangleBase box = this.GetBoundingBox(context, model);
            double halfWidth = this.bounds.Width / 2.0;
            double halfHeight = this.bounds.Height / 2.0;
            // Both factors start at 1, so positions are only ever shrunk, never enlarged.
            double scaleX = 1.0;
            double scaleY = 1.0;
            cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                EnergyModel.NodeEnergy energy = model.GetNodeState(cursor.Node);
                double distanceX = Math.Abs(box.CenterX - energy.GetX());
                double distanceY = Math.Abs(box.CenterY - energy.GetY());
                // Room is the frame's half size minus half the node's size, so the whole node, not
                // only its center, stays inside. Example: frame width 200 and node width 20 give
                // roomX 90; a node 180 from the box center then needs scaleX 0.5.
                double roomX = halfWidth - (energy.GetMinX() / 2.0);
                double roomY = halfHeight - (energy.GetHeight() / 2.0);
                // A node on the box's center line with room left yields an infinite ratio, which
                // Min ignores; the smallest ratio over all nodes wins.
                scaleX = Math.Min(scaleX, roomX / distanceX);
                scaleY = Math.Min(scaleY, roomY / distanceY);
                cursor.Advance();
            }
            if ((scaleX < 1.0) || (scaleY < 1.0))
            {
                this.ScaleAround(context, model, box.CenterX, box.CenterY, scaleX, scaleY);
            }
            // The box is recomputed because scaling moved the positions.
            box = this.GetBoundingBox(context, model);
            double shiftX = this.bounds.CenterX - box.CenterX;
            double shiftY = this.bounds.CenterY - box.CenterY;
            // The shift is applied only when the scaled box still lies partly outside the frame,
            // and it then centers the box.
            if (!this.bounds.Contains(box))
            {
                cursor = graph.GetNodeCursor();
                while (cursor.IsValid)
                {
                    EnergyModel.NodeEnergy energy = model.GetNodeState(cursor.Node);
                    energy.SetX(energy.GetX() + shiftX);
                    energy.SetY(energy.GetY() + shiftY);
                    cursor.Advance();
                }
            }
        }

        /// <summary>
        /// Covers node centers only, not node extents; the caller checks for an empty graph first,
        /// since no nodes would leave the extreme initial values.
        /// </summary>
        internal virtual RectangleBase GetBoundingBox(SimulationContext context, EnergyModel model)
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            INodeCursor cursor = model.GetBox().GetNodeCursor();
            while (cursor.IsValid)
            {
                EnergyModel.NodeEnergy energy = model.GetNodeState(cursor.Node);
                minX = Math.Min(minX, energy.GetX());
                minY = Math.Min(minY, energy.GetY());
                maxX = Math.Max(maxX, energy.GetX());
                maxY = Math.Max(maxY, energy.GetY());
                cursor.Advance();
            }
            return new RectangleBase.FrameRectangle(minX, minY, maxX - minX, maxY - minY);
        }

        internal virtual void ScaleAround(SimulationContext context, EnergyModel model, double centerX, double centerY, double scaleX, double scaleY)
        {
            LayoutGraph graph = model.GetBox();
            AffineTransform transform = new AffineTransform();
            PointBase point = new PointBase.MutablePoint();
            // Translating, scaling and translating back make the scale act about (centerX,
            // centerY) instead of the origin.
            transform.Translate(centerX, centerY);
            transform.Scale(scaleX, scaleY);
            transform.Translate(-centerX, -centerY);
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                EnergyModel.NodeEnergy energy = model.GetNodeState(node);
                point.SetLocation(energy.GetX(), energy.GetY());
                // The point is transformed in place and reused for every node.
                transform.Transform(point, point);
                energy.SetX(point.X);
                energy.SetY(point.Y);
                cursor.Advance();
            }
        }
    }
}
