/*
 * Draws a selectable list of option items, shown as an indented tree inside a bordered box.
 * Top-level entries are bold group headings, and only items that have a Page can be selected.
 * ReworkItems flattens Items depth-first into rows with precomputed rectangles, plus a lookup from
 * item to row. Painting, mouse hit-testing and keyboard navigation all work on those rows, so they
 * must be rebuilt after Items changes; this happens on resize and lazily on first paint or mouse
 * use. Releasing the mouse over a row selects it, or its first descendant with a page; Up and Down
 * skip rows without a page. SelectedIndex and SelectedItemInternal keep each other in step, and
 * SelectedItemChanged is raised only when the underlying item changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    [DefaultEvent("SelectedItemChanged")]
    internal sealed class ItemChooserControl : Control
    {
        /// <summary>
        /// Every row built by AddItems is marked Disabled when this edition is not enabled, so set
        /// it before the rows are built.
        /// </summary>
        public ZalriLio.SqlPrompt.Metadata.Options.Edition Edition { get; set; }

        /// <summary>
        /// Changes to this list do not appear until ReworkItems rebuilds the rows.
        /// </summary>
        public IList<IOptionsItem> Items { get { return _items; } }
        private readonly List<IOptionsItem> _items = new List<IOptionsItem>();
        /// <summary>
        /// NonPoint means no position has been hit-tested yet, so the next mouse event always
        /// re-tests.
        /// </summary>
        private Point _lastMouseLocation = DrawingUtils.NonPoint;
        /// <summary>
        /// These are the flattened rows in depth-first order; the list stays null until the first
        /// ReworkItems call.
        /// </summary>
        private List<ItemWithArea> _itemsWithArea;
        /// <summary>
        /// This lookup from item to row lets ResolveItem jump from a heading to its first
        /// sub-item's row.
        /// </summary>
        private Dictionary<IOptionsItem, ItemWithArea> _findItem;
        private MouseButtons _lastMouseButton;
        private ItemWithArea _mouseOverItem;
        /// <summary>
        /// A value of -1 means nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;
        private ItemWithArea _selectedItemInternal;

        public ItemChooserControl()
        {
            // Double buffering reduces flicker, because OnPaint redraws every row on each
            // invalidation.
            DoubleBuffered = true;
        }

        private Rectangle InnerRectangle
        {
            get
            {
                var borderSize = SystemInformation.Border3DSize;
                // This is the client area minus a padding equal to the system 3D border size; rows
                // are laid out and drawn inside it.
                return ClientRectangle - new PaddingEx(borderSize.Width, borderSize.Height);
            }
        }

        private Font MakeBoldFont()
        {
            // The heading font is the control font in bold, 12% larger.
            return new Font(Font.FontFamily, Font.SizeInPoints * 1.12f, FontStyle.Bold);
        }

        /// <summary>
        /// Appends a row for each item and then, recursively, rows for its sub-items, advancing y
        /// by each row's height. A row is the measured title height plus twice ScaleForDpi(3); if
        /// that scales to 3, a 15-pixel title gives a 21-pixel row. Returns at once for a null or
        /// empty list.
        /// </summary>
        private void AddItems(IList<IOptionsItem> items, List<ItemWithArea> newItems, ref int y, ItemWithArea parent, Graphics g)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            var textFlags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            var innerRect = InnerRectangle;

            using (var boldFont = MakeBoldFont())
            {
                foreach (var item in items)
                {
                    // A top-level item with no sub-items gets no row at all, nor do its
                    // descendants.
                    if (parent == null && !item.SubItems.Any())
                    {
                        continue;
                    }

                    var titleHeight = 0;
                    if (!string.IsNullOrEmpty(item.Title))
                    {
                        // Called with false here, unlike the true in OnPaint; only the title
                        // height is used.
                        var titleSize = TextDrawingUtils.DrawAndMeasure(g, false, item.Title, parent == null ? boldFont : Font, default(Point), SystemColors.WindowText, textFlags);
                        titleHeight = titleSize.Height;
                    }
                    titleHeight += 2 * DrawingUtils.ScaleForDpi(3);

                    var area = new Rectangle(innerRect.X, innerRect.Y + y, innerRect.Width, titleHeight);
                    y += area.Height;

                    var newItem = new ItemWithArea(item, area, parent)
                    {
                        IsGroupStyle = item.Page == null,
                        Disabled = !Edition.EditionEnabled()
                    };
                    newItems.Add(newItem);
                    // Recursing before the gap below places children directly under their parent
                    // row.
                    AddItems(item.SubItems, newItems, ref y, newItem, g);

                    if (parent == null)
                    {
                        // An extra DPI-scaled gap follows each top-level group, after all its
                        // descendants.
                        y += DrawingUtils.ScaleForDpi(4);
                    }
                }
            }
        }

        public void ReworkItems()
        {
            // The old selection is kept so it can be matched to the new row that wraps the same
            // item.
            var selectedItem = SelectedItemInternal;

            // rebuild items
            var itemsWithArea = new List<ItemWithArea>(_items.Count);
            Dictionary<IOptionsItem, ItemWithArea> findItem;

            // A temporary Graphics object is needed only to measure the titles.
            using (var g = CreateGraphics())
            {
                var y = 0;
                AddItems(_items, itemsWithArea, ref y, null, g);
            }

            // create item dictionary
            findItem = new Dictionary<IOptionsItem, ItemWithArea>(itemsWithArea.Count);
            foreach (var item in itemsWithArea)
            {
                // Indexer assignment means that if an item appears twice, the lookup keeps its
                // last row.
                findItem[item.Item] = item;
            }

            _itemsWithArea = itemsWithArea;
            _findItem = findItem;
            // This reset makes the next mouse event hit-test against the new rectangles.
            _lastMouseLocation = DrawingUtils.NonPoint;

            if (selectedItem != null)
            {
                foreach (var item in _itemsWithArea)
                {
                    if (ReferenceEquals(selectedItem.Item, item.Item))
                    {
                        // The item is the same, so no SelectedItemChanged is raised; only the row
                        // reference and SelectedIndex move to the new list.
                        SelectedItemInternal = item;
                        break;
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Rows span the full inner width, so every resize rebuilds them before repainting.
            ReworkItems();
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // With visual styles the themed text-box background is drawn; otherwise a 3D border
            // and a window-coloured interior are drawn.
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, ClientRectangle, System.Windows.Forms.VisualStyles.TextBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle);
                e.Graphics.FillRectangle(SystemBrushes.Window, InnerRectangle);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus lets the arrow keys and the focus rectangle work after a click.
            Focus();
            CheckMouseItem(e);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Down moves to the next row with a Page and Up to the previous one. For example, with
        /// rows [heading, A, B] and index 1 selected, Down selects 2. If no such row exists, the
        /// selection stays as it is. Both keys are always consumed.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Down)
            {
                var index = SelectedIndex;
                while (index < _itemsWithArea.Count - 1)
                {
                    index++;

                    if (_itemsWithArea[index].Item.Page != null)
                    {
                        SelectedIndex = index;
                        break;
                    }
                }
                return true;
            }

            if ((keyData & Keys.KeyCode) == Keys.Up)
            {
                var index = SelectedIndex;
                while (index > 0)
                {
                    index--;

                    // The bound check covers a SelectedIndex left at the row count when forward
                    // scanning found no selectable row.
                    if (index < _itemsWithArea.Count && _itemsWithArea[index].Item.Page != null)
                    {
                        SelectedIndex = index;
                        break;
                    }
                }
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            MouseOverItem = null;
            // This reset ensures that re-entering the control always triggers a new hit-test.
            _lastMouseLocation = DrawingUtils.NonPoint;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CheckMouseItem(e);
        }

        /// <summary>
        /// Builds the rows lazily, skips the work when the position and button are unchanged, then
        /// picks the first row under the pointer. While hovering with no button pressed, headings,
        /// rows without a page and disabled rows are excluded, so only selectable rows light up.
        /// With a button pressed, any row under the pointer matches.
        /// </summary>
        private void CheckMouseItem(MouseEventArgs e)
        {
            if (_itemsWithArea == null)
            {
                ReworkItems();
            }

            // Comparing the button too means a mouse-up at the last hover position is still
            // re-tested.
            if (e.Location == _lastMouseLocation && e.Button == _lastMouseButton)
            {
                return;
            }
            _lastMouseLocation = e.Location;
            _lastMouseButton = e.Button;

            ItemWithArea mouseItem = null;

            foreach (var item in _itemsWithArea)
            {
                if (item.Area.Contains(e.Location) && (e.Button != MouseButtons.None || !item.IsGroupStyle) && (e.Button != MouseButtons.None || item.Item.Page != null) && (e.Button != MouseButtons.None || !item.Disabled))
                {
                    mouseItem = item;
                    break;
                }
            }

            MouseOverItem = mouseItem;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            CheckMouseItem(e);

            // A heading resolves to its first descendant that has a page; null leaves the
            // selection unchanged.
            var item = ResolveItem(MouseOverItem);
            if (item != null)
            {
                SelectedItemInternal = item;
            }
        }

        /// <summary>
        /// Assigning a different row repaints, so the hover highlight follows the pointer.
        /// </summary>
        private ItemWithArea MouseOverItem
        {
            get
            {
                return _mouseOverItem;
            }
            set
            {
                if (!ReferenceEquals(_mouseOverItem, value))
                {
                    _mouseOverItem = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Follows each row's first sub-item until it reaches an item with a Page. For example,
        /// heading G leads to child H with no page, which leads to grandchild P with a page, so P's
        /// row is returned. Returns null if a page-less item has no sub-items or its first sub-item
        /// has no row.
        /// </summary>
        private ItemWithArea ResolveItem(ItemWithArea item)
        {
            while (item != null && item.Item.Page == null)
            {
                if (item.Item.SubItems.Count == 0)
                {
                    item = null;
                }
                else if (!_findItem.TryGetValue(item.Item.SubItems[0], out item))
                {
                    item = null;
                }
            }
            return item;
        }

        private ItemWithArea SelectedItemInternal
        {
            get
            {
                return _selectedItemInternal;
            }
            set
            {
                if (!ReferenceEquals(_selectedItemInternal, value))
                {
                    // This is computed before the field changes, because SelectedItem reads the
                    // current field.
                    var changed = !ReferenceEquals(SelectedItem, value == null ? null : value.Item);
                    _selectedItemInternal = value;
                    for (int i = 0; i < _itemsWithArea.Count; i++)
                    {
                        if (ReferenceEquals(_itemsWithArea[i], _selectedItemInternal))
                        {
                            // SelectedIndex's setter then assigns this same row back, which is a
                            // no-op because the references match.
                            SelectedIndex = i;
                        }
                    }
                    // Clearing the hover lets the selection highlight take over the row.
                    MouseOverItem = null;
                    Invalidate();
                    if (changed)
                    {
                        OnSelectedItemChanged();
                    }
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The repaint shows the focus rectangle on the selected row.
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // The repaint removes the focus rectangle.
            Invalidate();
            base.OnLostFocus(e);
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Moves forward from value to the first row with a Page. For example, rows
                // [heading, A] with value 0 end at 1. If no row is found, value ends at the row
                // count and the selection becomes null. Negative values pass unchanged and also
                // clear the selection.
                for (; value >= 0 && value < _itemsWithArea.Count; value++)
                {
                    if (_itemsWithArea[value].Item.Page != null)
                    {
                        break;
                    }
                }

                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    SelectedItemInternal = (_selectedIndex >= 0 && _selectedIndex < _itemsWithArea.Count) ? _itemsWithArea[_selectedIndex] : null;
                }
            }
        }

        public IOptionsItem SelectedItem
        {
            get
            {
                return SelectedItemInternal?.Item;
            }
        }

        public IOptionsItem[] SelectedItemHierarchy
        {
            get
            {
                // Walks parent links, placing each item at its Level, so a level-2 selection
                // yields [top, middle, selected].
                var item = SelectedItemInternal;
                if (item == null)
                {
                    return null;
                }
                var result = new IOptionsItem[item.Level + 1];
                for (var n = item; n != null; n = n.Parent)
                {
                    result[n.Level] = n.Item;
                }
                return result;
            }
        }

        public int ItemCount
        {
            get
            {
                // This counts every row, including headings and page-less rows, in the same order
                // as the indexer.
                return _itemsWithArea.Count;
            }
        }

        public IOptionsItem this[int index]
        {
            get
            {
                return _itemsWithArea[index].Item;
            }
        }

        public event EventHandler SelectedItemChanged;

        private void OnSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Holds one laid-out row. Level is 0 for top-level items and one more than the parent for
        /// each nested item.
        /// </summary>
        private sealed class ItemWithArea
        {
            public readonly IOptionsItem Item;
            public readonly Rectangle Area;
            public readonly ItemWithArea Parent;
            public readonly int Level;
            public bool IsGroupStyle;
            public bool Disabled;

            public ItemWithArea(IOptionsItem item, Rectangle area, ItemWithArea parent)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }

                Item = item;
                Area = area;
                Parent = parent;
                Level = (parent != null) ? parent.Level + 1 : 0;
            }
        }

        /// <summary>
        /// Moves the left edge right by width, keeping the right edge fixed.
        /// </summary>
        private static void ShiftLeftMargin(ref Rectangle rect, int width)
        {
            rect = Rectangle.FromLTRB(rect.Left + width, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Paints each row's background according to whether it is selected, hovered or neither,
        /// then draws its indented title. Heading rows also get a horizontal line after the title.
        /// The focus rectangle is drawn only on the selected row while the control has focus.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_itemsWithArea == null)
            {
                ReworkItems();
            }

            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

            using (var boldFont = MakeBoldFont())
            {
                foreach (var item in _itemsWithArea)
                {
                    Color bkColor;
                    Color foreColor;
                    if (ReferenceEquals(SelectedItemInternal, item))
                    {
                        bkColor = SystemColors.Highlight;
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, item.Area);
                        foreColor = SystemColors.HighlightText;
                    }
                    else if (ReferenceEquals(MouseOverItem, item))
                    {
                        bkColor = ControlPaint.LightLight(SystemColors.Highlight);
                        using (Brush brush = new SolidBrush(bkColor))
                        {
                            e.Graphics.FillRectangle(brush, item.Area);
                        }
                        foreColor = SystemColors.WindowText;
                    }
                    else
                    {
                        bkColor = SystemColors.Window;
                        // Disabled wins over heading style for the text colour.
                        foreColor = item.Disabled ? SystemColors.GrayText : item.IsGroupStyle ? SystemColors.ControlDarkDark : SystemColors.WindowText;
                    }

                    var r = item.Area;
                    r -= DrawingUtils.ScaleForDpi(new PaddingEx(4, 3));
                    // The indent before DPI scaling is 0 for level 0, 18 for level 1, 26 for level
                    // 2 and 34 for level 3.
                    ShiftLeftMargin(ref r, DrawingUtils.ScaleForDpi(Math.Min(item.Level, 1) * 18 + Math.Max(item.Level - 1, 0) * 8));

                    if (!string.IsNullOrEmpty(item.Item.Title))
                    {
                        var textFlags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                        var titleSize = TextDrawingUtils.DrawAndMeasure(e.Graphics, true, item.Item.Title, (item.Level == 0) ? boldFont : Font, r, foreColor, textFlags);
                        // The remaining area starts 6 scaled pixels past the title, so a heading's
                        // line begins after its text.
                        ShiftLeftMargin(ref r, titleSize.Width + DrawingUtils.ScaleForDpi(6));
                    }

                    if (item.IsGroupStyle)
                    {
                        using (var pen = new Pen(item.Disabled ? SystemColors.GrayText : SystemColors.ControlDark))
                        {
                            // The line is drawn at the vertical middle of the area left over after
                            // the title.
                            var y = DrawingUtils.Round((r.Top + r.Bottom - 1) / 2.0f);
                            e.Graphics.DrawLine(pen, r.Left, y, r.Right - 1, y);
                        }
                    }

                    if (Focused && ReferenceEquals(SelectedItemInternal, item))
                    {
                        ControlPaint.DrawFocusRectangle(e.Graphics, item.Area, foreColor, bkColor);
                    }
                }
            }
        }
    }
}
