namespace ZalriLio.LogRescue.Grid
{
    /// <summary>
    ///     Represents information about a row.
    /// </summary>
    public struct RowInfo
    {
        /// <summary>
        ///     The actual row.
        /// </summary>
        public int ActualRow;

        /// <summary>
        ///     The row type.
        /// </summary>
        public RowType RowType;

        /// <summary>
        ///     The number of indentation levels.
        /// </summary>
        public byte Indentation;

        /// <summary>
        ///     The text.
        /// </summary>
        public string Text;

        /// <summary>
        ///     The region.
        /// </summary>
        public int Region;

        /// <summary>
        ///     Whether or not the row is selected.
        /// </summary>
        public bool Selected;

        /// <summary>
        ///     The number of sub rows.
        /// </summary>
        public int SubRowCount;

        /// <summary>
        ///     The number of checked sub rows.
        /// </summary>
		public int SubRowCheckCount;

        /// <summary>
        /// Builds a plain data row. Text stays null and there are no sub rows.
        /// </summary>
        public RowInfo(int actualRow, byte indentation, int region, bool selected)
        {
            this.ActualRow = actualRow;
            this.Indentation = indentation;
            this.Text = null;
            this.RowType = RowType.Row;
            this.Region = region;
            this.Selected = selected;
            this.SubRowCount = 0;
            this.SubRowCheckCount = 0;
        }

        /// <summary>
        /// Builds a group row. ActualRow is 0 and holds no meaning here, and expanded sets which
        /// group RowType is used.
        /// </summary>
        public RowInfo(string text, byte indentation, int region, bool expanded, bool selected, int subRowCount, int subRowCheckCount)
        {
            this.ActualRow = 0;
            this.Indentation = indentation;
            this.Text = text;
            if (expanded)
            {
                this.RowType = RowType.ExpandedSubGroup;
            }
            else
            {
                this.RowType = RowType.CollapsedSubGroup;
            }
            this.Region = region;
            this.Selected = selected;
            this.SubRowCount = subRowCount;
            this.SubRowCheckCount = subRowCheckCount;
        }
    }
}
