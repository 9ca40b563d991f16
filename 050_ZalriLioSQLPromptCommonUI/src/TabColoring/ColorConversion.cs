/*
 * Converts between WPF Color and System.Drawing.Color by copying the A, R, G and B bytes. FromHtml
 * parses through System.Drawing's ColorTranslator and passes on its accepted formats and its
 * errors.
 */
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.TabColoring
{
    public static class ColorConversion
    {
        public static Color FromHtml(string hexColor)
        {
            var drawingColor = System.Drawing.ColorTranslator.FromHtml(hexColor);
            return Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
        }

        public static System.Drawing.Color Convert(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
