using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Windows.Forms;

namespace ZalriLio.LogRescue.Grid
{
	/// <summary>
	/// The lightweight grid (in no file: written from its users, 065's renderers and 067's views,
	/// with the members they call). It holds no data: it asks its owner for the rows (GetData), each
	/// cell's value (GetCell) and check state (GetCellCheck), draws the rows with 065's GridRenderer
	/// and each column's cell renderer, the headers with GridCellPainter, and scrolls, selects,
	/// checks, sorts (header click) and groups the rows; a filtering column's header drop-down offers
	/// the values its owner gives (DropDown) and reports the one chosen (Filter).
	/// </summary>
	public class LightweightGrid : UserControl
	{
		private const int CheckBoxWidth = 20;

		private readonly GridModel model;
		private readonly GridRenderer renderer = new GridRenderer();
		private readonly HotSpotCollection hotSpots;
		private readonly List<int> order = new List<int>();
		private readonly Dictionary<string, bool> collapsedGroups = new Dictionary<string, bool>();
		private Column2 groupColumn;
		private Border3DStyle border3DStyle = Border3DStyle.Sunken;
		private Color highlightColor = Color.Red;
		private bool highlightSelectedCell;
		private string noDataMessage;
		private Image noDataImage;
		private Color noDataMessageColor = SystemColors.ControlText;
		private Color noDataMessageColorDisabled = SystemColors.ControlDark;
		private bool renderDisabledNoDataImage;
		private int selectedActualRow = -1;
		private bool showGroupingBar;
		private bool canFilter = true;
		private bool canGroup = true;
		private bool canMoveColumns = true;
		private bool canSort = true;

		public event GetCellDelegate GetCell;
		public event GetCellCheckDelegate GetCellCheck;
		public event SetCellCheckDelegate SetCellCheck;
		public event GetCellCheckCountDelegate GetCellCheckCount;
		public event GetDataDelegate GetData;
		public event RowEventDelegate RowChange;
		public event RowEventDelegate RowDoubleClick;
		public event FilterDelegate Filter;
		public event DropDownDelegate DropDown;
		public event CellDelegate ButtonClick;

		public LightweightGrid()
		{
			model = new GridModel(this);
			renderer.Grid = this;
			renderer.Model = model;
			hotSpots = new HotSpotCollection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			AutoScroll = true;
		}

		#region Appearance

		public Border3DStyle Border3DStyle
		{
			get { return border3DStyle; }
			set { border3DStyle = value; Invalidate(); }
		}

