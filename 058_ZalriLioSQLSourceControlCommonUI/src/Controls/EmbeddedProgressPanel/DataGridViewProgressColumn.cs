using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    /// <summary>
    /// A grid column whose cells draw a ProgressState as a bar filled to its percentage (written
    /// from the callers: the commit progress grid binds its Progress column to each step's state).
    /// </summary>
    internal class DataGridViewProgressColumn : DataGridViewColumn
    {
        public DataGridViewProgressColumn() : base(new DataGridViewProgressCell())
        {
        }

        class DataGridViewProgressCell : DataGridViewTextBoxCell
        {
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
                DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

                var progress = value as ProgressState;
                if (progress == null || progress.CurrentStatus == TaskStatus.NotStarted)
                    return;
                var bar = new Rectangle(cellBounds.X + 4, cellBounds.Y + cellBounds.Height / 2 - 5, cellBounds.Width - 9, 10);
                graphics.DrawRectangle(Pens.SteelBlue, bar);
                graphics.FillRectangle(Brushes.SteelBlue, bar.X, bar.Y, bar.Width * progress.Percentage / 100, bar.Height);
            }
        }
    }
}
