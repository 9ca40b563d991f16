using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    /// <summary>
    /// Image cell whose Value is an IDifferenceRow: it draws the object type's image followed by
    /// the object's fully qualified name.
    /// </summary>
    internal sealed class DataGridViewObjectCell : DataGridViewImageCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var row = value as IDifferenceRow;
            return row == null ? null : ObjectTypeDescription.GetDescription(row)?.ObjectTypeImage;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            var row = value as IDifferenceRow;
            if (row == null || (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
            {
                return;
            }
            int textLeft = cellBounds.X + 4;
            var image = formattedValue as Image;
            if (image != null)
            {
                graphics.DrawImage(image, textLeft, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
                textLeft += image.Width + 4;
            }
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            var textBounds = new Rectangle(textLeft, cellBounds.Y, cellBounds.Right - textLeft, cellBounds.Height);
            TextRenderer.DrawText(graphics, DifferenceUtils.GetFullyQualifiedName(row), cellStyle.Font, textBounds,
                selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
