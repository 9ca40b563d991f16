/*
 * Fills the background of one part of a difference group. In high-contrast mode it fills with the
 * system window brush and outlines the part with the window-frame pen, so the left, middle and
 * right parts together form one closed box. Otherwise it fills with a fixed gray brush and draws
 * no outline.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
    internal static class DifferenceViewPainting
    {
        public static void DrawGroupBackground(Graphics g, Rectangle groupBounds, DifferenceGroupPart differenceGroupPart)
        {
            // In high contrast, the Left part gets its bottom, left and top edges, the Middle part
            // gets only top and bottom, and the Right part gets top, right and bottom, so
            // neighbouring parts join with no inner vertical line. Any other part value gets only
            // the fill.
            if (SystemInformation.HighContrast)
            {
                g.FillRectangle(SystemBrushes.Window, groupBounds);
                if (differenceGroupPart == DifferenceGroupPart.Left)
                {
                    // Right - 1 and Bottom - 1 keep each line inside the rectangle, because Right
                    // and Bottom lie one pixel past the last column and row. For bounds at X = 10
                    // with Width = 20, the last column drawn is 29.
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Right - 1, groupBounds.Bottom - 1),
                               new Point(groupBounds.Left, groupBounds.Bottom - 1));
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Left, groupBounds.Bottom - 1),
                               new Point(groupBounds.Left, groupBounds.Top));
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Left, groupBounds.Top),
                               new Point(groupBounds.Right - 1, groupBounds.Top));
                }
                else if (differenceGroupPart == DifferenceGroupPart.Middle)
                {
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Right - 1, groupBounds.Bottom - 1),
                               new Point(groupBounds.Left, groupBounds.Bottom - 1));
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Left, groupBounds.Top),
                               new Point(groupBounds.Right - 1, groupBounds.Top));
                }
                else if (differenceGroupPart == DifferenceGroupPart.Right)
                {
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Left, groupBounds.Top),
                               new Point(groupBounds.Right - 1, groupBounds.Top));
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Right - 1, groupBounds.Top),
                               new Point(groupBounds.Right - 1, groupBounds.Bottom - 1));
                    g.DrawLine(SystemPens.WindowFrame,
                               new Point(groupBounds.Right - 1, groupBounds.Bottom - 1),
                               new Point(groupBounds.Left, groupBounds.Bottom - 1));
                }
            }
            else
            {
                // The gray fill replaces the outline entirely, so outside high contrast the parts
                // are told apart only by their position.
                g.FillRectangle(HoneycombBrushes.Gray2, groupBounds);
            }
        }
    }
}
