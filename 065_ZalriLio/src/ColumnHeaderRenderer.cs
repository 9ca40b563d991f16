/*
 * Paints a grid's column header strip and registers the mouse regions that sit over it. Render
 * fills the background, moves the viewport to y = 0 and hands each column that overlaps it to
 * GridCellPainter. BuildHotSpots adds regions for each column: a heading, a filter box when the
 * column can filter, and a move grip when the flag exposed as Visible is set. It then adds
 * splitter regions in a second pass. The handlers on those regions act on the grid carried in the
 * event args. Both methods use the column collection and options set through properties, and both
 * return early when there are no columns.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.LogRescue.Grid;
using ZalriLio.Windows.Forms;

internal class ColumnHeaderRenderer: GridElement
{
	private ColumnCollection grid;
	/// <summary>
	/// Read and written through Visible. It decides whether grip regions are built, and it is ANDed
	/// with EnableSelectionAnimation to give the painter's last argument.
	/// </summary>
	private bool useDoubleBuffering;

	private ColumnOptions renderContext = new ColumnOptions();
	
	public ColumnHeaderRenderer()
	{
	}


	internal ColumnOptions Options
	{
		get { return renderContext; }
		set { renderContext = value; }
	}

	/// <summary>
	/// Because this uses `new`, code that holds this object as a GridElement reaches the base
	/// member and never touches this field.
	/// </summary>
	public new bool Visible
	{
		get { return useDoubleBuffering; }
		set { useDoubleBuffering = value; }
	}

	public override void Render(Graphics g, Rectangle viewPort, bool enabled)
	{
		// A disabled header is filled with the fixed disabled window colour instead of BackColor.
		Brush background = new SolidBrush(enabled ? this.BackColor : UIDefaults.ColorWindowDisabled);
		g.FillRectangle(background, 0, 0, this.Size.Width, this.Size.Height);
		background.Dispose();
        
		// The canvas pretends it's at the top of the viewport, scrolling is dealt with by the regions
		viewPort.Offset(0, -viewPort.Y);

		if (grid == null || grid.Columns == null)
		{
			return;
		}

		foreach (Column2 column in grid.Columns)
		{
			RenderColumn(g, viewPort, column, enabled);
		}
	}

	private void RenderColumn(Graphics g, Rectangle viewPort, Column2 column, bool enabled)
	{
		// The column spans its full x range in header coordinates. For example, Location 120 and
		// Width 80 give 120..200. Against a viewport at X 100 with width 50 this overlaps, so it
		// is painted.
		Rectangle rectColumn = new Rectangle(column.Location, 0, column.Width, this.Height);

		if (rectColumn.IntersectsWith(viewPort))
		{
			// Moves the column into on-screen x. In the example above, 120 − 100 places it at x =
			// 20.
			rectColumn.Offset(-viewPort.X, 0);
			GridCellPainter.RenderColumn(g, rectColumn, this.Font, column, column.Runs, renderContext.Theme, enabled, useDoubleBuffering && renderContext.EnableSelectionAnimation);
		}
	}


	public ColumnCollection Columns
	{
		get { return grid; }
		set { grid = value; }
	}

	public override void CalculateLayout()
	{
		if (grid != null) grid.CalculateLayout();
	}

	#region Interaction

	/// <summary>
	/// Pressing a heading starts a column drag at once, using the Column2 stored as the hot spot's
	/// Data.
	/// </summary>
	private void HeadingDragStart(object cookie, HotSpotEventArgs e)
	{
		e.Grid.StartColumnDrag();
		e.Grid.DoColumnDrag((Column2) e.Item.Data, false);
	}

	private void HeadingDragEnd(object cookie, HotSpotEventArgs e)
	{
		e.Grid.EndColumnDrag();
		grid.MoveColumn((Column2) null);
		((Control)e.Grid).Invalidate();
	}

	private void HeadingClick(object cookie, HotSpotEventArgs e)
	{
		e.Grid.EndColumnDrag();
		Column2 clickedColumn = e.Item.Data as Column2;
		// A click on a Scored column only clears that flag. Otherwise the column is selected, but
		// only when HeterogeneousRows is set.
		if (clickedColumn.Scored)
			clickedColumn.Scored = false;
		else if (renderContext.HeterogeneousRows)
			e.Grid.DoColumnSelect(clickedColumn);
	}

	private void HeadingMouseDown(object sender, HotSpotEventArgs e)
	{
		e.Grid.UpdateActiveItem((Column2) e.Item.Data);
	}

	private void HeadingMouseMove(object cookie, HotSpotEventArgs e)
	{
		e.Grid.UpdateCursor(Cursors.VSplit);
	}

	private void HeadingMouseLeave(object sender, HotSpotEventArgs e)
	{
		e.Grid.ResetCursor();
	}

	private void FilterMouseUp(object cookie, HotSpotEventArgs e)
	{
		e.Grid.ShowColumnFilter((Column2) e.Item.Data);
	}

	private void FilterMouseEnter(object cookie, HotSpotEventArgs e)
	{
		((Column2) e.Item.Data).SetHighDetailFilter(true);
		((Control) e.Grid).Invalidate();
	}

	private void FilterMouseLeave(object cookie, HotSpotEventArgs e)
	{
		((Column2) e.Item.Data).SetHighDetailFilter(false);
		((Control) e.Grid).Invalidate();
	}

	private void MoveMouseDown(object cookie, HotSpotEventArgs e)
	{
		e.Grid.UpdateCursor(Cursors.SizeAll);
	}

	private void MoveMouseUp(object cookie, HotSpotEventArgs e)
	{
		e.Grid.ResetCursor();
	}

	public void BuildHotSpots(HotSpotCollection layout, Rectangle viewPort)
	{
		if (grid == null || grid.Columns == null)
		{
			return;
		}
        
		foreach (Column2 column in grid.Columns)
		{
			// Headings
			int left = column.Location - viewPort.X;
			// Uses the header's own Location.Y, so the region is in the layout's coordinate space
			// rather than header-local space.
			Rectangle rectHeading = new Rectangle(left, this.Location.Y, column.Width, this.Height);
			HotSpot item;
			// HotSpotCollection.HitTest adds this translation point to the mouse position it
			// passes to handlers.
			item = new HotSpot(rectHeading, HitRegionShape.Heading,
				new Point(viewPort.X, -this.Location.Y),
				column);
			item.Pressed += new HotSpotHandler(this.HeadingDragStart);
			item.Released += new HotSpotHandler(this.HeadingClick);
			layout.Add(item);

			// Filtering box
			if (column.CanFilter)
			{
				// A 13×13 box placed 16 px in from the heading's right edge and 2 px down. A
				// heading ending at x = 200 gives a box covering 184..197. It is added after the
				// heading, so it wins where they overlap.
				Rectangle filterBox = new Rectangle(rectHeading.Right - 16, rectHeading.Top + 2, 13, 13);
				item = new HotSpot(filterBox, HitRegionShape.Handle, new Point(-viewPort.X, -this.Location.Y), column);
				item.Pressed += new HotSpotHandler(this.FilterMouseUp);
				item.Activated += new HotSpotHandler(this.FilterMouseEnter);
				item.Deactivated += new HotSpotHandler(this.FilterMouseLeave);
				layout.Add(item);
			}

			if (useDoubleBuffering)
			{
				// A 6 px strip starting 3 px inside the heading's left edge. It is added after the
				// heading, so hits here reach the grip handlers rather than the heading's.
				Rectangle rectMove = new Rectangle(
					rectHeading.X + 3, rectHeading.Y, 6, rectHeading.Height);
				item = new HotSpot(rectMove, HitRegionShape.Grip, new Point(viewPort.X, -this.Location.Y), column);
				item.Activated += new HotSpotHandler(this.MoveMouseDown);
				item.Deactivated += new HotSpotHandler(this.MoveMouseUp);
				item.Pressed += new HotSpotHandler(this.HeadingDragStart);
				item.Released += new HotSpotHandler(this.HeadingDragEnd);
				layout.Add(item);
			}
		}

		// Splitters are added only after every heading, filter box and grip. HitTest scans from
		// the end of the list, so a splitter takes precedence wherever it overlaps a neighbouring
		// column.
		foreach (Column2 column in grid.Columns)
		{
			// Splitters
			int left = column.Location + column.Width - 4 - viewPort.X;
			Rectangle rectSplitter = new Rectangle(left, this.Location.Y, 8, this.Height);
			HotSpot item;
			item = new HotSpot(rectSplitter, HitRegionShape.Handle, new Point(viewPort.X, -this.Location.Y), column);
			item.Pressed += new HotSpotHandler(this.HeadingMouseDown);
			item.Activated += new HotSpotHandler(this.HeadingMouseMove);
			item.Deactivated += new HotSpotHandler(this.HeadingMouseLeave);
			layout.Add(item);
		}
	}

	#endregion
}
