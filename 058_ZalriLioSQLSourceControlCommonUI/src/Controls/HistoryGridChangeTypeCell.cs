using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// Shows a history change as its icon followed by its description.
    /// </summary>
    internal class HistoryGridChangeTypeCell : DataGridViewTextBoxCell
    {
        private const int c_ImageMargin = 2;

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
                                                     TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var change = value as HistoryChange;
            return change == null ? string.Empty : change.GetDescription();
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
                                      object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                      DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var change = value as HistoryChange;
            var image = change == null ? null : UiUtils.GetImageFor(change.BasicType, change.IsDataChange());
            if (image != null)
            {
                // The text starts after the icon.
                cellStyle.Padding = new Padding(image.Width + 2 * c_ImageMargin, 0, 0, 0);
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            if (image != null)
            {
                graphics.DrawImage(image, cellBounds.X + c_ImageMargin, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
            }
        }
    }
}
