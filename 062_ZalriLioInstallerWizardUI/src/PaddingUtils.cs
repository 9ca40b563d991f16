/*
 * Converts between a rectangle or size and its padded counterpart using the Padding's edge totals.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    static class PaddingUtils
    {
        /// <summary>
        /// For example, (0, 0, 100, 50) minus Padding(1) gives (1, 1, 98, 48).
        /// </summary>
        public static Rectangle SubtractPadding(Rectangle rect, Padding padding)
        {
            return new Rectangle(rect.Left + padding.Left, rect.Top + padding.Top,
                rect.Width - padding.Horizontal, rect.Height - padding.Vertical);
        }

        public static Size AddPadding(Size size, Padding padding)
        {
            return new Size(size.Width + padding.Horizontal, size.Height + padding.Vertical);
        }
    }
}
