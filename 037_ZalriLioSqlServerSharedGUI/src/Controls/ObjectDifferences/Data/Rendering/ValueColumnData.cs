/*
 * Describes a grid column for one field of the comparison: either one side's values or, for a
 * matching (key) field, a single shared column. The header background starts at the window default
 * and is set from difference counts by SetHeaderColors.
 */
using System.Drawing;
using DevExpress.Utils;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
    public class ValueColumnData : ColumnData
    {
        internal readonly IFieldPair Field;
        internal readonly bool InLeft;
        Color? m_BackColor;

        public ValueColumnData(string name, IFieldPair fp, bool inLeft, int desiredWidth)
            : base(name, desiredWidth)
        {
            Field = fp;
            InLeft = inLeft;
            // Left-side and key columns align right (Far); right-side columns align left (Near).
            HorzAlignment = InLeft || Field.Matching
                                ? HorzAlignment.Far
                                : HorzAlignment.Near;
        }

        /// <summary>
        /// Key fields bind to the left column name alone; side columns add a suffix, so a field
        /// named Price binds to Price_1 on the left and Price_2 on the right.
        /// </summary>
        internal override string RowAdapterPropertyName {
            get
            {
                if (Field.Matching) return Field.LColumnName;
                if (InLeft) return Field.LColumnName + "_1";
                return Field.LColumnName + "_2";
            }
        }

        internal override HeaderType HeaderType => HeaderType.Column;

        internal override HorzAlignment HorzAlignment { get; }

        /// <summary>
        /// Only key columns are fixed.
        /// </summary>
        internal override bool FixColumn => Field.Matching;

        internal override Color BackColor => m_BackColor ?? base.BackColor;

        /// <summary>
        /// Key fields keep the default colors. Different and SelectedDifferent stores count
        /// Different rows first, and any such row gives the header the column color and a bold
        /// font. A SelectedDifferent store with none falls back to counting Selected rows, as
        /// one-sided stores do, and those use the row color. Other store types leave both counts at
        /// zero and change nothing.
        /// </summary>
        internal void SetHeaderColors(DataRowType resultsStoreType, IDataDifferenceRow dataDifferenceRow)
        {
            if (Field.Matching) return;

            var ldiffCount = 0;
            var rdiffCount = 0;
            switch (resultsStoreType)
            {
                case DataRowType.InLeftSide:
                case DataRowType.InRightSide:
                    rdiffCount = dataDifferenceRow.DifferenceCount(DataRowType.Selected, Field);
                    break;

                case DataRowType.Different:
                case DataRowType.SelectedDifferent:
                    ldiffCount = dataDifferenceRow.DifferenceCount(DataRowType.Different, Field);
                    if (ldiffCount == 0 && resultsStoreType == DataRowType.SelectedDifferent)
                        rdiffCount = dataDifferenceRow.DifferenceCount(DataRowType.Selected, Field);
                    break;
            }
            if (ldiffCount != 0)
            {
                m_BackColor = TableViewColors.DifferentColumnColor;
                Font = UIColors.BoldFont;
            }
            else if (rdiffCount != 0)
            {
                m_BackColor = TableViewColors.DifferentRowColor;
            }
        }
    }
}
