using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;
using ZalriLio.Honeycomb.Winforms.Drawing;
using WpfBrush = System.Windows.Media.Brush;
using WpfColor = System.Windows.Media.Color;
using WpfSolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace ZalriLio.SqlServer.SharedGUI.Colors
{
    /// <summary>
    /// Fonts, colours, brushes and pens of the difference viewers and grids. The source side is
    /// blue and the target side red, as in the binary comparison.
    /// </summary>
    public static class UIColors
    {
        public static readonly Font NormalFont = HoneycombFonts.NormalFont;
        public static readonly Font NormalFontMedium = new Font("Segoe UI", 10F, FontStyle.Regular);
        public static readonly Font NormalFontLarge = new Font("Segoe UI", 12F, FontStyle.Regular);
        public static readonly Font BoldFont = HoneycombFonts.BoldFont;
        public static readonly Font BoldFontMedium = new Font("Segoe UI", 10F, FontStyle.Bold);
        public static readonly Font BoldFontLarge = new Font("Segoe UI", 12F, FontStyle.Bold);
        public static readonly Font BoldGroupingFont = HoneycombFonts.BoldFont;

        public static readonly Color SourceDifferenceLineBackgroundColor = HoneycombColors.Blue1;
        public static readonly Color TargetDifferenceLineBackgroundColor = HoneycombColors.Red1;
        public static readonly Color SourceDifferenceBackgroundColor = HoneycombColors.Blue3;
        public static readonly Color TargetDifferenceBackgroundColor = HoneycombColors.Red3;
        public static readonly Color OnlyInXHatchColor = HoneycombColors.Gray3;
        public static readonly Color GridLineColor = HoneycombColors.Gray2;
        public static readonly Color DisabledTextColor = HoneycombColors.Gray4;
        public static readonly Color HighlightForeground = HoneycombColors.Black;
        public static readonly Color DiffPaneHighlightColor = HoneycombColors.Yellow1;

        public static readonly Brush SourceDifferenceLineBackgroundBrush = new SolidBrush(SourceDifferenceLineBackgroundColor);
        public static readonly Brush TargetDifferenceLineBackgroundBrush = new SolidBrush(TargetDifferenceLineBackgroundColor);
        public static readonly Brush DiffPaneHighlightBrush = new SolidBrush(DiffPaneHighlightColor);
        public static readonly Brush DetailedDiffHighlightBrush = new SolidBrush(HoneycombColors.Yellow2);
        public static readonly Brush LineNumberBrush = new SolidBrush(HoneycombColors.Gray5);
        public static readonly Brush ScrollbarDifferenceBrush = new SolidBrush(HoneycombColors.Blue4);
        public static readonly Brush ScrollbarGroupDifferenceBrush = new SolidBrush(HoneycombColors.Gray5);
        public static readonly Brush ScrollbarGroupNoDifferenceBrush = new SolidBrush(HoneycombColors.Gray2);

        public static readonly Pen DiffPaneLinePen = new Pen(HoneycombColors.Gray3);

        /// <summary>Diagonal hatching of the fill colour over the mask colour, for lines only one side has.</summary>
        public static Brush CreateHatchBrush(Color fill, Color mask)
        {
            return new HatchBrush(HatchStyle.WideUpwardDiagonal, fill, mask);
        }

        /// <summary>
        /// Gives a DevExpress grid the flat Honeycomb look: white headers with grey text, light
        /// grid lines and a pale blue selection. A grid that draws its own images passes false,
        /// which drops the grid's default images.
        /// </summary>
        public static void ReskinDevexpressGrid(GridView view, bool useDefaultImages)
        {
            view.Appearance.HeaderPanel.BackColor = HoneycombColors.White;
            view.Appearance.HeaderPanel.ForeColor = HoneycombColors.Gray6;
            view.Appearance.HeaderPanel.Font = NormalFont;
            view.Appearance.Row.Font = NormalFont;
            view.Appearance.HorzLine.BackColor = GridLineColor;
            view.Appearance.VertLine.BackColor = GridLineColor;
            view.Appearance.FocusedRow.BackColor = HoneycombColors.Blue1;
            view.Appearance.FocusedRow.ForeColor = HoneycombColors.Black;
            view.Appearance.SelectedRow.BackColor = HoneycombColors.Blue1;
            view.Appearance.SelectedRow.ForeColor = HoneycombColors.Black;
            view.Appearance.HideSelectionRow.BackColor = HoneycombColors.Blue1;
            view.Appearance.HideSelectionRow.ForeColor = HoneycombColors.Black;
            if (!useDefaultImages)
                view.Images = null;
        }

        /// <summary>
        /// Draws a column header flat: white, its caption, a 2 pixel grey line along the bottom and,
        /// for a sorted column, a small triangle at the right pointing up (ascending) or down.
        /// </summary>
        public static void DrawHoneycombHeaderSort(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.White, e.Bounds);
            e.Appearance.DrawString(e.Cache, e.Info.Caption, e.Info.CaptionRect.IsEmpty ? e.Bounds : e.Info.CaptionRect);

            using (var pen = new Pen(HoneycombColors.Gray3, 2))
                e.Graphics.DrawLine(pen, e.Bounds.Left, e.Bounds.Bottom - 1, e.Bounds.Right, e.Bounds.Bottom - 1);

            var sortOrder = e.Column?.SortOrder ?? ColumnSortOrder.None;
            if (sortOrder != ColumnSortOrder.None)
            {
                var x = e.Bounds.Right - 12;
                var y = e.Bounds.Top + e.Bounds.Height / 2;
                var glyph = sortOrder == ColumnSortOrder.Ascending
                    ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                    : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
                using (var brush = new SolidBrush(HoneycombColors.Gray5))
                    e.Graphics.FillPolygon(brush, glyph);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The sort triangle of DrawHoneycombHeaderSort, centred in the bounds the grid gave its own
        /// sort glyph.
        /// </summary>
        public static void DrawCustomSortedShape(ColumnHeaderCustomDrawEventArgs e, Rectangle bounds, ColumnSortOrder sortOrder)
        {
            if (sortOrder == ColumnSortOrder.None)
                return;
            var x = bounds.Left + bounds.Width / 2 - 4;
            var y = bounds.Top + bounds.Height / 2;
            var glyph = sortOrder == ColumnSortOrder.Ascending
                ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
            using (var brush = new SolidBrush(HoneycombColors.Gray5))
                e.Graphics.FillPolygon(brush, glyph);
        }

        /// <summary>The same colour as a WPF brush; brushes other than solid ones give transparent.</summary>
        public static WpfBrush ToWpfBrush(Brush brush)
        {
            var color = (brush as SolidBrush)?.Color ?? Color.Transparent;
            return new WpfSolidColorBrush(WpfColor.FromArgb(color.A, color.R, color.G, color.B));
        }
    }
}
