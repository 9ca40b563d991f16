// Stands in for the outside Windows Forms control suite (its Utils, Data and LookAndFeel parts):
// appearance, tool tip, shortcut and data helper types the UI parts use, on plain Windows Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>A small borderless form telling the user to wait, with a caption line and a title.</summary>
    public class WaitDialogForm : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.Label m_Title = new System.Windows.Forms.Label();
        private readonly System.Windows.Forms.Label m_Caption = new System.Windows.Forms.Label();

        public WaitDialogForm(string caption, string title)
        {
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Width = 260;
            Height = 80;
            m_Title.SetBounds(10, 8, 230, 18);
            m_Caption.SetBounds(10, 30, 230, 18);
            Controls.Add(m_Title);
            Controls.Add(m_Caption);
            m_Title.Text = title;
            Caption = caption;
            Show();
        }

        public string Caption
        {
            get { return m_Caption.Text; }
            set { m_Caption.Text = value; Refresh(); }
        }
    }

    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum ToolTipType { Default, Standard, SuperTip }
    public enum ToolTipLocation { Default, BottomLeft, BottomCenter, BottomRight, TopLeft, TopCenter, TopRight, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum Locations { Default, Top, Bottom, Left, Right }
    public enum GroupElementLocation { Default, BeforeText, AfterText }
    public enum ToolTipIconSize { Small, Large }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseImage { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }

        public StringFormat GetStringFormat()
        {
            var f = new StringFormat();
            f.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            f.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (WordWrap != WordWrap.Wrap) f.FormatFlags |= StringFormatFlags.NoWrap;
            f.Trimming = Trimming == Trimming.EllipsisPath ? StringTrimming.EllipsisPath : Trimming == Trimming.EllipsisWord ? StringTrimming.EllipsisWord : StringTrimming.EllipsisCharacter;
            return f;
        }

        public ContentAlignment ToContentAlignment()
        {
            int h = HAlignment == HorzAlignment.Center ? 1 : HAlignment == HorzAlignment.Far ? 2 : 0;
            int v = VAlignment == VertAlignment.Top ? 0 : VAlignment == VertAlignment.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (v * 4 + h));
        }
    }

    /// <summary>Colours, font and text layout of one painted element.</summary>
    public class AppearanceObject : ICloneable
    {
        Color backColor = Color.Empty, foreColor = Color.Empty;
        Font font;
        public event EventHandler Changed;
        public AppearanceObject() { Options = new AppearanceOptions(); TextOptions = new TextOptions(); }
        public static Font DefaultFont { get { return Control.DefaultFont; } }
        public AppearanceObject(AppearanceObject source) : this() { Assign(source); }
        public Color BackColor { get { return backColor; } set { backColor = value; Options.UseBackColor = true; OnChanged(); } }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Options.UseForeColor = true; OnChanged(); } }
        public Color BorderColor { get; set; }
        public Font Font { get { return font ?? Control.DefaultFont; } set { font = value; Options.UseFont = value != null; OnChanged(); } }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }
        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }
        public StringFormat GetStringFormat() { return TextOptions.GetStringFormat(); }
        public virtual void Assign(AppearanceObject source)
        {
            if (source == null) return;
            backColor = source.backColor; foreColor = source.foreColor; font = source.font; BackColor2 = source.BackColor2; BorderColor = source.BorderColor; GradientMode = source.GradientMode;
            Options.UseBackColor = source.Options.UseBackColor; Options.UseForeColor = source.Options.UseForeColor; Options.UseFont = source.Options.UseFont;
            Options.UseTextOptions = source.Options.UseTextOptions; Options.UseBorderColor = source.Options.UseBorderColor;
            TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment; TextOptions.WordWrap = source.TextOptions.WordWrap; TextOptions.Trimming = source.TextOptions.Trimming;
        }
        public object Clone() { return new AppearanceObject(this); }
        public Brush GetForeBrush(Drawing.GraphicsCache cache) { return new SolidBrush(ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor); }
        public Color GetForeColor() { return ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor; }
        public Color GetBackColor() { return BackColor.IsEmpty ? SystemColors.Window : BackColor; }
        public Font GetFont() { return Font; }
        public void FillRectangle(Drawing.GraphicsCache cache, Rectangle bounds)
        {
            if (!BackColor2.IsEmpty && bounds.Width > 0 && bounds.Height > 0)
                using (var b = new LinearGradientBrush(bounds, GetBackColor(), BackColor2, GradientMode)) cache.Graphics.FillRectangle(b, bounds);
            else using (var b = new SolidBrush(GetBackColor())) cache.Graphics.FillRectangle(b, bounds);
        }
        public void DrawBackground(Drawing.GraphicsCache cache, Rectangle bounds) { FillRectangle(cache, bounds); }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            using (var b = new SolidBrush(GetForeColor())) cache.Graphics.DrawString(text ?? "", Font, b, bounds, GetStringFormat());
        }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Brush brush)
        {
            cache.Graphics.DrawString(text ?? "", Font, brush, bounds, GetStringFormat());
        }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat format)
        {
            using (var b = new SolidBrush(GetForeColor())) cache.Graphics.DrawString(text ?? "", Font, b, bounds, format);
        }
        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, Brush brush, StringFormat format)
        {
            cache.Graphics.DrawString(text ?? "", font, brush, bounds, format);
        }
        public SizeF CalcTextSize(Graphics g, string text, int width) { return g.MeasureString(text ?? "", Font, width, GetStringFormat()); }
        public void Reset() { Assign(new AppearanceObject()); }
        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
        public SerializableAppearanceObject() { }
        public SerializableAppearanceObject(AppearanceObject source) : base(source) { }
    }

    /// <summary>A set of named appearances, created on first use.</summary>
    public class AppearanceCollection
    {
        readonly Dictionary<string, AppearanceObject> items = new Dictionary<string, AppearanceObject>();
        protected AppearanceObject Get(string name)
        {
            AppearanceObject a;
            if (!items.TryGetValue(name, out a)) items[name] = a = new AppearanceObject();
            return a;
        }
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }
        public string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
            {
                var f = value as IFormattable;
                if (f != null) return f.ToString(FormatString.Contains("{") ? null : FormatString, Format);
                if (FormatString.Contains("{")) return string.Format(FormatString, value);
            }
            return value.ToString();
        }
    }

    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(Keys.None);
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; private set; }
        public bool IsExist { get { return Key != Keys.None; } }
        public override string ToString() { return Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key); }
    }

    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
        public bool Handled { get; set; }
        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            return e as DXMouseEventArgs ?? new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
        }
        public static DXMouseEventArgs GetMouseArgs(Control control, EventArgs e)
        {
            MouseEventArgs me = e as MouseEventArgs;
            if (me != null) return GetMouseArgs(me);
            Point p = control.PointToClient(Control.MousePosition);
            return new DXMouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0);
        }
    }

    public class ViewStyleEx : AppearanceObject
    {
        public ViewStyleEx() { }
        public ViewStyleEx(string name, string parentName, Font font, Color foreColor, Color backColor, Color backColor2, System.Drawing.Drawing2D.LinearGradientMode gradientMode)
        { Name = name; ParentName = parentName; if (font != null) Font = font; ForeColor = foreColor; BackColor = backColor; BackColor2 = backColor2; GradientMode = gradientMode; }
        public string Name { get; set; }
        public string ParentName { get; set; }
    }

    /// <summary>A yes/no option that code sets either as a bool or as a DefaultBoolean.</summary>
    public struct DefaultBooleanOption
    {
        readonly DefaultBoolean value;
        DefaultBooleanOption(DefaultBoolean value) { this.value = value; }
        public static implicit operator DefaultBooleanOption(bool b) { return new DefaultBooleanOption(b ? DefaultBoolean.True : DefaultBoolean.False); }
        public static implicit operator DefaultBooleanOption(DefaultBoolean b) { return new DefaultBooleanOption(b); }
        public static implicit operator bool(DefaultBooleanOption o) { return o.value != DefaultBoolean.False; }
        public static implicit operator DefaultBoolean(DefaultBooleanOption o) { return o.value; }
    }

    public class SuperToolTip
    {
        public List<string> Items { get; } = new List<string>();
        public override string ToString() { return string.Join(Environment.NewLine, Items); }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) : this(obj, text) { Title = title; }
        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public bool AllowHtmlText { get; set; }
        public int Interval { get; set; }
    }


    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
        { SelectedControl = control; SelectedObject = selectedObject; Info = info; ControlMousePosition = controlMousePosition; }
        public Control SelectedControl { get; private set; }
        public object SelectedObject { get; set; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; private set; }
    }
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public object SelectedObject { get; set; }
        public Control SelectedControl { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public bool AllowHtmlText { get; set; }
    }

    /// <summary>Shows hints for the controls that name it, over a Windows Forms ToolTip.</summary>
    public class ToolTipController : Component
    {
        static ToolTipController defaultController;
        readonly ToolTip tip = new ToolTip();
        readonly Dictionary<Control, string> texts = new Dictionary<Control, string>();
        Control shownOn;
        public ToolTipController() { }
        public ToolTipController(IContainer container) : this() { container?.Add(this); }
        public static ToolTipController DefaultController { get { return defaultController ?? (defaultController = new ToolTipController()); } }
        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
        public int AutoPopDelay { get { return tip.AutoPopDelay; } set { tip.AutoPopDelay = value; } }
        public int InitialDelay { get { return tip.InitialDelay; } set { tip.InitialDelay = value; } }
        public int ReshowDelay { get { return tip.ReshowDelay; } set { tip.ReshowDelay = value; } }
        public ToolTipType ToolTipType { get; set; }
        public ToolTipIconSize IconSize { get; set; }
        public bool Rounded { get; set; }
        public bool ShowBeak { get; set; }
        public bool AllowHtmlText { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public bool Active { get { return tip.Active; } set { tip.Active = value; } }

        public void SetToolTip(Control control, string text) { texts[control] = text; tip.SetToolTip(control, text); }
        public string GetToolTip(Control control) { string t; return texts.TryGetValue(control, out t) ? t : null; }
        public void SetSuperTip(Control control, SuperToolTip superTip) { SetToolTip(control, superTip?.ToString()); }
        public void SetAllowHtmlText(Control control, DefaultBoolean allow) { }
        public void SetTitle(Control control, string title) { }

        /// <summary>Asks the handlers which object is under the point of the control and shows its text.</summary>
        public void ShowHintFor(Control control, Point point)
        {
            var handler = GetActiveObjectInfo;
            if (handler == null) return;
            var e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, null, point);
            handler(this, e);
            if (e.Info != null) ShowHint(e.Info, control.PointToScreen(point));
            else HideHint();
        }
        internal void Attach(Control control)
        {
            control.MouseMove += (s, e) => ShowHintFor(control, e.Location);
            control.MouseLeave += (s, e) => HideHint();
        }
        public void ShowHint(ToolTipControlInfo info) { ShowHint(info, Cursor.Position); }
        public void ShowHint(ToolTipControlInfo info, Point screenPoint)
        {
            string text = info.Text ?? info.SuperTip?.ToString();
            if (!string.IsNullOrEmpty(info.Title)) text = info.Title + Environment.NewLine + text;
            ShowHint(text, screenPoint);
        }
        public void ShowHint(string text, Point screenPoint)
        {
            var form = Form.ActiveForm;
            if (form == null || string.IsNullOrEmpty(text)) return;
            shownOn = form;
            tip.Show(text, form, form.PointToClient(new Point(screenPoint.X + 12, screenPoint.Y + 16)), AutoPopDelay > 0 ? AutoPopDelay : 5000);
        }
        public void ShowHint(string text) { ShowHint(text, Cursor.Position); }
        public void ShowHint(string text, string title) { ShowHint(string.IsNullOrEmpty(title) ? text : title + Environment.NewLine + text, Cursor.Position); }
        public void ShowHint(ToolTipControllerShowEventArgs args) { ShowHint(args.Title, args.ToolTip); }
        public void ShowHint(string text, ToolTipLocation location) { ShowHint(text, Cursor.Position); }
        /// <summary>The hint for a control, shown below it.</summary>
        public void ShowHint(string text, string title, Control control, ToolTipLocation location) { ShowHint(string.IsNullOrEmpty(title) ? text : title + Environment.NewLine + text, control.PointToScreen(new Point(0, control.Height))); }
        public void HideHint() { if (shownOn != null) { tip.Hide(shownOn); shownOn = null; } }
        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>The form-level hint component: one controller every control on the form shares.</summary>
    public class DefaultToolTipController : Component
    {
        readonly ToolTipController controller = new ToolTipController();
        public DefaultToolTipController() { }
        public DefaultToolTipController(IContainer container) : this() { container?.Add(this); }
        public ToolTipController DefaultController { get { return controller; } }
        public void SetToolTip(Control control, string text) { controller.SetToolTip(control, text); }
        public void SetSuperTip(Control control, SuperToolTip tip) { controller.SetSuperTip(control, tip); }
        public void SetAllowHtmlText(Control control, DefaultBoolean allow) { controller.SetAllowHtmlText(control, allow); }
        public void SetTitle(Control control, string title) { }
    }

    public class ImageCollection : Component
    {
        readonly ImageList list = new ImageList();
        public ImageCollection() { }
        public ImageCollection(IContainer container) : this() { container?.Add(this); }
        public ImageList.ImageCollection Images { get { return list.Images; } }
        public Size ImageSize { get { return list.ImageSize; } set { list.ImageSize = value; } }
        public ImageList ImageList { get { return list; } }
    }

    internal static class ImageHelper
    {
        internal static ImageList ToImageList(object images)
        {
            return images as ImageList ?? (images as ImageCollection)?.ImageList;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    /// <summary>A graphics surface with pens and brushes reused while painting.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics g) { Graphics = g; }
        public GraphicsCache(PaintEventArgs e) { Graphics = e.Graphics; }
        public Graphics Graphics { get; private set; }
        public GraphicsPaint Paint { get; } = new GraphicsPaint();
        public Brush GetSolidBrush(Color color) { return new SolidBrush(color); }
        public Pen GetPen(Color color) { return new Pen(color); }
        public Pen GetPen(Color color, int width) { return new Pen(color, width); }
        public void FillRectangle(Brush brush, Rectangle r) { Graphics.FillRectangle(brush, r); }
        public void FillRectangle(Color color, Rectangle r) { using (var b = new SolidBrush(color)) Graphics.FillRectangle(b, r); }
        public void DrawRectangle(Pen pen, Rectangle r) { Graphics.DrawRectangle(pen, r); }
        public void DrawString(string text, Font font, Brush brush, Rectangle r, StringFormat format) { Graphics.DrawString(text, font, brush, r, format); }
        public void DrawImage(Image image, Rectangle r) { Graphics.DrawImage(image, r); }
        public void DrawImage(Image image, int x, int y) { Graphics.DrawImage(image, x, y); }
        public SizeF CalcTextSize(string text, Font font, StringFormat format, int width) { return Graphics.MeasureString(text, font, width, format); }
        public void Dispose() { }
    }

    public class GraphicsPaint
    {
        public void DrawFocusRectangle(Graphics g, Rectangle r, Color foreColor, Color backColor) { ControlPaint.DrawFocusRectangle(g, r, foreColor, backColor); }
    }

    /// <summary>The drawing surface and bounds every element's paint information carries.</summary>
    public class GraphicsInfoArgs
    {
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics { get { return Cache?.Graphics; } }
        public Rectangle Bounds { get; set; }
    }

    public class ObjectInfoArgs : GraphicsInfoArgs
    {
        public ObjectInfoArgs() { }
        public ObjectInfoArgs(GraphicsCache cache) { Cache = cache; }
        public ObjectState State { get; set; }
    }

    public class StyleObjectInfoArgs : ObjectInfoArgs
    {
        public AppearanceObject Appearance { get; set; } = new AppearanceObject();
        public AppearanceObject Style { get { return Appearance; } }
    }

    public class HeaderObjectInfoArgs : StyleObjectInfoArgs
    {
        public string Caption { get; set; }
        public Rectangle CaptionRect { get; set; }
        public DrawElementInfoCollection InnerElements { get; } = new DrawElementInfoCollection();
    }


    public class DrawElementInfo
    {
        public DrawElementInfo() { }
        public DrawElementInfo(ObjectInfoArgs info) { ElementInfo = info; }
        public ObjectInfoArgs ElementInfo { get; set; }
        public ObjectPainter ElementPainter { get; set; }
        public bool Visible { get; set; } = true;
        public StringAlignment Alignment { get; set; }
    }

    public class DrawElementInfoCollection : List<DrawElementInfo> { }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e)
        {
            var s = e as StyleObjectInfoArgs;
            if (s != null) s.Appearance.FillRectangle(e.Cache, e.Bounds);
            var h = e as HeaderObjectInfoArgs;
            if (h != null)
            {
                ControlPaint.DrawBorder3D(e.Graphics, e.Bounds, Border3DStyle.RaisedInner);
                h.Appearance.DrawString(e.Cache, h.Caption, h.CaptionRect.IsEmpty ? e.Bounds : h.CaptionRect);
            }
        }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;
        internal void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
        internal virtual ToolStripItem ToItem()
        {
            var item = new ToolStripMenuItem(Caption, Image, (s, e) => PerformClick()) { Enabled = Enabled, Visible = Visible, Tag = this };
            return item;
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem> { }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
        internal override ToolStripItem ToItem()
        {
            var i = (ToolStripMenuItem)base.ToItem();
            foreach (var c in Items) { if (c.BeginGroup) i.DropDownItems.Add(new ToolStripSeparator()); i.DropDownItems.Add(c.ToItem()); }
            return i;
        }
    }

    /// <summary>A context menu of menu items, shown as a ContextMenuStrip.</summary>
    public class DXPopupMenu : DXSubMenuItem
    {
        public DXPopupMenu() { }
        public void ShowPopup(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            foreach (var c in Items) { if (c.BeginGroup) strip.Items.Add(new ToolStripSeparator()); strip.Items.Add(c.ToItem()); }
            strip.Show(control, point);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
        public void Assign(UserLookAndFeel source) { Style = source.Style; UseDefaultLookAndFeel = source.UseDefaultLookAndFeel; UseWindowsXPTheme = source.UseWindowsXPTheme; }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) : this() { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() { }
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; private set; }
        public int ControllerRow { get; private set; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Data.Selection
{
    public class SelectionController
    {
        readonly Func<int[]> getRows;
        readonly Action<int, bool> select;
        internal SelectionController(Func<int[]> getRows, Action<int, bool> select) { this.getRows = getRows; this.select = select; }
        public void SetSelected(int controllerRow, bool selected) { select(controllerRow, selected); }
        public int Count { get { return getRows().Length; } }
        public int[] GetSelectedRows() { return getRows(); }
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>A filter expression in the suite's criteria language, kept as its text.</summary>
    public class CriteriaOperator
    {
        readonly string text;
        protected CriteriaOperator() { }
        CriteriaOperator(string text) { this.text = text; }
        public static CriteriaOperator Parse(string criteria, params object[] parameters) { return string.IsNullOrEmpty(criteria) ? null : new CriteriaOperator(criteria); }
        public static string ToString(CriteriaOperator op) { return op?.ToString() ?? ""; }
        public override string ToString() { return text ?? ""; }
    }
}

namespace DevExpress.Utils.Drawing.Helpers
{
    public static class NativeMethods
    {
        const int SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002;
        /// <summary>Moves and sizes the window of a control of this process; the z-order argument is not used.</summary>
        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags)
        {
            var c = Control.FromHandle(hWnd);
            if (c == null) return false;
            if ((flags & SWP_NOMOVE) == 0) c.Location = new Point(x, y);
            if ((flags & SWP_NOSIZE) == 0) c.Size = new Size(cx, cy);
            return true;
        }
    }
}
