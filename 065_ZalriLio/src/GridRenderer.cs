using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.LogRescue.Grid;
using ZalriLio.Windows.Forms;

/// <summary>
/// Renders the rows of a grid.
/// </summary>
internal class GridRenderer : GridElement
{
	private int rowHeight = 20;
	private GridCellRendererManager renderers;
	private LightweightGrid grid;
	private GridModel model;
	private bool showCheckBoxes = false;
	private bool showGridLines = false;
	/// <summary>
	/// This hides the base field. GridElement.Visible and this Visible hold separate values, and
	/// the one used depends on the static type of the reference.
	/// </summary>
	private bool visible = false;
	/// <summary>
	/// This also hides the base colour. DrawRow paints text with base.ForeColor, not with this
	/// value.
	/// </summary>
	private Color foreColor = Color.Red;
	private bool highlightSelected = true;


	public GridRenderer()
	{
		renderers = new GridCellRendererManager();
		imageCache = new ImageUtils();
	}


	#region Interface



	/// <summary>
	/// The grid that this renderer will be rendering for
	/// </summary>
	internal LightweightGrid Grid
	{
		get
		{
			return this.grid;
		}
		set
		{
			this.grid=value;
		}
	}

	/// <summary>
	/// The renderer manager for each column in the grid
	/// </summary>
	public GridCellRendererManager GridCellRendererManager
	{
		get
		{
			return this.renderers;
		}
	}

	/// <summary>
	/// Whether the renderer is visible
	/// </summary>
	public new bool Visible
	{
		get
		{
			return this.visible;
		}
		set
		{
			this.visible = value;
		}
	}

	/// <summary>
	/// Whether to render the check boxes
	/// </summary>
	public bool ShowCheckBoxes
	{
		get
		{
			return this.showCheckBoxes;
		}
		set
		{
			this.showCheckBoxes = value;
		}
	}

	/// <summary>
	/// Height of row in pixels
	/// </summary>
	public int RowHeight
	{
		get
		{
			return rowHeight;
		}
		set
		{
			rowHeight=value;
		}
	}

