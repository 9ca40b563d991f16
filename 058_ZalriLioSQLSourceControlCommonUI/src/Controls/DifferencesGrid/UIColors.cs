using System.Drawing;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// The colours the add-in's grids and text boxes share, from the Honeycomb palette.
    /// </summary>
    internal static class UIColors
    {
        public static readonly Color HighlightColor = HoneycombColors.Blue1;
        public static readonly Color DisabledRowForeColor = HoneycombColors.Gray4;
        public static readonly Color TextBoxColor = SystemColors.Window;
        public static readonly Color TextBoxErrorColor = HoneycombColors.Red1;

        /// <summary>
        /// Compares the colour values only: a system colour and a plain colour of the same value
        /// are not equal under ==.
        /// </summary>
        public static bool EqualColors(Color first, Color second)
        {
            return first.ToArgb() == second.ToArgb();
        }
    }
}
