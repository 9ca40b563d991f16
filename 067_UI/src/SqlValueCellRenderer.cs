/*
 * Renders a FieldChangeInfo grid cell as SQL-style text, using colours that encode its state.
 * FormatCellValue turns the value into display text and reports whether it is numeric. RenderCell
 * picks the background from the selection, the row parity and IsBefore, and picks the foreground
 * from the unknown and changed flags. It then replaces the cell value with the formatted string
 * before the base renderer draws it.
 */
using System;
using System.Drawing;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.LogRescue.UI;
using ZalriLio.Windows.Forms;

internal class SqlValueCellRenderer : DefaultGridCellRenderer
{
	public SqlValueCellRenderer()
	{
		this.HighlightOverridden = true;
	}

	public static string FormatCellValue(FieldChangeInfo cell, out bool numeric)
	{
		numeric = false;
		// The order of checks matters: a row-change cell shows [DELETED] even when it is also
		// unknown.
		if (cell.IsRowChange)
			return "[DELETED]";

		if (cell.IsUnknown)
			return "[UNKNOWN]";

		object value = cell.Value;
		if (value == null)
			return "NULL";

		if (value is byte[])
			return RescueUtilities.BytesToText((byte[]) value);

		if (value is ImageLOBExtract)
			return RescueUtilities.BytesToText(((ImageLOBExtract) value).Value);

		if (value is TextLOBExtract)
		{
			string text = ((TextLOBExtract) value).Value;
			if (text != null)
			{
				// For Unicode columns, Length is halved before comparing it with the character
				// count. For example, a Unicode Length of 200 with 80 extracted characters gives
				// 100 > 80, so "..." is appended.
				if (cell.IsUnicode && ((TextLOBExtract) value).Length/2 > text.Length
				    || !cell.IsUnicode && ((TextLOBExtract) value).Length > text.Length)
					text = text + "..."; // eliding the text
			}
			return text == null ? "NULL" : "'" + text + "'";
		}

		// Every value type, including bool and DateTime, is flagged numeric and is therefore
		// right-aligned by RenderCell.
		if (value is ValueType)
			numeric = true;
		return SqlValueHelper.ToSQLValue(value, false, false);
	}

	public override void RenderCell(LightweightGrid grid, RowInfo rowInfo, Graphics g, Rectangle bounds,
			bool highlightSelection, GetCellEventArgs cellEvent, GetCellInfoEventArgs cellInfoEvent)
	{
		FieldChangeInfo dataColumnValue = DefaultCell;
		bool isBlank = false;
		TextHorizontalAlignment = Horizontal.Left;
		if (cellEvent.Value is FieldChangeInfo)
			dataColumnValue = (FieldChangeInfo)cellEvent.Value;
		else
			isBlank = true;

		bool selected = rowInfo.Selected;
		if (selected && highlightSelection != false)
			Background = ColorUtils.MidPoint(UIDefaults.ColorHighlight, UIDefaults.ColorWindow);
		else
		{
			if (cellInfoEvent.Row % 2 == 0)
				Background = dataColumnValue.IsBefore ? RowColors.OrangeBlend : RowColors.WindowBackground;
			else
				Background = dataColumnValue.IsBefore ? RowColors.OrangeMixLight : RowColors.LightControlMix;
		}

		if (isBlank)
			Foreground = UIDefaults.ColorWindowTextDisabled;
		else
		{
			// Unknown row changes skip the red colour and fall through to the IsChanged test.
			if (dataColumnValue.IsUnknown && !dataColumnValue.IsRowChange)
				Foreground = RowColors.Red;
			else if (dataColumnValue.IsChanged)
				Foreground = RowColors.Blue;
			else
				Foreground = UIDefaults.ColorWindowText;
		}

		if (isBlank)
		{
			// Because cellEvent.Value is replaced, the base renderer draws this text instead of
			// the original object.
			cellEvent.Value = "-";
			TextHorizontalAlignment = Horizontal.Center;
		}
		else
		{
			bool numeric = false;
			cellEvent.Value = FormatCellValue(dataColumnValue, out numeric);
			TextHorizontalAlignment = numeric ? Horizontal.Right : Horizontal.Left;
		}

		base.RenderCell(grid, rowInfo, g, bounds, highlightSelection, cellEvent, cellInfoEvent);
	}

	/// <summary>
	/// Fallback used for cells whose value isn't a FieldChangeInfo, so the colour logic still has a
	/// value to read.
	/// </summary>
	private static readonly FieldChangeInfo DefaultCell = default(FieldChangeInfo);
}
