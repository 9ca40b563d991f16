// Stands in for the outside Windows Forms control suite (its printing and report parts): a grid
// view prints by laying its header and rows out as text bricks on pages; a report holds bands of
// labels and tables bound to its data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraPrinting
{
    [Flags] public enum BorderSide { None = 0, Left = 1, Top = 2, Right = 4, Bottom = 8, All = 15 }
    public enum TextAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public struct PaddingInfo
    {
        public PaddingInfo(int left, int right, int top, int bottom, float dpi) { Left = left; Right = right; Top = top; Bottom = bottom; Dpi = dpi; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public float Dpi { get; set; }
    }

    public class BrickStringFormat
    {
        public BrickStringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags flags, HotkeyPrefix hotkeyPrefix, StringTrimming trimming)
        { Value = new StringFormat(flags) { Alignment = alignment, LineAlignment = lineAlignment, HotkeyPrefix = hotkeyPrefix, Trimming = trimming }; }
        public StringFormat Value { get; private set; }
    }

    public class BrickStyle
    {
        public BrickStyle(AppearanceObject appearance, BorderSide sides, Color borderColor, int borderWidth) { Font = appearance.Font; ForeColor = appearance.GetForeColor(); BackColor = appearance.Options.UseBackColor ? appearance.BackColor : Color.Transparent; Sides = sides; BorderColor = borderColor; BorderWidth = borderWidth; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public BorderSide Sides { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
    }

    /// <summary>The named brick styles of a print layout.</summary>
    public class BrickStyles
    {
        readonly Dictionary<string, BrickStyle> styles = new Dictionary<string, BrickStyle>();
        public BrickStyle this[string name] { get { BrickStyle s; if (!styles.TryGetValue(name, out s)) styles[name] = s = new BrickStyle(new AppearanceObject(), BorderSide.All, Color.Gray, 1); return s; } set { styles[name] = value; } }
        public BrickStyle Create(AppearanceObject appearance, BorderSide sides, Color borderColor, int borderWidth) { return new BrickStyle(appearance, sides, borderColor, borderWidth); }
    }

    public interface ITextBrick
    {
        string Text { get; set; }
        Rectangle Rect { get; }
        BrickStyle Style { get; set; }
        BrickStringFormat StringFormat { get; set; }
    }

    public class TextBrick : ITextBrick
    {
        public TextBrick(string text, Rectangle rect) { Text = text; Rect = rect; }
        public string Text { get; set; }
        public Rectangle Rect { get; private set; }
        public BrickStyle Style { get; set; }
        public BrickStringFormat StringFormat { get; set; }
    }

    public interface IBrickGraphics
    {
        BrickStyle DefaultBrickStyle { get; set; }
        ITextBrick DrawString(string text, Rectangle rect);
    }

    /// <summary>Collects the text bricks of a printed page and can paint them.</summary>
    public class BrickGraphics : IBrickGraphics
    {
        readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
        public List<ITextBrick> Bricks { get; } = new List<ITextBrick>();
        public Font Font { get; set; } = System.Windows.Forms.Control.DefaultFont;
        public BrickStyle DefaultBrickStyle { get; set; }
        public SizeF MeasureString(string text, int width, StringFormat format) { return measure.MeasureString(text ?? "", Font, width, format); }
        public ITextBrick DrawString(string text, Rectangle rect) { var b = new TextBrick(text, rect) { Style = DefaultBrickStyle }; Bricks.Add(b); return b; }
    }

    public interface IAccessible
    {
        object GetProperty(string name);
    }

    public class XtraPageSettings
    {
        public XtraPageSettings() { Margins = new System.Drawing.Printing.Margins(100, 100, 100, 100); PaperSize = new Size(850, 1100); }
        public System.Drawing.Printing.Margins Margins { get; set; }
        public Size PaperSize { get; set; }
        public SizeF UsablePageSize { get { return new SizeF(PaperSize.Width - Margins.Left - Margins.Right, PaperSize.Height - Margins.Top - Margins.Bottom); } }
    }

    /// <summary>Holds the page settings and the bricks printed for a document.</summary>
    public class PrintingSystemBase : Component, IAccessible
    {
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();
        public BrickGraphics Graph { get; } = new BrickGraphics();
        object IAccessible.GetProperty(string name) { var p = GetType().GetProperty(name); return p?.GetValue(this); }
    }

    public class PrintingSystem : PrintingSystemBase { }
}


namespace DevExpress.XtraPrinting.Native
{
    /// <summary>The suite's enumerable helper: runs an action on each item in turn.</summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items) action(item);
        }
    }

    /// <summary>Paints the bricks a print layout made onto a printer or screen page.</summary>
    public static class BrickPainter
    {
        public static void Paint(BrickGraphics page, Graphics g)
        {
            foreach (var b in page.Bricks)
            {
                var st = b.Style;
                if (st != null && st.BackColor.A > 0) using (var br = new SolidBrush(st.BackColor)) g.FillRectangle(br, b.Rect);
                using (var fb = new SolidBrush(st?.ForeColor ?? Color.Black)) g.DrawString(b.Text ?? "", st?.Font ?? page.Font, fb, b.Rect, b.StringFormat?.Value ?? new StringFormat());
                if (st != null && st.Sides != BorderSide.None) using (var p = new Pen(st.BorderColor, st.BorderWidth)) g.DrawRectangle(p, b.Rect);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Printing
{
    public class PrintInfoArgs
    {
        public PrintInfoArgs(Base.BaseView view) { View = view; }
        public Base.BaseView View { get; private set; }
        public PrintingSystemBase PrintingSystem { get; set; } = new PrintingSystem();
    }

    public class PrintColumnInfo
    {
        public Rectangle Bounds;
        public GridColumn Column;
    }


    /// <summary>Base of a view's print layout.</summary>
    public abstract class BaseViewPrintInfo
    {
        protected BaseViewPrintInfo(PrintInfoArgs args) { Args = args; PS = args.PrintingSystem; Graph = PS.Graph; }
        protected PrintInfoArgs Args { get; private set; }
        protected PrintingSystemBase PS { get; private set; }
        protected IBrickGraphics Graph { get; private set; }
        public abstract void PrintHeader(IBrickGraphics graph);
        public abstract void PrintRows(IBrickGraphics graph);
    }

    /// <summary>Lays a grid view out for printing: a header brick per column, then a row of cell bricks per row.</summary>
    public class GridViewPrintInfo : BaseViewPrintInfo
    {
        protected int fMaxRowWidth;
        protected int headerRowHeight = 20;
        protected int Y;
        public GridViewPrintInfo(PrintInfoArgs args) : base(args) { View = (GridView)args.View; }
        public GridView View { get; private set; }
        protected GridViewAppearances AppearancePrint { get { return View.AppearancePrint; } }
        protected GridViewInfo ViewViewInfo { get { return View.ViewInfo; } }
        protected BrickStyles Bricks { get; } = new BrickStyles();
        protected List<PrintColumnInfo> Columns { get; } = new List<PrintColumnInfo>();
        protected int Indent { get { return 0; } }
        protected int HeaderY { get { return 0; } }
        protected int CurrentRowHeight { get { return View.RowHeight > 0 ? View.RowHeight : 20; } }
        protected void SetDefaultBrickStyle(IBrickGraphics graph, BrickStyle style) { graph.DefaultBrickStyle = style; }
        protected ITextBrick DrawTextBrick(IBrickGraphics graph, string text, Rectangle r) { return graph.DrawString(text, r); }
        protected ITextBrick DrawTextBrick(IBrickGraphics graph, string text, Rectangle r, bool applyStyle) { return graph.DrawString(text, r); }
        protected virtual void CreatePrintColumnCollection()
        {
            fMaxRowWidth = 0;
            foreach (var c in View.VisibleColumns) { Columns.Add(new PrintColumnInfo { Column = c, Bounds = new Rectangle(fMaxRowWidth, 0, c.Width, headerRowHeight) }); fMaxRowWidth += c.Width; }
        }
        public override void PrintHeader(IBrickGraphics graph)
        {
            SetDefaultBrickStyle(graph, Bricks["HeaderPanel"]);
            foreach (var info in Columns) DrawTextBrick(graph, info.Column.Caption, info.Bounds);
        }
        public override void PrintRows(IBrickGraphics graph)
        {
            Y = HeaderY + headerRowHeight;
            for (int h = 0; h < View.RowCount; h++)
            {
                foreach (var info in Columns)
                {
                    var r = new Rectangle(info.Bounds.X, Y, info.Bounds.Width, CurrentRowHeight);
                    PrintRowCell(h, new GridCellInfo { RowHandle = h, Column = info.Column, Bounds = r }, r);
                }
                Y += CurrentRowHeight;
            }
        }
        protected virtual void PrintGroupRow(int rowHandle, int level) { DrawTextBrick(Graph, View.GetGroupRowDisplayText(rowHandle), new Rectangle(Indent + level * View.LevelIndent, Y, fMaxRowWidth, CurrentRowHeight)); Y += CurrentRowHeight; }
        protected virtual void PrintRowCell(int rowHandle, GridCellInfo cell, Rectangle r)
        {
            SetDefaultBrickStyle(Graph, Bricks["Row"]);
            DrawTextBrick(Graph, View.GetRowCellDisplayText(rowHandle, cell.Column), r);
        }
    }
}

namespace DevExpress.Utils
{
    public static class AppearanceHelper
    {
        /// <summary>Fills target from the appearances in order; the first that sets a value wins.</summary>
        public static void Combine(AppearanceObject target, AppearanceObject[] sources)
        {
            foreach (var s in sources.Reverse())
            {
                if (s == null) continue;
                if (s.Options.UseBackColor) target.BackColor = s.BackColor;
                if (s.Options.UseForeColor) target.ForeColor = s.ForeColor;
                if (s.Options.UseFont) target.Font = s.Font;
                if (s.Options.UseBorderColor) target.BorderColor = s.BorderColor;
                if (s.Options.UseTextOptions) { target.TextOptions.HAlignment = s.TextOptions.HAlignment; target.TextOptions.VAlignment = s.TextOptions.VAlignment; target.Options.UseTextOptions = true; }
            }
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    [Flags] public enum VerticalAnchorStyles { None = 0, Top = 1, Bottom = 2, Both = 3 }

    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember) { PropertyName = propertyName; DataSource = dataSource; DataMember = dataMember; }
        public string PropertyName { get; private set; }
        public object DataSource { get; private set; }
        public string DataMember { get; private set; }
    }

    public class XRBindingCollection : List<XRBinding>
    {
        public void Add(string propertyName, object dataSource, string dataMember) { Add(new XRBinding(propertyName, dataSource, dataMember)); }
    }

    /// <summary>An element of a report: text, place, size and data bindings.</summary>
    public class XRControl : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public virtual string Text { get; set; }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public VerticalAnchorStyles AnchorVertical { get; set; }
        public PointFloat LocationFloat { get; set; }
        public SizeF SizeF { get; set; }
        public float HeightF { get { return SizeF.Height; } set { SizeF = new SizeF(SizeF.Width, value); } }
        public bool CanGrow { get; set; }
        public bool WordWrap { get; set; }
        public double Weight { get; set; }
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();
        public XRControlCollection Controls { get; } = new XRControlCollection();
        /// <summary>The text for one data row: the bound member of the row, else the fixed text.</summary>
        public string GetText(object row)
        {
            var b = DataBindings.FirstOrDefault(x => x.PropertyName == "Text");
            if (b == null || row == null) return Text;
            var p = TypeDescriptor.GetProperties(row)[b.DataMember];
            return p == null ? Text : Convert.ToString(p.GetValue(row));
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class XRControlCollection : List<XRControl> { }

    public class XRLabel : XRControl { public bool Multiline { get; set; } }
    public class XRTableCell : XRLabel { }
    public class XRTableCellCollection : List<XRTableCell> { }
    public class XRTableRow : XRControl { public XRTableCellCollection Cells { get; } = new XRTableCellCollection(); }
    public class XRTableRowCollection : List<XRTableRow> { }
    public class XRTable : XRControl { public XRTableRowCollection Rows { get; } = new XRTableRowCollection(); }

    public class Band : XRControl { }
    public class DetailBand : Band { }
    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class BandCollection : List<Band> { }

    /// <summary>A report: bands of controls repeated for each row of its data source.</summary>
    public class XtraReport : Component, ISupportInitialize
    {
        public BandCollection Bands { get; } = new BandCollection();
        public object DataSource { get; set; }
        public string Version { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
