using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Draws and measures text with GDI (TextRenderer), the way the add-in's own controls paint.
    /// </summary>
    public static class TextDrawingUtils
    {
        private const string Ellipsis = "...";

        /// <summary>
        /// A size to measure in when the text is not to be constrained.
        /// </summary>
        public static readonly Size MaxSize = new Size(int.MaxValue, int.MaxValue);

        public static readonly Rectangle MaxRectangle = new Rectangle(Point.Empty, MaxSize);

        /// <summary>
        /// Draws the text in the rectangle when draw is true, and returns the size it takes there.
        /// </summary>
        public static Size DrawAndMeasure(Graphics g, bool draw, string text, Font font, Rectangle bounds, Color color, TextFormatFlags flags)
        {
            if (draw)
                TextRenderer.DrawText(g, text, font, bounds, color, flags);
            return TextRenderer.MeasureText(g, text, font, bounds.Size, flags);
        }

        /// <summary>
        /// Draws the text at the point when draw is true, and returns its unconstrained size.
        /// </summary>
        public static Size DrawAndMeasure(Graphics g, bool draw, string text, Font font, Point location, Color color, TextFormatFlags flags)
        {
            if (draw)
                TextRenderer.DrawText(g, text, font, location, color, flags);
            return TextRenderer.MeasureText(g, text, font, MaxSize, flags);
        }

        /// <summary>
        /// Returns the text unchanged when its width fits, otherwise the longest start of it that
        /// fits with "..." after it (just "..." when nothing more fits).
        /// </summary>
        public static string AddEllipsis(Graphics g, string text, Font font, Size size, TextFormatFlags flags)
        {
            if (string.IsNullOrEmpty(text) || Fits(g, text, font, size, flags))
                return text;
            int low = 0, high = text.Length - 1;
            while (low < high)
            {
                var mid = (low + high + 1) / 2;
                if (Fits(g, text.Substring(0, mid) + Ellipsis, font, size, flags))
                    low = mid;
                else
                    high = mid - 1;
            }
            return text.Substring(0, low) + Ellipsis;
        }

        private static bool Fits(Graphics g, string text, Font font, Size size, TextFormatFlags flags)
        {
            return TextRenderer.MeasureText(g, text, font, MaxSize, flags & ~TextFormatFlags.EndEllipsis).Width <= size.Width;
        }
    }
}
