/*
 * Displays rows in a read-only DataGridView that looks like a plain list: no row headers, no user
 * resizing, text wrapped at the top left, and only a vertical scroll bar. Selected rows are drawn
 * in the normal window colours until the control has focus. OnGotFocus and OnLostFocus switch
 * DefaultCellStyle between highlight and window colours. A mouse press on the grid does not
 * activate its form. Callers can copy every row to the clipboard as tab-separated text, and can
 * call SizeColumns after filling rows to set each column's FillWeight from the averaged preferred
 * widths of its header and cells.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using SQLPrompt.CommonUI.Utils;

    internal class DataListView : DataGridView
    {
        /// <summary>
        /// Characters that force a copied cell value to be wrapped in double quotes, so a tab or
        /// line break inside a value isn't read as a field or row separator.
        /// </summary>
        private static readonly char[] _tsvEscapables = {'"', '\t', '\r', '\n'};

        public DataListView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            BackgroundColor = SystemColors.Window;
            BorderStyle = BorderStyle.Fixed3D;
            CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            ColumnHeadersBorderStyle = VisualStyleRenderer.IsSupported ? DataGridViewHeaderBorderStyle.None : DataGridViewHeaderBorderStyle.Raised;
            var rowCellsStyle = new DataGridViewCellStyle();
            rowCellsStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            rowCellsStyle.WrapMode = DataGridViewTriState.True;
            rowCellsStyle.Padding = new Padding(3, 2, 3, 2);

            var defStyle = new DataGridViewCellStyle();
            defStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            defStyle.BackColor = SystemColors.Window;
            defStyle.ForeColor = SystemColors.WindowText;
            // The selection colours equal the normal colours, so a selected row looks unselected
            // until OnGotFocus swaps in the highlight colours.
            defStyle.SelectionBackColor = SystemColors.Window;
            defStyle.SelectionForeColor = SystemColors.WindowText;
            defStyle.WrapMode = DataGridViewTriState.True;
            defStyle.Padding = new Padding(3, 2, 3, 2);
            // Takes the control's Font as it is at construction time.
            defStyle.Font = Font;

            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DefaultCellStyle = defStyle;
            GridColor = SystemColors.Control;
            ReadOnly = true;
            RowHeadersDefaultCellStyle = defStyle;
            RowHeadersVisible = false;
            ScrollBars = ScrollBars.Vertical;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            StandardTab = true;
            
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;

            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            DefaultCellStyle.SelectionBackColor = SystemColors.Window;
            DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
        }

        protected override void WndProc(ref Message m)
        {
            // This message is answered here and not passed to base.WndProc. Every other message
            // gets the normal grid handling.
            if (m.Msg == 33) //WM_MOUSEACTIVATE (when mouse is pressed over a control that's not in focus)
            {
                m.Result = new IntPtr(3); //prevent the form from being activated
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Quotes a value only when it contains a quote, tab, CR or LF, and doubles any quotes
        /// inside it. Example: a"b becomes "a""b", while abc, empty and null are returned
        /// unchanged.
        /// </summary>
        private static string EscapeForTsv(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            if (text.IndexOfAny(_tsvEscapables) < 0)
                return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// A null cell value yields null, which StringBuilder.Append adds as nothing, so the field
        /// is empty between its tabs.
        /// </summary>
        private static string EscapeForTsv(object value)
        {
            if (value == null)
                return null;

            return EscapeForTsv(value.ToString());
        }

        /// <summary>
        /// Writes one line per row, with the row's cells joined by tabs in Cells order, and ends
        /// each line with Environment.NewLine. With no rows, an empty string is sent to the
        /// clipboard.
        /// </summary>
        public void CopyToClipboard()
        {
            var sb = new StringBuilder();

            foreach (DataGridViewRow row in Rows)
            {
                // Stops a tab being written before the first cell, so a row of n cells gets n-1
                // tabs.
                var first = true;

                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (!first)
                        sb.Append('\t');
                    first = false;
                    sb.Append(EscapeForTsv(cell.Value));
                }

                sb.AppendLine();
            }
            ZalriLio.SqlPrompt.Metadata.Utils.ClipboardWrapper.SafeSetDataObject(sb.ToString(), true, 10, 100);
        }

        public void SizeColumns()
        {
            // With no rows the weights are left alone, so header widths on their own never set
            // them.
            if (Rows.Count == 0)
                return;

            // There is one averager per column, indexed by column position. Each gets the header's
            // preferred width first, then the width of every cell in that column.
            var averagers = Averager.MakeArray(2, Columns.Count);
            var i = 0;
            foreach (DataGridViewColumn c in Columns)
            {
                averagers[i++].Add(c.HeaderCell.PreferredSize.Width);
            }

            foreach (DataGridViewRow row in Rows)
            {
                var j = 0;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // j counts cell positions, which line up with the column index i used for the
                    // header widths.
                    averagers[j++].Add(cell.PreferredSize.Width);
                }
            }

            // Bugs show up when you do everything in one pass.
            // So update as we go in second pass but we looked at all the rows first.
            i = 0;
            foreach (DataGridViewColumn c in Columns)
            {
                // FillWeight rejects zero or negative values, so a column whose average isn't
                // positive keeps its previous weight. The weights only affect columns whose
                // AutoSizeMode is Fill.
                var average = (float) averagers[i].Average;
                if (average > 0)
                    c.FillWeight = average;
                i++;
            }
        }
    }
}
