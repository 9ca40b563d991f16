// Stands in for the outside Windows Forms control suite (its editors part): each editor is a plain
// Windows Forms control (TextBox, ComboBox, CheckBox, RadioButtons, Button, Panel, Label, ListBox).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003, Default }
    public enum ButtonPredefines { Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Down, Up, Left, Right, SpinUp, SpinDown, SpinLeft, SpinRight, Combo, Close, Glyph, Separator, DropDown, Search, Clear }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum ExceptionMode { Default, DisplayError, ThrowException, NoAction, Ignore }
    public enum EditValueChangedFiringMode { Default, Buffered }
    public enum ShowDropDown { SingleClick, DoubleClick, Never }
    public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick, CloseUpKey }

    /// <summary>A button drawn at the side of a button editor.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Enabled = true; Visible = true; Width = -1; Caption = ""; }
        public EditorButton(string caption, ButtonPredefines kind) : this(kind) { Caption = caption; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
            : this(kind)
        { Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageLocation = imageLocation; Image = image; Shortcut = shortcut; Appearance = appearance; ToolTip = toolTip; Tag = tag; }
        /// <summary>The older form with an appearance: the image is aligned horizontally.</summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, HorzAlignment imageAlignment, Image image, KeyShortcut shortcut, AppearanceObject appearance)
            : this(kind)
        { Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageAlignment = imageAlignment; Image = image; Shortcut = shortcut; Appearance = appearance; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, HorzAlignment imageAlignment, Image image)
            : this(kind, caption, width, enabled, visible, isLeft, imageAlignment, image, null, (AppearanceObject)null) { }
        /// <summary>The older form: the image is aligned horizontally rather than placed.</summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, HorzAlignment imageAlignment, Image image, KeyShortcut shortcut, string toolTip, object tag)
            : this(kind)
        { Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageAlignment = imageAlignment; Image = image; Shortcut = shortcut; ToolTip = toolTip; Tag = tag; }
        public HorzAlignment ImageAlignment { get; set; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public bool IsLeft { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public Image Image { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public AppearanceObject Appearance { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public int Index { get; internal set; }
        internal string Text
        {
            get
            {
                if (!string.IsNullOrEmpty(Caption)) return Caption;
                switch (Kind)
                {
                    case ButtonPredefines.Combo: case ButtonPredefines.Down: case ButtonPredefines.DropDown: return "v";
                    case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "x";
                    case ButtonPredefines.Glyph: return "";
                    default: return "...";
                }
            }
        }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        public event EventHandler Changed;
        public new void Add(EditorButton b) { b.Index = Count; base.Add(b); Changed?.Invoke(this, EventArgs.Empty); }
        public new void AddRange(IEnumerable<EditorButton> items) { foreach (var b in items) { b.Index = Count; base.Add(b); } Changed?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public int VisibleCount { get { return this.Count(b => b.Visible); } }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
        public PopupCloseMode CloseMode { get; private set; }
    }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; private set; }
        public CheckState State { get; private set; }
    }
    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    public class ItemCheckingEventArgs : CancelEventArgs
    {
        public ItemCheckingEventArgs(int index, CheckState newValue, CheckState oldValue) { Index = index; NewValue = newValue; OldValue = oldValue; }
        public int Index { get; private set; }
        public CheckState NewValue { get; set; }
        public CheckState OldValue { get; private set; }
    }
    public delegate void ItemCheckingEventHandler(object sender, ItemCheckingEventArgs e);

    public class AddingMRUItemEventArgs : CancelEventArgs
    {
        public AddingMRUItemEventArgs(object item) { Item = item; }
        public object Item { get; set; }
    }
    public delegate void AddingMRUItemEventHandler(object sender, AddingMRUItemEventArgs e);


    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
        public ImageComboBoxItem(object value, int imageIndex) : this(value?.ToString(), value, imageIndex) { }
        public ImageComboBoxItem(object value) : this(value, -1) { }
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() { return Description ?? Value?.ToString() ?? ""; }
    }

    public class ImageComboBoxItemCollection : List<ImageComboBoxItem>
    {
        public void AddRange(object[] items) { foreach (var i in items) Add(i); }
        public void Add(object value) { base.Add(value as ImageComboBoxItem ?? new ImageComboBoxItem(value, -1)); }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public ImageComboBoxItem GetItem(object value) { return this.FirstOrDefault(i => Equals(i.Value, value)); }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        public event EventHandler Changed;
        public new void AddRange(IEnumerable<RadioGroupItem> items) { base.AddRange(items); Changed?.Invoke(this, EventArgs.Empty); }
        public new void Add(RadioGroupItem item) { base.Add(item); Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>The items of a combo box editor; editors showing them refresh when it changes.</summary>
    public class ComboBoxItemCollection : IList
    {
        readonly List<object> items = new List<object>();
        int updates;
        public event EventHandler Changed;
        void Fire() { if (updates == 0) Changed?.Invoke(this, EventArgs.Empty); }
        public int Add(object item) { items.Add(item); Fire(); return items.Count - 1; }
        public void AddRange(object[] values) { items.AddRange(values); Fire(); }
        public void AddRange(ICollection values) { items.AddRange(values.Cast<object>()); Fire(); }
        public void Insert(int index, object item) { items.Insert(index, item); Fire(); }
        public void Remove(object item) { items.Remove(item); Fire(); }
        public void RemoveAt(int index) { items.RemoveAt(index); Fire(); }
        public void Clear() { items.Clear(); Fire(); }
        public bool Contains(object item) { return items.Contains(item); }
        public int IndexOf(object item) { return items.IndexOf(item); }
        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; Fire(); } }
        public void BeginUpdate() { updates++; }
        public void EndUpdate() { if (--updates <= 0) { updates = 0; Fire(); } }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public object SyncRoot { get { return this; } }
        public bool IsSynchronized { get { return false; } }
        public void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        CheckState checkState;
        internal System.Windows.Forms.CheckedListBox Owner;
        // Setting an item's state in code ticks or clears its row, so the list's CheckedItems follow it.
        public CheckState CheckState
        {
            get { return checkState; }
            set { checkState = value; int i = Owner == null ? -1 : Owner.Items.IndexOf(this); if (i >= 0 && Owner.GetItemCheckState(i) != value) Owner.SetItemCheckState(i, value); }
        }
        internal void SetCheckState(CheckState value) { checkState = value; }
        public bool Enabled { get; set; } = true;
        public override string ToString() { return Description ?? Value?.ToString() ?? ""; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    public enum LineLocation { Default, None, Left, Right, Top, Bottom, Center }
    public enum SplitFixedPanel { None, Panel1, Panel2 }
    public enum LabelAutoSizeMode { None, Default, Horizontal, Vertical }

    /// <summary>Base of the suite's controls: appearance and look-and-feel settings on a plain control.</summary>
    public class BaseControl : Control, ISupportInitialize
    {
        readonly AppearanceObject appearance = new AppearanceObject();
        public BaseControl() { appearance.Changed += (s, e) => ApplyAppearance(); }
        public AppearanceObject Appearance { get { return appearance; } }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        protected virtual void ApplyAppearance()
        {
            if (appearance.Options.UseBackColor) BackColor = appearance.BackColor;
            if (appearance.Options.UseForeColor) ForeColor = appearance.ForeColor;
            if (appearance.Options.UseFont) Font = appearance.Font;
        }
    }

    public class XtraUserControl : UserControl
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>A panel with an optional border.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles borderStyle = BorderStyles.Default;
        public PanelControl() { Appearance.Changed += (s, e) => { if (Appearance.Options.UseBackColor) base.BackColor = Appearance.BackColor; if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor; Invalidate(); }; base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!Appearance.BackColor2.IsEmpty) Appearance.FillRectangle(new Utils.Drawing.GraphicsCache(e.Graphics), ClientRectangle);
            else base.OnPaintBackground(e);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GroupControl : PanelControl
    {
        public GroupControl() { Padding = new Padding(2, 20, 2, 2); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 2, Width - 8, 16), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
    }

    /// <summary>A button showing its caption and image.</summary>
    public class SimpleButton : Button, ISupportInitialize
    {
        public SimpleButton() { Appearance.Changed += (s, e) => ApplyAppearance(); }
        public new AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public string Caption { get { return Text; } set { Text = value; } }
        public string ToolTip { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public BorderStyles ButtonStyle { get { return FlatStyle == FlatStyle.Flat ? BorderStyles.Flat : BorderStyles.Default; } set { FlatStyle = value == BorderStyles.NoBorder || value == BorderStyles.Flat || value == BorderStyles.UltraFlat || value == BorderStyles.HotFlat ? FlatStyle.Flat : FlatStyle.Standard; } }
        public new HorzAlignment ImageAlignment
        {
            get { return base.ImageAlign == ContentAlignment.MiddleLeft ? HorzAlignment.Near : base.ImageAlign == ContentAlignment.MiddleRight ? HorzAlignment.Far : HorzAlignment.Center; }
            set { base.ImageAlign = value == HorzAlignment.Near ? ContentAlignment.MiddleLeft : value == HorzAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter; TextImageRelation = value == HorzAlignment.Near ? TextImageRelation.ImageBeforeText : value == HorzAlignment.Far ? TextImageRelation.TextBeforeImage : TextImageRelation.Overlay; }
        }
        void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
        }
        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); if (!string.IsNullOrEmpty(ToolTip)) (ToolTipController ?? ToolTipController.DefaultController).SetToolTip(this, ToolTip); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A label; simple HTML tags in its text are shown as plain text.</summary>
    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; Appearance.Changed += (s, e) => ApplyAppearance(); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool AllowHtmlString { get; set; }
        public LineLocation LineLocation { get; set; }
        public LabelAutoSizeMode AutoSizeMode { get { return AutoSize ? LabelAutoSizeMode.Default : LabelAutoSizeMode.None; } set { AutoSize = value != LabelAutoSizeMode.None; } }
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.ToContentAlignment();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!AllowHtmlString) { base.OnPaint(e); return; }
            string plain = System.Text.RegularExpressions.Regex.Replace(base.Text ?? "", "<[^>]*>", "");
            TextRenderer.DrawText(e.Graphics, plain, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>A value outside Minimum..Maximum is brought to the nearer end.</summary>
        public new int Value { get { return base.Value; } set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
    }

    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>A value outside Minimum..Maximum is brought to the nearer end.</summary>
        public new int Value { get { return base.Value; } set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
    }

    /// <summary>Two panels and a splitter, over a SplitContainer.</summary>
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        readonly SplitGroupPanel panel1, panel2;
        SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
        public SplitContainerControl()
        {
            panel1 = new SplitGroupPanel(base.Panel1); panel2 = new SplitGroupPanel(base.Panel2);
            SplitterMoved += (s, e) => { if (splitterPosition >= 0) splitterPosition = SplitterPosition; };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public new SplitGroupPanel Panel1 { get { return panel1; } }
        public new SplitGroupPanel Panel2 { get { return panel2; } }
        public bool Horizontal { get { return Orientation == Orientation.Vertical; } set { Orientation = value ? Orientation.Vertical : Orientation.Horizontal; } }
        int splitterPosition = -1;
        /// <summary>The size of the fixed panel (Panel1 unless Panel2 is fixed); kept while the control resizes.</summary>
        public int SplitterPosition
        {
            get { return fixedPanel == SplitFixedPanel.Panel2 ? (Horizontal ? Width : Height) - SplitterDistance - SplitterWidth : SplitterDistance; }
            set { splitterPosition = value; ApplySplitterPosition(); }
        }
        void ApplySplitterPosition()
        {
            if (splitterPosition < 0) return;
            int total = Horizontal ? Width : Height;
            int d = fixedPanel == SplitFixedPanel.Panel2 ? total - splitterPosition - SplitterWidth : splitterPosition;
            if (d >= Panel1MinSize && d <= total - Panel2MinSize - SplitterWidth) SplitterDistance = d;
        }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); ApplySplitterPosition(); }
        public new SplitFixedPanel FixedPanel
        {
            get { return fixedPanel; }
            set { fixedPanel = value; base.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None; }
        }
        public Locations CaptionLocation { get; set; }
        public Rectangle SplitterBounds { get { return SplitterRectangle; } }
        public void SetPanelBorderStyle(BorderStyles style)
        {
            var b = style == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            base.Panel1.BorderStyle = b; base.Panel2.BorderStyle = b;
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>One side of a split container: its controls, caption and appearance.</summary>
    public class SplitGroupPanel
    {
        readonly SplitterPanel panel;
        internal SplitGroupPanel(SplitterPanel panel) { this.panel = panel; }
        public Control.ControlCollection Controls { get { return panel.Controls; } }
        public string Text { get { return panel.Text; } set { panel.Text = value; } }
        public int MinSize
        {
            get { var s = panel.Parent as SplitContainer; return s == null ? 0 : (s.Panel1 == panel ? s.Panel1MinSize : s.Panel2MinSize); }
            set { var s = panel.Parent as SplitContainer; if (s == null) return; if (s.Panel1 == panel) s.Panel1MinSize = value; else s.Panel2MinSize = value; }
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int Width { get { return panel.Width; } }
        public int Height { get { return panel.Height; } }
        public Size Size { get { return panel.Size; } }
        public Rectangle Bounds { get { return panel.Bounds; } }
        public Padding Padding { get { return panel.Padding; } set { panel.Padding = value; } }
        public static implicit operator SplitterPanel(SplitGroupPanel p) { return p.panel; }
    }

    /// <summary>
    /// Base of the data editors: holds its repository item (Properties) and an inner Windows Forms
    /// control that does the editing.
    /// </summary>
    public abstract class BaseEdit : BaseControl
    {
        readonly RepositoryItem properties;
        protected Control inner;
        object editValue;
        bool setting;
        protected BaseEdit()
        {
            properties = CreateRepositoryItem();
            properties.OwnerEdit = this;
            inner = CreateInner();
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.Enter += (s, e) => OnEnter(e);
            inner.Leave += (s, e) => OnLeave(e);
            inner.MouseDown += (s, e) => OnMouseDown(e);
            inner.MouseUp += (s, e) => OnMouseUp(e);
            inner.MouseMove += (s, e) => OnMouseMove(e);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            Size = new Size(100, 20);
            properties.Appearance.Changed += (s, e) => ApplyPropertiesAppearance();
        }
        protected abstract Control CreateInner();
        protected virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItem(); }
        public RepositoryItem Properties { get { return properties; } }
        public event EventHandler EditValueChanged;
        public bool EnterMoveNextControl { get; set; }
        public string ErrorText { get; set; }
        public bool IsModified { get; set; }
        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                if (!setting) { setting = true; try { ShowValue(value); } finally { setting = false; } }
                OnEditValueChanged();
            }
        }
        /// <summary>Called by the inner control when the user changes the value.</summary>
        protected void SetValueFromInner(object value)
        {
            if (setting) return;
            setting = true;
            try { EditValue = value; IsModified = true; } finally { setting = false; }
        }
        protected virtual void ShowValue(object value) { inner.Text = Properties.DisplayFormat.GetDisplayText(value); }
        protected virtual void OnEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseEditValueChanged(this); }
        protected virtual void ApplyPropertiesAppearance()
        {
            var a = properties.Appearance;
            if (a.Options.UseBackColor) inner.BackColor = a.BackColor;
            if (a.Options.UseForeColor) inner.ForeColor = a.ForeColor;
            if (a.Options.UseFont) inner.Font = a.Font;
        }
        internal virtual void ApplyProperties() { inner.Enabled = Properties.Enabled; }
        public override Color BackColor { get { return base.BackColor; } set { base.BackColor = value; if (inner != null) inner.BackColor = value; } }
        public override Color ForeColor { get { return base.ForeColor; } set { base.ForeColor = value; if (inner != null) inner.ForeColor = value; } }
        public override bool Focused { get { return base.Focused || inner.ContainsFocus; } }
        public new bool Focus() { return inner.Focus(); }
        /// <summary>Handles a key as if pressed in the editor.</summary>
        public virtual void SendKey(KeyEventArgs e) { OnKeyDown(e); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); inner.Focus(); }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && EnterMoveNextControl && e.KeyCode == Keys.Enter) { Parent?.SelectNextControl(this, true, true, true, true); e.Handled = true; }
        }
    }

    /// <summary>A one-line text editor over a TextBox.</summary>
    public class TextEdit : BaseEdit
    {
        public TextEdit() { if (TextBox != null) TextBox.TextChanged += (s, e) => { OnTextChanged(e); SetValueFromInner(TextBox.Text); }; }
        protected override Control CreateInner() { return new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle }; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected TextBox TextBox { get { return inner as TextBox; } }
        public override string Text { get { return inner.Text; } set { inner.Text = value; } }
        public virtual int SelectionStart { get { return TextBox?.SelectionStart ?? 0; } set { if (TextBox != null) TextBox.SelectionStart = value; } }
        public virtual int SelectionLength { get { return TextBox?.SelectionLength ?? 0; } set { if (TextBox != null) TextBox.SelectionLength = value; } }
        public string SelectedText { get { return TextBox?.SelectedText ?? ""; } set { if (TextBox != null) TextBox.SelectedText = value; } }
        public void SelectAll() { TextBox?.SelectAll(); }
        public void DeselectAll() { if (TextBox != null) TextBox.SelectionLength = 0; }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            var tb = TextBox;
            if (tb == null) return;
            tb.ReadOnly = Properties.ReadOnly;
            if (Properties.PasswordChar != '\0') tb.PasswordChar = Properties.PasswordChar;
            if (Properties.MaxLength > 0) tb.MaxLength = Properties.MaxLength;
        }
    }

    public class MemoEdit : TextEdit
    {
        protected override Control CreateInner() { return new TextBox { Multiline = true, ScrollBars = ScrollBars.Both }; }
    }

    /// <summary>A text editor with buttons at its side.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public ButtonEdit()
        {
            Controls.Add(buttonPanel);
            buttonPanel.SendToBack();
            inner.BringToFront();
            Properties.Buttons.Changed += (s, e) => BuildButtons();
            BuildButtons();
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        void BuildButtons()
        {
            buttonPanel.Controls.Clear();
            foreach (var b in Properties.Buttons)
            {
                if (!b.Visible) continue;
                var eb = b;
                var btn = new Button { Image = eb.Image, Enabled = eb.Enabled, Height = 20, Margin = Padding.Empty, Padding = Padding.Empty, Tag = eb };
                btn.Width = Math.Max(eb.Width > 0 ? eb.Width + 6 : 22, TextRenderer.MeasureText(eb.Text, btn.Font).Width + 10);
                // The caption is drawn over the button face: a button this low shows no text of its own.
                if (eb.Image == null) btn.Paint += (s, e) => TextRenderer.DrawText(e.Graphics, eb.Text, btn.Font, btn.ClientRectangle, btn.Enabled ? btn.ForeColor : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                btn.MouseDown += (s, e) => { var a = new ButtonPressedEventArgs(eb); ButtonPressed?.Invoke(this, a); Properties.RaiseButtonPressed(this, a); };
                btn.Click += (s, e) => OnButtonClick(new ButtonPressedEventArgs(eb));
                buttonPanel.Controls.Add(btn);
            }
        }
        protected virtual void OnButtonClick(ButtonPressedEventArgs e) { ButtonClick?.Invoke(this, e); Properties.RaiseButtonClick(this, e); }
        public void PerformClick(EditorButton button) { OnButtonClick(new ButtonPressedEventArgs(button)); }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (TextBox != null) TextBox.ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
        }
    }

    /// <summary>Base of editors with a drop-down.</summary>
    public abstract class PopupBaseEdit : ButtonEdit
    {
        public event CancelEventHandler QueryPopUp;
        public event ClosedEventHandler Closed;
        public event EventHandler Popup;
        public virtual bool IsPopupOpen { get { return false; } }
        public virtual void ShowPopup()
        {
            var e = new CancelEventArgs();
            QueryPopUp?.Invoke(this, e);
            if (!e.Cancel) { OpenPopup(); Popup?.Invoke(this, EventArgs.Empty); }
        }
        protected abstract void OpenPopup();
        public virtual void ClosePopup() { }
        protected void OnClosed(PopupCloseMode mode) { Closed?.Invoke(this, new ClosedEventArgs(mode)); }
        protected override void OnButtonClick(ButtonPressedEventArgs e)
        {
            base.OnButtonClick(e);
            if (e.Button.Kind == ButtonPredefines.Combo || e.Button.Kind == ButtonPredefines.DropDown) ShowPopup();
        }
    }

    /// <summary>A combo box editor over a ComboBox.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        public ComboBoxEdit()
        {
            var cb = ComboBox;
            cb.SelectedIndexChanged += (s, e) => { SetValueFromInner(cb.SelectedItem); OnSelectedIndexChanged(e); };
            cb.TextChanged += (s, e) => { OnTextChanged(e); if (cb.SelectedIndex < 0) SetValueFromInner(cb.Text); };
            // Without the text editor the box still shows any text the code gives it, but takes no typing.
            cb.KeyPress += (s, e) => { if (Properties.TextEditStyle != TextEditStyles.Standard) e.Handled = true; };
            cb.KeyDown += (s, e) => { if (Properties.TextEditStyle != TextEditStyles.Standard && (e.KeyCode == Keys.Delete || e.Control)) e.Handled = e.SuppressKeyPress = true; };
            cb.DrawItem += (s, e) => DrawItem?.Invoke(this, new ListBoxDrawItemEventArgs(e, cb.Items.Count > e.Index && e.Index >= 0 ? cb.Items[e.Index] : null));
            cb.DropDownClosed += (s, e) => OnClosed(PopupCloseMode.Normal);
            Properties.Items.Changed += (s, e) => FillItems();
            Properties.Buttons.Clear();
            FillItems();
        }
        protected override Control CreateInner() { return new ComboBox { DropDownStyle = ComboBoxStyle.DropDown }; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        protected ComboBox ComboBox { get { return (ComboBox)inner; } }
        public event EventHandler SelectedIndexChanged;
        public event ListBoxDrawItemEventHandler DrawItem;
        protected virtual void OnSelectedIndexChanged(EventArgs e) { SelectedIndexChanged?.Invoke(this, e); Properties.RaiseSelectedIndexChanged(this, e); }
        /// <summary>The items the drop-down lists (the image combo keeps its own list).</summary>
        protected virtual System.Collections.IEnumerable ItemsToShow { get { return Properties.Items; } }
        internal void FillItems()
        {
            var cb = ComboBox;
            object value = EditValue;
            cb.BeginUpdate();
            cb.Items.Clear();
            foreach (var i in ItemsToShow) cb.Items.Add(i);
            cb.EndUpdate();
            if (value != null) ShowValue(value);
        }
        protected override void ShowValue(object value)
        {
            int i = value == null ? -1 : ComboBox.Items.IndexOf(value);
            if (i >= 0) ComboBox.SelectedIndex = i;
            else { ComboBox.SelectedIndex = -1; ComboBox.Text = value?.ToString() ?? ""; }
        }
        public int SelectedIndex { get { return ComboBox.SelectedIndex; } set { ComboBox.SelectedIndex = value; } }
        public object SelectedItem { get { return ComboBox.SelectedItem; } set { ComboBox.SelectedItem = value; } }
        public override int SelectionStart { get { return ComboBox.SelectionStart; } set { ComboBox.SelectionStart = value; } }
        public override int SelectionLength { get { return ComboBox.SelectionLength; } set { ComboBox.SelectionLength = value; } }
        public override bool IsPopupOpen { get { return ComboBox.DroppedDown; } }
        protected override void OpenPopup() { ComboBox.DroppedDown = true; }
        public override void ClosePopup() { ComboBox.DroppedDown = false; }
        public override void SendKey(KeyEventArgs e) { base.SendKey(e); if (!e.Handled && e.KeyCode == Keys.Return && IsPopupOpen) ClosePopup(); }
        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Properties.DropDownRows > 0) ComboBox.MaxDropDownItems = Properties.DropDownRows;
            if (Properties.DropDownItemHeight > 0) ComboBox.ItemHeight = Properties.DropDownItemHeight;
            if (Properties.PopupFormWidth > 0) ComboBox.DropDownWidth = Properties.PopupFormWidth;
            ComboBox.ContextMenuStrip = Properties.ContextMenuStrip;
        }
    }

    /// <summary>A combo box that remembers the values typed into it.</summary>
    public class MRUEdit : ComboBoxEdit
    {
        public MRUEdit()
        {
            ComboBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) AddCurrent(); };
            ComboBox.Leave += (s, e) => AddCurrent();
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMRUEdit(); }
        public new RepositoryItemMRUEdit Properties { get { return (RepositoryItemMRUEdit)base.Properties; } }
        public event AddingMRUItemEventHandler AddingMRUItem;
        void AddCurrent()
        {
            string text = Text;
            if (string.IsNullOrEmpty(text) || Properties.Items.Contains(text)) return;
            var e = new AddingMRUItemEventArgs(text);
            AddingMRUItem?.Invoke(this, e);
            if (e.Cancel) return;
            Properties.Items.Insert(0, e.Item);
            while (Properties.MaxItemCount > 0 && Properties.Items.Count > Properties.MaxItemCount) Properties.Items.RemoveAt(Properties.Items.Count - 1);
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemImageComboBox(); }
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }
        protected override System.Collections.IEnumerable ItemsToShow { get { return Properties.Items; } }
    }

    /// <summary>An editor whose drop-down shows a PopupContainerControl.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        ToolStripDropDown dropDown;
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupContainerEdit(); }
        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }
        public override bool IsPopupOpen { get { return dropDown != null && dropDown.Visible; } }
        protected override void OpenPopup()
        {
            var content = Properties.PopupControl;
            if (content == null) return;
            content.OwnerEdit = this;
            content.Visible = true;
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = content.Size });
            dropDown.Closed += (s, e) => { dropDown.Items.Clear(); OnClosed(PopupCloseMode.Normal); };
            dropDown.Show(this, new Point(0, Height));
        }
        public override void ClosePopup() { dropDown?.Close(); }
    }

    public class PopupContainerControl : PanelControl
    {
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    /// <summary>A check box editor over a CheckBox.</summary>
    public class CheckEdit : BaseEdit
    {
        public CheckEdit() { CheckBox.CheckedChanged += (s, e) => { SetValueFromInner(CheckBox.Checked); CheckedChanged?.Invoke(this, e); }; base.EditValue = false; CheckBox.Text = Properties.Caption; }
        protected override Control CreateInner() { return new CheckBox(); }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        CheckBox CheckBox { get { return (CheckBox)inner; } }
        public event EventHandler CheckedChanged;
        public bool Checked { get { return CheckBox.Checked; } set { CheckBox.Checked = value; } }
        public CheckState CheckState { get { return CheckBox.CheckState; } set { CheckBox.CheckState = value; } }
        public override string Text { get { return CheckBox.Text; } set { CheckBox.Text = value; } }
        protected override void ShowValue(object value) { CheckBox.Checked = value is bool && (bool)value; }
        internal override void ApplyProperties() { base.ApplyProperties(); CheckBox.Text = Properties.Caption; CheckBox.ThreeState = Properties.AllowGrayed; }
    }

    /// <summary>A group of radio buttons, one per item.</summary>
    public class RadioGroup : BaseEdit
    {
        int selectedIndex = -1;
        public RadioGroup() { Properties.Items.Changed += (s, e) => BuildButtons(); }
        protected override Control CreateInner() { return new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false }; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemRadioGroup(); }
        public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }
        public event EventHandler SelectedIndexChanged;
        void BuildButtons()
        {
            inner.Controls.Clear();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var rb = new RadioButton { Text = Properties.Items[i].Description, AutoSize = true, Enabled = Properties.Items[i].Enabled, Checked = i == selectedIndex };
                rb.CheckedChanged += (s, e) => { if (rb.Checked) SelectedIndex = index; };
                inner.Controls.Add(rb);
            }
        }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                for (int i = 0; i < inner.Controls.Count; i++) ((RadioButton)inner.Controls[i]).Checked = i == value;
                SetValueFromInner(value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null);
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        protected override void ShowValue(object value) { SelectedIndex = Properties.Items.FindIndex(i => Equals(i.Value, value)); }
    }

    public class ListBoxDrawItemEventArgs : EventArgs
    {
        readonly DrawItemEventArgs e;
        public ListBoxDrawItemEventArgs(DrawItemEventArgs e, object item) { this.e = e; Item = item; Appearance = new AppearanceObject(); }
        public Graphics Graphics { get { return e.Graphics; } }
        public Rectangle Bounds { get { return e.Bounds; } }
        public int Index { get { return e.Index; } }
        public object Item { get; private set; }
        public DrawItemState State { get { return e.State; } }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>A list box over a ListBox.</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>A list of items with check boxes, over a CheckedListBox.</summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public CheckedListBoxControl()
        {
            base.ItemCheck += (s, e) =>
            {
                var checking = new ItemCheckingEventArgs(e.Index, e.NewValue, e.CurrentValue);
                ItemChecking?.Invoke(this, checking);
                if (checking.Cancel) { e.NewValue = e.CurrentValue; return; }
                e.NewValue = checking.NewValue;
                BeginInvokeIfCreated(() => ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, e.NewValue)));
            };
            base.DrawItem += (s, e) => DrawItem?.Invoke(this, new ListBoxDrawItemEventArgs(e, e.Index >= 0 && e.Index < Items.Count ? Items[e.Index] : null));
        }
        void BeginInvokeIfCreated(Action a) { if (IsHandleCreated) BeginInvoke(a); else a(); }
        CheckedListBoxItemCollection items;
        public new CheckedListBoxItemCollection Items { get { return items ?? (items = new CheckedListBoxItemCollection(this)); } }
        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs e) { base.OnItemCheck(e); if (e.Index >= 0 && e.Index < base.Items.Count) ((CheckedListBoxItem)base.Items[e.Index]).SetCheckState(e.NewValue); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public new event Controls.ItemCheckEventHandler ItemCheck;
        public event ItemCheckingEventHandler ItemChecking;
        public new event ListBoxDrawItemEventHandler DrawItem;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings, shared by a stand-alone editor or by grid/tree cells that use it.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool readOnly, enabled = true, autoHeight = true;
        public RepositoryItem() { }
        public BaseEdit OwnerEdit { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public string Name { get; set; }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; Apply(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Apply(); } }
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; } }
        public BorderStyles BorderStyle { get; set; }
        public object Tag { get; set; }
        public ContextMenuStrip ContextMenuStrip { get; set; }
        public event EventHandler EditValueChanged;
        public event KeyEventHandler KeyDown;
        public event MouseEventHandler MouseWheel;
        public event EventHandler Enter;
        public event EventHandler Leave;
        internal void RaiseEditValueChanged(object sender) { EditValueChanged?.Invoke(sender, EventArgs.Empty); }
        protected void Apply() { OwnerEdit?.ApplyProperties(); }
        public virtual void BeginInit() { }
        public virtual void EndInit() { Apply(); }
        public virtual void BeginUpdate() { }
        public virtual void EndUpdate() { Apply(); }
        public virtual string GetDisplayText(object value) { return DisplayFormat.GetDisplayText(value); }
        /// <summary>Makes an editor for this item, used by grid and tree cells.</summary>
        public virtual BaseEdit CreateEditor() { return new TextEdit(); }
        public virtual ViewInfo.BaseEditViewInfo CreateViewInfo() { return new ViewInfo.TextEditViewInfo(this); }
        public virtual Drawing.BaseEditPainter CreatePainter() { return new Drawing.TextEditPainter(); }
        /// <summary>Copies this item's list into an editor made from it (a bar item's Refresh).</summary>
        internal virtual void Refill(BaseEdit editor) { }
        internal void AttachEditor(BaseEdit editor)
        {
            editor.KeyDown += (s, e) => KeyDown?.Invoke(s, e);
            editor.MouseWheel += (s, e) => MouseWheel?.Invoke(s, e);
            editor.Enter += (s, e) => Enter?.Invoke(s, e);
            editor.Leave += (s, e) => Leave?.Invoke(s, e);
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        char passwordChar;
        int maxLength;
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; Apply(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; Apply(); } }
        public override BaseEdit CreateEditor() { var e = new TextEdit(); CopyTo(e.Properties); return e; }
        internal void CopyTo(RepositoryItemTextEdit p) { p.PasswordChar = PasswordChar; p.MaxLength = MaxLength; p.ReadOnly = ReadOnly; }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override BaseEdit CreateEditor() { return new MemoEdit(); }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles style;
        public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton()); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return style; } set { style = value; Apply(); } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }
        internal void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) { ButtonPressed?.Invoke(sender, e); }
        public override BaseEdit CreateEditor()
        {
            var e = new ButtonEdit();
            CopyTo(e.Properties);
            e.Properties.Buttons.Clear();
            e.Properties.Buttons.AddRange(Buttons);
            e.Properties.TextEditStyle = TextEditStyle;
            e.ButtonClick += (s, a) => RaiseButtonClick(s, a);
            return e;
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        public bool PopupSizeable { get; set; }
        public Size PopupFormMinSize { get; set; }
        public ShowDropDown ShowDropDown { get; set; }
        public int ActionButtonIndex { get; set; }
        public BorderStyles ButtonsStyle { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        int dropDownRows = 7, itemHeight, popupWidth;
        public RepositoryItemComboBox() { }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool AutoComplete { get; set; } = true;
        public bool Sorted { get; set; }
        public bool ImmediatePopup { get; set; }
        public int DropDownRows { get { return dropDownRows; } set { dropDownRows = value; Apply(); } }
        public int DropDownItemHeight { get { return itemHeight; } set { itemHeight = value; Apply(); } }
        public int PopupFormWidth { get { return popupWidth; } set { popupWidth = value; Apply(); } }
        public event EventHandler SelectedIndexChanged;
        internal void RaiseSelectedIndexChanged(object sender, EventArgs e) { SelectedIndexChanged?.Invoke(sender, e); }
        public override BaseEdit CreateEditor()
        {
            var e = NewComboEditor();
            e.Properties.Items.AddRange(Items.Cast<object>().ToArray());
            e.Properties.TextEditStyle = TextEditStyle;
            return e;
        }
        protected virtual ComboBoxEdit NewComboEditor() { return new ComboBoxEdit(); }
    }

    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
        public int MaxItemCount { get; set; } = 10;
        protected override ComboBoxEdit NewComboEditor() { return new MRUEdit(); }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public object SmallImages { get; set; }
        public object LargeImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public override string GetDisplayText(object value) { var i = Items.GetItem(value); return i != null ? i.Description : base.GetDisplayText(value); }
        protected override ComboBoxEdit NewComboEditor() { return new ImageComboBoxEdit(); }
        public override BaseEdit CreateEditor()
        {
            var e = new ImageComboBoxEdit();
            e.Properties.Items.AddRange(Items);
            e.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            e.FillItems();
            return e;
        }
        internal override void Refill(BaseEdit editor)
        {
            var e = (ImageComboBoxEdit)editor;
            e.Properties.Items.Clear();
            e.Properties.Items.AddRange(Items);
            e.FillItems();
        }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
        public override BaseEdit CreateEditor() { var e = new PopupContainerEdit(); e.Properties.PopupControl = PopupControl; return e; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "";
        bool allowGrayed;
        public string Caption { get { return caption; } set { caption = value ?? ""; Apply(); } }
        public bool AllowGrayed { get { return allowGrayed; } set { allowGrayed = value; Apply(); } }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public CheckStyles CheckStyle { get; set; }
        public override ViewInfo.BaseEditViewInfo CreateViewInfo() { return new ViewInfo.CheckEditViewInfo(this); }
        public override Drawing.BaseEditPainter CreatePainter() { return new Drawing.CheckEditPainter(); }
        /// <summary>The value the item stores for a check state.</summary>
        public object GetValueByState(CheckState state) { return state == CheckState.Checked ? ValueChecked : state == CheckState.Indeterminate ? ValueGrayed : ValueUnchecked; }
        public Image PictureGrayed { get; set; }
        public bool AllowFocused { get; set; } = true;
        public event EventHandler CheckStateChanged;
        internal void RaiseCheckStateChanged(object sender) { CheckStateChanged?.Invoke(sender, EventArgs.Empty); }
        public override BaseEdit CreateEditor() { var e = new CheckEdit(); e.Properties.Caption = Caption; e.CheckedChanged += (s, a) => RaiseCheckStateChanged(s); return e; }
        /// <summary>Whether a cell value counts as checked.</summary>
        public bool IsChecked(object value) { return Equals(value, ValueChecked) || (value is bool && (bool)value && Equals(ValueChecked, true)); }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public override BaseEdit CreateEditor() { var e = new RadioGroup(); e.Properties.Items.AddRange(Items); return e; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public new void AddRange(IEnumerable<RepositoryItem> items) { base.AddRange(items); }
        /// <summary>Makes and adds an item of the named editor kind ("CheckEdit", "TextEdit", ...).</summary>
        public RepositoryItem Add(string editorName)
        {
            RepositoryItem item;
            switch (editorName)
            {
                case "CheckEdit": item = new RepositoryItemCheckEdit(); break;
                case "ButtonEdit": item = new RepositoryItemButtonEdit(); break;
                case "ComboBoxEdit": item = new RepositoryItemComboBox(); break;
                case "ImageComboBoxEdit": item = new RepositoryItemImageComboBox(); break;
                case "MemoEdit": item = new RepositoryItemMemoEdit(); break;
                case "HyperLinkEdit": item = new RepositoryItemHyperLinkEdit(); break;
                default: item = new RepositoryItemTextEdit(); break;
            }
            Add(item);
            return item;
        }
    }

}
