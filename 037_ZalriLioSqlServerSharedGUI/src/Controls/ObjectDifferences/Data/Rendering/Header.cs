/*
 * Computes header sizes for grid columns by measuring the title in a bold copy of the given font
 * and adding fixed pixel allowances for the border and, where asked, an icon.
 */
using System.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
    public static class Header
    {
        private const int c_BorderAllowance = 6;
        private const int c_IconAllowance = 17;

        /// <summary>
        /// Adds both allowances, so a title measured at 80 pixels wide becomes 80 + 6 + 17 = 103.
        /// </summary>
        public static Size MeasureColHeaderWithIcon(Graphics g, Font font, string title)
        {
            var stringSize = MeasureColHeaderNoIcon(g, font, title);
            stringSize.Width += c_IconAllowance;
            return stringSize;
        }

        public static Size MeasureColHeaderNoIcon(Graphics g, Font font, string title)
        {
            var stringSize = MeasureHeaderContents(g, font, title);
            stringSize.Width += c_BorderAllowance;

            return stringSize;
        }

        /// <summary>
        /// Measure the size of the icon column header, allowing for resizing.
        /// </summary>
        public static Size MeasureIconColHeader(int heightForScale)
        {
            var stringSize = new Size(16, 16);
            // Convert to use the new height
            stringSize.Width = (stringSize.Width / stringSize.Height) * heightForScale + c_BorderAllowance;

            return stringSize;
        }

        static Size MeasureHeaderContents(Graphics g, Font font, string title)
        {
            // The bold font is disposed after measuring, before the size is returned.
            using (var headerFont = new Font(font, FontStyle.Bold))
            {
                return g.MeasureString(title, headerFont).ToSize();
            }
        }
    }
}
