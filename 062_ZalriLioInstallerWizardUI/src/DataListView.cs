/*
 * A read-only DataGridView that its constructor sets up to look and behave like a list. It uses
 * full-row selection, top-left wrapped text with padding, no row headers and vertical scrolling
 * only. Users cannot resize, add or delete rows. Because the selection colors match the normal
 * colors, a selected row looks the same as every other row.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI
{
    internal class DataListView : DataGridView
    {
        public DataListView()
        {
            // Required for optmized drawing
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            // With WrapMode set to True on the default style, long text makes a row taller instead
            // of being clipped.
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            BackgroundColor = SystemColors.Window;
            BorderStyle = BorderStyle.Fixed3D;
            CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            // Column headers get no border when visual styles are supported, and a raised border
            // when they are not.
            if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
            {
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            }
            else
            {
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
            }
            DataGridViewCellStyle CellStyle = new DataGridViewCellStyle();
            CellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            CellStyle.WrapMode = DataGridViewTriState.True;
            CellStyle.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            DataGridViewCellStyle DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            DefaultCellStyle.BackColor = SystemColors.Window;
            DefaultCellStyle.ForeColor = SystemColors.ControlText;
            // With selection colors equal to the normal back and fore colors, FullRowSelect shows
            // no visible highlight.
            DefaultCellStyle.SelectionBackColor = SystemColors.Window;
            DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            DefaultCellStyle.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            // This takes the control's font as it is during construction.
            DefaultCellStyle.Font = this.Font;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DefaultCellStyle = DefaultCellStyle;
            GridColor = SystemColors.Control;
            ReadOnly = true;
            RowHeadersDefaultCellStyle = DefaultCellStyle;
            RowHeadersVisible = false;
            ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // StandardTab makes Tab move focus to the next control instead of stepping between
            // cells.
            StandardTab = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }
    }
}
