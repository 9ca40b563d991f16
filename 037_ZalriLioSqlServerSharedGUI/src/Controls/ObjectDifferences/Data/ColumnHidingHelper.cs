/*
 * Builds the grid's columns from column descriptions, then hides or shows the value columns whose
 * rows have no differences. BuildOriginalIndexForColumn must run first: it adds one column per
 * description, in order, and records each column's starting position. ShowOrHideIdenticalColumns
 * uses those positions to put a column back where it was.
 */
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    public class ColumnHidingHelper
    {
        /// <summary>
        /// Starting position of each grid column, read when a hidden column is shown again.
        /// </summary>
        private int[] m_OriginalIndexesForColumns;

        public void BuildOriginalIndexForColumn(bool allowFixMatching, List<ColumnData> columnData, GridColumnCollection gridColumns)
        {
            var indexes = new int[columnData.Count];
            foreach (var data in columnData)
            {
                // A column is fixed left when FixColumn is set, but a Column header type is fixed
                // only if allowFixMatching is true.
                var column = new GridColumn
                {
                    FieldName = data.RowAdapterPropertyName,
                    Width = data.DesiredWidth,
                    Visible = true,
                    OptionsColumn = { AllowSize = data.HeaderType == HeaderType.Column },
                    Fixed = data.FixColumn && (allowFixMatching || data.HeaderType != HeaderType.Column) ? FixedStyle.Left : FixedStyle.None,
                    UnboundType = UnboundColumnType.String
                };
                gridColumns.Add(column);
                // Expects gridColumns to start empty. The position comes from the grid's count but
                // indexes an array sized by columnData, so slot i holds i.
                column.AbsoluteIndex = gridColumns.Count - 1;
                indexes[column.AbsoluteIndex] = column.AbsoluteIndex;
            }
            m_OriginalIndexesForColumns = indexes;
        }

        public void ShowOrHideIdenticalColumns(bool show, GridColumnCollection gridColumns, List<ColumnData> columnData, DataRowType whichTab)
        {
            // These tabs are skipped, so on them columns keep their current visibility.
            if (whichTab == DataRowType.Identical || whichTab == DataRowType.RightOnly || whichTab == DataRowType.LeftOnly)
                return;

            for (var i = 0; i < gridColumns.Count; i++)
            {
                // Relies on columnData and gridColumns being in the same order, as
                // BuildOriginalIndexForColumn adds them.
                if (ColumnRowsAllEqual(columnData[i], whichTab) && ColumnIsHidable(columnData[i]))
                {
                    if (show)
                    {
                        gridColumns[i].VisibleIndex = m_OriginalIndexesForColumns[i];
                    }
                    gridColumns[i].Visible = show;
                }
            }
        }

        // Can't rely on checking if the datarow is listed as being in the right column, as rule exceptions can mess things up
        // => check if the field of the datarow is the miltiple selection key field
        private static bool ColumnIsHidable(ColumnData column)
        {
            // Only a non-matching ValueColumnData can be hidden. Any other column type gives null,
            // which becomes true and is negated to false.
            return !(((column as ValueColumnData)?.Field.Matching) ?? true);
        }

        // pass DataRowType to determine row type, check that summary info is consistent with DataRowType
        private static bool ColumnRowsAllEqual(ColumnData column, DataRowType whichTab)
        {
            var c = column as ValueColumnData;
            // On the All tab, a column whose field has inserts or deletes is not treated as
            // identical.
            if (whichTab == DataRowType.All && c != null && c.Field.HasInsertsOrDeletes)
                return false;

            return c?.Field.NoRowsDifferent ?? false;
        }
    }

}