		/// <summary>
		/// The colour of highlighted cells (a renderer with HighlightOverridden).
		/// </summary>
		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; }
		}

		public bool HighlightSelectedCell
		{
			get { return highlightSelectedCell; }
			set { highlightSelectedCell = value; }
		}

		public bool HighlightSelectedRow
		{
			get { return renderer.HighlightSelectedRows; }
			set { renderer.HighlightSelectedRows = value; }
		}

		/// <summary>
		/// The text shown centred when the grid has no rows.
		/// </summary>
		public string NoDataMessage
		{
			get { return noDataMessage; }
			set { noDataMessage = value; Invalidate(); }
		}

		public Image NoDataImage
		{
			get { return noDataImage; }
			set { noDataImage = value; }
		}

		public Color NoDataMessageColor
		{
			get { return noDataMessageColor; }
			set { noDataMessageColor = value; }
		}

		public Color NoDataMessageColorDisabled
		{
			get { return noDataMessageColorDisabled; }
			set { noDataMessageColorDisabled = value; }
		}

		public bool RenderDisabledNoDataImage
		{
			get { return renderDisabledNoDataImage; }
			set { renderDisabledNoDataImage = value; }
		}

		public bool ShowCheckboxes
		{
			get { return renderer.ShowCheckBoxes; }
			set { renderer.ShowCheckBoxes = value; LayoutColumns(); Invalidate(); }
		}

		/// <summary>
		/// Whether grouping is offered; the rows are grouped through GroupBy.
		/// </summary>
		public bool ShowGroupingBar
		{
			get { return showGroupingBar; }
			set { showGroupingBar = value; }
		}

		public bool ShowHorizontalLines
		{
			get { return renderer.ShowGridLines; }
			set { renderer.ShowGridLines = value; Invalidate(); }
		}

		public bool CanFilter
		{
			get { return canFilter; }
			set { canFilter = value; }
		}

		public bool CanGroup
		{
			get { return canGroup; }
			set { canGroup = value; }
		}

		public bool CanMoveColumns
		{
			get { return canMoveColumns; }
			set { canMoveColumns = value; }
		}

		/// <summary>
		/// Whether a header click sorts the rows by that column.
		/// </summary>
		public bool CanSort
		{
			get { return canSort; }
			set { canSort = value; }
		}

		public GridCellRendererManager GridCellRendererManager
		{
			get { return renderer.GridCellRendererManager; }
		}

		private int HeaderHeight
		{
			get { return renderer.RowHeight; }
		}

		#endregion

		#region Columns and rows

		/// <summary>
		/// Adds a column, drawn by the renderer given (null: the default renderer).
		/// </summary>
		public void AddColumn(Column column, IGridCellRenderer cellRenderer)
		{
			model.ColumnCollection.Columns.Add(new Column2(column));
			if (cellRenderer != null)
			{
				renderer.GridCellRendererManager[column] = cellRenderer;
			}
			LayoutColumns();
		}

		/// <summary>
		/// Places the columns side by side, right of the check boxes when they are shown (the
		/// renderer draws each cell at its column's offset).
		/// </summary>
		private void LayoutColumns()
		{
			model.ColumnCollection.CalculateLayout();
			if (ShowCheckboxes)
			{
				foreach (Column2 column in model.ColumnCollection.Columns)
				{
					column.Offset += CheckBoxWidth;
				}
			}
		}

		/// <summary>
		/// Asks the owner for the rows again and shows them in the current sort and grouping.
		/// </summary>
		public void Start(bool keepSelection, bool keepScroll)
		{
			Start(keepSelection, keepScroll, false);
		}

		public void Start(bool keepSelection, bool keepScroll, bool resetSorting)
		{
			GetDataEventArgs e = new GetDataEventArgs();
			Column2 sorted = null;
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				if (column._GetSorting() != Sorting.None && !resetSorting)
				{
					sorted = column;
				}
			}
			e.GridState = new GridState(new GroupState(groupColumn == null ? null : groupColumn.Column),
				new SortState(sorted == null ? null : sorted.Column, sorted != null && sorted._GetSorting() == Sorting.Descending));
			if (GetData != null)
			{
				GetData(this, e);
			}
			int count = 0;
			foreach (GridRegion region in e.GridRegions)
			{
				count += region.RowCount;
			}
			order.Clear();
			for (int i = 0; i < count; i++)
			{
				order.Add(i);
			}
			if (resetSorting)
			{
				foreach (Column2 column in model.ColumnCollection.Columns)
				{
					column._SetSorting(Sorting.None);
				}
			}
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				if (column._GetSorting() != Sorting.None)
				{
					SortOrder(column);
					break;
				}
			}
			if (!keepSelection || selectedActualRow >= count)
			{
				selectedActualRow = -1;
			}
			if (!keepScroll)
			{
				AutoScrollPosition = Point.Empty;
			}
			BuildRows();
		}

		private string CellText(Column2 column, int row)
		{
			GetCellEventArgs e = new GetCellEventArgs(column.Column, row);
			RaiseGetCell(e);
			return e.Value == null ? string.Empty : e.Value.ToString();
		}

		private void SortOrder(Column2 column)
		{
			Dictionary<int, string> texts = new Dictionary<int, string>();
			foreach (int row in order)
			{
				texts[row] = CellText(column, row);
			}
			int sign = column._GetSorting() == Sorting.Descending ? -1 : 1;
			order.Sort(delegate(int a, int b)
			{
				int result = string.Compare(texts[a], texts[b], StringComparison.CurrentCultureIgnoreCase);
				return result != 0 ? sign * result : a - b;
			});
		}

		/// <summary>
		/// Lays out the visible rows: the rows in order, or under a group row per value of the
		/// grouping column (a collapsed group hides its rows).
		/// </summary>
		private void BuildRows()
		{
			List<RowInfo> rows = model.Rows;
			rows.Clear();
			if (groupColumn == null)
			{
				foreach (int row in order)
				{
					rows.Add(new RowInfo(row, 0, 0, row == selectedActualRow));
				}
			}
			else
			{
				List<string> keys = new List<string>();
				Dictionary<string, List<int>> groups = new Dictionary<string, List<int>>();
				foreach (int row in order)
				{
					string key = CellText(groupColumn, row);
					List<int> members;
					if (!groups.TryGetValue(key, out members))
					{
						members = new List<int>();
						groups[key] = members;
						keys.Add(key);
					}
					members.Add(row);
				}
				foreach (string key in keys)
				{
					List<int> members = groups[key];
					int checkedRows = 0;
					foreach (int row in members)
					{
						if (IsChecked(row))
						{
							checkedRows++;
						}
					}
					bool expanded = !collapsedGroups.ContainsKey(key);
					rows.Add(new RowInfo(key, 0, 0, expanded, false, members.Count, checkedRows));
					if (expanded)
					{
						foreach (int row in members)
						{
							rows.Add(new RowInfo(row, 1, 0, row == selectedActualRow));
						}
					}
				}
			}
			model.LastSelectedRowIndex = GetVisibleRowIndex(selectedActualRow);
			UpdateScrollSize();
			Invalidate();
		}

		private bool IsChecked(int actualRow)
		{
			CellCheckEventArgs e = new CellCheckEventArgs(actualRow, false);
			RaiseGetCellCheck(e);
			return e.Value;
		}

		/// <summary>
		/// Groups the rows by the values of a column.
		/// </summary>
		public void GroupBy(Column column)
		{
			groupColumn = null;
			foreach (Column2 c in model.ColumnCollection.Columns)
			{
				if (c.Column == column)
				{
					groupColumn = c;
				}
			}
			collapsedGroups.Clear();
			BuildRows();
		}

		public void RemoveGrouping()
		{
			groupColumn = null;
			BuildRows();
		}

		/// <summary>
		/// Clears the columns' filters and shows every row again.
		/// </summary>
		public void ClearFilters()
		{
			bool any = false;
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				if (column._IsFilterActive())
				{
					column._SetFilter(null);
					any = true;
					if (Filter != null)
					{
						Filter(this, new FilterEventArgs(column.Column));
					}
				}
			}
			if (any)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Closes a column's open filter box. The box is a context menu that closes itself once a
		/// value is chosen or the user clicks elsewhere, so there is nothing to close.
		/// </summary>
		public void ClosePopup()
		{
		}

		public int VisibleRowCount
		{
			get { return model.DisplayRows; }
		}

		/// <summary>
		/// The visible row selected, or -1.
		/// </summary>
		public int SelectedVisibleRow
		{
			get { return model.LastSelectedRowIndex; }
		}

		/// <summary>
		/// The actual row selected, or -1 (none, or a group row).
		/// </summary>
		public int SelectedActualRow
		{
			get { return selectedActualRow; }
			set
			{
				selectedActualRow = value;
				if (model != null)
				{
					BuildRows();
				}
			}
		}

		/// <summary>
		/// The actual rows nearest a visible row: the row itself, or a group's rows.
		/// </summary>
		public int[] GetNearestActualRows(int visibleRow)
		{
			if (visibleRow < 0 || visibleRow >= model.DisplayRows)
			{
				return new int[0];
			}
			RowInfo info = model[visibleRow];
			if (info.RowType == RowType.Row)
			{
				return new int[] { info.ActualRow };
			}
			List<int> rows = new List<int>();
			foreach (int row in order)
			{
				if (CellText(groupColumn, row) == info.Text)
				{
					rows.Add(row);
				}
			}
			return rows.ToArray();
		}

		public int GetVisibleRowIndex(int actualRow)
		{
			if (actualRow < 0)
			{
				return -1;
			}
			for (int i = 0; i < model.DisplayRows; i++)
			{
				RowInfo info = model[i];
				if (info.RowType == RowType.Row && info.ActualRow == actualRow)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Expands the group holding an actual row, selects the row and scrolls it into view.
		/// </summary>
		public void ExpandToActualRow(int actualRow)
		{
			if (groupColumn != null && actualRow >= 0)
			{
				collapsedGroups.Remove(CellText(groupColumn, actualRow));
			}
			SelectedActualRow = actualRow;
			int visible = GetVisibleRowIndex(actualRow);
			if (visible >= 0)
			{
				EnsureRowIsVisible(visible);
			}
		}

		public void EnsureRowIsVisible(int visibleRow)
		{
			int top = -AutoScrollPosition.Y;
			int height = ClientSize.Height - HeaderHeight;
			int rowTop = visibleRow * renderer.RowHeight;
			if (rowTop < top)
			{
				AutoScrollPosition = new Point(-AutoScrollPosition.X, rowTop);
			}
			else if (rowTop + renderer.RowHeight > top + height)
			{
				AutoScrollPosition = new Point(-AutoScrollPosition.X, rowTop + renderer.RowHeight - height);
			}
			Invalidate();
		}

		/// <summary>
		/// Checks or unchecks a visible row (a group row: all its rows), through the owner.
		/// </summary>
		public void SetChecked(int visibleRow, bool value)
		{
			foreach (int row in GetNearestActualRows(visibleRow))
			{
				if (SetCellCheck != null)
				{
					SetCellCheck(this, new CellCheckEventArgs(row, value));
				}
			}
			if (groupColumn != null)
			{
				BuildRows();
			}
		}

		#endregion

		/// <summary>
		/// Repaints the rows after the owner changed what they show.
		/// </summary>
		public void CustomInvalidate()
		{
			Invalidate();
		}

		#region Events raised for the model

		internal void RaiseGetCell(GetCellEventArgs e)
		{
			if (GetCell != null)
			{
				GetCell(this, e);
			}
		}

		/// <summary>
		/// The grid's users say nothing of a cell beyond its value: no button, no highlight.
		/// </summary>
		internal void RaiseGetCellInfo(GetCellInfoEventArgs e)
		{
		}

		internal void RaiseGetCellCheck(CellCheckEventArgs e)
		{
			if (GetCellCheck != null)
			{
				GetCellCheck(this, e);
			}
		}

		#endregion

		#region Painting and input

		private void UpdateScrollSize()
		{
			int width = 0;
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				width = Math.Max(width, column.Offset + column.Width);
			}
			AutoScrollMinSize = new Size(width, HeaderHeight + model.DisplayRows * renderer.RowHeight);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// An owner that only invalidates the grid after adding or removing rows (the backup file
			// chooser) has its rows asked for again.
			if (GetData != null)
			{
				GetDataEventArgs data = new GetDataEventArgs();
				GetData(this, data);
				int count = 0;
				foreach (GridRegion region in data.GridRegions)
				{
					count += region.RowCount;
				}
				if (count != order.Count)
				{
					Start(true, true);
				}
			}
			Graphics g = e.Graphics;
			int scrollX = -AutoScrollPosition.X;
			int scrollY = -AutoScrollPosition.Y;
			using (Brush back = new SolidBrush(Enabled ? BackColor : UIDefaults.ColorWindowDisabled))
			{
				g.FillRectangle(back, ClientRectangle);
			}
			renderer.Font = Font;
			((GridElement)renderer).ForeColor = ForeColor;
			renderer.BackColor = BackColor;
			renderer.Size = new Size(Math.Max(ClientSize.Width, AutoScrollMinSize.Width), ClientSize.Height);

			// The rows are drawn below the header; GridRenderer works in viewport space.
			Rectangle viewPort = new Rectangle(scrollX, scrollY, ClientSize.Width, ClientSize.Height - HeaderHeight);
			g.TranslateTransform(0, HeaderHeight);
			renderer.Render(g, viewPort, Enabled);
			g.ResetTransform();

			hotSpots.Clear();
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				Rectangle bounds = new Rectangle(column.Offset - scrollX, 0, column.Width, HeaderHeight);
				GridCellPainter._DrawColumnHeader(g, bounds, Font, column, false, canFilter, Enabled, false);
				HotSpot heading = new HotSpot(bounds, HitRegionShape.Heading, Point.Empty, column);
				heading.Released += new HotSpotHandler(HeadingReleased);
				hotSpots.Add(heading);
			}
			if (border3DStyle != Border3DStyle.Flat)
			{
				ControlPaint.DrawBorder3D(g, ClientRectangle, border3DStyle);
			}
		}

		private void HeadingReleased(object sender, HotSpotEventArgs e)
		{
			Column2 column = (Column2)e.Item.Data;
			if (canFilter && column.CanFilter && e.Click.X >= e.Item.Area.Right - 16)
			{
				DropDownEventArgs args = new DropDownEventArgs(column.Column);
				if (DropDown != null)
				{
					DropDown(this, args);
				}
				ShowFilterMenu(column, args.Values, new Point(e.Item.Area.Right - 16, e.Item.Area.Bottom));
				return;
			}
			if (!canSort || !column.CanSort)
			{
				return;
			}
			Sorting next = column._GetSorting() == Sorting.Ascending ? Sorting.Descending : Sorting.Ascending;
			foreach (Column2 c in model.ColumnCollection.Columns)
			{
				c._SetSorting(Sorting.None);
			}
			column._SetSorting(next);
			SortOrder(column);
			BuildRows();
		}

		/// <summary>
		/// The filter box: "(All)" and the owner's values; the one chosen becomes the column's filter.
		/// </summary>
		private void ShowFilterMenu(Column2 column, IList values, Point location)
		{
			ContextMenu menu = new ContextMenu();
			List<object> choices = new List<object>();
			choices.Add(null);
			if (values != null)
			{
				foreach (object value in values)
				{
					choices.Add(value);
				}
			}
			foreach (object choice in choices)
			{
				object value = choice;
				menu.MenuItems.Add(value == null ? "(All)" : value.ToString(), delegate
				{
					column._SetFilter(value);
					if (Filter != null)
					{
						Filter(this, new FilterEventArgs(column.Column, value));
					}
					Invalidate();
				});
			}
			menu.Show(this, location);
		}

		private int HitRow(Point location)
		{
			if (location.Y < HeaderHeight)
			{
				return -1;
			}
			int row = (location.Y - HeaderHeight - AutoScrollPosition.Y) / renderer.RowHeight;
			return row < model.DisplayRows ? row : -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (e.Y < HeaderHeight)
			{
				hotSpots.OnMouseDown(e.X, e.Y);
				return;
			}
			int visible = HitRow(e.Location);
			if (visible < 0)
			{
				return;
			}
			RowInfo info = model[visible];
			if (ShowCheckboxes && e.X - AutoScrollPosition.X < CheckBoxWidth)
			{
				bool value = info.RowType == RowType.Row ? !IsChecked(info.ActualRow) : info.SubRowCheckCount != info.SubRowCount;
				SetChecked(visible, value);
				Invalidate();
				return;
			}
			if (info.RowType != RowType.Row)
			{
				if (info.RowType == RowType.ExpandedSubGroup)
				{
					collapsedGroups[info.Text] = true;
				}
				else
				{
					collapsedGroups.Remove(info.Text);
				}
				BuildRows();
				return;
			}
			SelectRow(info.ActualRow);
			int x = e.X - AutoScrollPosition.X;
			foreach (Column2 column in model.ColumnCollection.Columns)
			{
				if (x >= column.Offset + column.Width - 16 && x < column.Offset + column.Width)
				{
					GetCellInfoEventArgs cellInfo = new GetCellInfoEventArgs(column.Column, info.ActualRow);
					RaiseGetCellInfo(cellInfo);
					if (cellInfo.HasButton && ButtonClick != null)
					{
						ButtonClick(this, new CellEventArgs(column.Column, info.ActualRow));
					}
				}
			}
		}

		private void SelectRow(int actualRow)
		{
			if (actualRow == selectedActualRow)
			{
				return;
			}
			SelectedActualRow = actualRow;
			if (RowChange != null)
			{
				RowChange(this, new RowEventArgs(actualRow));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Y < HeaderHeight)
			{
				hotSpots.OnMouseUp(e.X, e.Y);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			int visible = HitRow(e.Location);
			if (visible >= 0 && model[visible].RowType == RowType.Row && RowDoubleClick != null)
			{
				RowDoubleClick(this, new RowEventArgs(model[visible].ActualRow));
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int visible = model.LastSelectedRowIndex;
			int next = e.KeyCode == Keys.Down ? visible + 1 : e.KeyCode == Keys.Up ? visible - 1 : -1;
			if (next >= 0 && next < model.DisplayRows && model[next].RowType == RowType.Row)
			{
				SelectRow(model[next].ActualRow);
				EnsureRowIsVisible(next);
			}
		}

		#endregion
	}
}
