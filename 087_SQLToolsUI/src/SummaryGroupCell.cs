using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Synchronization;

/// <summary>
/// A DataGridViewCell that stores a SummaryGroup.
/// </summary>
internal sealed class SummaryGroupCell : DataGridViewCell
{

	private Font m_Font;

    /// <summary>
    /// Creates an instance of SummaryGroupCell without any SummaryGroup assocaited.
    /// </summary>
	public SummaryGroupCell()
	{
	}

    /// <summary>
    /// Creates an instance of a SummaryGroupCell holding a particular SummaryGroup.
    /// </summary>
    /// <param name="group">The SummaryGroup contained in the cell.</param>
	public SummaryGroupCell(SummaryGroup group)
		: this(group, SummaryGroup.GetRegularFont())
	{
	}

    /// <summary>
    /// Creates an instance of a SummaryGroupCell holding a particular SummaryGroup, using specified font.
    /// </summary>
    /// <param name="group">The SummaryGroup contained in the cell.</param>
    /// <param name="font">The font to be used when drawing this group in the cell.</param>
	public SummaryGroupCell(SummaryGroup group, Font font)
	{
		// The group is held as the cell's Value, and painting and sizing cast it straight back, so
		// Value must be a SummaryGroup for rows with an index.
		Value = group;
        m_Font = font;
	}

    /// <summary>
    /// Gets or sets the font used when drawing the group in the cell.
    /// </summary>
    internal Font CellFont
    {
        get { return m_Font; }
        set
        {
            // Null and an equal font are ignored, so a cell never loses its font and does not
            // repaint when nothing changed.
            if (value == null || ((m_Font != null) && (value.Equals(m_Font))))
                return;
            m_Font = value;
            this.RefreshDataGridViewCell();
        }
    }

	/// <summary>
	/// Gets the datatype of the cells formatted value.
	/// </summary>
	public override Type FormattedValueType
	{
		get { return typeof(string); }
	}

	/// <summary>
	/// Gets the datatype of the cell's value.
	/// </summary>
	public override Type ValueType
	{
		get
		{
			// The base type wins when it is set; SummaryGroup is only the fallback.
			return base.ValueType ?? typeof(SummaryGroup);
		}
	}

	/// <summary>
	/// Gets what to fill the cell with by default when adding a new row.
	/// </summary>
	public override object DefaultNewRowValue
	{
		get { return String.Empty; }
	}

