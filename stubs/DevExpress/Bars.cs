// Stands in for the outside Windows Forms control suite (its bars and docking part): a BarManager
// builds a MenuStrip, ToolStrips and a StatusStrip from its bars and items and puts them in the
// form's bar dock controls; a PopupMenu is a ContextMenuStrip; a DockPanel is a docked Panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarItemCaptionAlignment { Top, Left, Bottom, Right }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum BarStaticItemSize { None, Content, Spring }
    [Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8, KeyTip = 16 }

    /// <summary>A container of controls shown as a popup; it stays hidden until shown.</summary>
    public class PopupControlContainer : Panel
    {
        public PopupControlContainer() { Visible = false; BorderStyle = BorderStyle.FixedSingle; }
    }

    public class BarShortcut : KeyShortcut
    {
        public static new readonly BarShortcut Empty = new BarShortcut(Keys.None);
        public BarShortcut(Keys key) : base(key) { }
    }

    public class BarManagerCategory
    {
        public BarManagerCategory() { }
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
    }
    public class BarManagerCategoryCollection : List<BarManagerCategory> { }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemCancelEventArgs : CancelEventArgs
    {
        public ItemCancelEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }
    public delegate void ItemCancelEventHandler(object sender, ItemCancelEventArgs e);

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; Visible = true; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item) { UserDefine = userDefine; PaintStyle = paintStyle; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width)
            : this(item, beginGroup) { UserDefine = userDefine; UserCaption = caption; Visible = visible; UserWidth = width; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width, Image glyph, BarItemPaintStyle paintStyle)
            : this(userDefine, item, caption, beginGroup, mostRecentlyUsed, visible, width) { PaintStyle = paintStyle; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; }
        public BarLinkUserDefines UserDefine { get; set; }
        public string UserCaption { get; set; }
        public int UserWidth { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        internal BarItemLink ToLink() { return Item.CreateLink().Init( BeginGroup, Visible, (UserDefine & BarLinkUserDefines.Width) != 0 ? UserWidth : 0, (UserDefine & BarLinkUserDefines.PaintStyle) != 0 ? PaintStyle : Item.PaintStyle); }
    }

    /// <summary>Keeps the persisted links of a bar or sub-menu and turns them into its item links.</summary>
    public class LinksInfo : List<LinkPersistInfo>
    {
        readonly BarItemLinkCollection links;
        internal LinksInfo(BarItemLinkCollection links) { this.links = links; }
        public new void AddRange(IEnumerable<LinkPersistInfo> infos) { foreach (var i in infos) { base.Add(i); links.Add(i.ToLink()); } }
        public new void Add(LinkPersistInfo i) { base.Add(i); links.Add(i.ToLink()); }
    }

    /// <summary>One appearance of an item on a bar or menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; Visible = true; PaintStyle = item.PaintStyle; item.Links.Add(this); }
        internal BarItemLink Init(bool beginGroup, bool visible, int width, BarItemPaintStyle style) { BeginGroup = beginGroup; Visible = visible; Width = width; PaintStyle = style; return this; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public string Caption { get { return Item.Caption; } }
        public BarItemLinkCollection OwnerCollection { get; internal set; }
        public Bar Bar { get; internal set; }
        public bool Enabled { get { return Item.Enabled; } }
        /// <summary>The links this link stands among.</summary>
        public BarItemLinkReadOnlyCollection Links { get { var r = new BarItemLinkReadOnlyCollection(); if (OwnerCollection != null) r.AddRange(OwnerCollection); return r; } }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        internal event EventHandler Changed;
        internal Bar Owner;
        public new void Add(BarItemLink link) { link.OwnerCollection = this; link.Bar = Owner; base.Add(link); Changed?.Invoke(this, EventArgs.Empty); }
        public BarItemLink Add(BarItem item) { var l = item.CreateLink(); Add(l); return l; }
        public BarItemLink Add(BarItem item, bool beginGroup) { var l = Add(item); l.BeginGroup = beginGroup; return l; }
        public new void Clear() { foreach (var l in this) l.Item.Links.Remove(l); base.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public new void Remove(BarItemLink l) { base.Remove(l); l.Item.Links.Remove(l); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class BarItemLinkReadOnlyCollection : List<BarItemLink> { }

    /// <summary>A link of an editor item: the editor shown for it.</summary>
    public class BarEditItemLink : BarItemLink
    {
        internal BarEditItemLink(BarEditItem item) : base(item) { }
        public BaseEdit ActiveEditor { get; internal set; }
        public void ShowEditor() { ActiveEditor?.Focus(); }
    }

    public class BarItemAppearance : AppearanceObject { }
    public class BarItemAppearances { public AppearanceObject Normal { get; } = new AppearanceObject(); }

    /// <summary>An item of the bar manager: a command shown by its links on bars and menus.</summary>
    public class BarItem : Component
    {
        string caption = "";
        bool enabled = true;
        BarItemVisibility visibility;
        Image glyph;
        internal readonly List<ToolStripItem> Shown = new List<ToolStripItem>();
        public BarItem() { }
        public string Caption { get { return caption; } set { caption = value ?? ""; foreach (var t in Shown) t.Text = ShownText; } }
        public int Id { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public Image Glyph { get { return glyph; } set { glyph = value; foreach (var t in Shown) t.Image = value; } }
        public Image GlyphDisabled { get; set; }
        public Image LargeGlyph { get; set; }
        public Image LargeGlyphDisabled { get; set; }
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public bool Enabled { get { return enabled; } set { enabled = value; foreach (var t in Shown) t.Enabled = value; } }
        public string Hint { get; set; }
        public string Description { get; set; }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; foreach (var t in Shown) t.Visible = value != BarItemVisibility.Never && value != BarItemVisibility.OnlyInCustomizing; } }
        public BarShortcut ItemShortcut { get; set; } = BarShortcut.Empty;
        public BarItemPaintStyle PaintStyle { get; set; }
        public Guid CategoryGuid { get; set; }
        public BarManager Manager { get; set; }
        public BarItemAppearance Appearance { get; } = new BarItemAppearance();
        public BarItemAppearance AppearanceDisabled { get; } = new BarItemAppearance();
        public BarItemLinkReadOnlyCollection Links { get; } = new BarItemLinkReadOnlyCollection();
        internal virtual BarItemLink CreateLink() { return new BarItemLink(this); }
        public BarItemLinkAlignment Alignment { get; set; }
        public XtraEditors.Controls.BorderStyles Border { get; set; }
        public int Width { get; set; }
        public event ItemClickEventHandler ItemClick;
        protected virtual string ShownText { get { return caption; } }
        /// <summary>Raises the item's ItemClick, then the manager's.</summary>
        public virtual void PerformClick() { PerformClick(Links.FirstOrDefault()); }
        internal void PerformClick(BarItemLink link)
        {
            var e = new ItemClickEventArgs(this, link);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
        }
        public virtual void Refresh() { }
        /// <summary>Makes the ToolStrip item that shows a link of this item on a bar or in a menu.</summary>
        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem t = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            Setup(t, link, inMenu);
            t.Click += (s, e) => PerformClick(link);
            if (inMenu && ItemShortcut != null && ItemShortcut.IsExist) { ((ToolStripMenuItem)t).ShortcutKeys = ItemShortcut.Key; }
            return t;
        }
        internal void Setup(ToolStripItem t, BarItemLink link, bool inMenu)
        {
            t.Text = ShownText;
            t.Image = Glyph ?? ImageFromList();
            t.Enabled = Enabled;
            t.ToolTipText = Hint;
            t.Tag = this;
            t.Visible = Visibility != BarItemVisibility.Never && Visibility != BarItemVisibility.OnlyInCustomizing && link.Visible;
            var style = link.PaintStyle;
            t.DisplayStyle = inMenu || style == BarItemPaintStyle.Caption || style == BarItemPaintStyle.CaptionGlyph || t.Image == null ? (t.Image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText) : ToolStripItemDisplayStyle.Image;
            if (Alignment == BarItemLinkAlignment.Right) t.Alignment = ToolStripItemAlignment.Right;
            if (Appearance.Options.UseFont) t.Font = Appearance.Font;
            Shown.Add(t);
        }
        Image ImageFromList()
        {
            var list = ImageHelper.ToImageList(Manager?.Images);
            return list != null && ImageIndex >= 0 && ImageIndex < list.Images.Count ? list.Images[ImageIndex] : null;
        }
    }

    public class BarButtonItem : BarItem
    {
        bool down;
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public BarButtonStyle ButtonStyle { get; set; }
        public int GroupIndex { get; set; }
        public PopupMenu DropDownControl { get; set; }
        public event ItemClickEventHandler DownChanged;
        public bool Down
        {
            get { return down; }
            set
            {
                if (down == value) return;
                down = value;
                foreach (var t in Shown) { var b = t as ToolStripButton; if (b != null) b.Checked = value; var m = t as ToolStripMenuItem; if (m != null) m.Checked = value; }
                if (value && GroupIndex != 0 && Manager != null)
                    foreach (var other in Manager.Items.OfType<BarButtonItem>()) if (other != this && other.GroupIndex == GroupIndex) other.Down = false;
                DownChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            if (ButtonStyle == BarButtonStyle.DropDown && DropDownControl != null && !inMenu)
            {
                var dd = new ToolStripSplitButton();
                Setup(dd, link, false);
                dd.ButtonClick += (s, e) => PerformClick(link);
                dd.DropDownOpening += (s, e) => { dd.DropDownItems.Clear(); DropDownControl.Fill(dd.DropDownItems); };
                dd.DropDownItems.Add(new ToolStripMenuItem(""));
                return dd;
            }
            var t = base.CreateToolStripItem(link, inMenu);
            if (ButtonStyle == BarButtonStyle.Check)
            {
                t.Click += (s, e) => Down = !Down;
                var b = t as ToolStripButton; if (b != null) b.Checked = down;
                var m = t as ToolStripMenuItem; if (m != null) m.Checked = down;
            }
            return t;
        }
    }

    public class BarLargeButtonItem : BarButtonItem
    {
        public BarItemCaptionAlignment CaptionAlignment { get; set; }
        public bool ShowCaptionOnBar { get; set; } = true;
        public Size MinSize { get; set; }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var t = base.CreateToolStripItem(link, inMenu);
            if (!inMenu)
            {
                if (LargeGlyph != null) t.Image = LargeGlyph;
                t.DisplayStyle = ShowCaptionOnBar ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                t.TextImageRelation = CaptionAlignment == BarItemCaptionAlignment.Bottom ? TextImageRelation.ImageAboveText : CaptionAlignment == BarItemCaptionAlignment.Right ? TextImageRelation.ImageBeforeText : CaptionAlignment == BarItemCaptionAlignment.Left ? TextImageRelation.TextBeforeImage : TextImageRelation.TextAboveImage;
                t.ImageScaling = ToolStripItemImageScaling.None;
            }
            return t;
        }
    }

    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }
        public BarStaticItemSize AutoSize { get; set; } = BarStaticItemSize.Content;
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var t = new ToolStripStatusLabel();
            Setup(t, link, inMenu);
            t.Spring = AutoSize == BarStaticItemSize.Spring;
            t.TextAlign = TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            if (AutoSize == BarStaticItemSize.None && Width > 0) { t.AutoSize = false; t.Width = Width; }
            if (Border != XtraEditors.Controls.BorderStyles.NoBorder) t.BorderSides = ToolStripStatusLabelBorderSides.All;
            t.Click += (s, e) => PerformClick(link);
            return t;
        }
    }

    /// <summary>A sub-menu: its links open as a drop-down.</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() { LinksPersistInfo = new LinksInfo(ItemLinks); }
        public BarSubItem(BarManager manager, string caption) : this() { Caption = caption; manager?.Items.Add(this); }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void ClearLinks() { ItemLinks.Clear(); LinksPersistInfo.Clear(); }
        public event EventHandler Popup;
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem t = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
            Setup(t, link, inMenu);
            t.DropDownOpening += (s, e) => { Popup?.Invoke(this, EventArgs.Empty); t.DropDownItems.Clear(); BarManager.FillMenu(t.DropDownItems, ItemLinks); };
            BarManager.FillMenu(t.DropDownItems, ItemLinks);
            return t;
        }
    }

    /// <summary>An editor on a bar: its repository item makes the editor, hosted in the ToolStrip.</summary>
    public class BarEditItem : BarItem
    {
        object editValue;
        internal readonly List<BaseEdit> Editors = new List<BaseEdit>();
        public RepositoryItem Edit { get; set; }
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
        public int EditHeight { get; set; }
        public event EventHandler EditValueChanged;
        public event ItemCancelEventHandler ShowingEditor;
        public event ItemClickEventHandler HiddenEditor;
        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                foreach (var e in Editors) e.EditValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var editor = Edit != null ? Edit.CreateEditor() : new TextEdit();
            editor.EditValue = editValue;
            editor.Width = link.Width > 0 ? link.Width : Width > 0 ? Width : 100;
            if (EditHeight > 0) editor.Height = EditHeight;
            if (ItemAppearance.Normal.Options.UseForeColor) editor.ForeColor = ItemAppearance.Normal.ForeColor;
            editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
            var editLink = link as BarEditItemLink;
            if (editLink != null) editLink.ActiveEditor = editor;
            editor.Enter += (s, e) => { if (Manager != null) { Manager.ActiveEditor = editor; Manager.SetActiveEditLink(editLink); } ShowingEditor?.Invoke(this, new ItemCancelEventArgs(this, link)); };
            editor.Leave += (s, e) => Manager?.SetActiveEditLink(null);
            editor.Leave += (s, e) => HiddenEditor?.Invoke(this, new ItemClickEventArgs(this, link));
            editor.Click += (s, e) => PerformClick(link);
            if (Edit != null) Edit.AttachEditor(editor);
            Editors.Add(editor);
            var host = new ToolStripControlHost(editor) { AutoSize = false, Width = editor.Width };
            if (!string.IsNullOrEmpty(Caption) && !inMenu) host.ToolTipText = Caption;
            host.Tag = this;
            Shown.Add(host);
            return host;
        }
        public override void Refresh() { foreach (var e in Editors) { Edit?.Refill(e); e.EditValue = editValue; } }
        internal override BarItemLink CreateLink() { return new BarEditItemLink(this); }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool RotateWhenVertical { get; set; } = true;
        public bool MultiLine { get; set; }
    }

    /// <summary>A toolbar, main menu or status bar of the bar manager.</summary>
    public class Bar
    {
        public Bar() { LinksPersistInfo = new LinksInfo(ItemLinks); ItemLinks.Owner = this; barControl = new CustomControl(this); }
        readonly CustomControl barControl;
        /// <summary>The control that shows the bar.</summary>
        public Control BarControl { get { return barControl; } }
        public Bar(BarManager manager) : this() { Manager = manager; }
        public Bar(BarManager manager, string name) : this(manager) { BarName = name; Text = name; }
        public BarManager Manager { get; internal set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public Point FloatLocation { get; set; }
        public Size FloatSize { get; set; }
        public int Offset { get; set; }
        public int BarItemHorzIndent { get; set; }
        public bool Visible { get; set; } = true;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
        public BarItemLink AddItem(BarItem item) { var l = ItemLinks.Add(item); Manager?.RebuildBar(this); return l; }
        internal ToolStrip Strip;
    }

    public class Bars : List<Bar>
    {
        readonly BarManager manager;
        internal Bars(BarManager manager) { this.manager = manager; }
        public new void AddRange(IEnumerable<Bar> bars) { foreach (var b in bars) Add(b); }
        public new void Add(Bar b) { b.Manager = manager; base.Add(b); }
        public Bar this[string name] { get { return this.FirstOrDefault(b => b.BarName == name); } }
    }

    public class BarItems : List<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        public new void AddRange(IEnumerable<BarItem> items) { foreach (var i in items) Add(i); }
        public new void Add(BarItem i) { i.Manager = manager; base.Add(i); }
        public BarItem this[string name] { get { return this.FirstOrDefault(i => i.Name == name); } }
    }

    public class HighlightedLinkChangedEventArgs : EventArgs
    {
        public HighlightedLinkChangedEventArgs(BarItemLink link, BarItemLink prevLink) { Link = link; PrevLink = prevLink; }
        public BarItemLink Link { get; private set; }
        public BarItemLink PrevLink { get; private set; }
    }
    public delegate void HighlightedLinkChangedEventHandler(object sender, HighlightedLinkChangedEventArgs e);

    /// <summary>A button that stays pressed while checked.</summary>
    public class BarCheckItem : BarItem
    {
        bool isChecked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager) { manager?.Items.Add(this); }
        public BarCheckItem(BarManager manager, bool isChecked) : this(manager) { this.isChecked = isChecked; }
        public event ItemClickEventHandler CheckedChanged;
        public bool Checked
        {
            get { return isChecked; }
            set { if (isChecked == value) return; isChecked = value; foreach (var t in Shown) { var b = t as ToolStripButton; if (b != null) b.Checked = value; var m = t as ToolStripMenuItem; if (m != null) m.Checked = value; } CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
        }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var t = base.CreateToolStripItem(link, inMenu);
            var b = t as ToolStripButton; if (b != null) b.Checked = isChecked;
            var m = t as ToolStripMenuItem; if (m != null) m.Checked = isChecked;
            t.Click += (s, e) => Checked = !Checked;
            return t;
        }
    }

    public class BarAppearances { public AppearanceObject Normal { get; } = new AppearanceObject(); }
    public class AppearancesBar { public BarAppearances BarAppearance { get; } = new BarAppearances(); }
    public class BarManagerProperties { public Size DefaultGlyphSize { get; set; } = new Size(16, 16); public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32); }

    /// <summary>The look shared by a bar manager and dock manager.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer container) : this() { container?.Add(this); }
        public string PaintStyleName { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearancesBar AppearancesBar { get; } = new AppearancesBar();
        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>An edge of the form that holds the bars docked there.</summary>
    public class BarDockControl : Panel
    {
        public BarDockControl() { AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; Appearance.Changed += (s, e) => { if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor; }; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BarManager Manager { get; internal set; }
    }

    public class StandaloneBarDockControl : BarDockControl { }

    /// <summary>Builds the form's menus and toolbars from bars and items, and raises their clicks.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        Control form;
        bool built;
        int inits;
        public BarManager() { Bars = new Bars(this); Items = new BarItems(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }
        public Bars Bars { get; private set; }
        public BarItems Items { get; private set; }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public int MaxItemId { get; set; }
        public BarAndDockingController Controller { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool ShowFullMenus { get; set; }
        public bool ShowFullMenusAfterDelay { get; set; } = true;
        public bool DockingEnabled { get; set; } = true;
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public Docking.DockManager DockManager { get; set; }
        public Font DockWindowTabFont { get; set; }
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public BaseEdit ActiveEditor { get; internal set; }
        public BarEditItemLink ActiveEditItemLink { get; private set; }
        public ToolTipController ToolTipController { get; set; }
        public event ItemClickEventHandler ItemClick;
        public event HighlightedLinkChangedEventHandler HighlightedLinkChanged;
        internal void SetActiveEditLink(BarEditItemLink link)
        {
            var prev = ActiveEditItemLink;
            ActiveEditItemLink = link;
            if (prev != link) HighlightedLinkChanged?.Invoke(this, new HighlightedLinkChangedEventArgs(link, prev));
        }
        /// <summary>Runs the item whose shortcut is the key; true when one ran.</summary>
        protected virtual bool ProcessCommandKey(Keys key)
        {
            var item = Items.FirstOrDefault(i => i.ItemShortcut != null && i.ItemShortcut.IsExist && i.ItemShortcut.Key == key && i.Enabled);
            if (item == null) return false;
            item.PerformClick();
            return true;
        }
        internal void RaiseItemClick(ItemClickEventArgs e) { ItemClick?.Invoke(this, e); }
        public Control Form
        {
            get { return form; }
            set
            {
                form = value;
                if (form == null) return;
                form.HandleCreated += (s, e) => Build();
                var f = form as System.Windows.Forms.Form;
                if (f != null) { f.KeyPreview = true; f.KeyDown += (s, e) => { if (!e.Handled && ProcessCommandKey(e.KeyData)) { e.Handled = true; e.SuppressKeyPress = true; } }; }
                if (form.IsHandleCreated && inits == 0) Build();
            }
        }
        public void BeginInit() { inits++; }
        public void EndInit() { if (inits > 0) inits--; if (inits == 0 && form != null && form.IsHandleCreated) Build(); }
        public void CloseMenus() { foreach (var b in Bars) if (b.Strip != null) foreach (ToolStripItem i in b.Strip.Items) (i as ToolStripDropDownItem)?.HideDropDown(); }
        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            control.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) menu.ShowPopup(control.PointToScreen(e.Location)); };
        }

        internal static void FillMenu(ToolStripItemCollection items, IEnumerable<BarItemLink> links)
        {
            foreach (var l in links)
            {
                if (l.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(l.Item.CreateToolStripItem(l, true));
            }
        }

        /// <summary>Makes a strip per bar and puts it in the dock control of its side (or on the form).</summary>
        void Build()
        {
            if (built || form == null) return;
            built = true;
            foreach (var bar in Bars.OrderBy(b => b.DockRow).ThenBy(b => b.DockCol).Reverse()) RebuildBar(bar);
        }

        internal void RebuildBar(Bar bar)
        {
            if (!built) return;
            var old = bar.Strip;
            ToolStrip strip = bar == MainMenu ? new MenuStrip() : bar == StatusBar || bar.DockStyle == BarDockStyle.Bottom ? new StatusStrip { SizingGrip = false } : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            strip.Text = bar.Text;
            strip.Visible = bar.Visible;
            if (bar.Appearance.Options.UseBackColor) strip.BackColor = bar.Appearance.BackColor;
            if (bar.Appearance.Options.UseFont) strip.Font = bar.Appearance.Font;
            bool inMenu = strip is MenuStrip;
            foreach (var l in bar.ItemLinks)
            {
                if (l.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                var t = l.Item.CreateToolStripItem(l, inMenu);
                if (bar.BarItemHorzIndent > 0) t.Padding = new Padding(bar.BarItemHorzIndent, t.Padding.Top, bar.BarItemHorzIndent, t.Padding.Bottom);
                strip.Items.Add(t);
            }
            var dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
            strip.Dock = dock;
            var host = (Control)DockControls.FirstOrDefault(d => d.Dock == dock) ?? form;
            if (old != null && old.Parent != null) { int i = old.Parent.Controls.GetChildIndex(old); var p = old.Parent; p.Controls.Remove(old); p.Controls.Add(strip); p.Controls.SetChildIndex(strip, i); }
            else host.Controls.Add(strip);
            if (strip is MenuStrip && form is System.Windows.Forms.Form) ((System.Windows.Forms.Form)form).MainMenuStrip = (MenuStrip)strip;
            bar.Strip = strip;
        }
    }

    /// <summary>A context menu of bar item links, shown as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        ContextMenuStrip strip;
        public void BeginInit() { }
        public void EndInit() { }
        public PopupMenu() { LinksPersistInfo = new LinksInfo(ItemLinks); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
        public event EventHandler BeforePopup;
        public event EventHandler CloseUp;
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void ClearLinks() { ItemLinks.Clear(); LinksPersistInfo.Clear(); }
        public bool Visible { get { return strip != null && strip.Visible; } }
        protected virtual PopupMenuBarControl CreatePopupControl(BarManager manager) { return CreateSubControl(manager); }
        protected PopupMenuBarControl CreateSubControl(BarManager manager) { return new PopupMenuBarControl(); }
        internal void Fill(ToolStripItemCollection items) { BarManager.FillMenu(items, ItemLinks); }
        public void ShowPopup(Point screenPoint)
        {
            BeforePopup?.Invoke(this, EventArgs.Empty);
            HidePopup();
            var control = CreatePopupControl(Manager);
            strip = control.Strip;
            Fill(strip.Items);
            strip.Closed += (s, a) => CloseUp?.Invoke(this, EventArgs.Empty);
            strip.Show(screenPoint);
        }
        public void ShowPopup(BarManager manager, Point screenPoint) { Manager = manager; ShowPopup(screenPoint); }
        public void HidePopup() { if (strip != null && strip.Visible) strip.Close(); }
    }
}

namespace DevExpress.XtraBars.Utils
{
    public interface IDockableObject
    {
        System.Drawing.Size CalcSize(int width);
    }
}

namespace DevExpress.XtraBars.Controls
{
    /// <summary>The control of a bar: measures the strip the bar is shown in.</summary>
    public class CustomControl : Control
    {
        readonly Bar bar;
        internal CustomControl(Bar bar) { this.bar = bar; }
        public Size CalcSize(int width) { return bar.Strip == null ? new Size(width, 24) : bar.Strip.GetPreferredSize(new Size(width, 0)); }
    }

    /// <summary>The control a popup menu shows its links in.</summary>
    public class PopupMenuBarControl : Control
    {
        internal readonly ContextMenuStrip Strip = new ContextMenuStrip();
        public PopupMenuBarControl()
        {
            Strip.MouseLeave += (s, e) => OnMouseLeave(e);
            Strip.Leave += (s, e) => OnLeave(e);
            Strip.Closed += (s, e) => OnLeave(e);
        }
    }
}



namespace DevExpress.XtraBars.Docking.Helpers
{
    /// <summary>How a dock panel sits: its side and size.</summary>
    public class DockLayout
    {
        public DockLayout(DockingStyle dock, DockPanel panel) : this(dock, panel.Size, panel) { }
        public DockLayout(DockingStyle dock, Size size, DockPanel panel) { Dock = dock; Size = size; Panel = panel; }
        public DockingStyle Dock { get; set; }
        public Size Size { get; set; }
        public DockPanel Panel { get; private set; }
        protected virtual bool CaptionVisible { get { return true; } }
        internal bool IsCaptionVisible { get { return CaptionVisible; } }
    }
}

namespace DevExpress.XtraBars.Docking
{
    using DevExpress.XtraBars.Docking.Helpers;
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    /// <summary>A docked panel with a caption bar.</summary>
    public class DockPanel : Panel
    {
        DockLayout layout;
        public DockPanel() { layout = new DockLayout(DockingStyle.Left, this); Dock = DockStyle.Left; }
        protected internal DockLayout DockLayout { get { return layout; } set { layout = value; ApplyLayout(); } }
        void ApplyLayout()
        {
            Dock = layout.Dock == DockingStyle.Top ? DockStyle.Top : layout.Dock == DockingStyle.Bottom ? DockStyle.Bottom : layout.Dock == DockingStyle.Right ? DockStyle.Right : layout.Dock == DockingStyle.Fill ? DockStyle.Fill : layout.Dock == DockingStyle.Left ? DockStyle.Left : DockStyle.None;
            Padding = new Padding(0, layout.IsCaptionVisible ? 18 : 0, 0, 0);
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!layout.IsCaptionVisible) return;
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, 0, 0, Width, 18);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - 8, 18), SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter);
        }
    }

    public class DockManager : Component, ISupportInitialize
    {
        public DockManager() { }
        public void BeginInit() { }
        public void EndInit() { }
        public DockManager(IContainer container) : this() { container?.Add(this); }
        public BarAndDockingController Controller { get; set; }
        public ContainerControl Form { get; set; }
        public System.Collections.Specialized.StringCollection TopZIndexControls { get; } = new System.Collections.Specialized.StringCollection();
    }
}


