/*
 * A grid cell that holds a SummaryGroup as its value and draws it as the group's image followed by
 * its title. The formatted value is the group title. The preferred size adds room for the image,
 * or a fixed indent when there is none. Paint fills the background, draws the image made
 * transparent against the back colour, then draws the title vertically centred. Clone copies the
 * font reference so copies render the same way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class SummaryDataGridViewGroupCell : DataGridViewCell
    {
        private const int IMAGE_X_OFFSET = 4;
        /// <summary>
        /// Indent used in place of an image, so titles of groups without an image still start 20
        /// pixels in.
        /// </summary>
        private const int NON_IMAGE_X_OFFSET = 20;
        /// <summary>
        /// The title is measured and drawn with this font; the cell style's font is not used.
        /// </summary>
        private Font m_Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);

        public SummaryDataGridViewGroupCell(SummaryGroup group)
        {
            Value = group;
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        public override Type ValueType
        {
            // Falls back to SummaryGroup when the base cell reports no value type.
            get { return base.ValueType ?? typeof(SummaryGroup); }
        }

        public override object DefaultNewRowValue
        {
            get { return string.Empty; }
        }

        public override object Clone()
        {
            var dataGridViewCell = (SummaryDataGridViewGroupCell) base.Clone();
            dataGridViewCell.m_Font = m_Font;

            return dataGridViewCell;
        }

        protected override object GetFormattedValue(
            object value, 
            int rowIndex, 
            ref 
            DataGridViewCellStyle cellStyle, 
            TypeConverter valueTypeConverter, 
            TypeConverter formattedValueTypeConverter, 
            DataGridViewDataErrorContexts context)
        {
            // The value must be a SummaryGroup; the cast throws InvalidCastException for anything
            // else.
            var summaryGroup = ((SummaryGroup) value);
            return summaryGroup.GroupTitle;
        }

        protected override Size GetPreferredSize(
            Graphics graphics, 
            DataGridViewCellStyle cellStyle, 
            int rowIndex, 
            Size constraintSize)
        {
            var preferredSize = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);

            // For a negative row index only the base size is returned, before Value is read.
            if (RowIndex < 0)
            {
                return preferredSize;
            }

            var summaryGroup = ((SummaryGroup) Value);
            if (summaryGroup.Image != null)
            {
                // Adds 8 pixels of gap plus the image width, so a 16-pixel image adds 24. The
                // height grows to at least the image height.
                preferredSize.Width = preferredSize.Width + (8 + summaryGroup.Image.Size.Width);
                preferredSize.Height = Math.Max(preferredSize.Height, summaryGroup.Image.Height);
            }
            else
            {
                preferredSize.Width += NON_IMAGE_X_OFFSET;
            }

            var stringSize = graphics.MeasureString(summaryGroup.GroupTitle, m_Font).ToSize();
            // The width gets the title width plus 5 pixels; the height is the larger of the cell
            // and the title.
            return new Size(preferredSize.Width + stringSize.Width + 5, Math.Max(preferredSize.Height, stringSize.Height));
        }

        protected override void Paint(
            Graphics graphics, 
            Rectangle clipBounds, 
            Rectangle cellBounds, 
            int rowIndex, 
            DataGridViewElementStates cellState, 
            object value, 
            object formattedValue, string errorText, 
            DataGridViewCellStyle cellStyle, 
            DataGridViewAdvancedBorderStyle advancedBorderStyle, 
            DataGridViewPaintParts paintParts)
        {
            // Cells that are not visible are not painted at all.
            if ((cellState & DataGridViewElementStates.Visible) == 0)
            {
                return;
            }

            graphics.SetClip(clipBounds);
            // After the translation, the cell's top-left corner is (0,0) for the fill and image
            // drawing below.
            graphics.TranslateTransform(cellBounds.X, cellBounds.Y);

            var cellIsSelected = (cellState & DataGridViewElementStates.Selected) != 0;
            var backColor = cellIsSelected ? cellStyle.SelectionBackColor : cellStyle.BackColor;
            var brush = SystemBrushes.FromSystemColor(backColor);
            graphics.FillRectangle(brush, new Rectangle(0, 0, cellBounds.Width, cellBounds.Height));

            float imageWidth;
            var summaryGroup = ((SummaryGroup) value);
            if (summaryGroup.Image != null)
            {
                var image = summaryGroup.Image;
                image = DrawingUtils.MakeImageTransparent(image, backColor);
                // Images whose resolution is not 96 dpi are drawn at 90% of their pixel size. For
                // example, a 20-pixel-wide image at 120 dpi is drawn 18 pixels wide.
                if (image.HorizontalResolution != 96.0f)
                {
                    imageWidth = image.Width*0.9f;
                    // The vertical centring uses the original group image's height, not the scaled
                    // height.
                    graphics.DrawImage(image, 4, (cellBounds.Height - summaryGroup.Image.Height)/2.0f,
                                       imageWidth, image.Height*0.9f);
                }
                else
                {
                    imageWidth = image.Width;
                    graphics.DrawImage(image, 4, (cellBounds.Height - summaryGroup.Image.Height)/2.0f);
                }
                image.Dispose();
                
                // The title starts 8 pixels past the image's drawn width. For a 16-pixel image at
                // 96 dpi it starts at 24, which leaves 4 pixels after the image drawn at x 4.
                imageWidth += 8;
            }
            else
            {
                imageWidth = NON_IMAGE_X_OFFSET;
            }
            var str = (string) formattedValue;
            var stringSize = graphics.MeasureString(str, m_Font);
            var color = cellIsSelected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
            // The title is centred vertically using its MeasureString height.
            var point = new Point((int) imageWidth + cellBounds.X, (int)((cellBounds.Height - stringSize.Height)/2.0f) + cellBounds.Y);

            TextRenderer.DrawText(graphics, str, m_Font, point, color);
            // Transform and clip are reset so later painting on the same Graphics is not shifted
            // or clipped.
            graphics.ResetTransform();
            graphics.ResetClip();
        }

        /// <summary>
        /// Invalidates this cell for repainting when it belongs to a grid, and does nothing when it
        /// is detached.
        /// </summary>
        private void Refresh()
        {
            if (DataGridView == null)
            {
                return;
            }
            DataGridView.InvalidateCell(ColumnIndex, RowIndex);
        }
    }
}
