/*
 * Checkbox grid column whose cells can be switched off: a disabled cell is read-only and draws a
 * greyed check box instead of the normal one. The column installs the cell type as its template,
 * and the Enabled flag travels with clones, so cells made from the template keep it. Paint hands
 * enabled cells to the base class; for disabled cells it draws the background, border and a
 * centred disabled glyph itself.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.DataGridViewExtensions
{
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
        {
            // DataGridView clones this template to make the cell for this column in each new row.
            CellTemplate = new DataGridViewDisableCheckBoxCell();
        }
    }
    public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        private const int HORIZONTAL_MARGIN = 4;

        private bool m_Enabled;

        public DataGridViewDisableCheckBoxCell()
            : base()
        {
            m_Enabled = true;
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                // Keeping ReadOnly in step stops the user from toggling a disabled cell.
                ReadOnly = !value;
            }
        }

        public override object Clone()
        {
            // base.Clone copies only what the base cell knows about, so the flag is copied here.
            DataGridViewDisableCheckBoxCell cell = ((DataGridViewDisableCheckBoxCell)base.Clone());
            cell.Enabled = Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds,
			Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			if (m_Enabled)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}

			// paint background
			if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
			{
				// Selected cells use the style's selection colour.
				using (Brush backgroundBrush = new SolidBrush(Selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
				{
					graphics.FillRectangle(backgroundBrush, cellBounds);
				}
			}

			// paint border
			if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
			{
				PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
			}

			// convert to check state
            CheckState state = CheckState.Unchecked;
			if (formattedValue != null)
			{
				// A three-state column supplies a CheckState and a plain one a bool; any other
				// value draws as unchecked, and Indeterminate also draws as UncheckedDisabled.
				if (formattedValue is CheckState)
				{
					state = (CheckState)formattedValue;
				}
				else if (formattedValue is bool)
				{
					state = ((bool)formattedValue) ? CheckState.Checked : CheckState.Unchecked;
				}
			}

            // draw the disabled checkbox
            System.Windows.Forms.VisualStyles.CheckBoxState boxState =
                (state == CheckState.Checked ? 
                    System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled :
                    System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled);

            // determine size and position
			Size size = CheckBoxRenderer.GetGlyphSize(graphics, boxState);
			Point point = new Point(cellBounds.X, cellBounds.Y);
			// Centring uses integer division: a 100 by 22 cell with a 13 by 13 glyph puts the box
			// 43 pixels right and 4 pixels down.
			point.X += (cellBounds.Width - size.Width) / 2;
			point.Y += (cellBounds.Height - size.Height) / 2;

            // only draw glyph if enough room
            if (size.Width + HORIZONTAL_MARGIN < cellBounds.Width)
			{
                CheckBoxRenderer.DrawCheckBox(graphics, point, boxState);
			}
		}
    }
}
