/*
 * Draws one step of a step indicator as a circle with a short text centred inside it and a longer
 * label to its right, and draws the connecting lines between steps. The style given at
 * construction picks the look: a DeSelectedNodeStyle gives an outlined ring, and any other style
 * gives a filled disc. Each draw first measures the inner text and stores its centred position in
 * shared fields, which both draw paths then read. NodeDiameter and NodeFont should be set before
 * DrawNode is called.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl
{
    public class CircularStepNode
    {
        private readonly string m_NodeText;
        private readonly IStepNodeStyle m_Style;
        private readonly string m_Text;
        /// <summary>
        /// CalculateTextPosition recomputes these two fields on every draw, so they only hold
        /// values for the location drawn last.
        /// </summary>
        private Size m_SizeOfText;
        private Point m_TextPosition;

        public Font NodeFont { get; set; } = UIColors.BoldFontMedium;

        public CircularStepNode(IStepNodeStyle style, IStepNodeInfo info)
        {
            m_Style = style;
            m_NodeText = info.NodeText;
            m_Text = info.Text;
        }

        /// <summary>
        /// Defaults to 0. Both the circle size and the centring offset of the inner text scale with
        /// it.
        /// </summary>
        public int NodeDiameter { get; set; }

        /// <summary>
        /// Integer division: a diameter of 25 gives a radius of 12, so with odd diameters the text
        /// centre sits half a pixel up and to the left.
        /// </summary>
        private int NodeRadius { get { return NodeDiameter/2; } }

        public void DrawNode(Graphics g, Point location)
        {
            // Antialiasing is set on the caller's Graphics and stays set after this returns.
            g.SmoothingMode = SmoothingMode.AntiAlias; 
            if(m_Style is DeSelectedNodeStyle)
            {
                DrawNodeDeSelected(g, location);
            }
            else
            {
                DrawNodeSelected(g, location);
            }
        }
        
        public void DrawLine(Graphics graphics, Point start, Point end)
        {
            // The line uses the same colour as a filled disc and is 3 pixels wide. The pen is
            // disposed after each line.
            using (var linepen = new Pen(m_Style.NodeBackColor, 3.0f))
            {
                graphics.DrawLine(linepen, start, end);
            }
        }

        private void DrawNodeSelected(Graphics graphics, Point discLocation)
        {
            // Must run before the DrawText calls below, because they read m_TextPosition.
            CalculateTextPosition(graphics, discLocation);
            using (var backbrush = new SolidBrush(m_Style.NodeBackColor))
            {
                graphics.FillEllipse(backbrush, discLocation.X, discLocation.Y, NodeDiameter, NodeDiameter);
                // NoPadding matches the flags used in CalculateTextPosition, so the text lands
                // exactly where it was centred.
                var flags = TextFormatFlags.NoPadding; 
                TextRenderer.DrawText(graphics, m_NodeText, NodeFont, new Point(m_TextPosition.X, m_TextPosition.Y), m_Style.NodeForeColor, Color.Transparent, flags);
                // The label starts one diameter to the right of the inner text's left edge, not of
                // the circle's edge. It uses TextRenderer's default padding.
                TextRenderer.DrawText(graphics, m_Text, NodeFont, new Point(m_TextPosition.X + NodeDiameter, m_TextPosition.Y), m_Style.NodeLabelColor);
            }
        }

        private void DrawNodeDeSelected(Graphics graphics, Point discLocation)
        {
            CalculateTextPosition(graphics, discLocation);
            using (var frontpen = new Pen(m_Style.NodeEdgeColor, 2.0f))
            {
                // A 2-pixel pen is centred on the ellipse outline, so the ring reaches one pixel
                // outside the diameter box.
                graphics.DrawEllipse(frontpen, discLocation.X, discLocation.Y, NodeDiameter, NodeDiameter);
            }
            var flags = TextFormatFlags.NoPadding; 
            TextRenderer.DrawText(graphics, m_NodeText, NodeFont, new Point(m_TextPosition.X, m_TextPosition.Y), m_Style.NodeForeColor, Color.Transparent, flags);
            TextRenderer.DrawText(graphics, m_Text, NodeFont, new Point(m_TextPosition.X + NodeDiameter, m_TextPosition.Y), m_Style.NodeLabelColor);
        }

        private void CalculateTextPosition(Graphics g, Point discLocation)
        {
            const TextFormatFlags flags = TextFormatFlags.NoPadding;
            m_SizeOfText = TextRenderer.MeasureText(g, m_NodeText, NodeFont, new Size(0,0), flags );
            // Example: disc at (10,10), diameter 24 (radius 12), text 8x14. Then x = 6 and y = 3,
            // the position becomes (18,15), and the text's centre lands at (22,22), the disc
            // centre.
            var x = discLocation.X - m_SizeOfText.Width/2;
            var y = discLocation.Y - m_SizeOfText.Height/2;
            m_TextPosition = new Point(x + NodeRadius, y + NodeRadius);
        }
    }
}
