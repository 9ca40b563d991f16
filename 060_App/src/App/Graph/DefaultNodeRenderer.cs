/*
 * Basic node renderer for the graph panel, with a fixed 128 by 64 default size and a flat
 * rectangular shadow offset by the panel's shadow size. The body is filled from Chartreuse toward
 * red according to where a node's log incoming connectedness falls in the data model's range. The
 * range bounds are read from the data model on first draw and then kept in fields. NodeRenderer
 * derives from this class and replaces its sizing, shadow and body drawing.
 */
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.Graph;
using System.Drawing;

namespace App.Graph
{
    internal class DefaultNodeRenderer : INodeRenderer
    {
        public virtual void SetDefaultSize(GraphPanel panel, Graphics graphics, INode node)
        {
            node.Size = new Size(128, 64);
        }

        public virtual void DrawShadow(GraphPanel panel, Graphics graphics, INode node, bool detailed)
        {
            // Shadows are skipped below 25% zoom unless a detailed draw is requested.
            if (node.IsVisible && (detailed || (double)panel.ZoomPercent >= 25.0))
            {
                Rectangle bounds = node.Bounds;
                Rectangle shadowRect = new Rectangle(bounds.Location, bounds.Size);
                int shadowSize = panel.ShadowSize;
                shadowRect.X += shadowSize;
                shadowRect.Y += shadowSize;
                using (Brush brush = new SolidBrush(panel.ShadowBaseColor))
                {
                    graphics.FillRectangle(brush, shadowRect);
                }
            }
        }

        public virtual void DrawConnectednessHeat(GraphPanel panel, Graphics graphics, INode node, bool detailed, bool printing)
        {
            if (!node.IsVisible)
            {
                return;
            }
            // -1 marks a bound not yet fetched. Once the data model gives a non-negative value, it
            // is kept and not read again.
            if (this.minLogConnectedness < 0.0)
            {
                this.minLogConnectedness = panel.DataModel.LogMinimumIncomingConnectedness;
            }
            if (this.maxLogConnectedness < 0.0)
            {
                this.maxLogConnectedness = panel.DataModel.LogMaximumIncomingConnectedness;
            }
            // Maps log connectedness to 0–100 across the model's range, e.g. min 0, max 4, value 1
            // gives 25; equal bounds give 0.
            double range = this.maxLogConnectedness - this.minLogConnectedness;
            int red = range > 0.0 ? (int)((node.LogIncomingConnectedness - this.minLogConnectedness) * 100.0 / range) : 0;
            // Higher values weigh toward red. At 25 the blend weights are 75 Chartreuse and 25
            // Red.
            using (Brush brush = new SolidBrush(ColorUtility.BlendNormalized(Color.Chartreuse, Color.Red, 100 - red, red)))
            {
                graphics.FillRectangle(brush, node.Bounds);
            }
            using (Pen pen = new Pen(SystemColors.WindowText, 1f))
            {
                graphics.DrawRectangle(pen, node.Bounds);
            }
            // The count and tag text is drawn only above 10% zoom or when a detailed draw is
            // requested.
            if (detailed || (double)panel.ZoomPercent > 10.0)
            {
                using (Brush brush2 = new SolidBrush(SystemColors.WindowText))
                {
                    graphics.DrawString(node.IncomingConnectedness.ToString() + "\n" + node.Tag, panel.Font, brush2, node.Bounds);
                }
            }
        }

        /// <summary>
        /// Both bounds hold the -1 sentinel until DrawConnectednessHeat first reads them from the
        /// data model.
        /// </summary>
        protected double maxLogConnectedness = -1.0;

        protected double minLogConnectedness = -1.0;
    }
}