	/// <summary>
	/// Gets the value, in a format that can be displayed.
	/// </summary>
	/// <param name="value">The value to format</param>
	/// <param name="rowIndex">The row index of the cell whose value we're returning.</param>
	/// <param name="cellStyle">The cells style.</param>
	/// <param name="valueTypeConverter">A TypeConverter which can convert from this cell's ValueType to a string.</param>
	/// <param name="formattedValueTypeConverter">A TypeConverter which can convert from string to the cell's ValueType.</param>
	/// <param name="context">Indicates why this is necessary.</param>
	/// <returns></returns>
	protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
		TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
		DataGridViewDataErrorContexts context)
	{
		// The formatted value is always the group title; a value that is not a SummaryGroup throws
		// here.
		var group = (SummaryGroup) value;
		return group.GroupTitle;
	}

	private void RefreshDataGridViewCell()
	{
        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(ColumnIndex, this.RowIndex);
        }
	}

	/// <summary>
	/// Called when the cell is trying to calculate its preferred size, perhaps for autoresizing the column.
	/// </summary>
	/// <param name="graphics">The Graphics object to calculate the size from.</param>
	/// <param name="cellStyle">The DataGridViewCellStyle used to draw the cell.</param>
	/// <param name="rowIndex">The index of the row.</param>
	/// <param name="constraintSize">A constraing size for the calculation. (unused)</param>
	/// <returns></returns>
	protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
	{
		Size cellSize = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
		// Shared or template cells have no group to measure, so they get the base size only.
		if (RowIndex < 0)
		{
			return cellSize;
		}

		var group = (SummaryGroup) Value;
		if (group.Image != null)
		{
			// Reserves the icon plus 8 pixels of padding; without an icon a fixed 20-pixel indent
			// is reserved, matching Paint. For example, a 16-pixel icon adds 24.
			cellSize.Width = cellSize.Width + (8 + group.Image.Size.Width);
			cellSize.Height = Math.Max(cellSize.Height, group.Image.Height);
		}
		else
		{
			cellSize.Width += 20;
		}
        // Uses CellFont rather than the cell style's font; a cell built with the parameterless
        // constructor has no font set here.
        SizeF textSize = graphics.MeasureString(group.GroupTitle, CellFont);
		return new Size(cellSize.Width + (int) textSize.Width + 5,
		                Math.Max(cellSize.Height, (int) textSize.Height));
	}

	/// <summary>
	/// Called when the cell is being painted.
	/// </summary>
	/// <param name="graphics">The graphics object to draw on.</param>
	/// <param name="clipBounds">The clipping bounds for the graphics object.</param>
	/// <param name="cellBounds">The bounds for the cell.</param>
	/// <param name="rowIndex">The row index of this cell.</param>
	/// <param name="cellState">The DataGridViewElementStates of this cell.</param>
	/// <param name="value">The Value to paint.</param>
	/// <param name="formattedValue">The FormattedValue to paint.</param>
	/// <param name="errorText">The error text to paint.</param>
	/// <param name="cellStyle">The cells style.</param>
	/// <param name="advancedBorderStyle">The advanced border style.</param>
	/// <param name="paintParts">What part of the cell to paint.</param>
	protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
	                              DataGridViewElementStates cellState, object value, object formattedValue,
	                              string errorText, DataGridViewCellStyle cellStyle,
	                              DataGridViewAdvancedBorderStyle advancedBorderStyle,
	                              DataGridViewPaintParts paintParts)
	{
		if ((cellState & DataGridViewElementStates.Visible) == 0)
		{
			return;
		}
		// Drawing uses cell-relative coordinates from here on, and the transform and clip are
		// reset at the end so the grid's later painting is not offset.
		graphics.SetClip(clipBounds);
		graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

		bool selected = (cellState & DataGridViewElementStates.Selected) != DataGridViewElementStates.None;
		Color cellBackgroundColor = selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
		Brush cellBackgroundBrush = SystemBrushes.FromSystemColor(cellBackgroundColor);
		Brush cellForeGroundBrush =
			SystemBrushes.FromSystemColor(selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor);

		//Fill in bg.
		graphics.FillRectangle(cellBackgroundBrush,
		                       new Rectangle(0, 0, cellBounds.Width, cellBounds.Height));
		int imageWidth;

		//Paint the icon.
		var group = (SummaryGroup)value;
		if (group.Image != null)
		{
			Image image = group.Image;
			image = UsefulFunctions.MakeImageTransparent(image, cellBackgroundColor);
			float drawnWidth;
			// Images not at 96 DPI are drawn at 90% of their pixel size. For example, a 16x16
			// image is drawn at 14.4x14.4. Vertical centering still uses the original image
			// height.
			if (image.HorizontalResolution != 96)
			{
				drawnWidth = image.Width * 0.9F;
				graphics.DrawImage(image, 4F, (cellBounds.Height - group.Image.Height) / 2F, drawnWidth,
				                   image.Height * 0.9F);
			}
			else
			{
				drawnWidth = image.Width;
				graphics.DrawImage(image, 4, (cellBounds.Height - group.Image.Height) / 2);
			}
			image.Dispose();
			// The text starts after the drawn icon plus 8 pixels, or at 20 when there is no icon,
			// in line with GetPreferredSize.
			imageWidth = (int) drawnWidth + 8;
		}
		else
		{
			imageWidth = 20;
		}


		//Paint the text.
        string s = (string) formattedValue;
        SizeF textSize = graphics.MeasureString(s, CellFont);
        graphics.DrawString(s, CellFont, cellForeGroundBrush,
		                    imageWidth, (cellBounds.Height - textSize.Height) / 2);

		graphics.ResetTransform();
		graphics.ResetClip();
	}

	/// <summary>
	/// Clones the current cell.
	/// </summary>
	/// <returns>A clone of the cell.</returns>
	public override object Clone()
	{
		var clone = (SummaryGroupCell) base.Clone();
		// Cloning shares the same Font instance rather than creating a new one.
		clone.m_Font = m_Font;
		return clone;
	}
}