	/// <summary>
	/// Foreground colour of the renderer
	/// </summary>
	public new Color ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			foreColor=value;
		}
	}

	/// <summary>
	/// Items in the table
	/// </summary>
	public GridModel Model
	{
		get
		{
			return this.model;
		}
		set
		{
			this.model = value;
		}
	}

	/// <summary>
	/// Whether to draw lines in-between each row as a row separator.
	/// </summary>
	public bool ShowGridLines
	{
	    get
		{
			return this.showGridLines;
		}
	    set
		{
			this.showGridLines = value;
		}
	}

	/// <summary>
	/// Whether selected rows are drawn highlighted
	/// </summary>
	public bool HighlightSelectedRows
	{
		get
		{
			return this.highlightSelected;
		}
		set
		{
			this.highlightSelected = value;
		}
	}

	#endregion


	/// <summary>
	/// Draws a row
	/// </summary>
	/// <param name="index">Index of the row</param>
	/// <param name="g">Graphics surface</param>
	/// <param name="viewPort">View port</param>
	/// <param name="enabled">Whether to draw in the enabled colours</param>
	private void DrawRow(int index, Graphics g, Rectangle viewPort, bool enabled)
	{
		// The row's position in content space is moved into viewport space. For example, index 3
		// with RowHeight 20 and viewport Top 30 gives y = 30.
		int y = (index * RowHeight) - viewPort.Top;
		int x = -viewPort.Left;
		Rectangle client = new Rectangle(0,y,Size.Width,RowHeight);
		// The row rectangle is taken before this 2 px nudge. The shifted y is used only to place
		// check boxes and overlays vertically.
		y+=2;
		// A negative index returns only after the geometry is worked out, so nothing is drawn and
		// the model is never indexed with it.
		if (index < 0)
			return;
		RowInfo row = model[index];

		switch(row.RowType)
		{
				case RowType.ExpandedSubGroup:
				case RowType.CollapsedSubGroup:
					System.Drawing.Brush fg, bg;
					if (enabled && row.Selected && highlightSelected)
					{
						fg = new SolidBrush(SystemColors.HighlightText);
						bg = new SolidBrush(SystemColors.Highlight);
					}
					else
					{
						fg = new SolidBrush(enabled ? base.ForeColor : ZalriLio.Windows.Forms.UIDefaults.ColorWindowTextDisabled);
						bg = new SolidBrush(enabled ? BackColor : ZalriLio.Windows.Forms.UIDefaults.ColorWindowDisabled);
					}
					g.FillRectangle(bg, client);
					fg.Dispose();
					bg.Dispose();
					
					if (showCheckBoxes)
					{
						ButtonState buttonState = enabled ? ButtonState.Flat : (ButtonState.Flat | ButtonState.Inactive);
						x += 2;
						// The rule is: all sub-rows checked gives a checked box, none gives an
						// empty box, and a part count gives a mixed box. A group with 0 sub-rows
						// matches the first test and shows as checked.
						if (row.SubRowCheckCount == row.SubRowCount)
						{
							buttonState |= ButtonState.Checked;
							// The box is 15 px, centred in a 16 px slot. With RowHeight 20,
							// (20-16)/2-1 = 1, so the box top is 3 px below the row top.
							ControlPaint.DrawCheckBox(g, x, y + (client.Height - 16) / 2 - 1, 15, 15, buttonState);
						}
						else if (row.SubRowCheckCount == 0)
						{
							ControlPaint.DrawCheckBox(g, x, y + (client.Height - 16) / 2 - 1, 15, 15, buttonState);
						}
						else // 1 or more rows checked
						{
							buttonState |= ButtonState.Checked;
							ControlPaint.DrawMixedCheckBox(g, x, y + (client.Height - 16) / 2 - 1, 15, 15, buttonState);
						}

						if (enabled &&
							model.IsCheckStateOverriden(index))
						{
							// A translucent black layer with alpha 100 over the box marks a check
							// state that the model reports as overridden.
							SolidBrush overlay = new SolidBrush(Color.FromArgb(100, Color.Black));
							g.FillRectangle(overlay, x, y, 15, 15);
							overlay.Dispose();
						}

						// 2 px of lead-in plus these 18 px come to 20, so the content starts 20 px
						// further right when check boxes are shown.
						x += 18;
					}
					GridCellRendererManager.DefaultSubGroup.RenderCell(Grid, row, g,
						new Rectangle(x,client.Y,client.Width - 16,client.Height), highlightSelected, null, null);
					break;
				case RowType.Row:
				{
					// The check state is asked of the model on every paint, starting from false. A
					// handler of OnCheckRow decides the value.
					CellCheckEventArgs cellCheck = new CellCheckEventArgs(row.ActualRow, false);
					model.OnCheckRow(cellCheck);
					bool check = cellCheck.Value;
					if (enabled && row.Selected && highlightSelected)
					{
						fg = new SolidBrush(SystemColors.HighlightText);
						bg = new SolidBrush(SystemColors.Highlight);
						// The highlight fill is drawn only for selected rows. Unselected rows keep
						// whatever background is already on the surface.
						g.FillRectangle(bg, client);
						bg.Dispose();
					}
					else
					{
						fg = new SolidBrush(enabled ? base.ForeColor : ZalriLio.Windows.Forms.UIDefaults.ColorWindowTextDisabled);
					}						

					if (showCheckBoxes)
					{
						ButtonState buttonState = enabled ? ButtonState.Flat : (ButtonState.Flat | ButtonState.Inactive);
						x += 2;
						

						if (check)
						{
							buttonState |= ButtonState.Checked;
						}
						ControlPaint.DrawCheckBox(g, x, y + (client.Height - 16) / 2 - 1, 15, 15, buttonState);
						if (enabled &&
							model.IsCheckStateOverriden(index))
						{
							SolidBrush overlay = new SolidBrush(Color.FromArgb(100, Color.Black));
							g.FillRectangle(overlay, x, y, 15, 15);
							overlay.Dispose();
						}
						x+=18;
					}
					foreach(Column2 col in model.ColumnCollection.Columns)
					{
						// Cells are placed by the column's own offset and moved by the horizontal
						// scroll. The check box shift in x does not apply to them.
						Rectangle rect = new Rectangle(col.Offset, client.Y, col.Width, RowHeight);
						rect.Offset(-viewPort.X, 0);
						Column actualColumn = col.Column;
						IGridCellRenderer renderer = renderers[actualColumn];
						GetCellEventArgs e = new GetCellEventArgs(actualColumn, row.ActualRow);
						GetCellInfoEventArgs ei = new GetCellInfoEventArgs(actualColumn, row.ActualRow);

						model.OnGetCell(e);
						model.OnGetCellInfo(ei);
						renderer.RenderCell(this.Grid, row, g, rect, highlightSelected, e, ei);
					}
					fg.Dispose();
					break;
				}
		}
	}

	/// <summary>
	/// Draws a cell
	/// </summary>
	/// <param name="canvas">Graphics</param>
	/// <param name="row">Row</param>
	/// <param name="fg">Foreground</param>
	/// <param name="bg">Background</param>
	/// <param name="bounds">Cell bounds</param>
	/// <param name="col">Column info</param>
	private void DrawCell(Graphics canvas, RowInfo row, System.Drawing.Brush fg, System.Drawing.Brush bg, System.Drawing.Rectangle bounds, Column2 col)
	{
		Column column = col.Column;
		// The clip is saved so it can be restored at the end. Otherwise each cell's bounds would
		// narrow the clip for every later draw.
		System.Drawing.Region originalClip = canvas.Clip;
		canvas.SetClip(bounds, System.Drawing.Drawing2D.CombineMode.Intersect);
		GetCellEventArgs e = new GetCellEventArgs(column, row.ActualRow);
		model.OnGetCell(e);
		if (e.Value != null)
		{
			GetCellInfoEventArgs ei = new GetCellInfoEventArgs(column, row.ActualRow);
			model.OnGetCellInfo(ei);
			string text = e.Value.ToString();
			// The shared GenericTypographic instance is cloned, so that changing flags and
			// trimming does not alter it for other users.
			System.Drawing.StringFormat format = (System.Drawing.StringFormat)System.Drawing.StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.LineLimit;
			format.Trimming = StringTrimming.EllipsisCharacter;
			canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			{
				if (ei.HasButton)
				{
					System.Drawing.Region prebuttonclip = canvas.Clip;
					// The right 16 px are kept for the "..." button, so the text is clipped short
					// of it.
					Rectangle newClip = new Rectangle(bounds.X, bounds.Y, bounds.Width - 16, bounds.Height);
					canvas.SetClip(newClip, System.Drawing.Drawing2D.CombineMode.Intersect);
					canvas.DrawString(text, this.Font, ei.Highlight ? bg : fg, newClip, format);
					canvas.Clip = prebuttonclip;
					Rectangle buttonRect = new Rectangle(bounds.X + bounds.Width - 16, bounds.Y + 1, 16, 16);
					ControlPaint.DrawButton(canvas, buttonRect, ButtonState.Flat);
					canvas.DrawString("...", this.Font, SystemBrushes.ControlText, buttonRect.X, buttonRect.Y);

					if (model.IsCellValueOverridden(col,row.ActualRow))
					{
						System.Drawing.Brush overlay = new SolidBrush(Color.FromArgb(100, Color.Black));
						canvas.FillRectangle(overlay, buttonRect);
					}


				}
				else
				{
					canvas.DrawString(text, this.Font, ei.Highlight ? bg : fg, bounds, format);
				}
			}
			format.Dispose();
		}
		canvas.Clip = originalClip;
	}


	/// <summary>
	/// Calculates the widest row in pixels
	/// </summary>
	/// <returns>The right edge of the widest column</returns>
	private int CalculateGridWidth()
	{
		Columns columns = model.ColumnCollection.Columns;
		int maxleft = 0;
		Column2 col;
		int columnEndPosition;
		for (int i = 0; i < columns.Count; ++i)
		{
			// Entries that are not Column2 are skipped and do not add to the width.
			col = columns[i] as Column2;
			if (col != null)
			{
				columnEndPosition = col.Offset + col.Width;
				{
					if (columnEndPosition > maxleft)
					{
						maxleft = columnEndPosition;
					}
				}
			}
		}
		return maxleft;			
	}

	/// <summary>
	/// Render a View Port into a graphics surface
	/// At the moment it paints everything every time
	/// </summary>
	/// <param name="g">Graphics surface</param>
	/// <param name="viewPort">View port</param>
	/// <param name="enabled">Whether to draw in the enabled colours</param>
	public override void Render(Graphics g, System.Drawing.Rectangle viewPort, bool enabled)
	{
		int originalLeft = viewPort.Left;
		int originalTop = viewPort.Top;
		int top = originalTop;
		int bottom = viewPort.Bottom;
		int width = viewPort.Width;
		int height = viewPort.Height;


		// subtract 1 row height because partial rows on the top of the screen
		// are hidden behind the column headers
		top -= this.RowHeight;

		// get the current row at top of screen
		int i = top / RowHeight;

		// get some row data (for 'reading' mode, this is the total no. of real rows + pad rows)
		int count = model.DisplayRows;

		// get the offset (the row is probably part-way scrolled away in the y-direction)
		int offset = top - i * RowHeight;
							
		// draw the rows
		System.Drawing.Brush separatorBrush = new SolidBrush(SystemColors.ControlDark);
		System.Drawing.Pen separatorPen = new Pen(separatorBrush);
		int j;

		// store initial values before we start iterating
		int tempTop = top;
		int tempI = i;

		// A count of zero or less goes to the no-data branch instead of drawing rows.
		if (count > 0)
		{
			// draw the rows
			for(; top<=bottom && i<count; ++i)
			{
				// The loop stops once the running top passes the viewport bottom. At Top 0 with
				// RowHeight 20, top starts at -20 and i at -1, and that row is skipped by the i>=0
				// test.
				top+=RowHeight;
				if (i>=0)
				{
					DrawRow(i, g, viewPort, enabled);
				}
			}

			// reset values before I iterate again
			top = tempTop;
			// The separator pass starts again from the same first row, so its lines match the rows
			// just drawn.
			i = tempI;

			if (ShowGridLines)
			{
				// draw separators
				for(; top<=bottom && i<count; ++i)
				{
					top+=RowHeight;
					// This is the separator's y in viewport space, at the bottom edge of row i.
					j = top - originalTop - offset;
					g.DrawLine(separatorPen, 0, j, width, j);

				}
			}


			int actualSelectedRow = model.LastSelectedRowIndex;
			if (actualSelectedRow >= 0 &&
				count > 0)
			{
				// The focus rectangle uses the last selected row's content position minus the
				// scroll. It is drawn even when that row lies outside the viewport.
				j = actualSelectedRow * RowHeight - originalTop;
				Rectangle rect = new Rectangle(0, j, width, RowHeight);
				ControlPaint.DrawFocusRectangle(g, rect);
			}
		}
		else
		{
			// Draw a "No data present" message if there are no rows
			string noDataMessage = grid.NoDataMessage;

			if (noDataMessage != null)
			{
				Font stringFont = ((Control)grid).Font;
				if (stringFont == null)
				{
					stringFont = this.Font;
				}


				// 64 px are kept in total around the message. An eighth of this, 8 px, is the gap
				// between the image and the text.
				int spaceOnEitherSideToLeaveForTheImageToFitIn = 64;

				// draw the image (if there is one)
				Image noDataImage = grid.NoDataImage;

				if (noDataImage != null &&
					!enabled
					&& grid.RenderDisabledNoDataImage)
				{
					noDataImage = imageCache.GetDisabledImage(noDataImage);
				}

				int widthOfImageAndTailoringMargin = 0;
				if (noDataImage != null)
				{
					// For example, a 32 px wide image gives 40 px reserved to the left of the
					// text. The text's measured width is also capped at 500 px.
					widthOfImageAndTailoringMargin = noDataImage.Width + (spaceOnEitherSideToLeaveForTheImageToFitIn / 8);
				}

				// measure the size of the text
				SizeF textSize = g.MeasureString(noDataMessage, 
					stringFont, new SizeF(Math.Min(width - spaceOnEitherSideToLeaveForTheImageToFitIn - widthOfImageAndTailoringMargin, 500), height - spaceOnEitherSideToLeaveForTheImageToFitIn));

				// print the text
				RectangleF rect = new RectangleF(new PointF(
					originalLeft + (widthOfImageAndTailoringMargin) + ((width - widthOfImageAndTailoringMargin) - textSize.Width ) / 2,
					top + (height - textSize.Height ) / 2), textSize);

				// The rectangle is built in content coordinates and then moved back by the left
				// and top used here. This leaves the image and text block centred in the viewport.
				rect.Offset(-originalLeft, -top);

				if (noDataImage != null)
				{
					// The image sits just left of the text and is centred vertically against it.
					g.DrawImage(noDataImage, rect.X - widthOfImageAndTailoringMargin,
						(int)(rect.Top + (rect.Height - noDataImage.Height) / 2));
				}
				Brush brush = null;
				try
				{
					brush = new SolidBrush(enabled ? grid.NoDataMessageColor : grid.NoDataMessageColorDisabled);
					g.DrawString(noDataMessage, stringFont, brush, rect);
				}
				finally 
				{
					if (brush != null)
					{
						brush.Dispose();
					}
				}

			}

		}

		// The pen was made from this brush, and both are disposed once painting is done.
		separatorBrush.Dispose();
		separatorPen.Dispose();
	}


	private ImageUtils imageCache;

}
