/*
 * Draws a horizontal strip of rounded tabs, selects a tab when it is pressed, and opens a tab's
 * drop-down menu in one of two ways. The menu opens at once on a right press, a press in the tab's
 * arrow area or a press on a disabled tab, and otherwise only after a left press is held for the
 * hover time or dragged out of the drag rectangle. The nested collection subscribes to every
 * inserted tab's Changed event and calls TabsChanged, which measures every tab again in
 * SetTabSizes and repaints. SetTabSizes writes each tab's Area and DropDownArrowArea back onto the
 * tab, and hit testing, painting and menu placement all read those rectangles. The press flag, the
 * drag rectangle and the timer are shared between the mouse handlers and the timer tick.
 */
#region
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
#endregion

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public class MiniTabSelector : Control
    {
        /// <summary>
        /// Exposed through Tabs; every insert, remove, replace or clear lays the strip out again.
        /// </summary>
        private readonly MiniTabCollection _tabs;
        private bool _tabsBelow;
        private bool _tabsOnRight;
        private MiniTab _selectedTab;
        /// <summary>
        /// Set by a left press on a tab with a menu outside its arrow area. Mouse up clears it, and
        /// so do a move out of _mouseDraggingArea and the timer tick; whichever of those last two
        /// comes first opens the menu.
        /// </summary>
        private bool _mouseDraggingStarted;
        /// <summary>
        /// Spans DragSize on each side of the press point; e.g. DragSize 4x4 pressed at (50,10)
        /// gives (46,6)-(54,14).
        /// </summary>
        private Rectangle _mouseDraggingArea;
        /// <summary>
        /// Tab under the cursor, or null outside all tabs; DrawTab uses it to decide whether to
        /// draw the separator before the arrow area.
        /// </summary>
        private MiniTab _mouseOverTab;

        /// <summary>
        /// Font for the arrow glyph; it is disposed together with the control.
        /// </summary>
        private Font _marlettFont = new Font("Marlett", 10);

        /// <summary>
        /// Works as a one-shot: the tick disables the timer, so it fires at most once per press.
        /// </summary>
        private Timer _dropDownTimer = new Timer();

        public MiniTabSelector()
        {
            _tabs = new MiniTabCollection(this);

            // Double buffering and a transparent back colour let the parent show around the
            // rounded corners without flicker.
            DoubleBuffered = true;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            _dropDownTimer.Tick += _dropDownTimer_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dropDownTimer.Dispose();
                _marlettFont.Dispose();
            }

            base.Dispose(disposing);
        }

        void _dropDownTimer_Tick(object sender, EventArgs e)
        {
            ErrorReporter.Do(() =>
                {
                    // Disabled first, so a pending press produces only one tick.
                    _dropDownTimer.Enabled = false;

                    // If the button was released or the mouse left the drag area, the flag is
                    // already false and no menu opens.
                    if (_mouseDraggingStarted)
                    {
                        _mouseDraggingStarted = false;
                        ShowTabDropDown(SelectedTab);
                    }
                });
        }

        public IList<MiniTab> Tabs => _tabs;

        protected override void OnResize(EventArgs e)
        {
            // Layout depends on the client width, because tabs shrink proportionally when they
            // don't fit; Refresh then repaints at once.
            SetTabSizes(ClientRectangle);
            Refresh();
            base.OnResize(e);
        }

        public bool TabsBelow
        {
            get => _tabsBelow;

            set
            {
                // Reassigning the same value skips the repaint; this flag changes tab shapes and
                // text offsets only, not layout.
                if (_tabsBelow != value)
                {
                    _tabsBelow = value;
                    Invalidate();
                }
            }
        }

        public bool TabsOnRight
        {
            get => _tabsOnRight;

            set
            {
                if (_tabsOnRight != value)
                {
                    _tabsOnRight = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Called by MiniTabCollection after any change to the list or to a tab.
        /// </summary>
        void TabsChanged()
        {
            SetTabSizes(ClientRectangle);
            Invalidate();
        }

        public MiniTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                // Reference comparison, so assigning the current tab again raises no
                // SelectedTabChanged.
                if (_selectedTab != value)
                {
                    _selectedTab = value;
                    Invalidate();
                    OnSelectedTabChanged();
                }
            }
        }

        public event EventHandler SelectedTabChanged;

        protected virtual void OnSelectedTabChanged()
        {
            SelectedTabChanged?.Invoke(this, EventArgs.Empty);
        }

        public int SelectedTabIndex
        {
            // Linear search by reference; returns -1 when nothing is selected or the selected tab
            // is not in the list.
            get
            {
                for (var i = 0; i < Tabs.Count; i++)
                {
                    if (Tabs[i] == SelectedTab)
                    {
                        return i;
                    }
                }

                return -1;
            }
            set
            {
                // With no tabs, any index clears the selection.
                if (Tabs.Count == 0)
                {
                    SelectedTab = null;
                    return;
                }

                // The index goes through MathsUtils.Mod with the count, so an index equal to the
                // count, as RemoveItem passes after removing the last tab, is brought into range
                // (3 with 3 tabs gives 0).
                SelectedTab = Tabs[MathsUtils.Mod(value, Tabs.Count)];
            }
        }

        /// <summary>
        /// Does nothing for a null tab or a tab without a menu; the menu's corner sits at the tab's
        /// bottom-left, one pixel up so it meets the tab's lower edge.
        /// </summary>
        public void ShowTabDropDown(MiniTab tab)
        {
            if (tab == null || tab.DropDownMenu == null)
            {
                return;
            }

            tab.DropDownMenu.Show(this, new Point(tab.Area.Left, tab.Area.Bottom - 1));
        }

        /// <summary>
        /// Returns the first tab whose Area contains the point, or null. Adjacent areas share one
        /// pixel column, so on that column the earlier tab wins.
        /// </summary>
        MiniTab GetTabForPoint(Point point)
        {
            foreach (var tab in Tabs)
            {
                if (tab.Area.Contains(point))
                {
                    return tab;
                }
            }

            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var handled = false;
            // Hover is updated first, so the separator line reflects the pressed tab.
            UpdateMousePosition(e);
            var tab = GetTabForPoint(e.Location);
            if (tab != null)
            {
                // A press on any tab is consumed; base.OnMouseDown, and so the MouseDown event,
                // runs only for presses outside every tab.
                handled = true;

                // A disabled tab is never selected, but its menu can still open through the branch
                // below.
                if (tab.Enabled)
                {
                    SelectedTab = tab;
                }

                if (tab.DropDownMenu != null)
                {
                    if (e.Button.HasFlag(MouseButtons.Right) || tab.DropDownArrowArea.Contains(e.Location) || !tab.Enabled)
                    {
                        // ArrowEnabled gates this immediate opening.
                        if (tab.ArrowEnabled)
                        {
                            ShowTabDropDown(tab);
                        }
                    }
                    else
                    {
                        // Delay starting a drag-drop action until the Mouse Move events confirm that this is indeed a drag, and
                        // not a hover.  We don't do that for the Right mouse button, since there's no OLE DropDrag operation
                        // for that, so the drop-down happens immediately.
                        _dropDownTimer.Enabled = false;
                        // Restarting the timer with the hover time opens the menu if the button is
                        // held still that long.
                        _dropDownTimer.Interval = SystemInformation.MouseHoverTime;
                        _dropDownTimer.Enabled = true;
                        _mouseDraggingArea =
                            Rectangle.FromLTRB(e.Location.X + -SystemInformation.DragSize.Width,
                                               e.Location.Y + -SystemInformation.DragSize.Height,
                                               e.Location.X + SystemInformation.DragSize.Width,
                                               e.Location.Y + SystemInformation.DragSize.Height);
                        _mouseDraggingStarted = true;
                    }
                }
            }

            if (!handled)
            {
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            UpdateMousePosition(e);

            // Leaving the drag rectangle before the tick opens the menu straight away and cancels
            // the timer.
            if (_mouseDraggingStarted && !_mouseDraggingArea.Contains(e.Location))
            {
                _mouseDraggingStarted = false;
                _dropDownTimer.Enabled = false;
                ShowTabDropDown(SelectedTab);
            }
        }

        void UpdateMousePosition(MouseEventArgs e)
        {
            var newTab = GetTabForPoint(e.Location);

            if (_mouseOverTab != newTab)
            {
                _mouseOverTab = newTab;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Int32.MinValue coordinates lie outside every tab Area, so leaving the control clears
            // the hover tab.
            UpdateMousePosition(new MouseEventArgs(MouseButtons.None, 0, Int32.MinValue, Int32.MinValue, 0));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            UpdateMousePosition(e);
            // Releasing the button before the hover time or a drag cancels the pending menu.
            _mouseDraggingStarted = false;
            _dropDownTimer.Enabled = false;
        }

        /// <summary>
        /// Adds an arc, accepting negative sizes by reflecting the arc. A negative width reflects
        /// it horizontally (start becomes 180 - start, sweep is negated), e.g. width -10, start 0,
        /// sweep 90 recurses with width 10, start 180, sweep -90. A negative height reflects it
        /// vertically with 360 - start. A zero width or height adds a straight line from (x,y) to
        /// (x+width,y+height) instead.
        /// </summary>
        private static void AddArc(System.Drawing.Drawing2D.GraphicsPath path, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (width > 0 && height > 0)
            {
                path.AddArc(x, y, width, height, startAngle, sweepAngle);
            }
            else if (width < 0)
            {
                AddArc(path, x - width, y, -width, height, 180 - startAngle, -sweepAngle);
            }
            else if (height < 0)
            {
                AddArc(path, x, y - height, width, -height, 360 - startAngle, -sweepAngle);
            }
            else
            {
                path.AddLine(x, y, x + width, y + height);
            }
        }

        /// <summary>
        /// Builds an open figure around three sides of the tab and leaves out the side facing the
        /// content. For tabs below, the figure starts at the top-right, runs down around both
        /// bottom corners and ends at the top-left; for tabs above, it starts at the bottom-left.
        /// </summary>
        protected System.Drawing.Drawing2D.GraphicsPath GetTabPath(Rectangle rectangle, bool selected, bool fill)
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();

            RectangleF adjustedRectangle = rectangle;

            if (fill)
            {
                // The fill is shifted half a pixel so antialiased edges line up with the outline.
                adjustedRectangle.Offset(-0.5f, -0.5f);
            }
            else
            {
                // The outline is shrunk by one pixel so its right and bottom strokes stay inside
                // the tab's rectangle.
                adjustedRectangle = new RectangleF(adjustedRectangle.X, adjustedRectangle.Y, adjustedRectangle.Width - 1, adjustedRectangle.Height - 1);
            }

            if (selected)
            {
                // The selected tab is widened one pixel each side and keeps full height, so it
                // covers its neighbours' shared edges.
                adjustedRectangle = RectangleF.FromLTRB(adjustedRectangle.Left - 1f, adjustedRectangle.Top, adjustedRectangle.Right + 1f, adjustedRectangle.Bottom);
            }
            else
            {
                // Unselected tabs are inset one pixel at top and bottom, so they look lower than
                // the selected tab.
                adjustedRectangle = RectangleF.FromLTRB(adjustedRectangle.Left, adjustedRectangle.Top + 1f, adjustedRectangle.Right, adjustedRectangle.Bottom - 1f);
            }

            var baseCurvature = DrawingUtils.ScaleForDpi(8);

            // This is the diameter of the corner ellipse: twice the scaled base, e.g. 16 and so an
            // 8-pixel radius when ScaleForDpi returns 8, but never wider than the tab. A zero or
            // negative width makes AddArc draw lines.
            var curvature = Math.Min(2 * baseCurvature, adjustedRectangle.Width);

            path.StartFigure();
            if (TabsBelow)
            {
                path.AddLines(new[]
                                  {
                                      new PointF(adjustedRectangle.Right, adjustedRectangle.Top)
                                  });

                AddArc(path, adjustedRectangle.Right - curvature, adjustedRectangle.Bottom - curvature, curvature, curvature, 0, 90);

                AddArc(path, adjustedRectangle.Left, adjustedRectangle.Bottom - curvature, curvature, curvature, 90, 90);

                path.AddLines(new[]
                                  {
                                      new PointF(adjustedRectangle.Left, adjustedRectangle.Top),
                                  });
            }
            else
            {
                path.AddLines(new[]
                                  {
                                      new PointF(adjustedRectangle.Left, adjustedRectangle.Bottom)
                                  });

                AddArc(path, adjustedRectangle.Left, adjustedRectangle.Top, curvature, curvature, 180, 90);

                AddArc(path, adjustedRectangle.Right - curvature, adjustedRectangle.Top, curvature, curvature, 270, 90);

                path.AddLines(new[]
                                  {
                                      new PointF(adjustedRectangle.Right, adjustedRectangle.Bottom)
                                  });
            }
            return path;
        }

        /// <summary>
        /// Returns Size.Empty for tabs without a menu. Otherwise it draws or measures the glyph
        /// right-aligned in rect, adjusted by a negative scaled padding of 4, and adds that padding
        /// back to the measured size. The glyph is grey when ArrowEnabled is false, even if the tab
        /// itself is enabled.
        /// </summary>
        Size DrawAndMeasureDropDownArrow(Graphics g, bool draw, MiniTab tab, bool selected, Rectangle rect)
        {
            var arrowPadding = DrawingUtils.ScaleForDpi(new PaddingEx(-4, -4));
            Size arrowSize;
            if (tab.DropDownMenu != null)
            {
                var color = !tab.ArrowEnabled
                                ? SystemColors.GrayText
                                : selected
                                    ? SystemColors.WindowText
                                    : SystemColors.ControlText;
                var flags = TextFormatFlags.EndEllipsis
                            | TextFormatFlags.NoPrefix
                            | TextFormatFlags.VerticalCenter
                            | TextFormatFlags.NoPadding;

                arrowSize = TextDrawingUtils.DrawAndMeasure(g, draw, "6", _marlettFont, rect - arrowPadding, color, flags | TextFormatFlags.Right) + arrowPadding;
            }
            else
            {
                arrowSize = Size.Empty;
            }
            return arrowSize;
        }

        /// <summary>
        /// Measures, or when draw is true also draws, the label and the arrow into the same rect.
        /// It returns their sizes joined side by side by DrawingUtils.AddHorizontally with a scaled
        /// 12 passed alongside, so the right-aligned arrow lands past the label.
        /// </summary>
        Size DrawAndMeasureTabText(Graphics g, bool draw, MiniTab tab, bool selected, Rectangle rect)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            if (tab == null)
            {
                throw new ArgumentNullException(nameof(tab));
            }

            const TextFormatFlags flags = TextFormatFlags.EndEllipsis
                                          | TextFormatFlags.NoPrefix
                                          | TextFormatFlags.VerticalCenter
                                          | TextFormatFlags.NoPadding;

            var color = !tab.Enabled
                            ? SystemColors.GrayText
                            : selected
                                ? SystemColors.WindowText
                                : SystemColors.ControlText;

            if (selected)
            {
                // The selected tab's text moves one pixel toward its open side, matching the
                // taller shape built by GetTabPath.
                rect.Offset(0, TabsBelow ? 1 : -1);
            }

            var textSize = TextDrawingUtils.DrawAndMeasure(g, draw, tab.Text, Font, rect, color, flags);

            var dropDownArrowSize = DrawAndMeasureDropDownArrow(g, draw, tab, selected, rect);

            textSize = DrawingUtils.AddHorizontally(DrawingUtils.ScaleForDpi(12), textSize, dropDownArrowSize);

            return textSize;
        }

        /// <summary>
        /// Only the selected tab is filled; every tab gets an outline. The text is first measured
        /// without a size limit, then centred in the tab, clipped to it and drawn.
        /// </summary>
        protected void DrawTab(Graphics g, MiniTab tab, bool selected, Rectangle rectangle)
        {
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            if (tab == null)
            {
                throw new ArgumentNullException(nameof(tab));
            }

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            if (selected)
            {
                using (var fillPath = GetTabPath(rectangle, selected, true))
                {
                    g.FillPath(SystemBrushes.Window, fillPath);
                }
            }

            using (var outlinePath = GetTabPath(rectangle, selected, false))
            {
                g.DrawPath(SystemPens.ControlDark, outlinePath);
            }

            var size = DrawAndMeasureTabText(g, false, tab, selected, TextDrawingUtils.MaxRectangle);

            var internalRect = DrawingUtils.CentredRectangle(rectangle, size);
            internalRect = Rectangle.Intersect(internalRect, rectangle);

            DrawAndMeasureTabText(g, true, tab, selected, internalRect);

            // A vertical separator at the arrow area's left edge appears only on the enabled tab
            // under the cursor, shifted one pixel for the selected tab.
            if (tab.Enabled && !tab.DropDownArrowArea.IsEmpty && tab == _mouseOverTab)
            {
                g.DrawLine(
                    SystemPens.ControlDark,
                    tab.DropDownArrowArea.Left,
                    tab.Area.Top + DrawingUtils.ScaleForDpi(4) + (selected ? 1 : 0),
                    tab.DropDownArrowArea.Left,
                    tab.Area.Bottom - 1 + (selected ? 1 : 0) - DrawingUtils.ScaleForDpi(5));
            }
        }

        /// <summary>
        /// A tab's natural size is its unselected text-plus-arrow size plus a scaled padding of 8.
        /// </summary>
        Size MeasureTab(Graphics g, MiniTab tab)
        {
            var size = DrawAndMeasureTabText(g, false, tab, false, TextDrawingUtils.MaxRectangle) + DrawingUtils.ScaleForDpi(new PaddingEx(8));
            return size;
        }

        /// <summary>
        /// Sizes every tab, shrinking them proportionally when they don't fit. Example: a 200-pixel
        /// area after the one-pixel inset, with two natural widths of 120, gives a 239 total. The
        /// first tab gets round(200*120/239) = 100, so left becomes 99 and the remaining width 120.
        /// The second tab gets round(101*120/120) = 101, ending exactly at 200.
        /// </summary>
        void SetTabSizes(Rectangle area)
        {
            var tabSizes = new List<Size>(Tabs.Count);
            // One Graphics object is shared for measuring every tab and disposed afterwards.
            using (var graphics = CreateGraphics())
            {
                foreach (MiniTab tab in Tabs)
                {
                    var size = MeasureTab(graphics, tab);
                    tabSizes.Add(size);
                }
                // The one-pixel overlap between neighbours is taken off the total, matching the
                // left += width - 1 step below.
                var fullSize = DrawingUtils.AddHorizontally(-1, tabSizes.ToArray());

                // Leaves one pixel at each side so the widened selected tab still fits.
                area.Inflate(-1, 0);

                int remainingWidth = fullSize.Width;
                int left = 0;

                // When the tabs fit and _tabsOnRight is set, they are pushed against the right
                // edge.
                if (remainingWidth < area.Width && _tabsOnRight)
                {
                    left = area.Width - remainingWidth;
                }

                for (var i = 0; i < Tabs.Count; i++)
                {
                    var width = tabSizes[i].Width;

                    // Once the natural width left exceeds the space left, each tab takes its
                    // proportional share of that space.
                    if (remainingWidth > area.Width - left)
                    {
                        width = DrawingUtils.Round((float)((area.Width - left) * width) / remainingWidth);
                    }

                    var tabRect = new Rectangle(area.Left + left, area.Y, width, area.Height);
                    Tabs[i].Area = tabRect;

                    if (Tabs[i].DropDownMenu != null)
                    {
                        var dropDownArrowSize = DrawAndMeasureDropDownArrow(graphics, false, Tabs[i], false, TextDrawingUtils.MaxRectangle);

                        // The arrow area is the tab's right part, as wide as the arrow plus scaled
                        // 8 and 7 margins and as tall as the tab; it drives both the immediate
                        // menu on press and the separator line.
                        Tabs[i].DropDownArrowArea = Rectangle.FromLTRB(
                            tabRect.Right - DrawingUtils.ScaleForDpi(8) - dropDownArrowSize.Width - DrawingUtils.ScaleForDpi(7),
                            tabRect.Top,
                            tabRect.Right,
                            tabRect.Bottom);
                    }
                    else
                    {
                        Tabs[i].DropDownArrowArea = Rectangle.Empty;
                    }
                    // Neighbours overlap one pixel, so their outlines share a single edge.
                    left += width - 1;
                    // Subtracts the natural width, not the shrunk one, so the proportion stays
                    // based on natural sizes.
                    remainingWidth -= tabSizes[i].Width - 1;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Unselected tabs are painted first and the selected tab last, so its wider shape
            // covers its neighbours' edges.
            foreach (MiniTab tab in Tabs)
            {
                if (tab != SelectedTab)
                {
                    DrawTab(e.Graphics, tab, false, tab.Area);
                }
            }

            if (SelectedTab != null)
            {
                DrawTab(e.Graphics, SelectedTab, true, SelectedTab.Area);
            }

            base.OnPaint(e);
        }

        #region Nested type: MiniTabCollection

        /// <summary>
        /// Keeps the owner's layout in step with the list: every insert, replace, remove or clear
        /// calls TabsChanged, and Changed handlers are added or removed with the tabs.
        /// </summary>
        class MiniTabCollection : System.Collections.ObjectModel.Collection<MiniTab>
        {
            private readonly MiniTabSelector _owner;
            private readonly EventHandler item_ChangedHandler;

            public MiniTabCollection(MiniTabSelector owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException(nameof(owner));
                }

                _owner = owner;
                // The same delegate instance is used for every subscription and unsubscription.
                item_ChangedHandler = item_Changed;
            }

            protected override void InsertItem(int index, MiniTab item)
            {
                base.InsertItem(index, item);
                item.Changed += item_ChangedHandler;
                _owner.TabsChanged();
            }

            private void item_Changed(object sender, EventArgs e)
            {
                _owner.TabsChanged();
            }

            protected override void RemoveItem(int index)
            {
                // The tab is read before removal so its handler can be removed and it can be
                // compared with the selection.
                var removedTab = this[index];
                removedTab.Changed -= item_ChangedHandler;
                base.RemoveItem(index);
                _owner.TabsChanged();

                if (removedTab == _owner.SelectedTab)
                {
                    // The selection passes to the tab that slid into the removed slot, wraps to
                    // the first when the last was removed, or becomes null if the list is now
                    // empty.
                    _owner.SelectedTabIndex = index;
                }
            }

            protected override void SetItem(int index, MiniTab item)
            {
                var replacedTab = this[index];
                if (replacedTab != null)
                {
                    replacedTab.Changed -= item_ChangedHandler;
                }
                base.SetItem(index, item);
                if (item != null)
                {
                    item.Changed += item_ChangedHandler;
                }
                _owner.TabsChanged();
            }

            protected override void ClearItems()
            {
                // Checked before clearing, because afterwards Contains can no longer answer.
                var selectedRemoved = Contains(_owner.SelectedTab);
                foreach (var oldTab in this)
                {
                    oldTab.Changed -= item_ChangedHandler;
                }
                base.ClearItems();
                _owner.TabsChanged();

                if (selectedRemoved)
                {
                    // Clearing the selection also raises SelectedTabChanged.
                    _owner.SelectedTab = null;
                }
            }
        }

        #endregion
    }
}
