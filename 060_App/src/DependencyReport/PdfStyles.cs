using System.Drawing;

namespace DependencyReport
{
    /// <summary>
    /// The fonts and brushes of the PDF dependency report (written from PdfReportBuilder, its one
    /// caller): the diagram's Tahoma, and the diagram's colours for links into (used by) and out of
    /// (uses) the selection, as EdgeStyle draws them.
    /// </summary>
    internal static class PdfStyles
    {
        // Bold, for the report heading and each object's name; sized to fit the 14 pt lines.
        public static readonly Font HeadingFont = new Font("Tahoma", 12f, FontStyle.Bold);

        public static readonly Font SubheadingFont = new Font("Tahoma", 9f);

        public static readonly Font ListFont = App.Core.AppHost.Fonts.Dialog;

        public static readonly Brush UsedByBrush = new SolidBrush(Color.OrangeRed);

        public static readonly Brush UsesBrush = new SolidBrush(Color.MediumBlue);
    }
}
