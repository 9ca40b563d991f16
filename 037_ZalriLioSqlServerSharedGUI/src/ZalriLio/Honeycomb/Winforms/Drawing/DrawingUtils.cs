using System.Drawing;
using PromptDrawingUtils = ZalriLio.SQLPrompt.CommonUI.Utils.DrawingUtils;

namespace ZalriLio.Honeycomb.Winforms.Drawing
{
    /// <summary>
    /// Scaling between pixels at the standard 96 DPI and the screen's DPI.
    /// </summary>
    public static class DrawingUtils
    {
        public static Size ScaleForDpi(Size size) => PromptDrawingUtils.ScaleForDpi(size);

        /// <summary>
        /// Turns a length at the screen's DPI back into one at 96 DPI, rounded to the nearest pixel.
        /// </summary>
        public static int ScaleForDpiInverse(int length) => PromptDrawingUtils.Round(length / PromptDrawingUtils.DpiScaleFactor);
    }
}
