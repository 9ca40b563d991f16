/*
 * Draws a row of rounded tabs from a collection of MiniTab objects, tracks the selected and
 * hovered tab, and opens a tab's drop-down menu. Adding, replacing, removing or changing a tab
 * re-runs SetTabSizes, which measures each tab and writes its Area and DropDownArrowArea. Painting
 * and hit-testing then read those rectangles. A press selects a tab and either opens its menu at
 * once or starts a hold timer and a drag box. Holding still until the tick, or dragging out of the
 * box, then opens the menu, while release cancels it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using TextFormatFlags = System.Windows.Forms.TextFormatFlags;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	public class MiniTabSelector : Control
	{
		public MiniTabSelector()
		{
			_tabs = new MiniTabCollection(this);
			DoubleBuffered = true;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;

			_dropDownTimer.Tick += _dropDownTimer_Tick;
		}

		readonly Font _marlettFont = new Font("Marlett", 10f);
		readonly Timer _dropDownTimer = new Timer();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dropDownTimer.Dispose();
				_marlettFont.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Set by a press on a tab body that has a menu. It is cleared by the timer tick, by moving
		/// out of _mouseDraggingArea, or by release. The first two open the menu and release
		/// cancels it.
		/// </summary>
		private bool _mouseDraggingStarted;
		private Rectangle _mouseDraggingArea;

		/// <summary>
		/// Fires once, after the hover time of a press. The timer turns itself off and, if no
		/// release or drag has cleared the pending flag, opens the selected tab's menu.
		/// </summary>
		private void _dropDownTimer_Tick(object sender, EventArgs e)
		{
			ErrorReporterWithUI.Do(() =>
			{
				_dropDownTimer.Enabled = false;

				if (_mouseDraggingStarted)
				{
					_mouseDraggingStarted = false;
					ShowTabDropDown(SelectedTab);
				}
			});
		}

		#region Tabs

		private readonly MiniTabCollection _tabs;
		private bool _tabsBelow;
		private bool _tabsOnRight;

		public IList<MiniTab> Tabs
		{
			get { return _tabs; }
		}

		/// <summary>
		/// Hooks each tab's Changed event on insert and unhooks it on remove, replace or clear.
		/// Every list edit or tab change therefore re-lays-out and repaints the owner.
		/// </summary>
		private class MiniTabCollection : Collection<MiniTab>
		{
			public MiniTabCollection(MiniTabSelector owner)
			{
				if (owner == null)
					throw new ArgumentNullException(nameof(owner));

				_owner = owner;
				_itemChangedHandler = item_Changed;
			}

			protected override void InsertItem(int index, MiniTab item)
			{
				base.InsertItem(index, item);
				item.Changed += _itemChangedHandler;
				_owner.TabsChanged();
			}

			private void item_Changed(object sender, EventArgs e)
			{
				_owner.TabsChanged();
			}

			protected override void RemoveItem(int index)
			{
				MiniTab oldItem = this[index];
				oldItem.Changed -= _itemChangedHandler;
				base.RemoveItem(index);

				_owner.TabsChanged();
				// When the selected tab is removed, its old index goes to SelectedTabIndex. That
				// clears the selection if no tabs remain and otherwise passes the index through
				// MathsUtils.Mod with the new count.
				if (oldItem == _owner.SelectedTab)
					_owner.SelectedTabIndex = index;
			}

			protected override void SetItem(int index, MiniTab item)
			{
				this[index].Changed -= _itemChangedHandler;
				base.SetItem(index, item);
				item.Changed += _itemChangedHandler;
				_owner.TabsChanged();
			}

			protected override void ClearItems()
			{
				// This must be checked before clearing, since afterwards Contains can no longer
				// tell.
				bool selectedRemoved = Contains(_owner.SelectedTab);
				foreach (MiniTab oldItem in this)
					oldItem.Changed -= _itemChangedHandler;
				base.ClearItems();

				_owner.TabsChanged();
				if (selectedRemoved)
					_owner.SelectedTab = null;
			}

			private readonly MiniTabSelector _owner;
			private readonly EventHandler _itemChangedHandler;
		}

		protected override void OnResize(EventArgs e)
		{
			SetTabSizes(ClientRectangle);
			Refresh(); // Force an immediate repaint
			base.OnResize(e);
		}

		public bool TabsBelow
		{
			get { return _tabsBelow; }
			set
			{
				if (_tabsBelow != value)
				{
					_tabsBelow = value;
					Invalidate(); // no need to auto-size for this
				}
			}
		}

		public bool TabsOnRight
		{
			get { return _tabsOnRight; }
			set
			{
				if (_tabsOnRight != value)
				{
					_tabsOnRight = value;
					Invalidate();
				}
			}
		}

		private void TabsChanged()
		{
			SetTabSizes(ClientRectangle);
			Invalidate();
		}

		#endregion

		#region SelectedTab

		private MiniTab _selectedTab;

		public MiniTab SelectedTab
		{
			get { return _selectedTab; }
			set
			{
				if (!ReferenceEquals(_selectedTab, value))
				{
					_selectedTab = value;
					Invalidate();
					OnSelectedTabChanged();
				}
			}
		}

		public event EventHandler SelectedTabChanged;
		protected void OnSelectedTabChanged()
		{
			var handler = SelectedTabChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Searches by reference and returns -1 when nothing is selected or the selection is not in
		/// Tabs.
		/// </summary>
		public int SelectedTabIndex
		{
			get
			{
				for (int i = 0; i < Tabs.Count; i++)
				{
					if (Tabs[i] == SelectedTab)
						return i;
				}
				return -1;
			}

			set
			{
				// With no tabs the setter clears the selection. Otherwise the value goes through
				// MathsUtils.Mod with the tab count before indexing.
				if (Tabs.Count == 0)
					SelectedTab = null;
				else
					SelectedTab = Tabs[MathsUtils.Mod(value, Tabs.Count)];
			}
		}

		#endregion

		public void ShowTabDropDown(MiniTab tab)
		{
			// The menu is anchored at the tab's left edge on its last pixel row.
			if (tab != null && tab.DropDownMenu != null)
				tab.DropDownMenu.Show(this, new Point(tab.Area.Left, tab.Area.Bottom - 1));
		}

		#region Mouse events

		MiniTab GetTabForPoint(Point point)
		{
			foreach (MiniTab tab in Tabs)
			{
				// Tabs are tested in list order and the first match wins. This matters because
				// layout advances by width minus one, so neighbours share a pixel column.
				if (tab.Area.Contains(point))
					return tab;
			}

			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			bool handled = false;
			UpdateMousePosition(e);
			MiniTab tab = GetTabForPoint(e.Location);

			if (tab != null)
			{
				handled = true;

				// A disabled tab is never selected, but its menu can still open below.
				if (tab.Enabled)
					SelectedTab = tab;

				if (tab.DropDownMenu != null)
				{
					// The menu opens at once for a right-click, a press on the arrow, or any press
					// on a disabled tab, but only if some menu item is enabled. Any other press
					// starts the hold timer and drag box.
					bool showDropDown = (e.Button & MouseButtons.Right) != 0 || tab.DropDownArrowArea.Contains(e.Location) || !tab.Enabled;
					if (showDropDown)
					{
						if (tab.ArrowEnabled)
							ShowTabDropDown(tab);
					}
					else
					{
						// Switching the timer off before setting Interval restarts the full hover
						// delay on a repeated press.
						_dropDownTimer.Enabled = false;
						_dropDownTimer.Interval = SystemInformation.MouseHoverTime;
						_dropDownTimer.Enabled = true;
						// The drag box extends the system drag size on each side of the press
						// point. For example, a 4x4 drag size and a press at (20,10) give a box
						// from (16,6) to (24,14).
						_mouseDraggingArea = Rectangle.FromLTRB(
							e.Location.X - SystemInformation.DragSize.Width,
							e.Location.Y - SystemInformation.DragSize.Height,
							e.Location.X + SystemInformation.DragSize.Width,
							e.Location.Y + SystemInformation.DragSize.Height);
						_mouseDraggingStarted = true;
					}
				}
			}

			// Presses on a tab are consumed, so base.OnMouseDown, and with it the MouseDown event,
			// runs only for presses outside every tab.
			if (!handled)
				base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			UpdateMousePosition(e);
			// Leaving the drag box before the timer fires opens the menu at once and stops the
			// timer.
			if (_mouseDraggingStarted && !_mouseDraggingArea.Contains(e.Location))
			{
				_mouseDraggingStarted = false;
				_dropDownTimer.Enabled = false;
				ShowTabDropDown(SelectedTab);
			}
		}

		MiniTab _mouseOverTab;
		private void UpdateMousePosition(MouseEventArgs e)
		{
			var newMouseOverTab = GetTabForPoint(e.Location);
			if (!ReferenceEquals(_mouseOverTab, newMouseOverTab))
			{
				_mouseOverTab = newMouseOverTab;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Coordinates of int.MinValue fall in no tab's area, so leaving the control clears the
			// hover tab and repaints.
			UpdateMousePosition(new MouseEventArgs(MouseButtons.None, 0, int.MinValue, int.MinValue, 0));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			UpdateMousePosition(e);
			_mouseDraggingStarted = false;
			_dropDownTimer.Enabled = false;
		}

		#endregion Mouse events

		#region Drawing

		/// <summary>
		/// Wraps GraphicsPath.AddArc so that a negative size mirrors the arc. A negative width
		/// shifts x by the width, makes it positive, and reflects the angles to 180 minus start
		/// with the sweep negated. A negative height does the same vertically, using 360 minus
		/// start.
		/// </summary>
		private static void AddArc(GraphicsPath path, float x, float y, float width, float height, float startAngle,
								  float sweepAngle)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			if (width > 0 && height > 0)
			{
				path.AddArc(x, y, width, height, startAngle, sweepAngle);
			}
			else if (width < 0)
			{
				AddArc(path, x - width, y, -width, height, 180f - startAngle, -sweepAngle);
			}
			else if (height < 0)
			{
				AddArc(path, x, y - height, width, -height, 360f - startAngle, -sweepAngle);
			}
			else // i.e. zero corner radius - let's create a rectangle after all to avoid adding zero-size arcs
			{
				path.AddLine(x, y, x + width, y + height);
			}
		}

		/// <summary>
		/// Gets the path for a tab with rounded corners
		/// </summary>
		protected GraphicsPath GetTabPath(Rectangle rectangle, bool selected, bool fill)
		{
			var result = new GraphicsPath();
			RectangleF actualRectangle = rectangle;
			if (fill)
			{
				// Just an offset of -0.5 fill the border which we will draw after
				actualRectangle.Offset(-0.5f, -0.5f);
			}
			else
			{
				// Size reduced by one to stop the edges falling off the control
				actualRectangle = new RectangleF(actualRectangle.X, actualRectangle.Y,
												 actualRectangle.Width - 1,
												 actualRectangle.Height - 1);
			}

			// Grow or shrink rectangle(s) as we account for the selected tab being showing a little bit beyond
			// the border of the unselected tabs
			if (selected)
				actualRectangle = RectangleF.FromLTRB(actualRectangle.Left - 1, actualRectangle.Top,
													 actualRectangle.Right + 1, actualRectangle.Bottom);
			else
				actualRectangle = RectangleF.FromLTRB(actualRectangle.Left, actualRectangle.Top + 1,
													 actualRectangle.Right, actualRectangle.Bottom - 1);

			// fRadius is the corner ellipse's diameter, capped at the rectangle width. This keeps
			// both corner arcs inside the tab's sides; for example, with a scaled radius of 8, a
			// 12-wide tab gets 12 rather than 16.
			int radius = DrawingUtils.ScaleForDpi(8);
			float fRadius = Math.Min(2 * radius, actualRectangle.Width);

			result.StartFigure();
			// The figure is never closed, so the border has no line along the edge facing the
			// content. With tabs below, it runs from top-right around the bottom corners to
			// top-left.
			if (TabsBelow)
			{
				result.AddLines(new[] { new PointF(actualRectangle.Right, actualRectangle.Top) });
				AddArc(result, actualRectangle.Right - fRadius, actualRectangle.Bottom - fRadius, fRadius, fRadius, 0, 90);
				AddArc(result, actualRectangle.Left, actualRectangle.Bottom - fRadius, fRadius, fRadius, 90, 90);
				result.AddLines(new[] { new PointF(actualRectangle.Left, actualRectangle.Top) });
			}
			else
			{
				result.AddLines(new[] { new PointF(actualRectangle.Left, actualRectangle.Bottom) });
				AddArc(result, actualRectangle.Left, actualRectangle.Top, fRadius, fRadius, 180, 90);
				AddArc(result, actualRectangle.Right - fRadius, actualRectangle.Top, fRadius, fRadius, 270, 90);
				result.AddLines(new[] { new PointF(actualRectangle.Right, actualRectangle.Bottom) });
			}
			return result;
		}

		private Size DrawAndMeasureDropDownArrow(Graphics g, bool draw, MiniTab tab, bool selected, Rectangle rect)
		{
			Size dropDownSize;
			// The arrow is one character of _marlettFont, right-aligned and vertically centred in
			// rect adjusted by this scaled padding. The same padding is added to the returned
			// size, and a tab without a menu measures as empty.
			PaddingEx padding = DrawingUtils.ScaleForDpi(new PaddingEx(-4, -4));
			if (tab.DropDownMenu != null)
			{
				Color colour;
				// The arrow colour follows ArrowEnabled, meaning whether any menu item is enabled,
				// not the tab's own Enabled flag.
				if (!tab.ArrowEnabled)
					colour = SystemColors.GrayText;
				else
					colour = selected ? SystemColors.WindowText : SystemColors.ControlText;

				dropDownSize = TextDrawingUtils.DrawAndMeasure(g, draw, "6", _marlettFont, (rect - padding), colour,
					TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
					TextFormatFlags.Right | TextFormatFlags.VerticalCenter |
					TextFormatFlags.NoPadding) + padding;
			}
			else
			{
				dropDownSize = Size.Empty;
			}
			return dropDownSize;
		}

		/// <summary>
		/// Draws or measures the tab text using <see cref="TextDrawingUtils.DrawAndMeasure"/>
		/// </summary>
		private Size DrawAndMeasureTabText(Graphics g, bool draw, MiniTab tab, bool selected, Rectangle rect)
		{
			if (g == null)
				throw new ArgumentNullException(nameof(g));
			if (tab == null)
				throw new ArgumentNullException(nameof(tab));

			var flags = TextFormatFlags.EndEllipsis |
						TextFormatFlags.NoPrefix |
						TextFormatFlags.VerticalCenter |
						TextFormatFlags.NoPadding;
			Color colour;
			if (!tab.Enabled)
				colour = SystemColors.GrayText;
			else
				colour = selected ? SystemColors.WindowText : SystemColors.ControlText;

			// Selected text shifts one pixel toward the rounded edge: up when tabs sit above the
			// content, down when below.
			if (selected)
				rect.Offset(0, TabsBelow ? 1 : -1);

			var size = TextDrawingUtils.DrawAndMeasure(g, draw, tab.Text, Font, rect, colour, flags);
			var dropDownSize = DrawAndMeasureDropDownArrow(g, draw, tab, selected, rect);
			size = DrawingUtils.AddHorizontally(DrawingUtils.ScaleForDpi(12), size, dropDownSize);
			return size;
		}

		protected void DrawTab(Graphics g, MiniTab tab, bool selected, Rectangle rectangle)
		{
			if (g == null)
				throw new ArgumentNullException(nameof(g));
			if (tab == null)
				throw new ArgumentNullException(nameof(tab));

			g.SmoothingMode = SmoothingMode.HighQuality;

			// Only the selected tab is filled, and the fill comes before the border so the border
			// stays on top.
			if (selected)
			{
				using (GraphicsPath backgroundPath = GetTabPath(rectangle, selected, true))
				{
					g.FillPath(SystemBrushes.Window, backgroundPath);
				}
			}

			using (GraphicsPath borderPath = GetTabPath(rectangle, selected, false))
			{
				g.DrawPath(SystemPens.ControlDark, borderPath);
			}

			// measure a MaxSized rectangle
			var size = DrawAndMeasureTabText(g, false, tab, selected, TextDrawingUtils.MaxRectangle);
			// The measured size includes the arrow and is centred within the tab rectangle.
			var centredRectangle = DrawingUtils.CentredRectangle(rectangle, size);
			var intersected = Rectangle.Intersect(centredRectangle, rectangle);

			// By intersecting between the text we're drawing here and the tab's outline, we avoid the tab
			// contents being shown outside the tab.

			DrawAndMeasureTabText(g, true, tab, selected, intersected);

			// The separator at the arrow area's left edge shows only on the hovered, enabled tab
			// with a menu. It is lowered one pixel when that tab is selected.
			if (tab.Enabled)
			{
				if (!tab.DropDownArrowArea.IsEmpty)
				{
					if (ReferenceEquals(tab, _mouseOverTab))
					{
						g.DrawLine(SystemPens.ControlDark, tab.DropDownArrowArea.Left,
						           (tab.Area.Top + DrawingUtils.ScaleForDpi(4)) + (selected ? 1 : 0),
						           tab.DropDownArrowArea.Left,
						           (tab.Area.Bottom - 1) + (selected ? 1 : 0) - DrawingUtils.ScaleForDpi(5));
					}
				}
			}
		}

		/// <summary>
		/// Returns the total size of the tab in its current state (e.g. including indication of a drop-down menu)
		/// </summary>
		private Size MeasureTab(Graphics g, MiniTab tab)
		{
			// Measures as unselected and adds scaled padding of 8; SetTabSizes treats this as each
			// tab's ideal size.
			var size = DrawAndMeasureTabText(g, false, tab, false, TextDrawingUtils.MaxRectangle)
				+ DrawingUtils.ScaleForDpi(new PaddingEx(8));
			return size;
		}

		/// <summary>
		/// Sets the tab's area size to be their ideal size but with all tabs of the same height and scale
		/// widths so all tabs fit within the given rectangle
		/// </summary>
		private void SetTabSizes(Rectangle area)
		{
			var tabSizes = new List<Size>(Tabs.Count);
			using (Graphics g = CreateGraphics())
			{
				foreach (MiniTab tab in Tabs)
				{
					var size = MeasureTab(g, tab);
					tabSizes.Add(size);
				}
				var totalSize = DrawingUtils.AddHorizontally(-1, tabSizes.ToArray());
				area.Inflate(-1, 0); // Make rect have enough space for the borders of the left- and right-most tabs

				int totalWidth = totalSize.Width;
				int x = 0;
				// With spare room and TabsOnRight, the start offset x pushes the whole row against
				// the right edge.
				if (totalWidth < area.Width && _tabsOnRight)
				{
					x = area.Width - totalWidth;
				}

				for (int i = 0; i < Tabs.Count; i++)
				{
					int w = tabSizes[i].Width;
					// Each tab is fitted to the space left, area.Width - x, against the remaining
					// tabs' total. For example, an area 100 wide, two 60-wide tabs and totalWidth
					// 120 give round(100*60/120)=50. Then x becomes 49 and totalWidth 61, so the
					// second tab gets round(51*60/61)=50.
					if (totalWidth > area.Width - x)
					{
						// Scale down to fit (note that total size includes -1 width and without it integer
						// division would obviously result in squashed sizes
						w = DrawingUtils.Round((float)((area.Width - x) * w) / totalWidth);
					}
					var rectangle = new Rectangle(area.Left + x, area.Y, w, area.Height);
					Tabs[i].Area = rectangle;
					if (Tabs[i].DropDownMenu != null)
					{
						var dropDownSize = DrawAndMeasureDropDownArrow(g, false, Tabs[i], false, TextDrawingUtils.MaxRectangle);
						// The arrow hit area spans the full tab height, from the right edge
						// leftward by the arrow width plus scaled margins of 8 and 7. Presses
						// inside it open the menu at once.
						Tabs[i].DropDownArrowArea = Rectangle.FromLTRB(
							rectangle.Right - DrawingUtils.ScaleForDpi(8) - dropDownSize.Width - DrawingUtils.ScaleForDpi(7),
							rectangle.Top,
							rectangle.Right,
							rectangle.Bottom);
					}
					else
					{
						Tabs[i].DropDownArrowArea = Rectangle.Empty;
					}
					// Advancing by w - 1 makes neighbours share a border column. totalWidth drops
					// by the unscaled width minus one, so it stays the remaining tabs' width for
					// the next fit check.
					x += w - 1;
					totalWidth -= tabSizes[i].Width - 1;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Unselected tabs are painted first and the selected one last. Its border, widened a
			// pixel each side in GetTabPath, then overlaps its neighbours.
			foreach (MiniTab tab in Tabs)
			{
				if (!ReferenceEquals(tab, SelectedTab))
					DrawTab(e.Graphics, tab, false, tab.Area);
			}

			if (SelectedTab != null)
				DrawTab(e.Graphics, SelectedTab, true, SelectedTab.Area);

			base.OnPaint(e);
		}

		#endregion
	}
}
