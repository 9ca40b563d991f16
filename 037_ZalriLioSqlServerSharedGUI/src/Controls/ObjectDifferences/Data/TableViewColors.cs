/*
 * Supplies the colors for the data difference grid. System colors are used when Windows high
 * contrast is on, and fixed palette colors otherwise.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    internal static class TableViewColors
    {
        /// <summary>
        /// Expression-bodied, so these three are read again on every access and follow a
        /// high-contrast change while running.
        /// </summary>
        internal static Color DifferentRowColor => SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Blue1;
        internal static Color DifferentFieldColor => SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Blue3;
        internal static Color DifferentColumnColor => SystemInformation.HighContrast ? SystemColors.Window : HoneycombColors.Blue1;
        /// <summary>
        /// From here on, values are static fields set once when the class is first used, keeping
        /// the high-contrast state of that moment.
        /// </summary>
        internal static readonly Color InvalidDataColor = HoneycombColors.Gray5;
        /// <summary>
        /// This field and the two highlight colors below are not readonly, so other code can
        /// reassign them.
        /// </summary>
        internal static Color HighlightFieldForeColor = SystemInformation.HighContrast ? SystemColors.HighlightText : HoneycombColors.White;

        internal static Color HighlightRowColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Green3;
        internal static Color HighlightFieldColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Green4;

        internal static readonly Color SelectedForeColor = SystemInformation.HighContrast ? SystemColors.HighlightText : HoneycombColors.Black;
        internal static readonly Color SelectedRowColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Yellow2;
        internal static readonly Color SelectedDifferentRowColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Yellow2;
        internal static readonly Color SelectedDifferentFieldColor = SystemInformation.HighContrast ? SystemColors.Highlight : HoneycombColors.Orange3;
        internal static readonly Color ForeColor = SystemInformation.HighContrast ? SystemColors.WindowText : HoneycombColors.Gray5;
        internal static readonly Color DifferentForeColor = SystemInformation.HighContrast ? SystemColors.WindowFrame : HoneycombColors.Black;
    }
}
