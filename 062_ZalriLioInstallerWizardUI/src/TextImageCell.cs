/*
 * Draws a grid cell whose value is a TextImagePair: an optional image at the top-left of the
 * content area, then text cut off with an ellipsis. Paint and GetPreferredSize apply the same
 * layout offsets, the image width plus 2 pixels left of the text and a 1 or 2 pixel top gap chosen
 * by the wrap mode, so measured sizes fit what is painted.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI
{
    class TextImageCell : DataGridViewCell
    {
        /// <summary>
        /// DataGridViewCell.BorderWidths returns a Rectangle whose Left, Top, Width and Height hold
        /// the left, top, right and bottom border widths, so they map to PaddingEx in that order.
        /// </summary>
        protected PaddingEx BorderPadding(DataGridViewAdvancedBorderStyle advancedBorderStyle)
        {
            var myBorderWidths = BorderWidths(advancedBorderStyle);
            return new PaddingEx(myBorderWidths.Left,
                                 myBorderWidths.Top,
                                 myBorderWidths.Width,
                                 myBorderWidths.Height);
        }
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.Border);
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            var bounds = cellBounds - BorderPadding(advancedBorderStyle);

            var pair = value as TextImagePair;

            var isSelected = (cellState & DataGridViewElementStates.Selected) != 0;
            // The interior is filled even when the value is not a pair, so an empty cell still
            // shows the selection or normal back colour.
            using (var brush = new SolidBrush(isSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                graphics.FillRectangle(brush, bounds);
            }

            if (pair == null)
            {
                return;
            }

            bounds -= new PaddingEx(cellStyle.Padding);

            var image = pair.Image;
            var text = pair.Text;
            if (image != null)
            {
                var imageBounds = new Rectangle(bounds.Left,
                                                bounds.Top,
                                                image.Width,
                                                image.Height);
                graphics.DrawImage(image, imageBounds);
            }

            // Top offset for the text: 1 pixel when wrapping is on, 2 otherwise.
            var popWrapMode = cellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;

            // A 16-pixel-wide image shifts the text 18 pixels right, leaving a 2-pixel gap;
            // without an image the text starts at the left edge.
            var textBounds = bounds - new PaddingEx(image != null ? image.Width + 2 : 0,
                                                    popWrapMode,
                                                    0,
                                                    0);
            var flags = TextFormatFlags.EndEllipsis;
            TextRenderer.DrawText(graphics,
                                  text,
                                  cellStyle.Font,
                                  textBounds,
                                  isSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                                  flags);
        }
        public override Type FormattedValueType
        {
            get
            {
                return typeof(TextImagePair);
            }
        }
        override protected Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            // Reads the row's stored value, not a formatted one.
            var pair = GetValue(rowIndex) as TextImagePair;
            // -1 indicates that we can't calculate internal ratio (need to fill) - otherwise minimum size is returned
            if (pair == null)
            {
                return new Size(-1, -1);
            }

            // Text is measured on one line in the style font, then the same image and top offsets
            // Paint uses and the cell style padding are added.
            Size textSize = TextRenderer.MeasureText(graphics, pair.Text, cellStyle.Font);
            var popWrapMode = cellStyle.WrapMode == DataGridViewTriState.True ? 1 : 2;
            textSize = PaddingUtils.AddPadding(textSize, new Padding(pair.Image != null ? pair.Image.Width + 2 : 0,
                                                                     popWrapMode,
                                                                     0,
                                                                     0));
            textSize = PaddingUtils.AddPadding(textSize, cellStyle.Padding);
            return textSize;

        }
    }
}
