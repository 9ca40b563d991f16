/*
 * An image cell for the severity column that shows a coloured warning icon followed by the
 * severity name. The value accepted by SetValue is cached in m_Severity, which Paint,
 * GetPreferredSize and clipboard copying read. GetFormattedValue turns the value into a DPI-scaled
 * icon that the base class draws blended with the background. The cell is always read-only, and
 * new rows default to Low.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
	internal class ParserMessagesSeverityGridCell : VistaCompatiableTransparentDataGridViewImageCell
	{
		private WarningSeverity m_Severity;

		public override Type ValueType
		{
			get
			{
				// Falls back to WarningSeverity when the base reports no value type.
				return base.ValueType ?? typeof (WarningSeverity);
			}
		}

		public override object DefaultNewRowValue
		{
			get
			{
				return WarningSeverity.Low;
			}
		}

		public override bool ReadOnly
		{
			get
			{
				return true;
			}
		}

		public override object Clone()
		{
			ParserMessagesSeverityGridCell cell = (ParserMessagesSeverityGridCell)base.Clone();
			// Carries the cached severity over so the clone paints and copies the same name.
			cell.m_Severity = m_Severity;
			return cell;
		}

		protected override bool SetValue(int rowIndex, object value)
		{
			// The severity is cached only after the base accepts the value, and the cast requires
			// a WarningSeverity, such as the one ParserMessagesGridRow.CreateCells stores.
			if (base.SetValue(rowIndex, value))
			{
				m_Severity = (WarningSeverity)value;
				return true;
			}
			return false;
		}

		protected override object GetClipboardContent(int rowIndex, bool firstCell, bool lastCell, bool inFirstRow, bool inLastRow, string format)
		{
			// Returns the severity name and a tab for every requested format, keeping copied rows
			// tab-separated.
			return m_Severity.ToString() + "\t";
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			Image image = GetImageForSeverity((WarningSeverity)value);
			return ZalriLio.Honeycomb.Winforms.ScreenResolution.DpiConversions.Scale(image);
		}

		protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
		{
			// Size addition grows both dimensions. For example, a base of 20x20 plus text
			// measuring 40x13 gives 60x33, then 70x33 after the 10 extra pixels.
			SizeF sev = graphics.MeasureString(m_Severity.ToString(), DataGridView.Font);

			Size newSize = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize) + sev.ToSize();
			newSize.Width += 10;

			return newSize;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

			if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0)
			{
				// The name starts 4 pixels right of the icon and 4 below the cell's top edge.
				graphics.DrawString(m_Severity.ToString(), DataGridView.Font, SystemBrushes.WindowText, cellBounds.X + ((Image)FormattedValue).Width + 4, cellBounds.Y + 4);
			}
		}

		private static Image GetImageForSeverity(WarningSeverity severity)
		{
			// A value outside the four listed severities throws, and that exception surfaces from
			// GetFormattedValue while the cell is being formatted.
			switch (severity)
			{
				case WarningSeverity.High:
					return HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Red);
				case WarningSeverity.Medium:
					return HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Orange);
				case WarningSeverity.Low:
					return HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Blue);
				case WarningSeverity.Information:
					return HoneycombImageCache.GetImage(HoneycombImage.warning_16x16, Hue.Black);
				default:
					throw new ArgumentException("Unexpected Enum value in WarningSeverity");
			}
		}
	}
}
