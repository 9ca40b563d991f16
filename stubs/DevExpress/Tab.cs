// Stands in for the outside Windows Forms control suite (its tab and layout parts): an
// XtraTabControl is a TabControl whose pages can be hidden; a LayoutControl places each item's
// control at the item's location.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraTab
{
    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; private set; }
        public XtraTabPage Page { get; private set; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

    /// <summary>A tab page; a hidden page (PageVisible false) is taken off its tab control.</summary>
    public class XtraTabPage : TabPage
    {
        bool pageVisible = true;
        internal XtraTabControl Owner;
        public XtraTabPage() { UseVisualStyleBackColor = true; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Image Image { get; set; }
        public bool PageVisible
        {
            get { return pageVisible; }
            set { if (pageVisible == value) return; pageVisible = value; Owner?.UpdateVisible(this); }
        }
        public string Tooltip { get { return ToolTipText; } set { ToolTipText = value; } }
    }

    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly XtraTabControl owner;
        internal readonly List<XtraTabPage> All = new List<XtraTabPage>();
        internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
        public int Count { get { return All.Count; } }
        public XtraTabPage this[int index] { get { return All[index]; } }
        public void Add(XtraTabPage page) { page.Owner = owner; All.Add(page); owner.UpdateVisible(page); }
        public XtraTabPage Add(string text) { var p = new XtraTabPage { Text = text }; Add(p); return p; }
        public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }
        public void Insert(int index, XtraTabPage page) { page.Owner = owner; All.Insert(index, page); owner.UpdateVisible(page); }
        public void Remove(XtraTabPage page) { All.Remove(page); owner.TabPagesBase.Remove(page); page.Owner = null; }
        public void RemoveAt(int index) { Remove(All[index]); }
        public void Clear() { foreach (var p in All.ToList()) Remove(p); }
        public bool Contains(XtraTabPage page) { return All.Contains(page); }
        public int IndexOf(XtraTabPage page) { return All.IndexOf(page); }
        public IEnumerator<XtraTabPage> GetEnumerator() { return All.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return All.GetEnumerator(); }
    }

    /// <summary>A tab control over a TabControl, with the page-changing events of the suite.</summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        XtraTabPage current;
        bool updating;
        public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }
        public new XtraTabPageCollection TabPages { get; private set; }
        internal TabPageCollection TabPagesBase { get { return base.TabPages; } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public DefaultBooleanOption ShowHeaderFocus { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public BorderStyles BorderStylePage { get; set; }
        public string PaintStyleName { get; set; }
        public DefaultBoolean ShowTabHeader
        {
            get { return showHeader; }
            set { showHeader = value; if (value == DefaultBoolean.False) { savedItemSize = ItemSize; SizeMode = TabSizeMode.Fixed; ItemSize = new Size(0, 1); headerHidden = true; } else if (headerHidden) { SizeMode = TabSizeMode.Normal; ItemSize = savedItemSize; headerHidden = false; } }
        }
        DefaultBoolean showHeader = DefaultBoolean.Default;
        Size savedItemSize;
        bool headerHidden;
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;
        public XtraTabPage SelectedTabPage
        {
            get { return (XtraTabPage)SelectedTab; }
            set { if (value != null && value.PageVisible) SelectedTab = value; }
        }
        internal void UpdateVisible(XtraTabPage page)
        {
            updating = true;
            try
            {
                var tabs = base.TabPages;
                if (!page.PageVisible) { tabs.Remove(page); return; }
                if (tabs.Contains(page)) return;
                int pos = 0;
                foreach (var p in TabPages.All) { if (p == page) break; if (tabs.Contains(p)) pos++; }
                tabs.Insert(pos, page);
            }
            finally { updating = false; if (current == null || !base.TabPages.Contains(current)) current = SelectedTabPage; }
        }
        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (updating) return;
            var a = new TabPageChangingEventArgs(current, e.TabPage as XtraTabPage);
            SelectedPageChanging?.Invoke(this, a);
            e.Cancel = a.Cancel;
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var prev = current;
            current = SelectedTabPage;
            if (prev != current) SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, current));
        }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    using Padding = DevExpress.XtraLayout.Utils.Padding;


    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Padding Padding { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; }
        public Rectangle Bounds { get { return new Rectangle(Location, Size); } }
        internal virtual void Place(Control host, Point origin) { }
    }

    /// <summary>An item holding one control, placed at the item's bounds (after its caption).</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        Label caption;
        public Control Control { get; set; }
        internal override void Place(Control host, Point origin)
        {
            if (Control == null) return;
            var r = new Rectangle(origin.X + Location.X + Padding.Left, origin.Y + Location.Y + Padding.Top, Size.Width - Padding.Left - Padding.Right, Size.Height - Padding.Top - Padding.Bottom);
            if (TextVisible && !string.IsNullOrEmpty(Text))
            {
                if (caption == null) { caption = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft }; host.Controls.Add(caption); }
                int w = TextSize.Width > 0 ? TextSize.Width : TextRenderer.MeasureText(Text, host.Font).Width;
                caption.Text = Text;
                caption.Bounds = new Rectangle(r.X, r.Y, w, Math.Min(r.Height, 20));
                r = new Rectangle(r.X + w + TextToControlDistance, r.Y, Math.Max(0, r.Width - w - TextToControlDistance), r.Height);
            }
            if (Control.Parent != host) host.Controls.Add(Control);
            Control.Bounds = r;
        }
    }

    public class SplitterItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }


    public class LayoutGroupItemCollection : List<BaseLayoutItem> { }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutGroupItemCollection Items { get; } = new LayoutGroupItemCollection();
        public bool GroupBordersVisible { get; set; } = true;
        public bool ExpandButtonVisible { get; set; }
        public bool ExpandOnDoubleClick { get; set; }
        public GroupElementLocation HeaderButtonsLocation { get; set; }
        internal override void Place(Control host, Point origin)
        {
            var o = new Point(origin.X + Location.X + Padding.Left, origin.Y + Location.Y + Padding.Top);
            foreach (var i in Items) i.Place(host, o);
        }
    }

    /// <summary>Lays out its root group's items at their locations, scaled to the control's size.</summary>
    public class LayoutControl : Panel, ISupportInitialize
    {
        public LayoutControl() { }
        public LayoutControlGroup Root { get; set; }
        public bool AllowCustomization { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (Root == null) return;
            Root.Size = ClientSize;
            Root.Place(this, Point.Empty);
        }
        public void BeginInit() { }
        public void EndInit() { PerformLayout(); }
    }
}
