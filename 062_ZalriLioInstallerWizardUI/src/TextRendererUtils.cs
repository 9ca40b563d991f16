using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.InstallerWizard.Engine;

namespace ZalriLio.InstallerWizard.UI
{
    /// <summary>
    /// Multi-line text helpers that measure and draw each line separately.
    /// </summary>
    public static class TextRendererUtils
    {
        /// <summary>
        /// Measures multi-line text.
        /// </summary>
        /// <param name="graphics">The device graphics.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font to measure with.</param>
        /// <param name="proposedSize">The proposed size.</param>
        /// <param name="flags">The system flags.</param>
        /// <returns>The size of the text when rendered.</returns>
        public static Size MeasureText(Graphics graphics, String text, Font font, Size proposedSize, TextFormatFlags flags)
        {
            // Each line is measured on its own; the width is the widest line and the height is the
            // sum of all lines.
            var lines = text.SplitByLine();

            var size = new Size(0, 0);

            foreach (var line in lines)
            {
                Size current = TextRenderer.MeasureText(graphics, line, font, proposedSize, flags);
                size = new Size(Math.Max(size.Width, current.Width), size.Height + current.Height);
                // Each line's height is taken off the space left for the next line, so later lines
                // are measured against only the room that remains.
                proposedSize = new Size(proposedSize.Width, proposedSize.Height - current.Height);
            }

            return size;
        }

        /// <summary>
        /// Draws the text within a bounding box, stopping when we run out of space in the bounding box.
        /// </summary>
        /// <param name="graphics">The graphics to draw within.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font to draw with.</param>
        /// <param name="bounds">The bounding box.</param>
        /// <param name="forecolour">The forecolour to draw with.</param>
        /// <param name="flags">The drawing flags.</param>
        public static void DrawText(Graphics graphics, String text, Font font, Rectangle bounds, Color forecolour, TextFormatFlags flags)
        {
            // The height of a single space is treated as the height of one line.
            var minLineHeight = TextRenderer.MeasureText(graphics, " ", font).Height;
            // Rounds the box height down to whole lines, with at least one line; a 50 pixel box
            // with 13 pixel lines gives 39.
            var linedHeight = Math.Max((bounds.Height/minLineHeight) * minLineHeight, minLineHeight);
            var height = MeasureText(graphics, text, font, bounds.Size, flags).Height;
            // Never draws taller than the text needs or than the whole lines that fit.
            var effectiveHeight = Math.Min(linedHeight, height);
            
            // NOTE: The 'VerticalCenter' text translation behaviour for both single and multi-line strings is bogus - do our own vertical positionings
            if ((flags & TextFormatFlags.VerticalCenter) != 0)
            {
                // Centres the block of lines ourselves, using the clipped height; a 50 pixel box
                // with 26 pixels of text starts 12 pixels down.
                bounds = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - effectiveHeight)/2, bounds.Width, effectiveHeight);  
            }
            else
            {
                bounds.Height = effectiveHeight;
            }

            // Centring was done above, so the flag is cleared and each line is drawn from the top
            // of its own strip.
            flags = flags & ~TextFormatFlags.VerticalCenter;

            var lines = text.SplitByLine();
            for (var i = 0; i < lines.Length; ++i)
            {
                var line = lines[i];
                var lineHeight = TextRenderer.MeasureText(graphics, line, font, bounds.Size, flags).Height;
                var remainder = bounds - new PaddingEx(0, lineHeight, 0, 0);
                // If another line follows but the next line would not fit, an ellipsis is added to
                // show that text was cut off.
                if (remainder.Height < minLineHeight && i < (lines.Length - 1))
                {
                    line += "…";
                }
                TextRenderer.DrawText(graphics, line, font, bounds, forecolour, flags);
                bounds = remainder;
                // Stops once less than one full line of height is left.
                if (bounds.Height < minLineHeight)
                {
                    break;
                }
            }
        }
    }
}
